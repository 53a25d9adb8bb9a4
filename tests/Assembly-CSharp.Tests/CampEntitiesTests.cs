/*
 * Tests the camp's rules by driving the game's own classes inside the Game scene, which the host
 * builds as a new game. CampTestBase loads that scene in its constructor and caches Logic. Its
 * helpers wait for the camp to finish loading, seat characters in an entity's slots, run one
 * entity's turn coroutine to its end, click popup buttons through UICamera.Notify and read stocks.
 * Some tests call a rule directly after forcing its chance tables through CampEntitiesScene. The
 * others follow the player's path: WaitForCamp or WaitForCampWith, show a popup, click, assign,
 * then RunTurn. Every test that reads Characters calls one of the wait helpers first.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The Game scene as the start program builds it (a new game), for tests of the camp's rules through the game's classes.
public abstract class CampTestBase : EngineTestBase
{
    /// <summary>
    /// Filled once the scene has run its first 90 frames; every helper and test reaches popups,
    /// buttons and camp entities through it.
    /// </summary>
    protected Logic _logic;

    protected CampTestBase()
    {
        // The Game scene's builder has to be registered before LoadScene asks for "Game", and the
        // two prefs are set first so the new game starts with no intro and no tutorial.
        GameScene.Register();
        PlayerPrefs.SetInt("SkipIntro", 1);
        PlayerPrefs.SetInt("SkipTuto", 1);
        // Loading takes several frames, so Logic.Get is only read after 90 of them.
        SceneManager.LoadScene("Game");
        Frames(90);
        _logic = Logic.Get();
    }

    // The new game spreads its loading over many frames (the world's entities are distributed a room a frame).
    protected void WaitForCamp()
    {
        // Polls up to 60 times, 50 frames each (3000 frames at most), and stops as soon as
        // _IsInited is set. The 30 frames afterwards give the entities time to settle once init is
        // done.
        for (int i = 0; i < 60 && !_logic._IsInited; i++) Frames(50);
        Assert.True(_logic._IsInited, "the camp did not load");
        Frames(30);
    }

    // The camp, with an entity its workshop recipe has built.
    protected void WaitForCampWith(string entity)
    {
        WaitForCamp();
        // Sets the same flag a finished workshop recipe sets (J27 checks that path), for example
        // "CAMP_ENTITY_Tavern" for "Tavern". The 30 frames let the entity show up before the test
        // uses it.
        GameFlags.Get().GetFlag("CAMP_ENTITY_" + entity).value = true;
        Frames(30);
    }

    protected static CharacterEntity NewCharacter(string id)
    {
        // The prefab path repeats the id, so "X" loads "Prefabs/Characters/X/X". The two frames
        // let the new character's Awake and Start run.
        var c = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Characters/" + id + "/" + id)).GetComponent<CharacterEntity>();
        Frames(2);
        return c;
    }

    // ---------------- the player's part ----------------
    protected static List<CharacterEntity> Characters => CharactersManager.Get()._Characters;

    /// <summary>
    /// Character i goes into slot i. Passing more characters than the entity has slots throws an
    /// index error. The two frames let the slot change take effect.
    /// </summary>
    protected CampEntity Assign(string entity, params CharacterEntity[] characters)
    {
        var e = _logic.GetCampEntity(entity);
        for (int i = 0; i < characters.Length; i++) characters[i].CurrentSlot = e._Slots[i];
        Frames(2);
        return e;
    }

    // The entity's turn when time advances (J20's step for one entity), run to its end.
    protected void RunTurn(CampEntity e)
    {
        // The turn runs as a coroutine on Logic so the engine loop steps it, and the callback
        // flips done when it ends. The loop allows at most 3000 frames and hides the
        // crafting-finished popup whenever it is visible, as a player would. The final assert
        // fails the test if the turn never ended.
        bool done = false;
        _logic.StartCoroutine(Turn(e, () => done = true));
        var finished = _logic.PopupsRef.CraftingFinishedPopup;
        for (int i = 0; i < 3000 && !done; i++)
        {
            Frames(1);
            if (finished._Visible) finished.Hide();   // the player closes "crafting finished"
        }
        Assert.True(done);
    }

    /// <summary>
    /// Yielding the entity's enumerator makes Unity run it to completion before the callback is
    /// called.
    /// </summary>
    static System.Collections.IEnumerator Turn(CampEntity e, System.Action end)
    {
        yield return e.GoToAndExecuteAction();
        end();
    }

    // A click on a button of a popup's content, as the start program's "click" does.
    protected static void Click(Component popup, string path)
    {
        // The button must exist and be enabled before it is clicked, so a disabled button fails
        // the test with its path instead of being clicked silently.
        var b = popup.transform.Find("Content/" + path);
        Assert.True(b != null, path);
        Assert.True(b.GetComponent<UIButton>().isEnabled, path + " is disabled");
        UICamera.Notify(b.gameObject, "OnClick", null);
        Frames(2);
    }

    /// <summary>
    /// The 15 frames let the popup come up before any button on it is clicked.
    /// </summary>
    protected static void Show(FadingPopup popup)
    {
        popup.Display();
        Frames(15);
    }

    /// <summary>
    /// Counts an item in the inventory. Every expected quantity in the tests is read through this.
    /// </summary>
    protected static int Items(string id) => Inventory.Get().GetItemQuantity(id);
    /// <summary>
    /// Returns the supply data object itself, so tests set its Value directly.
    /// </summary>
    protected static DataWaterSupplies Water(E_WaterType t) => WaterSupplies.Get().GetSupplies(t);
    /// <summary>
    /// Runs an effects list by id with null for the characters, the same way the purify and
    /// cook-recipe tests trigger their rules.
    /// </summary>
    protected static void RunList(string id) => DataLookup.GetEffectsList(id).Execute(null);
    /// <summary>
    /// Writes the weather straight to the weather manager, so the night effects that follow read
    /// it.
    /// </summary>
    protected static void Weather(E_Weather w) => DayManager.Get()._WeatherManager.Weather = w;
}

/// <summary>
/// xUnit builds a new instance for every test, so each test gets its own freshly loaded Game scene
/// from the base constructor.
/// </summary>
public class CampEntitiesTests : CampTestBase
{
    // ---------------- water and fire (J24, J25) ----------------
    [Fact]
    public void PurifyingTurnsOneNonPotableUnitIntoHalfAPotableOneOverTheFire()
    {
        // Start values: 3 non-potable, 0 potable and fire at 50. One purify gives 3 → 2 and 0 →
        // 0.5, and the fire ends between 40 and 45, a cost of 5 to 10.
        Water(E_WaterType.NonPotableWater).Value = 3f;
        Water(E_WaterType.PotableWater).Value = 0f;
        FireIntensityManager.Get().Value = 50f;

        RunList("CAMP_CA_PurifyWater");

        Assert.Equal(2f, Water(E_WaterType.NonPotableWater).Value);
        Assert.Equal(0.5f, Water(E_WaterType.PotableWater).Value);
        Assert.InRange(FireIntensityManager.Get().Value, 40f, 45f);
    }

    [Fact]
    public void ThePurifyButtonIsRefusedWhileTheFireIsTooLow()
    {
        // At fire 4 the button is disabled. Once the fire is set to 10 it is enabled again without
        // a frame passing, so isEnabled follows the fire value at the moment it is read.
        Water(E_WaterType.NonPotableWater).Value = 3f;
        FireIntensityManager.Get().Value = 4f;
        _logic.PopupsRef.WaterSuppliesPopup.Display();
        Frames(10);
        var btn = _logic.PopupsRef.WaterSuppliesPopup.transform.Find("Content/PurifyWater").GetComponent<UIButton>();
        Assert.False(btn.isEnabled);

        FireIntensityManager.Get().Value = 10f;
        Assert.True(btn.isEnabled);
    }

    // ---------------- cooking pot (J26) ----------------
    void CookingTables(float success, float crit)
    {
        // Each table is replaced by one entry to fix the roll's outcome: the test uses (-1, 0) for
        // the failing cook and (2, 2) for the critical one.
        CampEntitiesScene.Tab(Cooking.Get(), "_cookingBaseSuccessChancesTable", (1f, success));
        CampEntitiesScene.Tab(Cooking.Get(), "_cookingBaseCritChancesTable", (1f, crit));
    }

    // A failed roll turns the queued food into crap meals and burns the fire down; a critical one gives a tasty dish.
    [Fact]
    public void ACookingRollGivesCrapMealsWhenItFailsAndATastyDishWhenCritical()
    {
        // Fire at 60 and two queued roasted meats. A failed roll turns both into crap meals,
        // empties the queue and leaves the fire between 40 and 48, a burn of 12 to 20.
        CookingTables(-1f, 0f);
        FireIntensityManager.Get().Value = 60f;
        Cooking.Get().AddFoodToBeCooked("Roasted Meat", 2);

        Cooking.Get().Cook(new List<CharacterEntity>());

        Assert.Equal(2, Items("Crap Meal"));
        Assert.Equal(0, Items("Roasted Meat"));
        Assert.InRange(FireIntensityManager.Get().Value, 40f, 48f);
        Assert.Empty(Cooking.Get().GetFoodToBeCookedList());

        // With the roll now critical, one queued meat gives one tasty dish, and the two crap meals
        // from before are still there.
        CookingTables(2f, 2f);
        Cooking.Get().AddFoodToBeCooked("Roasted Meat", 1);

        Cooking.Get().Cook(new List<CharacterEntity>());

        Assert.Equal(1, Items("Tasty Roasted Meat"));
        Assert.Equal(2, Items("Crap Meal"));
    }

    [Fact]
    public void AnUncookedQueueGivesItsIngredientsBack()
    {
        // The recipe list takes the raw meat while AddFoodToBeCooked only queues the dish, so the
        // reset has to hand the 1 raw meat back.
        Inventory.Get().AddItem("Raw Meat", 1);
        RunList("CAMP_CookRecipe_RoastedMeat");
        Cooking.Get().AddFoodToBeCooked("Roasted Meat", 1);
        Assert.Equal(0, Items("Raw Meat"));

        Cooking.Get().ResetFoodToBeCooked();

        Assert.Equal(1, Items("Raw Meat"));
        Assert.Empty(Cooking.Get().GetFoodToBeCookedList());
    }

    // ---------------- garden (J29) ----------------
    GardenParcel Parcel(float growth, float humidity, float plowing, int seed)
    {
        // Loads the garden popup's first parcel with the given values. The int is cast straight to
        // E_GardenSeed; 1 is wheat, per the test's note.
        var parcel = _logic.PopupsRef.GardenPopup._Parcels[0];
        parcel.Load(new SavedData_GardenParcel { Growth = growth, Humidity = humidity, Plowing = plowing, UsedSeed = (E_GardenSeed)seed });
        Frames(1);
        return parcel;
    }

    // A night's growth follows the weather's humidity and slows far from the plant's best humidity.
    [Fact]
    public void ANightWetsOrDriesTheParcelAndGrowsItsPlantSlowerFarFromItsBestHumidity()
    {
        // Wheat starting at its best humidity of 60: rain raises it to 75..85, and a full night's
        // growth of 15..25 applies.
        var parcel = Parcel(0f, 60f, 100f, 1);   // wheat: best humidity 60, growth 15..25 a night
        Weather(E_Weather.Rain);

        _logic.PopupsRef.GardenPopup.ApplyNightEffects();

        Assert.InRange(parcel._Humidity, 75f, 85f);
        Assert.InRange(parcel._SavedData.Growth, 15f, 25f);

        // At humidity 0, which is 60 away from the best, the 45% malus leaves 0.55 of the growth:
        // 8.25..13.75. Drought keeps the humidity at 0.
        parcel = Parcel(0f, 0f, 100f, 1);        // 60 off the best humidity: growth malus 45%
        Weather(E_Weather.Drought);

        _logic.PopupsRef.GardenPopup.ApplyNightEffects();

        Assert.InRange(parcel._SavedData.Growth, 15f * 0.55f, 25f * 0.55f);
        Assert.Equal(0f, parcel._Humidity);
    }

    [Fact]
    public void ARipeParcelIsHarvestedAndLosesSomePloughing()
    {
        // At growth 100 the action harvests 4..8 wheat, clears the seed and drops ploughing from
        // 100 to 50..90.
        var parcel = Parcel(100f, 60f, 100f, 1);

        parcel.ExecuteAction(1f);

        Assert.InRange(Items("Wheat"), 4, 8);
        Assert.Equal(E_GardenSeed.None, parcel._SavedData.UsedSeed);
        Assert.InRange(parcel._SavedData.Plowing, 50f, 90f);
    }

    [Fact]
    public void AnUnripeParcelIsPloughedInstead()
    {
        // At growth 0 the same action ploughs instead, taking ploughing from 0 to 40..60, and
        // gives no wheat.
        var parcel = Parcel(0f, 0f, 0f, -1);

        parcel.ExecuteAction(1f);

        Assert.InRange(parcel._SavedData.Plowing, 40f, 60f);
        Assert.Equal(0, Items("Wheat"));
    }

    // ---------------- hunting traps (J31) ----------------
    [Fact]
    public void AWaitingTrapCatchesAnAnimalWhenTheNightDrawsIt()
    {
        var hunting = _logic.PopupsRef.HuntingPopup;
        // Forces every night event to AnimalCaught. The trap goes Waiting, then Food after one
        // night, then gives 3..6 raw meat and returns to Empty when it is reset.
        CampEntitiesScene.Tabs(hunting, "_trapEventsChancesTables", new[] { (1f, (object)"AnimalCaught") });
        hunting.PlaceNewTrap();
        Assert.Contains(E_HuntingTrapState.Waiting, hunting.GetTrapStates());

        hunting.TrapsLiveTheirOwnLife();
        var trap = hunting.GetComponentsInChildren<HuntingTrapSlot>()[0];
        Assert.Equal(E_HuntingTrapState.Food, trap.State);

        hunting.ApplyEffectsAndResetTrap(trap);
        Assert.InRange(Items("Raw Meat"), 3, 6);
        Assert.Equal(E_HuntingTrapState.Empty, trap.State);
    }

    [Fact]
    public void AStolenBaitLeavesAReusableTrapThatGivesTheTrapBack()
    {
        var hunting = _logic.PopupsRef.HuntingPopup;
        // Two tables are forced: the night event is StolenBait, and its follow-up is TrapReusable.
        // Resetting that trap gives the trap item back and no meat.
        CampEntitiesScene.Tabs(hunting, "_trapEventsChancesTables", new[] { (1f, (object)"StolenBait") });
        CampEntitiesScene.Tabs(hunting, "_trapStolenBaitEventsChancesTables", new[] { (1f, (object)"TrapReusable") });
        hunting.PlaceNewTrap();

        hunting.TrapsLiveTheirOwnLife();
        var trap = hunting.GetComponentsInChildren<HuntingTrapSlot>()[0];
        Assert.Equal(E_HuntingTrapState.Reusable, trap.State);

        hunting.ApplyEffectsAndResetTrap(trap);
        Assert.Equal(1, Items("Traps"));
        Assert.Equal(0, Items("Raw Meat"));
    }

    // ---------------- dryer (J30) ----------------
    [Fact]
    public void MeatDriesOverDryNightsAndIsCollectedAsADriedMeal()
    {
        WaitForCamp();
        var dryer = _logic.PopupsRef.DryerPopup;
        // The steal table is replaced so the slot is not stolen here. With drought at 60..80
        // dryness a night, one night (60..80) leaves the meat Drying and two nights (120..160)
        // leave it Dried.
        CampEntitiesScene.Tabs(dryer, "_stealChancesTables", new[] { (0f, (object)"Stolen"), (1f, "Safe") });
        Weather(E_Weather.Drought);   // 60..80 dryness a night, no rot
        dryer.FillNewSlotWithMeat();
        var slot = dryer._MealSlots[0];

        dryer.SlotsLiveTheirOwnLife();
        Assert.Equal(E_DryerSlotState.Drying, slot.State);
        dryer.SlotsLiveTheirOwnLife();
        Assert.Equal(E_DryerSlotState.Dried, slot.State);

        dryer.ApplyEffectsAndResetSlot(slot);
        Assert.Equal(1, Items("Dried Meal"));
        Assert.Equal(E_DryerSlotState.Empty, slot.State);
    }

    [Fact]
    public void AStormRotsTheDryingFood()
    {
        WaitForCamp();
        var dryer = _logic.PopupsRef.DryerPopup;
        // Forces storm rot, so a single stormy night turns the fruit Rotten. Resetting the slot
        // gives rotten food and no dry fruits.
        CampEntitiesScene.Tabs(dryer, "_stormRotChancesTables", new[] { (1f, (object)"Rotten") });
        Weather(E_Weather.Storm);
        dryer.FillNewSlotWithFruit();
        var slot = dryer._FruitSlots[0];

        dryer.SlotsLiveTheirOwnLife();
        Assert.Equal(E_DryerSlotState.Rotten, slot.State);

        dryer.ApplyEffectsAndResetSlot(slot);
        Assert.Equal(1, Items("Rotten Food"));
        Assert.Equal(0, Items("Dry Fruits"));
    }

    // ---------------- pens (J32) ----------------
    [Fact]
    public void CaringForASheepShearsItsWoolAndMilksItAboveEighty()
    {
        var pen = _logic.PopupsRef.PensPopup.GetComponentsInChildren<Pen>()[0];
        // Wool at 85 is sheared (5..16 wool). Milk at 40 is below 80, so no milk is taken. Care
        // raises health from 50 to 55..60.
        pen.Load(new SavedData_Pen { SheepAge = 8f, SheepName = "Dolly", SheepHealth = 50f, SheepWool = 85f, SheepMilk = 40f });

        pen.ExecuteAction(1f);

        Assert.InRange(Items("Wool"), 5, 16);
        Assert.Equal(0, Items("Milk"));
        Assert.InRange(pen.SheepHealth, 55f, 60f);
    }

    // ---------------- the entities' cards and clicks ----------------
    // A card shows while someone works at a built entity: the hunting grounds with nobody on them and the unbuilt fishing
    // spot keep theirs hidden when their ammunition is refreshed; the water supplies' stays through a repair.
    [Fact]
    public void ACardShowsOnlyForABuiltEntityWithSomeoneOnItAndStaysThroughARepair()
    {
        WaitForCamp();
        // Card looks up the entity's card by the entity's name under the camp HUD. The hunting
        // grounds have nobody assigned and the fishing spot is unbuilt, so refreshing fishing must
        // not bring either card up.
        GameObject Card(string entity) => _logic.CampHudMiscRef.CampEntitiesOnlyArh.transform.Find(entity).gameObject;
        _logic.GetCampEntity("Fishing").RefreshOnChange();
        Assert.True(Card("WaterSupplies").activeSelf);

        // Raising the condition by 5 stands for a repair; the water supplies card has to stay
        // shown through it.
        _logic.GetCampEntity("WaterSupplies").Condition += 5f;

        Assert.True(Card("WaterSupplies").activeSelf);
        Assert.False(Card("Hunting").activeSelf || Card("Fishing").activeSelf);
    }

    // The rest area has no context action: a click on it opens nothing, and the HUD stays enabled.
    [Fact]
    public void AClickOnTheRestAreaOpensNothing()
    {
        WaitForCampWith("RestArea");

        // Notifies the entity's collider the same way a click would. The actions popup must stay
        // closed and the advance-time button stay enabled.
        UICamera.Notify(_logic.GetCampEntity("RestArea").transform.Find("Colliders").gameObject, "OnClick", null);
        Frames(10);

        Assert.False(_logic.PopupsRef.CActionsPopup._Visible);
        Assert.True(_logic.ButtonsRef.AdvanceTimeBtn.isEnabled);
    }

    // ---------------- one test per job, as the player does it ----------------
    [Fact]
    public void J24_FetchingWaterFillsTheNonPotableStock()
    {
        WaitForCamp();
        Water(E_WaterType.NonPotableWater).Value = 0f;
        RunTurn(Assign("WaterSupplies", Characters[0]));
        Assert.True(Water(E_WaterType.NonPotableWater).Value > 0f);
    }

    [Fact]
    public void J25_FeedingTheFireFromThePopupBurnsWood()
    {
        WaitForCamp();
        // Wood is counted after adding one, so the camp's starting stock does not matter. One feed
        // takes the fire from 30 to 45..55, i.e. 15..25 per wood.
        FireIntensityManager.Get().Value = 30f;
        Inventory.Get().AddItem("Wood", 1);
        int wood = Items("Wood");
        Show(_logic.PopupsRef.WaterSuppliesPopup);

        Click(_logic.PopupsRef.WaterSuppliesPopup, "FeedFire");

        Assert.InRange(FireIntensityManager.Get().Value, 45f, 55f);
        Assert.Equal(wood - 1, Items("Wood"));
    }

    [Fact]
    public void J26_AQueuedRecipeIsCookedWhenTheCookTakesTheirTurn()
    {
        WaitForCamp();
        FireIntensityManager.Get().Value = 80f;
        Inventory.Get().AddItem("Raw Meat", 1);
        // The roll is random, so the three possible results are summed; whichever one happens adds
        // exactly one dish. The raw meat is taken at the click, before any turn.
        int meat = Items("Raw Meat"), dishes = Items("Roasted Meat") + Items("Tasty Roasted Meat") + Items("Crap Meal");
        Show(_logic.PopupsRef.CookingPopup);
        Click(_logic.PopupsRef.CookingPopup, "CookRoastedMeat");
        Assert.Equal(meat - 1, Items("Raw Meat"));

        RunTurn(Assign("CookingPot", Characters[0]));

        Assert.Equal(dishes + 1, Items("Roasted Meat") + Items("Tasty Roasted Meat") + Items("Crap Meal"));
        Assert.True(FireIntensityManager.Get().Value < 80f);
    }

    static void Pick(Component popup, string category, string recipe)
    {
        // Checks Ok is hidden before anything is picked. The category toggle is clicked first,
        // then the recipe only if its toggle is off, so an already selected recipe is left alone.
        // Ok is clicked last.
        Assert.False(popup.transform.Find("Content/SelectedRecipe/Ok").gameObject.activeInHierarchy);   // nothing to craft before a recipe is picked
        var entry = popup.GetComponentsInChildren<UIToggle>().First(t => t.name == "Category_" + category);
        UICamera.Notify(entry.gameObject, "OnClick", null);
        Frames(5);
        var display = popup.GetComponentsInChildren<CraftingRecipeDisplay>().First(d => d.name == recipe);
        if (!display.GetComponent<UIToggle>().value) UICamera.Notify(display.gameObject, "OnClick", null);
        Frames(5);
        UICamera.Notify(popup.transform.Find("Content/SelectedRecipe/Ok").gameObject, "OnClick", null);
        Frames(15);
    }

    [Fact]
    public void J27_AWorkshopRecipeChosenAndCraftedBuildsItsEntity()
    {
        WaitForCamp();
        // Gives the wood and stone the tavern recipe asks for. Two workers then get up to four
        // turns, stopping once the flag is set.
        Inventory.Get().AddItem("Wood", 5);
        Inventory.Get().AddItem("Stone", 2);
        Show(_logic.PopupsRef.CraftingPopup);
        Pick(_logic.PopupsRef.CraftingPopup, "Tavern", "Recipe_Tavern");
        Assert.Same(DataCraftingRecipes.GetCraftingRecipe("Recipe_Tavern"), Crafting.Get().CurrentlySelectedRecipe);

        var workshop = Assign("Workshop", Characters[0], Characters[1]);
        for (int i = 0; i < 4 && !GameFlags.Get().GetFlag("CAMP_ENTITY_Tavern").value; i++) RunTurn(workshop);

        Assert.True(GameFlags.Get().GetFlag("CAMP_ENTITY_Tavern").value);
        Frames(30);
        Assert.True(_logic.GetCampEntity("Tavern").gameObject.activeInHierarchy);
    }

    [Fact]
    public void J28_AForgedRecipeGivesItsItems()
    {
        WaitForCampWith("Forge");
        // Fifteen hemp feed one rope recipe, which yields exactly 5 rope within at most four forge
        // turns.
        Inventory.Get().AddItem("Hemp", 15);
        int rope = Items("Rope");
        Show(_logic.PopupsRef.ForgePopup);
        Pick(_logic.PopupsRef.ForgePopup, "Materials", "Recipe_Rope1");

        var forge = Assign("Forge", Characters[0]);
        for (int i = 0; i < 4 && Items("Rope") == rope; i++) RunTurn(forge);

        Assert.Equal(rope + 5, Items("Rope"));
    }

    [Fact]
    public void J29_AGardenerPloughsTheParcelsOfTheBuiltGarden()
    {
        WaitForCampWith("Crops");
        var parcel = _logic.PopupsRef.GardenPopup._Parcels[0];
        // Reads the parcel's ploughing before the gardener's turn; the turn must raise it.
        float before = parcel._SavedData.Plowing;

        RunTurn(Assign("Crops", Characters[0]));

        Assert.True(parcel._SavedData.Plowing > before);
    }

    [Fact]
    public void J30_MeatPutOnTheDryerTakesARack()
    {
        WaitForCamp();
        Inventory.Get().AddItem("Raw Meat", 1);
        // Meat plus three salt: drying the meat uses all the salt and fills the first meal rack.
        Inventory.Get().AddItem("Salt", 3);
        Show(_logic.PopupsRef.DryerPopup);

        Click(_logic.PopupsRef.DryerPopup, "DryMeat");

        Assert.Equal(E_DryerSlotState.Drying, _logic.PopupsRef.DryerPopup._MealSlots[0].State);
        Assert.Equal(0, Items("Salt"));
    }

    [Fact]
    public void J31_AHunterBringsBackMeatAndSetsATrapFromThePopup()
    {
        WaitForCamp();
        // Three arrows let the hunt go ahead. The trap part afterwards uses the popup's PlaceTrap
        // button.
        Inventory.Get().AddItem("Arrows", 3);
        RunTurn(Assign("Hunting", Characters[0]));
        Assert.True(Items("Raw Meat") > 0);

        Inventory.Get().AddItem("Traps", 1);
        Show(_logic.PopupsRef.HuntingPopup);
        Click(_logic.PopupsRef.HuntingPopup, "PlaceTrap");
        Assert.Contains(E_HuntingTrapState.Waiting, _logic.PopupsRef.HuntingPopup.GetTrapStates());
    }

    // J31: without arrows the hunt is refused: the hunter's turn uses none and brings nothing back.
    [Fact]
    public void J31_AHuntWithoutArrowsIsRefused()
    {
        WaitForCamp();
        Assert.Equal(0, Items("Arrows"));
        int meat = Items("Raw Meat");
        var hunting = Assign("Hunting", Characters[0]);
        // With no arrows the entity reports no action to run, and the turn that follows uses
        // nothing and brings nothing back.
        Assert.False(hunting._NeedsToExecuteAction);

        RunTurn(hunting);

        Assert.Equal(0, Items("Arrows"));
        Assert.Equal(meat, Items("Raw Meat"));
    }

    [Fact]
    public void J32_AWildSheepPutInAPenIsCaredFor()
    {
        WaitForCampWith("Pens");
        Inventory.Get().AddItem("Wild Sheep", 1);
        Show(_logic.PopupsRef.PensPopup);
        // The click path runs from the popup's Content down to the empty pen's AddSheep button;
        // afterwards the pen holds the sheep.
        Click(_logic.PopupsRef.PensPopup, "Pen 1/Pen/WithoutSheep/AddSheep");
        var pen = _logic.PopupsRef.PensPopup.GetComponentsInChildren<Pen>()[0];
        Assert.False(pen._Empty);
        float health = pen.SheepHealth;

        RunTurn(Assign("Pens", Characters[0]));

        Assert.True(pen.SheepHealth > health);
    }

    // J32: an empty pen offers a wild sheep and no butcher; once its sheep is in, the butcher and no other sheep.
    [Fact]
    public void J32_AnEmptyPenOffersAWildSheepAndAFullOneTheButcher()
    {
        WaitForCampWith("Pens");
        Inventory.Get().AddItem("Wild Sheep", 2);
        var pens = _logic.PopupsRef.PensPopup;
        Show(pens);
        // GetComponentsInChildren skips inactive objects by default, so Offered only sees buttons
        // that are currently shown. Two sheep go in the inventory so that, after one is penned, 1
        // is left.
        bool Offered(string button) => pens.transform.Find("Content/Pen 1/Pen").GetComponentsInChildren<UIButton>().Any(b => b.name == button);
        Assert.True(Offered("AddSheep"));
        Assert.False(Offered("Butcher"));

        Click(pens, "Pen 1/Pen/WithoutSheep/AddSheep");
        Frames(30);

        Assert.False(Offered("AddSheep"));
        Assert.True(Offered("Butcher"));
        Assert.Equal(1, Items("Wild Sheep"));
    }

    [Fact]
    public void J33_TheShelterRestsWhoeverSleepsThere()
    {
        WaitForCamp();
        var shelter = _logic.GetCampEntity("Shelter");
        var c = Characters[0];
        // Sends the character through their own rest action instead of Assign, then checks the
        // shelter lists them.
        c.SendToCampEntity("Shelter");   // the character's "rest in the shelter" action
        Frames(2);
        Assert.Contains(c, shelter._AssignedCharacters);
        c.AddToStateValueFromId("Fatigue", 50f);
        float fatigue = c._FatigueStateValue;

        RunTurn(shelter);

        Assert.True(c._FatigueStateValue < fatigue);
    }

    // J33: the rest area, once built, is slept in: a tired character rests there.
    [Fact]
    public void J33_TheBuiltRestAreaRestsWhoeverSleepsThere()
    {
        WaitForCampWith("RestArea");   // its workshop recipe done
        var c = Characters[0];
        c.AddToStateValueFromId("Fatigue", 50f);
        float fatigue = c._FatigueStateValue;

        RunTurn(Assign("RestArea", c));

        // One turn in the rest area takes 20 to 30 off the character's fatigue.
        Assert.InRange(fatigue - c._FatigueStateValue, 20f, 30f);
    }

    // Every camp entity a built flag names (what a workshop recipe builds) is in the camp, waiting for its flag.
    [Fact]
    public void EveryBuiltFlagHasItsCampEntity()
    {
        WaitForCamp();
        var entities = new List<string>();
        // Keeps ids of exactly three underscore parts: "CAMP_ENTITY_Tavern" gives "Tavern", while
        // a four-part id is skipped. FireCamp has to be among them, so the list cannot be empty
        // when Assert.All runs.
        DataCampEntitiesFlags.DoForEachFlag((id, _) => { if (id.Split('_').Length == 3) entities.Add(id.Substring("CAMP_ENTITY_".Length)); });
        Assert.Contains("FireCamp", entities);
        Assert.All(entities, id => Assert.NotNull(_logic.GetCampEntity(id)));
    }

    [Fact]
    public void J34_TheMedicHealsAPatientWithHealingPlants()
    {
        WaitForCampWith("MedicalTent");
        // The cast gives access to the medic slot. The patient takes the first other slot.
        var tent = (InfirmaryCampEntity)_logic.GetCampEntity("MedicalTent");
        Characters[1].AddToStateValueFromId("Injury", 40f);
        Inventory.Get().AddItem("Healing Plants", 1);
        int plants = Items("Healing Plants");
        Characters[0].CurrentSlot = tent._MedicSlot;
        Characters[1].CurrentSlot = tent._Slots.First(s => s != tent._MedicSlot);
        Frames(2);

        RunTurn(tent);

        Assert.True(Characters[1]._InjuryStateValue < 40f);
        Assert.Equal(plants - 1, Items("Healing Plants"));
    }

    [Fact]
    public void J35_TheTavernRelievesDepressionOfTwoDrinkers()
    {
        WaitForCampWith("Tavern");
        // Both drinkers start 60 higher in depression; one turn with two seated must lower the
        // first drinker's.
        Characters[0].AddToStateValueFromId("Depression", 60f);
        Characters[1].AddToStateValueFromId("Depression", 60f);

        RunTurn(Assign("Tavern", Characters[0], Characters[1]));

        Assert.True(Characters[0]._DepressionStateValue < 60f);
    }

    // The context action switching an entity's action to one of its modes, as the player picks it.
    static void ChooseMode(CampEntity e, int mode) =>
        e.transform.Find("CActions").GetComponents<CA_ChangeCurrentCampAction>()[mode].Execute(new List<CharacterEntity>());

    // J35: switched to a drinking party, the tavern's two drinkers drink a beer each and forget their sorrows.
    [Fact]
    public void J35_ADrinkingPartyUsesBeerAndRelievesDepression()
    {
        WaitForCampWith("Tavern");
        // Mode index 1 is the drinking party. Its two drinkers use up the two beers.
        ChooseMode(_logic.GetCampEntity("Tavern"), 1);
        Inventory.Get().AddItem("Beer", 2);
        Characters[0].AddToStateValueFromId("Depression", 60f);
        float depression = Characters[0]._DepressionStateValue;

        RunTurn(Assign("Tavern", Characters[0], Characters[1]));

        Assert.Equal(0, Items("Beer"));
        Assert.True(Characters[0]._DepressionStateValue < depression);
    }

    [Fact]
    public void J36_HarvestersPickFruitsThatThePopupPressesIntoWater()
    {
        WaitForCamp();
        RunTurn(Assign("FruitsHarvesting", Characters[0]));
        int fruits = Items("Fresh Fruits");
        Assert.True(fruits > 0);

        Water(E_WaterType.PotableWater).Value = 0f;
        Show(_logic.PopupsRef.FruitsHarvestingPopup);
        Click(_logic.PopupsRef.FruitsHarvestingPopup, "ConvertFruitsToWater");
        Assert.Equal(fruits - 1, Items("Fresh Fruits"));
        // One fresh fruit pressed into water gives 0.25 potable water, here starting from 0.
        Assert.Equal(0.25f, Water(E_WaterType.PotableWater).Value);
    }

    [Fact]
    public void J37_TheHerbalistGathersPlants()
    {
        WaitForCamp();
        RunTurn(Assign("Herbalist", Characters[0]));
        Assert.True(Items("Hemp") + Items("Healing Plants") + Items("Seeds") > 0);
    }

    // J37: the herbalist and the quarry, switched to another of their modes, bring back only what it names: hemp, iron.
    [Fact]
    public void J37_TheHerbalistAndTheQuarryGatherWhatTheirModeNames()
    {
        WaitForCampWith("Quarry");
        // Mode index 2 on both entities. In the arrays, indices 0 (hemp) and 3 (iron) must rise,
        // while 1, 2 and 4 stay unchanged.
        ChooseMode(_logic.GetCampEntity("Herbalist"), 2);   // hemp
        ChooseMode(_logic.GetCampEntity("Quarry"), 2);      // iron
        var before = new[] { "Hemp", "Healing Plants", "Seeds", "Iron", "Stone" }.Select(Items).ToArray();

        RunTurn(Assign("Herbalist", Characters[0]));
        RunTurn(Assign("Quarry", Characters[1]));

        var after = new[] { "Hemp", "Healing Plants", "Seeds", "Iron", "Stone" }.Select(Items).ToArray();
        Assert.True(after[0] > before[0] && after[3] > before[3]);
        Assert.Equal(new[] { before[1], before[2], before[4] }, new[] { after[1], after[2], after[4] });
    }

    [Fact]
    public void J38_ExplorersAdvanceTheExplorationOfARoom()
    {
        WaitForCamp();
        // Sets potable water to 2; the explorer's turn takes 0.5 of it, leaving 1.5.
        Water(E_WaterType.PotableWater).Value = 2f;   // the explorers' water bottles
        var room = LevelData.Get().GetRandomExplorableRoom(true);
        // Sets the explored room straight on Logic, standing for the room picked on the map.
        _logic.CurrentlyExploredRoom = room;   // as picked on the map
        float before = room.ExploredValue;

        RunTurn(Assign("Exploration", Characters[0]));

        Assert.True(room.ExploredValue > before);
        Assert.Equal(1.5f, Water(E_WaterType.PotableWater).Value);
    }
}
