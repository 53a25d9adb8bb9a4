/*
 * Exercises character rules on a camp scene supplied by CampTestBase. The first group builds one
 * fresh character and drives it directly through its public methods: experience and levels, death
 * from a state, thirst, trait expiry, skill checks and level-up trait picks. The second group
 * plays each job as a player would, by clicking popups and side-bar entries and running frames,
 * then checks the characters' state. Scripted input goes through Host.Player, whose transcript
 * goes to a StringWriter that nothing reads. Every test in the second group calls WaitForCamp
 * first, and several build on state set earlier in the same test, such as seating everyone at the
 * fire before a sharing popup opens.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The characters' rules (J43-J48), on a character made from its prefab in the Game scene.
public class CharactersTests : CampTestBase
{
    [Fact]
    public void XpPastTheThresholdLevelsUpAndCarriesOverToTheNextLevel()
    {
        var c = NewCharacter("Kari");
        int level = c._Level;   // threshold to the next level: 2 + level

        // With level L, the first threshold is 2+L and the next, once the level has risen, is 3+L.
        // Adding both plus 0.5 crosses two levels and leaves 0.5 over: at L=1 that is 3+4+0.5 =
        // 7.5 XP, giving level 3 with 0.5 XP.
        c.AddToXpAndLevelUp((2f + level) + (3f + level) + 0.5f);

        Assert.Equal(level + 2, c._Level);
        // Each level gained adds one pending level-up, so a fresh character that crosses two
        // thresholds holds 2.
        Assert.Equal(2, c._LevelUpCount);
        Assert.Equal(0.5f, c._Xp, 3);
    }

    [Fact]
    public void LevelsStopAtThirty()
    {
        var c = NewCharacter("Kari");

        // Forty levels are asked for but the level stops at 30, and the asserted count of 29 means
        // only levels actually gained are counted.
        c.LevelUp(40);

        Assert.Equal(30, c._Level);
        Assert.Equal(30 - 1, c._LevelUpCount);
        // At the cap, further XP raises no level.
        c.AddToXpAndLevelUp(100f);
        Assert.Equal(30, c._Level);
    }

    [Fact]
    public void AStateReachingAHundredKillsWithThatStateAsTheCause()
    {
        var c = NewCharacter("Moira");

        c.AddToStateValueFromId("Hunger", 99f);
        Assert.False(c._IsDead);
        // Hunger goes from 99 to 104, and crossing 100 both kills the character and records the
        // state's id as the cause.
        c.AddToStateValueFromId("Hunger", 5f);

        Assert.True(c._IsDead);
        Assert.Equal("Hunger", c._DeathCause);
    }

    [Fact]
    public void ANightWithoutWaterDehydratesAndDrinkingPotableWaterHydrates()
    {
        var c = NewCharacter("Kari");

        c.ApplyNightThirstEffects();
        c.ApplyNightThirstEffects();
        // Each night without drinking raises thirst by one level. After two nights only the
        // matching Dehydration 2 trait is held, because the level-1 trait is replaced rather than
        // kept.
        Assert.Equal(2, c._Thirst);
        Assert.NotNull(c._TraitsManager.GetTrait("Dehydration 2"));
        Assert.Null(c._TraitsManager.GetTrait("Dehydration 1"));

        c.Drink(E_WaterType.PotableWater, 1f);   // a unit of water: one thirst level
        // Dropping back to thirst 1 swaps the trait back to Dehydration 1.
        Assert.Equal(1, c._Thirst);
        Assert.NotNull(c._TraitsManager.GetTrait("Dehydration 1"));
    }

    [Fact]
    public void ATraitExpiresWhenItsNightsHavePassed()
    {
        var c = NewCharacter("Blodeuwedd");
        c.AddTrait("Excited");   // lasts one night

        Assert.NotNull(c._TraitsManager.GetTrait("Excited"));
        // One UpdateTraits pass counts one night, which is enough to remove a trait that lasts a
        // single night.
        c._TraitsManager.UpdateTraits();

        Assert.Null(c._TraitsManager.GetTrait("Excited"));
    }

    [Fact]
    public void ASkillCheckSucceedsUpToTheSkillValue()
    {
        var c = NewCharacter("Eirik");
        c.AddToSkillValue("Stealth", 200f);   // clamped to 100: always passes
        Assert.True(c.SkillCheck("Stealth"));
        c.AddToSkillValue("Stealth", -400f);  // 0: passes only on a zero draw

        // With a skill of 0, at most one pass is tolerated in 50 draws, allowing for the zero
        // draw.
        int passed = 0;
        for (int i = 0; i < 50; i++) if (c.SkillCheck("Stealth")) passed++;

        Assert.True(passed <= 1);
        // Every SkillCheck call is counted whether it passes or fails: the first check plus the 50
        // in the loop make 51.
        Assert.Equal(51, c._SavedData.Statistics.SkillCheckCount);
    }

    [Fact]
    public void ALevelUpOffersTraitsFromThePoolAndTakingOneUsesItUp()
    {
        var c = NewCharacter("Kari");
        // With no pending level-up, null is returned rather than an empty selection.
        Assert.Null(c.GetLevelUpTraitsSelection());
        c.LevelUp(1);

        var choices = c.GetLevelUpTraitsSelection();
        Assert.Equal(5, choices.Length);
        c.SelectTrait(choices[0]._ID);

        Assert.NotNull(c._TraitsManager.GetTrait(choices[0]._ID));
        // Choosing one of the five offered traits spends the single pending level-up.
        Assert.Equal(0, c._LevelUpCount);
    }

    // ---------------- one test per job, as the player does it ----------------
    static string Text(Component popup, string path) => popup.transform.Find("Content/" + path).GetComponent<UILabel>().text;

    /// <summary>
    /// Each call builds a new scripted player, so no input state carries over between calls.
    /// </summary>
    static Host.Player Player() => new Host.Player(new System.IO.StringWriter());

    [Fact]
    public void J42_TheSideBarOpensACharactersSheetWhichGoesToTheNext()
    {
        WaitForCamp();
        var sheet = _logic.PopupsRef.CharacterSheetPopup;
        // Opens the side bar and then the first character's sheet through its CharSheet button,
        // waiting after each click so that the next target has appeared.
        Player().Do("click SideBarToggle", "wait 1", "click " + Characters[0].name + "/CharSheet", "wait 1");
        Assert.True(sheet._Visible);
        Assert.Equal(Characters[0]._Name, Text(sheet, "Name"));

        Click(sheet, "NextCharacter");

        Assert.Equal(Characters[1]._Name, Text(sheet, "Name"));
    }

    // The sheet's arrows ask for the next or previous living character: with everyone dead there is none (no endless search).
    [Fact]
    public void J42_NoNextOrPreviousLivingCharacterOnceEveryoneIsDead()
    {
        WaitForCamp();
        foreach (var c in Characters) c.AddToStateValueFromId("Hunger", 100f);

        // The searches run on a worker task, so a search that never ends fails the five-second
        // wait below instead of hanging the whole run.
        var search = System.Threading.Tasks.Task.Run(() => new[] { CharactersManager.Get().GetNextLivingCharacter(Characters[0]), CharactersManager.Get().GetPreviousLivingCharacter(Characters[0]) });
        Assert.True(search.Wait(5000));
        Assert.All(search.Result, Assert.Null);
    }

    // Eirik's traits were shown on his sheet; Kari's sheet, opened on another page, lists hers only when its traits page opens.
    [Fact]
    public void J42_TheTraitsPageShowsThatCharactersTraitsOnly()
    {
        WaitForCamp();
        var sheet = _logic.PopupsRef.CharacterSheetPopup;
        Characters.First(c => c.name == "Eirik").AddTrait("Strong Armor 2");
        Characters.First(c => c.name == "Kari").AddTrait("Excited");
        var player = Player();
        // Escape closes Eirik's sheet while it still shows its traits page, so the second sheet
        // opens with trait displays already built for another character.
        player.Do("click SideBarToggle", "wait 1", "click Eirik/CharSheet", "wait 1", "click TraitsPageTab", "key Escape", "wait 1");
        player.Do("click Kari/CharSheet", "wait 1", "click TraitsPageTab", "wait 1");

        // Only trait displays that are visible now are counted; displays built for Eirik may still
        // exist, hidden under the sheet.
        var shown = sheet.GetComponentsInChildren<TraitDisplay>().Where(d => Host.Player.Visible(d.gameObject)).Select(d => d.TraitData._ID);
        Assert.Equal(new[] { "Excited" }, shown);
    }

    // J43: the night's day effects (DayManager.ApplyDayEffects): its hunger list adds 15 to 20 hunger to everyone, and each
    // gets thirstier by a level (dehydration is certain at normal difficulty).
    [Fact]
    public void J43_TheNightHungerListMakesEveryoneHungrier()
    {
        WaitForCamp();
        var hunger = Characters.ToDictionary(c => c, c => c._HungerStateValue);
        var thirst = Characters.ToDictionary(c => c, c => c._Thirst);

        // Runs the named hunger list on everyone directly, without going through a full night.
        DataLookup.GetEffectsList("Night_Hunger_Effects").Execute(Characters);
        foreach (var c in Characters) c.ApplyNightThirstEffects();

        // Each character's gain must fall between 15 and 20 inclusive.
        Assert.All(Characters, c => Assert.InRange(c._HungerStateValue - hunger[c], 15f, 20f));
        Assert.All(Characters, c => Assert.Equal(thirst[c] + 1, c._Thirst));
    }

    void SeatEveryoneAtTheFire()
    {
        // Puts everyone into the night fire camp's slots so the sharing popups have seated
        // characters, then runs five frames before returning.
        CharactersManager.Get().BackupAllSlotsAndGoToFireCamp(false);
        Frames(5);
    }

    // A non-potable ration quenches thirst as well (the share offers both stocks and shows the drinker's thirst after either).
    [Fact]
    public void J44_ARationDroppedOnAThirstyCharacterIsDrunk()
    {
        WaitForCamp();
        SeatEveryoneAtTheFire();
        // The test expects the popup's Seat1 to act on whoever sits in the fire camp's first slot.
        var c = _logic.GetCampEntity("NightFireCamp")._Slots[0].AssignedCharacter;
        c.ApplyNightThirstEffects();
        // One night leaves thirst at 1, and three units of the non-potable stock are set so its
        // decrease can be measured.
        Water(E_WaterType.NonPotableWater).Value = 3f;
        var popup = _logic.PopupsRef.ShareTheWaterPopup;
        Show(popup);

        // Picks the non-potable stock, then the seat, then finishes sharing; the 200 frames let
        // the drink take effect.
        UICamera.Notify(popup.transform.Find("NonPotableStock").gameObject, "OnClick", null);
        Click(popup, "Seat1");
        UICamera.Notify(popup.transform.Find("FinishSharing").gameObject, "OnClick", null);
        Frames(200);

        Assert.Equal(0, c._Thirst);
        // One unit is drunk: thirst goes from 1 to 0 and the stock from 3 to 2.
        Assert.Equal(2f, Water(E_WaterType.NonPotableWater).Value);
    }

    // J45: one of the two roasted meats, dropped on a hungry character, is eaten and relieves 12 to 22 hunger.
    [Fact]
    public void J45_FoodDroppedOnAHungryCharacterIsEaten()
    {
        WaitForCamp();
        SeatEveryoneAtTheFire();
        var c = _logic.GetCampEntity("NightFireCamp")._Slots[0].AssignedCharacter;
        // Adds 50 hunger first so the meal has room to lower it by the full 12 to 22.
        c.AddToStateValueFromId("Hunger", 50f);
        float hunger = c._HungerStateValue;
        Inventory.Get().AddItem("Roasted Meat", 2);
        var popup = _logic.PopupsRef.ShareTheFoodPopup;
        Show(popup);

        // Selects the sharing slot that holds the roasted meat, searching inactive children as
        // well.
        UICamera.Notify(popup.GetComponentsInChildren<FoodSharingSlot>(true).First(f => f._AssignedItem == "Roasted Meat").gameObject, "OnClick", null);
        Click(popup, "Seat1");

        // Only one of the two meats is used.
        Assert.Equal(1, Items("Roasted Meat"));
        Assert.InRange(hunger - c._HungerStateValue, 12f, 22f);
    }

    [Fact]
    public void J46_ALevelUpIsSpentOnATraitChosenInTheSheet()
    {
        WaitForCamp();
        var c = Characters[0];
        c.LevelUp(1);
        var sheet = _logic.PopupsRef.CharacterSheetPopup;
        // Finds this character's level-up notification in the side bar, including inactive
        // entries, and then its LevelUp child.
        var notice = _logic.CampHudMiscRef.CharactersSideBar.GetComponentsInChildren<LvlUpNotifButton>(true).First(n => n._Character == c).transform.Find("LevelUp");
        Assert.True(notice.gameObject.activeInHierarchy);   // the side bar's "level up!" shows
        UICamera.Notify(notice.gameObject, "OnClick", null);
        Frames(30);

        var choice = sheet.GetComponentInChildren<LevelUpPopup>(true).transform.Find("Trait0");
        UICamera.Notify(choice.gameObject, "OnClick", null);
        Frames(2);
        // Reads the trait shown in the picked slot after the click, so the assertion checks
        // exactly the trait that was validated.
        var trait = choice.GetComponentInChildren<TraitDisplay>(true).TraitData;
        UICamera.Notify(sheet.GetComponentInChildren<LevelUpPopup>(true).transform.Find("ValidateTrait").gameObject, "OnClick", null);
        Frames(30);

        Assert.NotNull(c._TraitsManager.GetTrait(trait._ID));
        Assert.Equal(0, c._LevelUpCount);
        // The notification hides once the pending count is back to 0.
        Assert.False(notice.gameObject.activeSelf);
    }

    [Fact]
    public void J47_ADiseaseIsHealedWhenItsHealRollPasses()
    {
        WaitForCamp();
        var c = Characters[0];
        c.AddTrait("Fever");
        c.RemoveRandomTrait(E_TraitType.Diseases, 100f);   // heal roll in percent, pushed past any draw
        Assert.Null(c._TraitsManager.GetTrait("Fever"));
    }

    [Fact]
    public void J48_ADeadCharacterLeavesTheCampAndADismissedOneToo()
    {
        WaitForCamp();
        var dead = Characters[1];
        dead.AddToStateValueFromId("Hunger", 100f);
        // Death finalisation is a coroutine, so it is started on the logic object and given 300
        // frames to remove the character and show the death popup.
        _logic.StartCoroutine(CharactersManager.Get().TryFinalizeCharacterDeath(dead));
        Frames(300);
        Assert.DoesNotContain(dead, Characters);
        Assert.DoesNotContain(dead, SideBar());
        Assert.True(_logic.PopupsRef.CharacterDeathPopup._Visible);
        _logic.PopupsRef.CharacterDeathPopup.Hide();
        Frames(30);

        // Moira dismissed from her sheet: her dismissal conversation's line runs the game's KICK list.
        var kicked = Characters.First(x => x.name == "Moira");
        new Host.Player(new System.IO.StringWriter()).Do("click Moira (camp)", "click Character sheet", "click Dismiss", "wait 2", "click Continue", "wait 10");
        Assert.DoesNotContain(kicked, Characters);
        Assert.Equal("Kicked", kicked._DeathCause);
        // The remaining characters and the side-bar entries must match in both members and order.
        Assert.Equal(Characters, SideBar());
    }

    // The characters the side bar has an entry for, in its order.
    List<CharacterEntity> SideBar() => _logic.CampHudMiscRef.CharactersSideBar.GetComponentsInChildren<CharacterSideBarEntry>().Select(e => e._Character).ToList();

    // One of the pair is Tomoe, recruited (LadyTomoe).
    [Fact]
    public void J48_WorkingTogetherRaisesTheirOpinionsOfEachOther()
    {
        WaitForCamp();
        CharactersManager.Get().AddCharacter("LadyTomoe", null);
        Frames(30);
        var (a, b) = (Characters[0], CharactersManager.Get().GetCharacter("LadyTomoe", false));
        // Opinions are taken in both directions before the shared work.
        float ab = a.GetOpinionValue(b.name), ba = b.GetOpinionValue(a.name);

        // Both are assigned to the Herbalist job and a turn is run; each opinion must end strictly
        // higher.
        RunTurn(Assign("Herbalist", a, b));

        Assert.True(a.GetOpinionValue(b.name) > ab);
        Assert.True(b.GetOpinionValue(a.name) > ba);
    }

    [Fact]
    public void J49_AnItemUsedFromTheInventoryActsOnTheCharacter()
    {
        WaitForCamp();
        var c = Characters[0];
        // Adds 50 depression first so the potion's -20 is fully applied: a value D becomes D-20.
        c.AddToStateValueFromId("Depression", 50f);
        float depression = c._DepressionStateValue;
        Inventory.Get().AddItem("Angelica Potion", 1);
        Inventory.Get().AddItem("Kola Nuts", 1);
        int potions = Items("Angelica Potion");
        var inv = _logic.PopupsRef.InventoryPopup;
        inv.Display(c);
        Frames(15);

        var slot = inv.GetComponentsInChildren<ItemSlot>().First(x => x.AssignedItemId == "Angelica Potion");
        // Selecting a slot works by setting its toggle; the two frames let the selection register
        // before UseItem is clicked.
        slot.GetComponent<UIToggle>().value = true;
        Frames(2);
        Click(inv, "UseItemMode/UseItem");

        Assert.Equal(potions - 1, Items("Angelica Potion"));
        Assert.Equal(depression - 20f, c._DepressionStateValue, 3);   // ITEM_Angelica Potion: depression -20

        c.AddToStateValueFromId("Hunger", 96f - c._HungerStateValue);   // a Kola nut (hunger +5) kills: the death comes at once
        inv.GetComponentsInChildren<ItemSlot>().First(x => x.AssignedItemId == "Kola Nuts").GetComponent<UIToggle>().value = true;
        Frames(2);
        Click(inv, "UseItemMode/UseItem");
        // Leaves 300 frames for the death that the nut causes to reach its popup.
        Frames(300);
        Assert.True(_logic.PopupsRef.CharacterDeathPopup._Visible);
    }

    // A cure potion chosen for a sick character lists her diseases; used until they are gone (heals that fail and heals that
    // pass, each shown over the last one), nothing throws.
    [Fact]
    public void J49_ACurePotionChosenForASickCharacterListsHerDiseasesAndHealsThem()
    {
        WaitForCamp();
        var c = Characters.First(x => x.name == "Moira");
        c.AddTrait("Chronic Disease");
        c.AddTrait("Fever");
        Inventory.Get().AddItem("Cure Potion", 20);
        var inv = _logic.PopupsRef.InventoryPopup;
        var player = Player();
        player.Do("click SideBarToggle", "wait 1", "click Moira/UseItem", "wait 1", "click Cure Potion");

        // Only displays directly under a Grid parent count as the listed diseases.
        var listed = inv.GetComponentsInChildren<TraitDisplay>().Where(d => d.transform.parent.name == "Grid").Select(d => d.TraitData._ID);
        Assert.Equal(new[] { "Chronic Disease", "Fever" }, listed.OrderBy(x => x));
        // Uses at most 20 potions, stopping once no disease remains. A null result from
        // GetTraitsByType makes the ?. comparison false, which also ends the loop.
        for (int i = 0; i < 20 && c._TraitsManager.GetTraitsByType(E_TraitType.Diseases)?.Count > 0; i++)
            player.Do("click UseItem", "wait 1");

        // A null result counts as no diseases.
        Assert.Empty(c._TraitsManager.GetTraitsByType(E_TraitType.Diseases) ?? new List<CharacterTrait>());
        Assert.DoesNotContain(EngineLoop.Errors, e => e.Contains("Exception"));
    }

    // Each item selected in the inventory is described, and a workshop recipe says what it builds: words, not their keys.
    [Fact]
    public void J49_TheInventoryDescribesEachItemAndTheWorkshopWhatARecipeBuilds()
    {
        WaitForCamp();
        Inventory.Get().DBG_GiveAllItems();
        var inv = _logic.PopupsRef.InventoryPopup;
        var player = Player();
        player.Do("click Inventory", "wait 1");

        var slots = inv.GetComponentsInChildren<ItemSlot>();
        // There is one slot for each item in the data, because every item was given.
        Assert.Equal(DataLookup._ItemsDic.Count, slots.Length);
        foreach (var slot in slots)
        {
            slot.GetComponent<UIToggle>().value = true;
            Frames(2);
            // A description that still shows its Item_Desc_ key was not replaced by words, so that
            // item fails.
            Assert.DoesNotContain("Item_Desc_", Text(inv, "selectedItemDesc"));
        }
        player.Do("key Escape", "wait 1", "click Workshop (camp)", "click Craft", "wait 1", "click Category_Tavern", "wait 1", "click Recipe_Tavern", "wait 1");
        var effects = _logic.PopupsRef.CraftingPopup.GetComponentsInChildren<UILabel>().First(l => l.name == "selectedRecipeEffectsDescLbl");
        Assert.Equal("Builds the tavern, where drinking lowers depression.", effects.text);
    }
}
