using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The Game scene's session and camp jobs (J12-J23, J28's save) from the start, as a player types them, then the rules they rest on:
// slot assignment and swap, the save's round trip, the steps of the day and the order of the night.
public class GameTests : EngineTestBase, System.IDisposable
{
    readonly StringWriter _out = new StringWriter();
    Player _player;

    /// <summary>
    /// Player.Start and the scene changes to MainMenu and Credits need the scenes registered.
    /// </summary>
    public GameTests() { Scenes.RegisterAll(); }

    // The game's quests are static and follow the flags of the game that inited them, until it leaves for the menu: a new
    // process starts without them.
    void System.IDisposable.Dispose()
    {
        // GameTests re-implements IDisposable, so xUnit calls this method. It clears the static
        // quests, then runs the base cleanup.
        ObdeVo.DataQuests.Clear();
        Dispose();
    }

    // The application quits and starts again: an empty engine, the game's static state as a new process has it.
    void Restart()
    {
        // _dataPath isn't touched, so the relaunch finds the saves written before it.
        ObdeVo.DataQuests.Clear();
        EngineLoop.Reset();
        Scenes.RegisterAll();
    }

    // The application starts again straight into the Game scene on the profile's current save.
    void RestartOnTheCurrentSave()
    {
        Restart();
        // -1 is the current game's save, as opposed to a day's checkpoint.
        PlayerPrefs.SetInt("LoadCheckpointIndex", -1);
        _player = new Player(_out);
        _player.Start("Game");
        Until(() => Logic.Get(true) != null && Game._IsInited, 60f);
        // Thirty frames are one second at the 30 frames per second that Until assumes.
        Frames(30);
    }

    // The application started again from its first scene, the saved game resumed from the menu's Continue.
    void ContinueFromTheMenu()
    {
        Restart();
        _player = new Player(_out);
        _player.Start(Scenes.First);
        Do("key Space", "click Continue", "click Validate", "click Validate", "wait 3");
        Until(() => Logic.Get(true) != null && Game._IsInited, 60f);
        Frames(30);
    }

    static DayManager Day => DayManager.Get();
    static Logic Game => Logic.Get();
    static Logic.PopupsRefs Popups => Logic.Get().PopupsRef;
    /// <summary>
    /// Throws if no character has that name, so a misspelt id fails the test at once.
    /// </summary>
    static CharacterEntity Character(string id) => CharactersManager.Get()._Characters.First(c => c.name == id);
    /// <summary>
    /// A character on no slot gives null.
    /// </summary>
    static string Slot(string id) => Character(id).CurrentSlot?._Id;
    static int Items(string id) => Inventory.Get().GetItemQuantity(id);
    static bool SaveExists(int checkpoint) => ES2.Exists(SaveManager.GetSaveFilePath(1, checkpoint));
    /// <summary>
    /// The tag is appended to the prefix of the save file; checkpoint -1 reads the current game.
    /// </summary>
    static T Saved<T>(string tag, int checkpoint = -1) => ES2.Load<T>(SaveManager.GetSavePrefix(1, checkpoint) + tag);

    // A popup open and faded in far enough for its buttons to be on screen.
    static bool Shown(MonoBehaviour popup) => (bool)popup.GetType().GetProperty("_Visible").GetValue(popup) && Player.Visible(popup.gameObject);

    static void Until(System.Func<bool> done, float seconds)
    {
        // 60 seconds is at most 1800 frames. A timeout doesn't fail here; callers assert the state
        // afterwards.
        for (int i = 0; i < seconds * 30 && !done(); i++) Frames(1);
    }

    void Do(params string[] commands)
    {
        foreach (var c in commands) _player.Do(c);
    }

    // A new game in profile 1 as the menu starts it (J07), the DLE and camera sequences at their fastest (options), until
    // the camp is ready: the skip-intro save written, or the start dialogue shown.
    void NewGame(bool skipIntro = true, bool tutorial = false)
    {
        MenuSaveManager.SavePlayerProfileData_Internal(1, new SavedData_PlayerProfile { Name = "Tester", Difficulty = 1 });
        PlayerPrefs.SetInt("LoadProfileIndex", 1);
        PlayerPrefs.SetInt("LoadCheckpointIndex", -2);
        PlayerPrefs.SetString("SceneToLoad", "Game");
        PlayerPrefs.SetInt("SkipIntro", skipIntro ? 1 : 0);
        PlayerPrefs.SetInt("SkipTuto", tutorial ? 0 : 1);
        PlayerPrefs.SetFloat("DleSpeed", 2f);
        PlayerPrefs.SetFloat("CamSequenceSpeed", 1f);
        // Reseeded right before the start, so the game's rolls don't depend on what the setup drew
        // before.
        Random.InitState(1);
        _player = new Player(_out);
        _player.Start("Game");
        // A skipped intro writes save -1 at once; otherwise the start dialogue shows and nothing
        // is saved yet.
        Until(() => SaveExists(-1) || (Logic.Get(true) != null && Shown(Popups.DialoguePopup)), 60f);
    }

    // The clock set to day 1's evening, with its HUD, as the camp opening on a loaded evening switches it.
    void Evening()
    {
        // Time of day 2 is the evening, the step whose button is EndDay.
        Day.Load(1, 2);
        HudDisplayManager.Get().EnableCorrectHUD();
        Frames(1);
    }

    // The player clicks AdvanceTime (EndDay from the evening) and waits for the time to have advanced.
    void AdvanceTime()
    {
        // The evening has no AdvanceTime; EndDay takes its place.
        Do(Day._IsBeforeNight ? "click EndDay" : "click AdvanceTime");
        Until(() => !Day._AdvancingTime, 60f);
    }

    // The rest of the day and the night as the player goes through them: each dialogue read, the water and the food shared
    // as they stand, rotten food acknowledged, until the next morning's weather popup is closed. `atStep` sees each stop.
    void PlayTheNight(System.Action<string> atStep = null)
    {
        while (!Day._IsBeforeNight) AdvanceTime();
        Do("click EndDay");
        var p = Popups;
        // At most 30 stops, so a popup that never closes can't loop forever.
        for (int i = 0; i < 30 && Day._AdvancingTime; i++)
        {
            // Each stop ends when the night is over or one of its popups is up and faded in.
            Until(() => !Day._AdvancingTime || Shown(p.DialoguePopup) || Shown(p.ShareTheWaterPopup) || Shown(p.ShareTheFoodPopup)
                || Shown(p.RottenFoodPopup) || Shown(p.WeatherPopup), 60f);
            string step = Shown(p.DialoguePopup) ? "dialogue" : Shown(p.ShareTheWaterPopup) ? "water" : Shown(p.ShareTheFoodPopup) ? "food"
                : Shown(p.RottenFoodPopup) ? "rotten" : Shown(p.WeatherPopup) ? "weather" : null;
            // No popup shown means the time stopped advancing or the wait ran out: the night is
            // over.
            if (step == null) break;
            atStep?.Invoke(step);
            // Anything else is the weather popup, closed with Close.
            Do(step switch { "dialogue" => "click Continue", "water" or "food" => "click FinishSharing", "rotten" => "click Ok", _ => "click Close" });
        }
        Until(() => !Day._AdvancingTime, 10f);
    }

    // ---------------- J12-J23 ----------------

    // J12: without skip-intro the start dialogue plays over the new camp; once read, the camp has the goods a skipped intro
    // gives (QuickstartEffects) and day 1 is saved with its checkpoint.
    [Fact]
    public void J12_ANewGamePlaysTheStartDialogueWhichGivesTheStartingGoodsThenSavesDayOne()
    {
        NewGame(skipIntro: false);
        Assert.True(Popups.DialoguePopup._Visible);
        Assert.False(SaveExists(-1));
        Assert.Equal(new[] { "Moira", "Blodeuwedd", "Eirik", "Kari" }, CharactersManager.Get()._Characters.Select(c => c.name));
        Assert.Same(Game.StartRoom, Game.CurrentRoom);

        // Up to ten lines, with a second after each for the next one to show.
        for (int i = 0; i < 10 && Popups.DialoguePopup._Visible; i++) Do("click Continue", "wait 1");   // its lines, read
        Until(() => SaveExists(-1), 10f);
        // The goods a skipped intro gives, in this item order.
        Assert.Equal(new[] { 3, 15, 5, 2, 1 }, new[] { "Bones", "Wood", "Rope", "Stone", "Tinder" }.Select(Items));
        Assert.True(SaveExists(1));
        Assert.Equal(1, Saved<int>("CurrentDay"));
        Assert.Equal(0, Day._TimeOfDay);
    }

    // J13: the level file's 3x3 map: a room per cell of its type and severity, the camp in the middle explored and current,
    // the world's entities spread over the other rooms, a map tile per room.
    [Fact]
    public void J13_TheWorldIsBuiltFromTheLevelFile()
    {
        NewGame();
        var rooms = LevelData.Get()._Rooms;
        // Every cell of the 3x3 grid holds a room.
        Assert.Equal(9, rooms.Cast<Room>().Count(r => r != null));
        Assert.IsType<CampRoom>(rooms[1, 1]);
        Assert.Same(rooms[1, 1], Game.StartRoom);
        Assert.True(rooms[1, 1]._IsExplored);
        Assert.Equal(E_RoomType.Volcano, rooms[2, 2].RoomType);
        Assert.Equal(6, rooms[2, 2].Severity);
        Assert.Contains(rooms.Cast<Room>(), r => r != rooms[1, 1] && r._SavedData.EntitiesNames.Count > 0);
        Assert.Equal(9, Popups.Map.GetComponentsInChildren<MapTile>(true).Length);
    }

    // J14: a game left by quitting the application comes back from the menu's Continue where it was: Moira still explores.
    [Fact]
    public void J14_ContinueInTheMenuResumesTheSavedGame()
    {
        NewGame();
        // Quitting saves: the current save already holds Moira's new slot before any relaunch.
        Do("rclick Moira (camp)", "click Exploration/Slot0", "quit");
        Assert.Equal("Exploration|0", ES2.LoadDictionary<string, SavedData_Character>(SaveManager.GetSavePrefix(1, -1) + "Characters")["Moira"].SlotId);

        ContinueFromTheMenu();
        Assert.True(SaveManager.Get()._LoadedGame);
        Assert.Equal("Exploration|0", Slot("Moira"));
    }

    // J29: in the built garden, wheat and hemp sown from its popup on two ploughed parcels both grow in the night, which runs
    // to its morning; the morning's save continues from the menu with both crops, and a gardener harvests them.
    [Fact]
    public void J29_TwoCropsSownInTheGardenGrowOverTheNightAndAreHarvestedAfterAContinue()
    {
        NewGame();
        GameFlags.Get().GetFlag("CAMP_ENTITY_Crops").value = true;   // built at the workshop
        Inventory.Get().AddItem("Seeds", 20);
        var parcels = Popups.GardenPopup._Parcels;
        // Growth and ploughing are set so sowing is allowed and the night's growth is measurable.
        parcels[0].Load(new SavedData_GardenParcel { Growth = 70f, Humidity = 60f, Plowing = 100f });   // ploughed, as wet as wheat likes
        parcels[1].Load(new SavedData_GardenParcel { Growth = 70f, Humidity = 40f, Plowing = 100f });   // and as hemp likes
        Do("click Crops (camp)", "click Open the garden", "click Parcel 1/PlantSeed/PlantWheat", "click Parcel 2/PlantSeed/PlantHemp", "wait 2", "key Escape");
        // All 20 seeds go into the two sowings.
        Assert.Equal(0, Items("Seeds"));
        Evening();

        PlayTheNight();
        // The night ends on day 2, time of day 0, the morning.
        Assert.Equal((2, 0), (Day._DayNumber, Day._TimeOfDay));
        // Both crops grew from 70 during the night.
        Assert.All(parcels.Take(2), p => Assert.InRange(p._SavedData.Growth, 80f, 110f));
        Assert.All(parcels.Take(2), p => Assert.NotNull(p.transform.Find("humidityGauge")));   // the popup's gauges outlive their tweens

        ContinueFromTheMenu();
        Assert.Equal(new[] { 1, 0 }, Popups.GardenPopup._Parcels.Take(2).Select(p => (int)p._SavedData.UsedSeed));   // hemp, wheat
        int wheat = Items("Wheat"), hemp = Items("Hemp");
        Do("drag Kari (camp) Crops/Slot0");
        AdvanceTime();
        Assert.True(Items("Wheat") > wheat && Items("Hemp") > hemp);
        // Harvesting empties the parcels.
        Assert.All(Popups.GardenPopup._Parcels.Take(2), p => Assert.Equal(E_GardenSeed.None, p._SavedData.UsedSeed));
    }

    // J15: the morning after a night saves the current game and the new day's checkpoint, the day-1 one kept.
    [Fact]
    public void J15_TheNewDayIsSavedWithItsCheckpoint()
    {
        NewGame();
        Evening();
        PlayTheNight();

        Assert.True(SaveExists(1));
        Assert.True(SaveExists(2));
        Assert.Equal(2, Saved<int>("CurrentDay"));
        Assert.Equal(2, Saved<int>("CurrentDay", 2));
        Assert.Equal(0, Saved<int>("CurrentTimeOfDay", 2));
    }

    // J16: Escape opens the options; their main-menu button saves the game and goes through the loading screen to the menu.
    [Fact]
    public void J16_TheOptionsMainMenuButtonSavesAndLeavesForTheMenu()
    {
        NewGame();
        // The current save is deleted first, so finding it afterwards proves the button wrote it.
        ES2.Delete(SaveManager.GetSaveFilePath(1, -1));
        Assert.False(SaveExists(-1));
        Do("key Escape");
        Assert.True(Popups.OptionsPopup._Visible);

        Do("click MainMenu", "wait 3");
        Assert.True(SaveExists(-1));
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    // A save that can't be loaded leaves the loading overlay up under the fatal-error popup: the HUD refuses clicks, and the
    // popup's OK goes back to the menu.
    [Fact]
    public void BehindTheFatalErrorOfAFailedLoadTheHudRefusesClicks()
    {
        MenuSaveManager.SavePlayerProfileData_Internal(1, new SavedData_PlayerProfile { Name = "Tester", Difficulty = 1 });
        PlayerPrefs.SetInt("LoadProfileIndex", 1);
        PlayerPrefs.SetInt("LoadCheckpointIndex", 7);   // no such save
        _player = new Player(_out);
        _player.Start("Game");
        // The errors of the failed load are cleared, so the assert below sees only what the clicks
        // cause.
        EngineLoop.Errors.Clear();

        Do("click AdvanceTime", "click Options", "wait 1");
        // Neither click took effect: no time advanced and no options opened.
        Assert.False(Day._AdvancingTime || Popups.OptionsPopup._Visible);
        Assert.Empty(EngineLoop.Errors);

        Do("click FatalErrorPopup/Box/Ok", "wait 3");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    // J17: a character picked with the right button goes to the slot clicked next, Escape drops the pick, a drag places
    // another, and Backspace sends everyone back to the first default entities with room.
    [Fact]
    public void J17_CharactersArePickedOrDraggedOntoSlotsAndBackspaceRefillsTheDefaults()
    {
        NewGame();
        Do("rclick Moira (camp)");
        Assert.True(CampEntitiesSlotsManager.Get()._SlotPickingMode);
        Do("key Escape");
        Assert.False(CampEntitiesSlotsManager.Get()._SlotPickingMode);
        Assert.Equal("WaterSupplies|0", Slot("Moira"));

        Do("rclick Moira (camp)", "click Workshop/Slot0", "drag Blodeuwedd (camp) Workshop/Slot1");
        Assert.Equal("Workshop|0", Slot("Moira"));
        Assert.Equal("Workshop|1", Slot("Blodeuwedd"));
        Assert.Equal("Workshop|1", Character("Blodeuwedd")._SavedData.SlotId);

        Do("key Backspace");
        Assert.Equal(new[] { "WaterSupplies|0", "WaterSupplies|1" }, new[] { Slot("Moira"), Slot("Blodeuwedd") });
        Assert.Equal("FruitsHarvesting|0", Slot("Eirik"));
    }

    // J18: a click on a character opens its context actions; "rest in the shelter" sends it there, as the side bar says.
    [Fact]
    public void J18_ACharactersContextActionSendsItToTheShelter()
    {
        NewGame();
        Do("click Eirik (camp)");
        Assert.True(Popups.CActionsPopup._Visible);

        Do("click Rest in the shelter");
        Assert.Equal("Shelter", Character("Eirik").CurrentSlot._OwnerEntity.name);
        Assert.False(Popups.CActionsPopup._Visible);
        var entry = Game.CampHudMiscRef.CharactersSideBar.GetComponentsInChildren<CharacterSideBarEntry>().First(e => e._Character.name == "Eirik");
        Assert.Equal("Shelter", entry.transform.Find("Activity").GetComponent<UILabel>().text);
    }

    // J18: the shelter's context action opens its popup (the night's changes, the head count); Escape closes it and the camp
    // takes clicks again.
    [Fact]
    public void J18_TheShelterOpensItsPopupAndEscapeClosesIt()
    {
        NewGame();
        Do("click Shelter (camp)", "click Open the shelter", "wait 1");
        Assert.True(Shown(Popups.ShelterPopup));
        // Four characters sheltered out of six places.
        Assert.Equal("4/6", Popups.ShelterPopup.transform.Find("Content/Population").GetComponent<UILabel>().text);

        Do("key Escape", "wait 1", "click Eirik (camp)");
        Assert.False(Popups.ShelterPopup._Visible);
        Assert.True(Popups.CActionsPopup._Visible);
    }

    // J19: the exploration camp's context actions switch it to stealthy exploration, its flag set.
    [Fact]
    public void J19_TheExplorationCampSwitchesToStealth()
    {
        NewGame();
        var changing = Game.GetCampEntity("Exploration").GetComponent<CampEntityChangingAction>();
        Assert.Equal(0, changing.CurrentActionIndex);

        Do("click Exploration (camp)", "click Explore stealthily");
        Assert.Equal(1, changing.CurrentActionIndex);
        Assert.True(GameFlags.Get().GetFlag("CAMP_ENTITY_Exploration_StealthMode").value);
    }

    // J20: advancing time runs the assigned actions: Eirik harvests fruits with his skill, tiring; the water carriers fetch water.
    // Morning and afternoon each run the camp's actions before the next step; from the evening, the time goes straight to the
    // night, no action run.
    [Fact]
    public void J20_AdvancingTimeRunsTheAssignedCampActions()
    {
        NewGame();
        var eirik = Character("Eirik");
        float fatigue = eirik._FatigueStateValue, water = WaterSupplies.Get().GetSupplies(E_WaterType.NonPotableWater).Value;
        var label = GameObject.Find("HUD/Day/TimeOfDay").GetComponent<UILabel>();
        var fruits = new List<int> { Items("Fresh Fruits") };
        Assert.Equal(Localization.Get("DayTime_0"), label.text);

        AdvanceTime();
        fruits.Add(Items("Fresh Fruits"));
        Assert.Equal(1, Day._TimeOfDay);
        Assert.Equal(Localization.Get("DayTime_1"), label.text);
        Assert.True(eirik._FatigueStateValue > fatigue);
        Assert.True(WaterSupplies.Get().GetSupplies(E_WaterType.NonPotableWater).Value > water);
        AdvanceTime();
        fruits.Add(Items("Fresh Fruits"));
        Assert.Equal(Localization.Get("DayTime_2"), label.text);
        Assert.True(Day._IsBeforeNight);

        Do("click EndDay");
        fruits.Add(Items("Fresh Fruits"));
        Assert.True(Day._IsNight);
        // Fruits grow in the morning and the afternoon; EndDay runs no action, so the last two
        // counts are equal.
        Assert.True(fruits[0] < fruits[1] && fruits[1] < fruits[2] && fruits[2] == fruits[3], string.Join(", ", fruits));
    }

    // J21: a day played to its end: the night gathers everyone at the fire, and the next morning finds each back where the
    // day had put them (Eirik at the herbalist's), under the day's weather.
    [Fact]
    public void J21_TheNightLeadsToTheNextMorningWithEveryoneBackAtWork()
    {
        NewGame();
        Do("drag Eirik (camp) Herbalist/Slot0");
        // The slots are read before the night, to compare them with where everyone is the next
        // morning.
        var slots = new[] { "Moira", "Blodeuwedd", "Eirik", "Kari" }.Select(Slot).ToArray();
        var steps = new List<string>();
        PlayTheNight(step =>
        {
            steps.Add(step);
            if (step != "water") return;
            Assert.All(CharactersManager.Get()._Characters, c => Assert.Equal("NightFireCamp", c.CurrentSlot._OwnerEntity.name));
            Assert.Equal("Share the water", GameObject.Find("nightTimeStepsTitle").GetComponent<UILabel>().text);
        });

        Assert.Equal((2, 0), (Day._DayNumber, Day._TimeOfDay));
        Assert.Equal(new[] { "WaterSupplies|0", "WaterSupplies|1", "Herbalist|0", "FruitsHarvesting|1" }, slots);
        Assert.Equal(slots, new[] { "Moira", "Blodeuwedd", "Eirik", "Kari" }.Select(Slot));
        Assert.Contains("water", steps);
        Assert.Equal("weather", steps.Last());
    }

    // J22: the repairs popup's button on the shelter burns one wood and raises its condition, as its row shows.
    [Fact]
    public void J22_RepairingTheShelterUsesWoodAndRaisesItsCondition()
    {
        NewGame();
        var shelter = Game.GetCampEntity("Shelter");
        // Lowered by 30 first, so the repair has room to raise the condition.
        shelter.AddToCondition(-30f);
        float condition = shelter.Condition;
        int wood = Items("Wood");

        Do("click Repairs", "click Screen3");   // the tavern is not built yet
        Assert.True(Popups.CampEntitiesConditionPopup.transform.Find("Pages/Page3/Tavern/NotBuilt").gameObject.activeInHierarchy);
        Do("click Screen1", "click Repair Shelter");
        Assert.Equal(wood - 1, Items("Wood"));
        Assert.True(shelter.Condition > condition);
        var row = Popups.CampEntitiesConditionPopup.transform.Find("Pages/Page1/Shelter");   // shows the repair at once
        // The label rounds up: a condition of 70.2 reads "(71%)".
        Assert.EndsWith("(" + Mathf.Ceil(shelter.Condition) + "%)", row.Find("Built/textlbl").GetComponent<UILabel>().text);
        // The gauge runs from 0 to 1, the condition from 0 to 100; they are compared to three
        // decimals.
        Assert.Equal(shelter.Condition / 100f, row.Find("Built/gauge").GetComponent<UIProgressBar>().value, 3);
    }

    // J23: a use wears the grounds down, as their popup shows; the shipwreck runs out as its data says (ten scavenging
    // stages): its last use, with two scavengers, shows the removal popup, closes its slots (a drop there is refused) and
    // sends both to default entities, where they do not work again in that turn.
    [Fact]
    public void J23_UseWearsTheGroundsAndTheLastUseRemovesTheAction()
    {
        NewGame();
        var wreck = Game.GetCampEntity("ShipWreck");
        Assert.Equal(10, wreck._Action.NbUses);
        Do("drag Eirik (camp) Herbalist/Slot0", "drag Moira (camp) ShipWreck/Slot0", "drag Kari (camp) ShipWreck/Slot1");
        var herbs = Game.GetCampEntity("Herbalist");
        float attrition = herbs.Attrition;
        // One use left, with the stage flags moved from the first to the tenth, is the state after
        // nine scavenges.
        wreck._Action.NbUses = 1;   // nine scavenges done: the last stage is next
        GameFlags.Get().GetFlag("CAMP_ENTITY_ACTION_ShipWreckScavenge1").value = false;
        GameFlags.Get().GetFlag("CAMP_ENTITY_ACTION_ShipWreckScavenge10").value = true;
        // Errors from the setup are cleared, so the assert below sees only those of this turn.
        EngineLoop.Errors.Clear();

        Do("click AdvanceTime");
        Until(() => Shown(Popups.EntityRemovePopup), 60f);
        Assert.Equal("The shipwreck is empty", Popups.EntityRemovePopup.transform.Find("Title").GetComponent<UILabel>().text);
        Do("click Ok");
        Until(() => !Day._AdvancingTime, 60f);
        Assert.Empty(EngineLoop.Errors);   // no HUD woke on an entity that has characters but no action
        Assert.True(GameFlags.Get().GetFlag("CAMP_ENTITY_ACTION_ShipWreckScavengeEmpty").value);
        Assert.Null(wreck._Action);
        Assert.False(wreck._Slots[0].enabled);
        Assert.Equal(new[] { "WaterSupplies|0", "FruitsHarvesting|0" }, new[] { Slot("Moira"), Slot("Kari") });
        // Their only activity is the shipwreck; being sent to default entities added no work in
        // that turn.
        Assert.All(new[] { "Moira", "Kari" }, c => Assert.Equal(new[] { "ShipWreck" }, Character(c)._SavedData.Statistics.ActivitiesCount.Keys));
        Do("drag Eirik (camp) ShipWreck/Slot0");
        Assert.Equal("Herbalist|0", Slot("Eirik"));

        // The herbs lost between 4 and 8 points of attrition to Eirik's one use.
        Assert.InRange(attrition - herbs.Attrition, 4f, 8f);
        Do("click Attrition", "wait 1");   // the grounds' popup shows what is left of the herbs Eirik picked
        Assert.Equal(Mathf.CeilToInt(herbs.Attrition) + "%",
            Popups.CampEntitiesAttritionPopup.transform.Find("Rows/Herbalist/valueDisplay").GetComponent<UILabel>().text);
    }

    // J28: a forge recipe half made goes on after the game is saved and loaded: its materials are taken once, and the forge
    // gives its items.
    [Fact]
    public void J28_AHalfForgedRecipeGoesOnAfterASaveAndLoad()
    {
        NewGame();
        GameFlags.Get().GetFlag("CAMP_ENTITY_Forge").value = true;   // built
        Do("wait 1", "click Forge (camp)", "click Forge", "click Category_Materials", "click Recipe_Arrow15", "click Ok", "drag Eirik (camp) Forge/Slot0");
        AdvanceTime();
        // The craft is partly done: more than nothing and short of the whole.
        Assert.InRange(DataForgingRecipes.GetForgingRecipe("Recipe_Arrow15").CurrentCraftValue, 1f, 59f);
        int wood = Items("Wood"), arrows = Items("Arrows");
        Do("quit");

        RestartOnTheCurrentSave();
        EngineLoop.Errors.Clear();
        AdvanceTime();
        Assert.Empty(EngineLoop.Errors);
        // Wood is unchanged after the load because the materials were taken once, at the start;
        // finishing gives 15 arrows.
        Assert.Equal((wood, arrows + 15), (Items("Wood"), Items("Arrows")));
    }

    // J59: a new game that keeps the tutorial guides the first morning: each note read and each control it names clears its
    // step; "Advance time" stays off until the four characters are on the slots it names and the sawmill is chosen, and the
    // morning it ends leads to the map.
    [Fact]
    public void J59_TheTutorialKeepsAdvanceTimeOffUntilItsFirstMorningIsDone()
    {
        NewGame(tutorial: true);
        static bool Tuto(string step) => GameFlags.Get().GetFlag("MISC_Tutorial_" + step).value;
        Assert.True(Tuto("Introduction"));
        Do("click TutorialOk", "click WaterFire", "click LightFire", "click PurifyWater", "key Escape", "wait 1");
        Assert.True(Tuto("WaterFirePopupTutoFinished"));
        Do("click CampScreen0", "click SideBarToggle", "wait 1", "drag Moira (camp) ShipWreck/Slot0", "drag Blodeuwedd (camp) WaterSupplies/Slot0",
            "drag Eirik (camp) Workshop/Slot0", "click Workshop (camp)", "click Craft", "click Category_Sawmill", "click Ok", "wait 1",
            "click Repairs", "wait 1", "key Escape", "wait 1");
        Assert.True(Tuto("DragKariToExplorationCamp"));
        // Still off with three of the four characters placed and the sawmill chosen; Kari's drop
        // is the last step.
        Assert.False(Game.ButtonsRef.AdvanceTimeBtn.isEnabled);

        Do("drag Kari (camp) Exploration/Slot0");
        Assert.True(Game.ButtonsRef.AdvanceTimeBtn.isEnabled);
        AdvanceTime();
        Assert.True(Tuto("OpenMap"));
        Assert.False(Tuto("MorningDayOne"));
    }

    // ---------------- the rules ----------------

    // The tutorial's first fight (the step the first night leaves waiting) holds the fighters until its two notes are read.
    [Fact]
    public void TheTutorialsFirstFightWaitsForItsTwoNotes()
    {
        NewGame(tutorial: true);
        GameFlags.Get().GetFlag("MISC_Tutorial_WaitingForFight").value = true;
        BattleLauncher.Get().TryLaunchBattle("AbandonedTent-Fight");
        Do("wait 1", "click Kari", "click Validate", "wait 8");
        var battle = ObdeVo.Battle.BattleManager.Get();
        // The fighters are held while the two tutorial notes are unread.
        Assert.True(battle.BlockAllInput);
        Do("click TutorialDisplayFightTuto1/TutorialOk", "click TutorialDisplayFightTuto2/TutorialOk", "wait 1");
        Assert.True(GameFlags.Get().GetFlag("MISC_Tutorial_Finished").value);
        Assert.False(battle.BlockAllInput);
    }

    // A character dropped on an occupied slot swaps places with its occupant; dropped on no slot, it stays; while time
    // advances, a drag does nothing.
    [Fact]
    public void DroppingOnAnOccupiedSlotSwapsAndElsewhereOrWhileTimeAdvancesChangesNothing()
    {
        NewGame();
        Do("drag Moira (camp) FruitsHarvesting/Slot0");
        Assert.Equal("FruitsHarvesting|0", Slot("Moira"));
        Assert.Equal("WaterSupplies|0", Slot("Eirik"));
        Assert.Same(Character("Moira"), Game.GetCampEntity("FruitsHarvesting")._Slots[0].AssignedCharacter);
        Assert.Same(Character("Eirik"), Game.GetCampEntity("WaterSupplies")._Slots[0].AssignedCharacter);

        // The AdvanceTime button is no slot, so the drop changes nothing.
        Do("drag Blodeuwedd (camp) AdvanceTime");
        Assert.Equal("WaterSupplies|1", Slot("Blodeuwedd"));

        // The click starts advancing time, and the drag during it is ignored.
        Do("click AdvanceTime", "drag Blodeuwedd (camp) Workshop/Slot0");
        Assert.Equal("WaterSupplies|1", Slot("Blodeuwedd"));
        Assert.False(CampEntitiesSlotsManager.Get()._SlotPickingMode);
    }

    // What the save holds comes back on load, part by part: rooms, camp entities, flags, characters, resources, the day, misc.
    [Fact]
    public void EveryPartOfTheSaveComesBackOnLoad()
    {
        NewGame();
        var room = LevelData.Get()._Rooms[0, 0];
        // Half explored, so a reset to 0 or a jump to full would both show.
        room.ExploredValue = room._ExplorationNeededValue / 2f;
        Game.GetCampEntity("Shelter").AddToCondition(-25f);
        Game.GetCampEntity("Hunting").AddToAttrition(-30f);
        Game.GetCampEntity("Workshop").TargetedByStorm = true;   // by a storm night, for the next camp actions
        Game.GetCampEntity("Exploration").GetComponent<CampEntityChangingAction>().CurrentActionIndex = 1;
        GameFlags.Get().GetFlag("MISC_Info_AttritionPopup").value = true;
        Character("Blodeuwedd").CurrentSlot = Game.GetCampEntity("Workshop")._Slots[1];
        Character("Blodeuwedd").AddToStateValueFromId("Hunger", 30f);
        WaterSupplies.Get().AddToSupplies(E_WaterType.PotableWater, -2f);
        FireIntensityManager.Get().Value = 37f;
        Inventory.Get().AddItem("Rope", 4);
        Day.Load(3, 1);
        Day._WeatherManager.Weather = E_Weather.Rain;
        Game._Timer.GlobalTimer = 5000f;
        // Values are read back after setting, not assumed, because setters may clamp them. The
        // order must match the array read after the load: true is TargetedByStorm, 1 the action
        // index, the second true the flag.
        var expected = new object[]
        {
            room.ExploredValue, Game.GetCampEntity("Shelter").Condition, Game.GetCampEntity("Hunting").Attrition, true, 1, true, "Workshop|1",
            Character("Blodeuwedd")._HungerStateValue, WaterSupplies.Get().GetSupplies(E_WaterType.PotableWater).Value, 37f, Items("Rope"), 3, 1, E_Weather.Rain,
        };
        SaveManager.Get().Save(false, true);

        RestartOnTheCurrentSave();

        Assert.True(SaveManager.Get()._LoadedGame);
        Assert.Equal(expected, new object[]
        {
            LevelData.Get()._Rooms[0, 0].ExploredValue, Game.GetCampEntity("Shelter").Condition, Game.GetCampEntity("Hunting").Attrition, Game.GetCampEntity("Workshop").TargetedByStorm,
            Game.GetCampEntity("Exploration").GetComponent<CampEntityChangingAction>().CurrentActionIndex, GameFlags.Get().GetFlag("MISC_Info_AttritionPopup").value,
            Slot("Blodeuwedd"), Character("Blodeuwedd")._HungerStateValue, WaterSupplies.Get().GetSupplies(E_WaterType.PotableWater).Value, FireIntensityManager.Get().Value,
            Items("Rope"), Day._DayNumber, Day._TimeOfDay, Day._WeatherManager.Weather,
        });
        // The timer keeps counting while the game restarts and settles, so up to 100 seconds more
        // is allowed.
        Assert.InRange(Game._Timer.GlobalTimer, 5000f, 5100f);
    }

    // The night's order: its dialogue first; then the day's hunger, before the water is shared; then the food; the fire
    // burns down and the camp wears only after the sharing, and the new day starts with the weather.
    [Fact]
    public void TheNightFeedsThenSharesThenBurnsTheFireThenStartsTheDay()
    {
        NewGame();
        Evening();
        // The fire starts at 50, so its burning down during the night can be seen.
        FireIntensityManager.Get().Value = 50f;
        var moira = Character("Moira");
        var shelter = Game.GetCampEntity("Shelter");
        float hunger = moira._HungerStateValue, fire = FireIntensityManager.Get().Value, condition = shelter.Condition;
        var seen = new List<string>();
        // Each stop is tagged with what has changed since the evening, and with day 2 once it has
        // begun.
        PlayTheNight(step => seen.Add(step + (moira._HungerStateValue > hunger ? " hungrier" : "") + (FireIntensityManager.Get().Value < fire ? " cooler" : "")
            + (shelter.Condition < condition ? " worn" : "") + (Day._DayNumber == 2 ? " day 2" : "")));

        // Rotten-food stops appear only when food spoils, and a tag repeated by consecutive stops
        // counts once, so the sequence stays fixed.
        Assert.Equal(new[] { "dialogue", "water hungrier", "food hungrier", "weather hungrier cooler worn day 2" },
            seen.Where((s, i) => !s.StartsWith("rotten") && (i == 0 || s != seen[i - 1])));
    }

    // J60: a storm night targets the camp's built entities that have a condition; the next camp actions lower each one idle
    // that day by the storm damage the weather popup announced.
    [Fact]
    public void J60_AStormNightLowersTheCampEntitiesConditionAsItsPopupAnnounced()
    {
        NewGame();
        Do("key Pause", "key W", "key W", "key W", "key Pause");
        Assert.Equal(E_Weather.Storm, Day._WeatherManager.Weather);
        string announced = null;
        // ??= keeps the first non-null value, so only the weather stop's announcement is captured.
        PlayTheNight(step => announced ??= step == "weather" ? Popups.WeatherPopup.transform.Find("campEntityEffectsHolder/conditionEffects/Text").GetComponent<UILabel>().text : null);
        // Bracketed markup tags are stripped before the numbers are taken, so their contents
        // aren't read as damage. A text saying 3 to 5 gives {3, 5}.
        var damage = System.Text.RegularExpressions.Regex.Matches(System.Text.RegularExpressions.Regex.Replace(announced, @"\[[^\]]*\]", ""), @"\d+(\.\d+)?")
            .Select(m => float.Parse(m.Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        // The idle entities are those the storm damages: built, with a condition, and with no one
        // working there.
        var idle = Logic.Get().CampRoom.CampEntitiesExecutionOrder.Where(e => e._IsBuilt && e.UsesConditionSystem && !e._HasAssignedCharacters).ToList();
        var before = idle.Select(e => e.Condition).ToList();

        Do("click AdvanceTime");
        // Up to 180 seconds, since the storm's camp actions run slower than a plain turn.
        Until(() => !Day._AdvancingTime, 180f);
        Assert.Equal(2, damage.Length);
        Assert.True(idle.Count >= 3);
        // Each idle entity's loss lies within the announced range, give or take 0.01 for float
        // rounding.
        Assert.All(idle.Select((e, i) => before[i] - e.Condition), loss => Assert.InRange(loss, damage[0] - 0.01f, damage[1] + 0.01f));
    }
}
