using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Host.SceneKit;
using Object = UnityEngine.Object;

// J71-J75, the jobs behind the build flags of BuildSettings, plus J66/J67 (Steam and analytics). The start sets no flag:
// each test turns a flag on only on the BuildSettings object it makes (kept across scene loads, so that the first scene's
// own BuildSettings gives way to it as TPSingleton does), or on the first scene's once it is built.
public class BuildFlagsTests : EngineTestBase, IDisposable
{
    readonly StringWriter _console = new StringWriter();
    readonly TextWriter _stdout = Console.Out;

    public BuildFlagsTests()
    {
        Scenes.RegisterAll();
        // Player output goes to this writer, so the OpenURL and [Analytics] lines the tests look
        // for can be read back from _console.
        Console.SetOut(_console);
    }

    public new void Dispose()
    {
        // The real console comes back before the base teardown, so later tests don't write into
        // this test's writer.
        Console.SetOut(_stdout);
        base.Dispose();
    }

    static BuildSettings Flags(bool demo = false, bool convention = false, bool analytics = false, E_Store store = E_Store.Undefined, StoreInfos[] stores = null)
    {
        var go = new GameObject("TestBuildSettings");
        // Kept across scene loads, so the first scene's own BuildSettings gives way to this one.
        Object.DontDestroyOnLoad(go);
        go.SetActive(false);
        var b = go.AddComponent<BuildSettings>();
        Set(b, "_demo", demo);
        Set(b, "_convention", convention);
        Set(b, "_unityAnalytics", analytics);
        Set(b, "_store", store);
        Set(b, "_storeInfosList", stores);
        go.SetActive(true);
        return b;
    }

    // The DemoManager as the Game scene holds it: its buttons are set before it wakes up.
    static DemoManager Demo(string sceneForReload)
    {
        var go = new GameObject("DemoManager");
        // Inactive for the same reason as in Flags: DemoManager wakes only once its buttons and
        // reload scene are set.
        go.SetActive(false);
        var demo = go.AddComponent<DemoManager>();
        Set(demo, "_restartButton", Button(go, "Restart", "Restart", null, null));
        Set(demo, "_playVideoButton", Button(go, "PlayVideo", "Play the video", null, null));
        Set(demo, "_newsletterButton", Button(go, "Newsletter", "Newsletter", null, null));
        Set(demo, "_sceneForReload", sceneForReload);
        go.SetActive(true);
        return demo;
    }

    // The Game scene, loaded from a save of that day and time of day (what DayManager holds when Logic.LoadGame starts).
    Player LoadGameAt(int day, int timeOfDay)
    {
        // The Game scene builder is replaced so DayManager's day and time are set after the scene
        // is built and before Logic.LoadGame reads them.
        EngineLoop.RegisterScene("Game", () =>
        {
            GameScene.Build();
            Set(DayManager.Get(), "_dayNumber", day);
            Set(DayManager.Get(), "_timeOfDay", timeOfDay);
        });
        MenuSaveManager.SavePlayerProfileData_Internal(1, new SavedData_PlayerProfile { Name = "Demo", Difficulty = 1 });
        PlayerPrefs.SetInt("LoadProfileIndex", 1);
        PlayerPrefs.SetInt("LoadCheckpointIndex", -2);
        var player = new Player(_console);
        player.Start("Game");
        player.Run(2f);
        return player;
    }

    // J71: a demo build loaded at its last day and time goes straight to the demo's bad end.
    [Fact]
    public void ADemoLoadedAtItsEndDayAndTimeEndsInTheDemosBadEnd()
    {
        Flags(demo: true);
        LoadGameAt(5, 1);

        Assert.Equal("GameOver", SceneManager.GetActiveScene().name);
        Assert.Equal(Localization.Get("BadEnding_Desc_Demo"), GameObject.Find("BadEndPopup/Description").GetComponent<UILabel>().text);
    }

    // J71 in play: a demo loaded on its last day in the morning plays on; advancing time into its end time of day (the
    // afternoon) saves and ends it in the demo's bad end.
    [Fact]
    public void ADemoEndsInPlayWhenTimeAdvancesIntoItsEndDayAndTime()
    {
        Flags(demo: true);
        PlayerPrefs.SetInt("SkipIntro", 1);
        PlayerPrefs.SetInt("SkipTuto", 1);
        var player = LoadGameAt(5, 0);
        // Waits up to 90 seconds for the loaded game to start before time is advanced.
        Assert.True(player.RunUntil(() => Logic.Get()._IsStarted, 90f));

        PlayUntil(player, () => SceneManager.GetActiveScene().name == "GameOver");
        player.Run(2f);

        Assert.Equal(Localization.Get("BadEnding_Desc_Demo"), GameObject.Find("BadEndPopup/Description").GetComponent<UILabel>().text);
        // The afternoon (1) is in the save, so the save was written before the game over.
        Assert.Equal(1, ES2.Load<int>(SaveManager.GetSavePrefix(1, -1) + "CurrentTimeOfDay"));
    }

    // The demo day limit (DemoManager: day 5, afternoon): a game loaded from that day on, at that time of day, ends, and
    // only in a demo build; the check stays in force as written, so with the flag off (as the start leaves it) it plays on.
    [Fact]
    public void TheDemoLimitEndsOnlyADemoFromItsEndDayAtItsEndTimeOfDay()
    {
        // Flag off at day 5, afternoon: plays on.
        Assert.False(EndsAt(false, 5, 1));
        // Day 4, afternoon: too early.
        Assert.False(EndsAt(true, 4, 1));
        // Day 5, morning: too early in the day.
        Assert.False(EndsAt(true, 5, 0));
        // Day 8, afternoon: the limit holds from its day on, not only on it.
        Assert.True(EndsAt(true, 8, 1));
    }

    bool EndsAt(bool demo, int day, int timeOfDay)
    {
        // Each case runs on a fresh engine, with the scenes registered again as in the
        // constructor.
        EngineLoop.Reset();
        Scenes.RegisterAll();
        Flags(demo: demo);
        LoadGameAt(day, timeOfDay);
        return SceneManager.GetActiveScene().name == "GameOver";
    }

    // J72: the kiosk's restart button reloads the scene; outside convention mode it isn't there.
    [Fact]
    public void ConventionModesRestartButtonReloadsTheScene()
    {
        Flags(convention: true);
        EngineLoop.RegisterScene("Kiosk", () => Demo("Kiosk"));
        var player = new Player(_console);
        player.Start("Kiosk");
        var first = DemoManager.Get();
        Assert.False(GameObject.Find("PlayVideo"));                         // no screensaver in this build

        player.Do("click Restart");
        // A destroyed Unity object compares false, so the reload destroyed the first DemoManager
        // and woke a new one.
        Assert.False(first);
        Assert.True(DemoManager.Get());

        EngineLoop.Reset();
        // No flags, so convention mode is off for the second start.
        Flags();
        EngineLoop.RegisterScene("Kiosk", () => Demo("Kiosk"));
        player.Start("Kiosk");
        Assert.False(GameObject.Find("Restart"));
    }

    // A convention build as the program runs it: the test turns the flag on in the first scene's build settings (kept across
    // scenes), then the player starts a new game from the menu, without the tutorial, and waits for the camp.
    Player ConventionGame()
    {
        var player = new Player(_console);
        player.Start(Scenes.First);
        // Set after the first scene is built, on its own BuildSettings, which stays across the
        // scenes that follow.
        Set(BuildSettings.Get(), "_convention", true);
        player.Do("key Space", "click NewGame", "click Slot1", "click Validate", "type Astrid", "click Validate", "click Difficulty2",
                  "set SkipIntro on", "set Tutorial off", "click Start");
        // The null check comes first, since Logic does not exist until the Game scene loads.
        player.RunUntil(() => Logic.Get(true) != null && Logic.Get()._IsStarted, 90f);
        Assert.True(Logic.Get()._IsStarted);
        return player;
    }

    /// <summary>
    /// Both the popup's _Visible property, read by name on its runtime type, and visibility in the
    /// hierarchy must hold. Every popup passed here must have that property.
    /// </summary>
    static bool Shown(MonoBehaviour popup) => (bool)popup.GetType().GetProperty("_Visible").GetValue(popup) && Player.Visible(popup.gameObject);

    // The days as the player goes through them with the camp as it stands: time advanced, each dialogue read (its first
    // answer taken), the water and the food shared as they stand, the other popups closed, until `done`.
    static void PlayUntil(Player player, Func<bool> done)
    {
        var p = Logic.Get().PopupsRef;
        // At most 400 steps, so a goal that is never reached ends the loop and the caller's
        // assertions fail.
        for (int i = 0; i < 400 && !done(); i++)
        {
            // The named popups are checked before IsAnyPopupVisible, which would otherwise send
            // Escape to them instead of their own buttons.
            if (Shown(p.DialoguePopup)) player.Do(Player.Visible(p.DialoguePopup.transform.Find("Responses/Choices/Choice1").gameObject) ? "click Choice1" : "click Continue");
            else if (Shown(p.ShareTheWaterPopup) || Shown(p.ShareTheFoodPopup)) player.Do("click FinishSharing");
            else if (Shown(p.WeatherPopup)) player.Do("click Close");
            else if (Logic.Get().IsAnyPopupVisible) player.Do("key Escape");
            else if (!DayManager.Get()._AdvancingTime) player.Do(DayManager.Get()._IsBeforeNight ? "click EndDay" : "click AdvanceTime");
            else player.Run(0.5f);
        }
    }

    // J72/J75: a convention build's game writes no save; on the morning of day 3, once the weather is read, the newsletter
    // popup comes up, takes only an e-mail address, and Validate appends it to the popup's file.
    [Fact]
    public void ConventionModeSavesNothingAndSignsUpForTheNewsletterOnDayThree()
    {
        var player = ConventionGame();
        var popup = Object.FindObjectOfType<NewsletterSignUpPopup>();
        // The file name is the popup's private _saveFileName, under the streaming assets folder.
        string path = Path.Combine(Application.streamingAssetsPath, (string)typeof(NewsletterSignUpPopup)
            .GetField("_saveFileName", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup));
        // Deleted first so the file holds only this test's entry; the finally block deletes it
        // again.
        File.Delete(path);
        try
        {
            PlayUntil(player, () => Shown(popup));
            Assert.Equal(3, DayManager.Get()._DayNumber);

            player.Do("type viking@camp", "click Sign up");
            // An address with no dot after the @ is refused, so nothing is written.
            Assert.False(File.Exists(path));
            // The input keeps the refused text, so typing ".example" completes it.
            player.Do("type .example", "click Sign up");
            // Each address is appended followed by a comma.
            Assert.Equal("viking@camp.example,", File.ReadAllText(path));
            // The input is emptied after a successful sign-up.
            Assert.Equal("", popup.GetComponentInChildren<UIInput>().value);
        }
        finally { File.Delete(path); }
        Assert.Empty(Directory.GetFiles(_dataPath, "ObdeVoSave*", SearchOption.AllDirectories));   // the game's saves
    }

    // J72: in a convention build's game the screensaver plays once the player has been idle for its time, with the pause
    // popup behind it, and a key stops it.
    [Fact]
    public void TheScreensaverPlaysAfterInactivityAndAKeyStopsIt()
    {
        var player = ConventionGame();
        var saver = Object.FindObjectOfType<ScreenSaver>();
        var movie = saver.GetComponent<MovieTexturePlayer>();
        // This click starts the inactivity count.
        player.Do("click");                                                   // the player's last action

        // The run stops one second short of the timer, then goes one second past it.
        player.Run(saver.InactivityTimer - 1f);
        Assert.False(movie._VideoPlaying);
        player.Run(2f);
        Assert.True(movie._VideoPlaying);
        Assert.True(saver.transform.Find("PressAnyKey").gameObject.activeSelf);
        Assert.True(Logic.Get().PopupsRef.PausePopup_GC._Visible);

        player.Do("key Space");
        Assert.False(movie._VideoPlaying);
    }

    // J73: a demo shows the buy-game button in the main menu and at the end, linked by the first scene's own store list (the
    // game's website); both open the link. The test turns the demo flag on in the first scene's build settings, kept across
    // scenes, and starts the menu again.
    [Fact]
    public void TheDemosBuyGameButtonsOpenTheStoreLink()
    {
        var player = new Player(_console);
        player.Start(Scenes.First);
        Set(BuildSettings.Get(), "_demo", true);
        player.Start("MainMenu");
        player.Do("key Space");                                               // the title screen gives way to the main panel
        player.Do("click BuyGame");
        // Exactly one OpenURL line after the menu's button.
        Assert.Single(_console.ToString().Split('\n'), l => l.StartsWith("OpenURL: http://game.example/"));

        GameOverScene.WriteSave(GameOverScene.Sample(E_GameOverType.GoodEnd));
        player.Start("GameOver");                                             // the end video plays; the button is up
        player.Do("click BuyGame");
        // Two lines in all: the end scene's button opened the link as well.
        Assert.Equal(2, _console.ToString().Split('\n').Count(l => l.StartsWith("OpenURL: http://game.example/")));
    }

    // Where the buy-game button shows: only in a demo that has a store link (the build's store, else an Undefined one).
    [Fact]
    public void TheBuyGameButtonNeedsADemoAndAStoreLink()
    {
        // The Undefined entry is the fallback link when the build's store has no entry.
        var other = new StoreInfos { Store = E_Store.Undefined, Link = "https://any.example" };
        var steam = new StoreInfos { Store = E_Store.Steam, Link = "https://steam.example" };
        // Not a demo, so the button is hidden even though there is a link.
        Flags(store: E_Store.Steam, stores: new[] { steam });
        Assert.False(BuyGameShown());
        // A demo with no store list has no link, so the button is hidden.
        Flags(demo: true, store: E_Store.Steam);
        Assert.False(BuyGameShown());
        Flags(demo: true, store: E_Store.Steam, stores: new[] { other, steam });
        Assert.True(BuyGameShown());
        // The Steam build has no Steam entry, so the Undefined one links it.
        Flags(demo: true, store: E_Store.Steam, stores: new[] { other });
        Assert.True(BuyGameShown());
    }

    bool BuyGameShown()
    {
        GameOverScene.WriteSave(GameOverScene.Sample(E_GameOverType.BadEnd));
        new Player(_console).Start("GameOver");
        // GameObject.Find only sees active objects, so a hidden button reads as not shown.
        bool shown = GameObject.Find("BuyGame/BuyGame") != null;
        // Each case starts from a fresh engine, with the scenes registered again.
        EngineLoop.Reset();
        Scenes.RegisterAll();
        return shown;
    }

    // J74: only a Steam build keeps its SteamChecker, which puts the saves under the Steam user's folder.
    [Fact]
    public void OnlyASteamBuildKeepsTheSteamCheckerAndItsSaveFolder()
    {
        // The checker exists before Flags activates the settings. The assertion right after Flags
        // shows the decision is made on activation, with no frame run.
        var checker = new GameObject("SteamChecker").AddComponent<SteamChecker>();
        Flags();
        Assert.False(checker.gameObject.activeSelf);

        EngineLoop.Reset();
        checker = new GameObject("SteamChecker").AddComponent<SteamChecker>();
        Flags(store: E_Store.Steam);
        Assert.True(checker.gameObject.activeSelf);
        // The save prefix now begins with the Steam user's folder.
        Assert.Equal("0/GameOverSave.dis?tag=", SaveManager.GetGameOverSavePrefix());
    }

    static object Achievement(string id)
    {
        // The component is found by type name; First throws if the scene has none.
        var steam = Object.FindObjectsOfType<MonoBehaviour>().First(m => m.GetType().Name == "SteamStatsAndAchievements");
        var all = (SteamAchievement[])steam.GetType().GetField("_achievements", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(steam);
        return all.First(a => a.ID == id).Achieved;
    }

    // J66: without a running Steam client, SteamManager fails to start and the achievements send nothing: an unlock is
    // only remembered for the session, and the counters don't count (Steam never sent the stats they add to).
    [Fact]
    public void WithoutSteamAchievementsAreOnlyRememberedAndCountersDontCount()
    {
        var type = typeof(GameOverManager).Assembly.GetType("SteamStatsAndAchievements");
        var player = new Player(_console);
        player.Start(Scenes.First);                                           // the Steam bootstrap, kept across scenes
        // Steam's init failure is logged as an error, not thrown, so the scenes go on.
        Assert.Contains(EngineLoop.Errors, e => e.Contains("SteamAPI_Init() failed"));
        player.Start("Game");
        var steam = Object.FindObjectOfType(type);

        type.GetMethod("UnlockAchievement").Invoke(steam, new object[] { "Story_01" });
        type.GetProperty("BattlesWonCount").SetValue(steam, 3);
        // The component gets a few updates to send or drop what was set.
        Frames(3);

        Assert.True((bool)Achievement("Story_01"));
        // The 3 set above is not kept, since Steam never sent the stats it adds to.
        Assert.Equal(0, type.GetProperty("BattlesWonCount").GetValue(steam));
    }

    // J67: analytics events reach Analytics.CustomEvent only when the build has analytics on and isn't a demo.
    [Fact]
    public void AnalyticsEventsAreSentOnlyByAnAnalyticsBuildThatIsNotADemo()
    {
        var analytics = new GameObject("Analytics").AddComponent<UnityAnalyticsIntegration>();
        // No BuildSettings exists yet, so this event is not sent.
        analytics.SendImportantEventOccuredEvent("NoFlag");
        var flags = Flags(analytics: true);
        analytics.SendImportantEventOccuredEvent("Sent");
        // The flag is read when each event is sent, so turning demo on in the same object stops
        // the next one.
        Set(flags, "_demo", true);
        analytics.SendImportantEventOccuredEvent("Demo");

        var sent = _console.ToString().Split('\n').Where(l => l.StartsWith("[Analytics]")).ToArray();
        // The output is split on '\n' only, so a '\r' left by CRLF line endings is trimmed.
        Assert.Equal(new[] { "[Analytics] Sent {}" }, sent.Select(l => l.TrimEnd('\r')));
    }
}
