/*
 * Checks the rules under exploration in two ways. WorldTests builds single objects (condition
 * lists, quests, tutorial steps, a weather manager on a DayManager) and flips GameFlags directly.
 * WorldTestsInGame starts the full Game scene through the InGame helpers and drives it with typed
 * Player commands. InGame.Start sets the prefs the game reads, clears the static quest list, and
 * runs the game until its Logic reports started. The other helpers advance game time until a line,
 * answer or popup is visible before clicking, and TravelTo uses the debug key that unlocks every
 * room, so a test can reach any room by its map tile.
 */
using System.Collections.Generic;
using System.Linq;
using ObdeVo;
using UnityEngine;
using Xunit;
using static Host.SceneKit;
using Object = UnityEngine.Object;

// The rules under exploration, quests, the tutorial and the weather: condition lists on flags, quest validation,
// tutorial steps, the weather's day-to-day tables.
public class WorldTests : EngineTestBase
{
    // The flags live in static tables: every test starts them from their start values.
    public WorldTests()
    {
        // Init puts the flags back to their start values, so a flag set in one test does not leak
        // into the next.
        new GameObject("GameFlags").AddComponent<GameFlags>().Init();
    }

    static GameFlag Flag(string id) => GameFlags.Get().GetFlag(id);

    // A DayManager as the scene holds it (its Awake looks for the LUT mask under the day-time camera filter), on day `day`.
    internal static DayManager Day(int day)
    {
        var go = new GameObject("DayManager");
        // The object stays inactive while components are added, so Awake runs only at
        // SetActive(true), when the camera filter and the Mask child are already in place.
        go.SetActive(false);
        var dm = go.AddComponent<DayManager>();
        dm.DayTimeCamFilter = go.AddComponent<AmplifyColorEffect>();
        new GameObject("Mask").AddComponent<LutMaskGenerator>().transform.SetParent(go.transform, false);
        go.SetActive(true);
        // The day number is a private field, so it is written through SceneKit.Set.
        Set(dm, "_dayNumber", day);
        return dm;
    }

    [Fact]
    public void ADynamicConditionListSignalsOnlyWhenItsWholeValueFlips()
    {
        // The list is met while FREYJA-MET is true and MISC_FreyjaTabletGet is false.
        var list = new DataConditionList(DataCondition.Flag("FREYJA-MET"), DataCondition.Not(DataCondition.Flag("MISC_FreyjaTabletGet")));
        // In Dynamic mode the list follows its flags and raises Changed with its new whole value.
        list.SetEventsType(E_DataConditionEventsType.Dynamic);
        var seen = new List<bool>();
        list.Changed += (l, e) => seen.Add(e.Value);

        Flag("FREYJA-MET").value = true;           // met: true and not false
        Flag("MISC_FreyjaTabletGet").value = true; // the negated flag breaks it
        Flag("FREYJA-MET").value = false;          // still unmet: no signal

        // Three flag changes give only two signals, because the third leaves the list unmet, as it
        // already was.
        Assert.Equal(new[] { true, false }, seen);
        Assert.False(list.AreConditionsMet());
    }

    [Fact]
    public void AQuestValidatedBeforeItIsShownReportsBothWhenItAppearsAndItsCategoryWhenAllAreDone()
    {
        // Both quests can be shown once FREYJA-MET holds; T1 is validated by the tablet flag and
        // T2 by the read flag.
        var tablet = new DataQuest("T1", new DataConditionList(DataCondition.Flag("FREYJA-MET")), new DataConditionList(DataCondition.Flag("MISC_FreyjaTabletGet")));
        var read = new DataQuest("T2", new DataConditionList(DataCondition.Flag("FREYJA-MET")), new DataConditionList(DataCondition.Flag("FreyjaTabletRead")));
        var category = new DataQuestCategory("Freyja", "", "", tablet, read);
        var seen = new List<string>();
        // Each event is recorded as the quest, the event ID, and "all" when it also validated the
        // whole category.
        category.QuestChanged += (c, e) => seen.Add((e.Quest == tablet ? "T1 " : "T2 ") + e.ChangedEventArgs.EventID + (e.CategoryValidated ? " all" : ""));
        category.Init();
        try
        {
            Flag("MISC_FreyjaTabletGet").value = true; // not shown yet: nothing to report
            Assert.Empty(seen);
            Flag("FREYJA-MET").value = true;
            Flag("FreyjaTabletRead").value = true;
            Flag("FREYJA-MET").value = false;          // once shown, a quest stays in the log

            // T1 was validated before it could be shown, so both of its events arrive together
            // when it appears; T2's validation also completes the category.
            Assert.Equal(new[] { "T1 CanBeDisplayed", "T1 Validated", "T2 CanBeDisplayed", "T2 Validated all" }, seen);
            Assert.True(tablet._CanBeDisplayed && category._Validated);
        }
        finally { category.Clear(); }
    }

    [Fact]
    public void ATutorialStepWithoutExitConditionEntersOnItsFlagAndLeavesWhenItDrops()
    {
        // The step's own flag is its entry: entering sets ExpandSideBar, and leaving sets
        // BoilWater.
        var step = Tutorial.Step("MISC_Tutorial_GoToShipwreck").AddInFlagChange("MISC_Tutorial_ExpandSideBar", true)
            .AddOutFlagChange("MISC_Tutorial_BoilWater", true);
        step.Init();

        Flag("MISC_Tutorial_GoToShipwreck").value = true;
        Assert.True(Flag("MISC_Tutorial_ExpandSideBar").value);
        Assert.False(Flag("MISC_Tutorial_BoilWater").value);

        // With no exit condition, dropping the entry flag is what ends the step.
        Flag("MISC_Tutorial_GoToShipwreck").value = false;
        Assert.True(Flag("MISC_Tutorial_BoilWater").value);
        step.OnDestroy();
    }

    [Fact]
    public void ATutorialStepWhoseExitIsAlreadyMetPassesStraightThrough()
    {
        var step = Tutorial.Step("MISC_Tutorial_ExpandSideBar")
            .SetOutCondition(DataCondition.Flag("MISC_CharacterSideBar_Displayed"))
            .AddInFlagChange("MISC_Tutorial_GoToShipwreck", true)
            .AddOutFlagChange("MISC_Tutorial_ExpandSideBar", false);
        step.Init();
        // The exit condition already holds before the step is entered.
        Flag("MISC_CharacterSideBar_Displayed").value = true;

        // Entering runs the in change, and since the exit is already met, also the out change,
        // which clears the step's own flag again.
        Flag("MISC_Tutorial_ExpandSideBar").value = true;

        Assert.True(Flag("MISC_Tutorial_GoToShipwreck").value);
        Assert.False(Flag("MISC_Tutorial_ExpandSideBar").value);
        step.OnDestroy();
    }

    [Fact]
    public void ASkippedTutorialOnANewGameClearsItsElementsAndNeverStarts()
    {
        var tutorial = new Tutorial();
        tutorial.Init(true, false);
        tutorial.StartTuto();

        // DestroyAll is set, and the first step's flag stays unset.
        Assert.True(Flag("MISC_Tutorial_DestroyAll").value);
        Assert.False(Flag("MISC_Tutorial_LightFire").value);
    }

    static DataFloatToFloatTable NextWeather(E_Weather next)
    {
        var t = ScriptableObject.CreateInstance<DataFloatToFloatTable>();
        // A table with a single row, whose value is the number of the next weather.
        Set(t, "Table", new List<DataFloatToFloat> { new DataFloatToFloat { ValueThreshold = 1f, FloatValue = (float)next } });
        return t;
    }

    [Fact]
    public void TheWeatherHoldsUntilItsStartDayThenFollowsTheTableOfTodaysWeather()
    {
        var day = Day(1);
        var weather = new WeatherManager();
        // One table per current weather; the asserts below chain through them: from Sun the next
        // day is Rain, and from Rain it is Storm.
        Set(weather, "_probabilities", new[] { NextWeather(E_Weather.Rain), NextWeather(E_Weather.Storm), NextWeather(E_Weather.Sun), NextWeather(E_Weather.Drought) });

        // On day 1, before the start day, the weather stays Sun.
        weather.ComputeDayWeather();
        Assert.Equal(E_Weather.Sun, weather.Weather);

        // From day 2, each call reads the table of the current weather, so every result feeds the
        // next call.
        Set(day, "_dayNumber", 2);
        weather.ComputeDayWeather();
        Assert.Equal(E_Weather.Rain, weather.Weather);
        weather.ComputeDayWeather();
        Assert.Equal(E_Weather.Storm, weather.Weather);
    }
}

// The Game scene as the start builds it (a new game, no intro), played with typed commands.
internal static class InGame
{
    /// <summary>
    /// Runs the game in one-second steps, at most 90, until Logic exists and reports started, then
    /// asserts it did, so no test goes on with a game that never started.
    /// </summary>
    internal static Host.Player Start(System.IO.StringWriter screen, bool skipTuto = true)
    {
        new GameObject("GameFlags").AddComponent<GameFlags>();
        // The quests are static, so they are cleared here.
        ObdeVo.DataQuests.Clear(); // what quitting an earlier game does (the quests are static)
        PlayerPrefs.SetInt("SkipIntro", 1);
        // The intro is skipped so the scene goes straight to play; skipTuto false lets J59 watch
        // the tutorial start.
        PlayerPrefs.SetInt("SkipTuto", skipTuto ? 1 : 0);
        GameOverTests.UseGameResources();
        Host.Scenes.RegisterAll();
        var player = new Host.Player(screen);
        player.Start("Game");
        // Logic may not exist yet in the first steps, hence the null check before reading
        // _IsStarted.
        for (int i = 0; i < 90 && !(Logic.Get(true) != null && Logic.Get()._IsStarted); i++) player.Run(1f);
        Assert.True(Logic.Get()._IsStarted);
        return player;
    }

    internal static void Do(this Host.Player player, params string[] commands)
    {
        // The commands run in order, and each Do result is ignored.
        foreach (var c in commands) player.Do(c);
    }

    internal static GameFlag Flag(string id) => GameFlags.Get().GetFlag(id);

    // Game time passes until the condition holds (at most `seconds`).
    internal static bool RunUntil(this Host.Player player, System.Func<bool> done, float seconds = 10f)
    {
        // Game time advances in 0.25-second steps, so the default 10 seconds allows up to 40
        // steps; the final call decides the result, so a condition met on the last step still
        // counts.
        for (float t = 0f; t < seconds && !done(); t += 0.25f) player.Run(0.25f);
        return done();
    }

    // The line is typed out, then the player clicks to go on.
    internal static void Next(this Host.Player player)
    {
        var popup = Logic.Get().PopupsRef.DialoguePopup;
        // The click waits for the ClickToContinue object under the popup's TextBox to become
        // visible.
        player.RunUntil(() => Host.Player.Visible(popup.transform.Find("TextBox/ClickToContinue").gameObject));
        player.Do("click Continue");
    }

    // The dialogue's answer `choice` is clicked once the answers are up.
    internal static void Answer(this Host.Player player, int choice)
    {
        var popup = Logic.Get().PopupsRef.DialoguePopup;
        player.RunUntil(() => Host.Player.Visible(popup.transform.Find("Responses/Choices/Choice" + choice).gameObject));
        // The choices are named Choice1, Choice2 and so on, so the number is the answer's
        // position.
        player.Do("click Choice" + choice);
    }

    // The map tile of the room of that type and severity.
    internal static string Tile(E_RoomType type, int severity)
    {
        // Cast<Room> lets LINQ run over _Rooms; First throws when no room has that type and
        // severity.
        var pos = LevelData.Get()._Rooms.Cast<Room>().First(r => r.RoomType == type && r.Severity == severity).MapPosition;
        // A room at map position (1, 0) gives "Tile_1,0", the name the map's tiles are clicked by.
        return string.Format("Tile_{0},{1}", pos.x, pos.y);
    }

    // With every room unlocked (F5 in debug mode), the party travels to that room.
    internal static void TravelTo(this Host.Player player, string tile)
    {
        // Pause turns on debug mode, so F5 can unlock every room before the map is opened and the
        // tile clicked.
        player.Do("key Pause", "key F5", "click Map", "click " + tile);
        // Three seconds of game time let the journey finish before the tile is clicked again.
        player.Run(3f);
        player.Do("click " + tile);   // the map closes on the room the party is in
    }

    // A conversation started as its entity's "Inspect" does, read to the line where it waits for a click.
    internal static void Talk(this Host.Player player, string title)
    {
        // The party's first character is passed as the one talking; the title is a dialogue path
        // such as VALIDATED/RoomEntities/Entity_Grave/0.
        Logic.Get().PopupsRef.DialoguePopup.StartDialogue(title, CharactersManager.Get()._Characters[0]);
        player.Run(3f);
    }
}

// J39-J41, J58-J61, J64, J65, J68-J70: each job from the start, as a player types it.
public class WorldTestsInGame : EngineTestBase
{
    /// <summary>
    /// Holds the Player's screen output; Dump writes only the last 6000 characters of it to the
    /// test output.
    /// </summary>
    readonly System.IO.StringWriter _screen = new System.IO.StringWriter();
    readonly Xunit.Abstractions.ITestOutputHelper _o;
    public WorldTestsInGame(Xunit.Abstractions.ITestOutputHelper o) { _o = o; }
    void Dump(Host.Player p) { p.Show(); var t = _screen.ToString(); _o.WriteLine(t.Length > 6000 ? t.Substring(t.Length - 6000) : t); }
    /// <summary>
    /// Rooms are looked up by map position, the same x and y that appear in the tile names.
    /// </summary>
    static Room RoomAt(int x, int y) => Room.GetRoomAtPos(new Vector2(x, y));

    [Fact]
    public void J39_ClickingAnExplorableTileOfTheMapMakesItTheRoomBeingExplored()
    {
        var player = InGame.Start(_screen);
        // Without travelling there, clicking an explorable tile makes that room the one being
        // explored.
        player.Do("click Map", "click Tile_1,0");

        Assert.Equal(RoomAt(1, 0), Logic.Get().CurrentlyExploredRoom);
        Assert.Equal("Meadow 1 (explorable 0%, being explored)", Caption("Tile_1,0"));
    }

    static string Caption(string tile) => GameObject.Find(tile).GetComponentInChildren<UILabel>().text;

    [Fact]
    public void J40_TravellingToAnExploredRoomOpensItAndTheCampButtonBringsThePartyBack()
    {
        var player = InGame.Start(_screen);
        // In debug mode, the first click on the tile travels there.
        player.Do("key Pause", "key F5", "click Map", "click Tile_1,0");
        player.Run(3f);
        Assert.Equal(RoomAt(1, 0), Logic.Get().CurrentRoom);
        Assert.False(InGame.Flag("MISC_CurrentRoomIsCamp").value);

        player.Do("click Tile_1,0", "click AdvanceTime");   // a room's HUD has no time buttons
        Assert.Equal(0, DayManager.Get()._TimeOfDay);                    // still the morning
        Assert.False(Host.Player.Visible(Logic.Get().ButtonsRef.EndDayBtn.gameObject));

        player.Do("click BackToCamp");
        player.Run(3f);
        Assert.Equal(Logic.Get().CampRoom, Logic.Get().CurrentRoom);
        Assert.True(InGame.Flag("MISC_CurrentRoomIsCamp").value);
        Assert.True(Host.Player.Visible(Logic.Get().ButtonsRef.AdvanceTimeBtn.gameObject));
    }

    [Fact]
    public void J41_AnEntityInspectedThenUsedUpGivesItsLootAndLeavesTheRoom()
    {
        var player = InGame.Start(_screen);
        player.TravelTo(InGame.Tile(E_RoomType.Meadow, 1));
        var room = Logic.Get().CurrentRoom;
        var wheat = room._Entities.First(e => e.name == "Entity_Wheat");
        // Wood is counted beforehand, so the check below measures only the gain.
        int wood = Inventory.Get().GetItemQuantity("Wood");

        player.Do("click Wild wheat", "click Slot0/CActionButton", "click Choice1", "click Validate");   // Inspect
        player.Next();
        player.Answer(1);                                                                                 // "Cut an armful."
        player.Next();
        player.RunUntil(() => !Logic.Get().PopupsRef.DialoguePopup._Visible);
        Assert.True(Inventory.Get().GetItemQuantity("Wheat") >= 2);

        player.Do("click Wild wheat");
        var actions = Logic.Get().PopupsRef.CActionsPopup.GetComponentsInChildren<CActionButton>().Where(b => Host.Player.Visible(b.gameObject));
        // After the inspection only Inspect and Scavenge are shown, so Slot1 below is Scavenge.
        Assert.Equal(new[] { "Inspect", "Scavenge" }, actions.Select(b => b.CAction._Name));
        player.Do("click Slot1/CActionButton", "click Choice1", "click Validate");                       // Scavenge, once
        player.Run(1f);

        // Scavenging gives 2 to 4 wood, and the used-up entity is removed from both the live list
        // and the room's saved entity names.
        Assert.InRange(Inventory.Get().GetItemQuantity("Wood") - wood, 2, 4);
        Assert.DoesNotContain(wheat, room._Entities);
        Assert.DoesNotContain("Entity_Wheat", room._SavedData.EntitiesNames);
    }

    [Fact]
    public void J48_ARecruitsConversationBringsTheRecruitIntoTheCampWithThePopup()
    {
        var player = InGame.Start(_screen);
        player.TravelTo(InGame.Tile(E_RoomType.Forest, 2));
        var room = Logic.Get().CurrentRoom;
        // The forest room of severity 2 holds the recruit's entity before the talk.
        Assert.Contains(room._Entities, e => e.name == "Entity_Tomoe");

        player.Do("click Tomoe", "click Slot0/CActionButton", "click Choice1", "click Validate");   // Inspect
        player.Next();
        player.Answer(1);                                                                           // "Offer a place at the camp."
        player.Next();
        // Two more lines are read before the recruitment popup shows.
        player.Next();
        var popup = Logic.Get().PopupsRef.CharactersRecrutedPopup;
        Assert.True(player.RunUntil(() => popup._Visible));

        var tomoe = CharactersManager.Get().GetCharacter("LadyTomoe", false);
        Assert.NotNull(tomoe);
        Assert.Contains("(LadyTomoe's face)", popup.GetComponentsInChildren<UILabel>().Select(l => l.text));
        // Once recruited, she is no longer an entity in the room.
        Assert.DoesNotContain(room._Entities, e => e.name == "Entity_Tomoe");
        player.Do("click OK");
        Assert.NotNull(tomoe.CurrentSlot);   // a camp slot while the party is still in her room
    }

    // Five in a shelter for six: the pair's joining choice is refused, they are left where they are and can be met again.
    [Fact]
    public void J48_APairsJoiningChoiceIsRefusedWithoutRoomForBoth()
    {
        var player = InGame.Start(_screen);
        CharactersManager.Get().AddCharacter("Eustache", null);
        player.TravelTo(InGame.Tile(E_RoomType.Forest, 2));

        player.Do("click Yaghoub and Parvaneh", "click Slot0/CActionButton", "click Choice1", "click Validate");   // Inspect
        player.Next();
        player.Answer(1);                                                                                           // "Offer a place at the camp."
        // The joining answer stays on screen but cannot be clicked.
        Assert.False(Logic.Get().PopupsRef.DialoguePopup.transform.Find("Responses/Choices/Choice1").GetComponent<UIButton>().isEnabled);
        player.Answer(2);                                                                                           // "Leave them be."
        player.Next();
        player.RunUntil(() => !Logic.Get().PopupsRef.DialoguePopup._Visible);

        Assert.Null(CharactersManager.Get().GetCharacter("Parvaneh", false));
        Assert.Contains(Logic.Get().CurrentRoom._Entities, e => e.name == "Entity_YaghoubParvaneh");
    }

    [Fact]
    public void J58_AQuestValidatedInPlayShowsDoneOnTheHudAndInTheLogWhichCanHideIt()
    {
        var player = InGame.Start(_screen);
        player.TravelTo(InGame.Tile(E_RoomType.Beach, 1));
        player.Do("click Stranded barrels", "click Slot0/CActionButton", "click Choice1", "click Validate");
        player.Next();                                                     // the barrels' line sets QUEST_GENERAL-CAMP-2

        // The new game's quests may still be passing on the banner: wait for General1 shown done (struck out, checked).
        var banner = GameObject.Find("QuestChange").transform;
        string general1 = Localization.Get("Quest_Desc_General1");
        // This allows up to 20 seconds of game time for the banner to show General1 struck out
        // with [s] tags, along with its Done mark.
        Assert.True(player.RunUntil(() => Host.Player.Visible(banner.gameObject) && banner.Find("Quest/Text").GetComponent<UILabel>().text == "[s]" + general1 + "[/s]"
            && Host.Player.Visible(banner.Find("Quest/Done").gameObject), 20f));

        // The result is not asserted, so the clicks below go ahead after 20 seconds either way.
        player.RunUntil(() => !Logic.Get().IsAnyPopupVisible && !Host.Player.Visible(banner.gameObject), 20f);
        player.Do("click QuestsLog", "set HideCompleted on");
        // Only entries still visible with HideCompleted on are counted, so completed quests drop
        // out.
        var shown = Object.FindObjectOfType<QuestsPopup>().GetComponentsInChildren<QuestEntry>().Where(e => Host.Player.Visible(e.gameObject)).Select(e => e.Quest._Description).ToList();
        Assert.Contains(Localization.Get("Quest_Desc_General2"), shown);
        Assert.DoesNotContain(general1, shown);
        // The HideCompleted choice is stored in prefs as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("HideCompletedQuests"));
    }

    [Fact]
    public void J59_ANewGameWithTheTutorialStartsItsFirstStepAndHoldsTheNextButton()
    {
        InGame.Start(_screen, skipTuto: false);

        Assert.True(InGame.Flag("MISC_Tutorial_LightFire").value);
        Assert.True(InGame.Flag("MISC_Tutorial_Introduction").value);
        Assert.False(InGame.Flag("MISC_Tutorial_DestroyAll").value);
        // With the tutorial on, its first step and the introduction start, DestroyAll stays off,
        // and AdvanceTime is held disabled.
        Assert.False(Logic.Get().ButtonsRef.AdvanceTimeBtn.isEnabled);
    }

    [Fact]
    public void J60_TheWeatherOfTheDayDrivesItsPopupRowsAndTheDaytimeMultipliers()
    {
        var player = InGame.Start(_screen);
        // In debug mode the test expects Rain after W.
        player.Do("key Pause", "key W");
        var weather = DayManager.Get()._WeatherManager;
        Assert.Equal(E_Weather.Rain, weather.Weather);
        // Rain raises the fatigue gain by a tenth: a multiplier of 1.1.
        Assert.Equal(1.1f, weather.GetFatigueGainMultiplier());

        Logic.Get().PopupsRef.WeatherPopup.Display();
        player.Run(1f);
        var popup = Logic.Get().PopupsRef.WeatherPopup.gameObject;
        // The popup shows the fatigue row for Rain and keeps the no-night-effects row hidden.
        Assert.True(popup.transform.Find("weatherChangeHolder/weatherFatigueChange").gameObject.activeSelf);
        Assert.False(popup.transform.Find("weatherChangeHolder/noNightWeatherEffects").gameObject.activeSelf);
        Assert.Contains("Rain", GameObject.Find("Weather").GetComponentInChildren<UILabel>().text);
    }

    [Fact]
    public void J61_ADialogueStartsTheFirstTributeOnTheHud()
    {
        var player = InGame.Start(_screen);
        Assert.False(GameObject.Find("HUD").transform.Find("Tribute").gameObject.activeSelf);
        // The grave's first dialogue is the one that starts the tribute.
        player.Talk("VALIDATED/RoomEntities/Entity_Grave/0");
        player.Do("click Continue");
        player.Run(2f);

        var tribute = GameObject.Find("HUD").transform.Find("Tribute");
        Assert.True(tribute.gameObject.activeSelf);
        Assert.Equal("Wood", tribute.GetComponentInChildren<ItemQuantityDisplay>().AssignedItemId);
        // The new tribute asks for wood, and its counter starts at 0.
        Assert.Equal(0, DayManager.Get()._TributeManager._Counter);
    }

    [Fact]
    public void J64_EscapeOpensTheOptionsInGameWhoseSlidersChangeTheSettings()
    {
        var player = InGame.Start(_screen);
        player.Do("key Escape");
        Assert.True(Logic.Get().PopupsRef.OptionsPopup._Visible);

        player.Do("set MusicVolume 0.25", "click Resume");
        Assert.Equal(0.25f, SettingsManager.Get().MusicVolume, 3);
        // The popup closes during the following second of game time, hence the Run before the
        // check.
        player.Run(1f);
        Assert.False(Logic.Get().PopupsRef.OptionsPopup._Visible);
    }

    [Fact]
    public void J65_TheCampsAmbienceStillPlaysLongAfterItsClipsLength()
    {
        var player = InGame.Start(_screen);
        // The first camp audio source that is already playing the camp ambience clip.
        var ambience = Logic.Get().CampRoom.GetComponentsInChildren<AudioSource>().First(a => a.isPlaying && a.clip.name == "Ambience_Camp");

        // Running one second past the clip's length would outlast a single play, so the ambience
        // still playing shows it keeps going.
        player.Run(ambience.clip.length + 1f);
        Assert.True(ambience.isPlaying);
    }

    [Fact]
    public void J65_TheMusicFollowsTheGameAndADialogueOverridesItUntilItEnds()
    {
        var player = InGame.Start(_screen);
        var sound = SoundManager.Get();
        Assert.Equal(2, sound._CurrentMusicPlaylistIndex);
        Assert.Contains(Logic.Get().CampRoom.GetComponentsInChildren<AudioSource>(), a => a.isPlaying && a.clip.name == "Ambience_Camp");

        player.Talk("VALIDATED/RoomEntities/Entity_Chest/0");
        // During the chest dialogue, the playlist index moves from 2 to 4 and the tension clip
        // plays.
        Assert.Equal(4, sound._CurrentMusicPlaylistIndex);
        Assert.Equal("Dialogue_Tension", sound.MusicAudioSource.clip.name);

        player.Do("click Continue", "click Choice2");
        player.Run(2f);
        player.Do("click Continue");
        // The four seconds after the last click give the music time to return to the game's
        // playlist.
        player.Run(4f);
        Assert.Equal(2, sound._CurrentMusicPlaylistIndex);
    }

    [Fact]
    public void J68_PauseTurnsOnTheCheatKeys()
    {
        var player = InGame.Start(_screen);
        // Outside debug mode, F3 adds no iron.
        player.Do("key F3");
        Assert.Equal(0, Inventory.Get().GetItemQuantity("Iron"));

        // After Pause, F3 adds iron and F5 explores every room; room (2, 2) is checked here.
        player.Do("key Pause", "key F3", "key F5");
        Assert.True(Inventory.Get().GetItemQuantity("Iron") > 0);
        Assert.True(RoomAt(2, 2)._IsExplored);
    }

    [Fact]
    public void J69_TheConsoleTakesTypedCommands()
    {
        var player = InGame.Start(_screen);
        player.Do("key Pause", "key F2");
        var console = DebugConsole.Get();
        Assert.True(console.Display);

        player.Do("type hello;");
        Assert.Contains("> hello", GameObject.Find("Console").GetComponentInChildren<UILabel>().text);
        // Typing hide and clicking ok closes the console.
        player.Do("type hide", "click ok");
        Assert.False(console.Display);
    }

    [Fact]
    public void J70_TheCustomPopupsStartAnyDialogueAndAnyBattle()
    {
        var player = InGame.Start(_screen);
        // LeftShift+D opens the custom dialogue popup, and each set Folder goes one level deeper
        // along VALIDATED/RoomEntities/Entity_Grave/0, the same dialogue J61 starts with Talk.
        player.Do("key Pause", "key LeftShift+D", "set Folder VALIDATED", "set Folder RoomEntities", "set Folder Entity_Grave", "set Folder 0", "click StartDialogue");
        player.Run(3f);
        Assert.True(Logic.Get().PopupsRef.DialoguePopup._Visible);
        Assert.Contains(203, Logic.Get().PopupsRef.DialoguePopup._PlayedDialogues);
        player.Do("click Continue");
        player.RunUntil(() => !Logic.Get().PopupsRef.DialoguePopup._Visible);

        // LeftShift+B opens the battle popup; Fight with a battle ID marks the battle pending,
        // which is checked straight after the click.
        player.Do("key LeftShift+B", "set BattleID PLUNDx2", "click Fight");
        Assert.True(BattleLauncher.Get()._BattlePending);
    }
}
