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
// each test turns a flag on only on the BuildSettings object it makes (kept across scene loads, so that the scene's
// own BuildSettings, if any, gives way to it as TPSingleton does).
public class BuildFlagsTests : EngineTestBase, IDisposable
{
    readonly StringWriter _console = new StringWriter();
    readonly TextWriter _stdout = Console.Out;

    public BuildFlagsTests()
    {
        Scenes.RegisterAll();
        Console.SetOut(_console);
    }

    public new void Dispose()
    {
        Console.SetOut(_stdout);
        base.Dispose();
    }

    static BuildSettings Flags(bool demo = false, bool convention = false, bool analytics = false, E_Store store = E_Store.Undefined, StoreInfos[] stores = null)
    {
        var go = new GameObject("TestBuildSettings");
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

    // J71: a demo build loaded at its last day and time goes straight to the demo's bad end (no Iron Man notice).
    [Fact]
    public void ADemoLoadedAtItsEndDayAndTimeEndsInTheDemosBadEnd()
    {
        Flags(demo: true);
        LoadGameAt(5, 1);

        Assert.Equal("GameOver", SceneManager.GetActiveScene().name);
        Assert.Equal(Localization.Get("BadEnding_Desc_Demo"), GameObject.Find("BadEndPopup/Description").GetComponent<UILabel>().text);
        Assert.False(GameObject.Find("Infos").transform.Find("IronManInfos").gameObject.activeSelf);
    }

    // The demo day limit (DemoManager: day 5, afternoon): a game loaded from that day on, at that time of day, ends, and
    // only in a demo build; the check stays in force as written, so with the flag off (as the start leaves it) it plays on.
    [Fact]
    public void TheDemoLimitEndsOnlyADemoFromItsEndDayAtItsEndTimeOfDay()
    {
        Assert.False(EndsAt(false, 5, 1));
        Assert.False(EndsAt(true, 4, 1));
        Assert.False(EndsAt(true, 5, 0));
        Assert.True(EndsAt(true, 8, 1));
    }

    bool EndsAt(bool demo, int day, int timeOfDay)
    {
        EngineLoop.Reset();
        Scenes.RegisterAll();
        Flags(demo: demo);
        LoadGameAt(day, timeOfDay);
        return SceneManager.GetActiveScene().name == "GameOver";
    }

    // J72: convention mode keeps no saves; a normal build saves.
    [Fact]
    public void ConventionModeBlocksEverySave()
    {
        Flags(convention: true);
        Demo("Game");
        Assert.True(new GameObject("SaveManager").AddComponent<SaveManager>()._SaveBlocked);

        EngineLoop.Reset();
        Flags();
        Demo("Game");
        Assert.False(new GameObject("SaveManager").AddComponent<SaveManager>()._SaveBlocked);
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
        Assert.False(first);
        Assert.True(DemoManager.Get());

        EngineLoop.Reset();
        Flags();
        EngineLoop.RegisterScene("Kiosk", () => Demo("Kiosk"));
        player.Start("Kiosk");
        Assert.False(GameObject.Find("Restart"));
    }

    // J72: the screensaver's movie starts after the inactivity time, and a key stops it.
    [Fact]
    public void TheScreensaverPlaysAfterInactivityAndAKeyStopsIt()
    {
        GameOverScene.Audio();
        var go = new GameObject("ScreenSaver");
        go.SetActive(false);
        var texture = go.AddComponent<UITexture>();
        texture.mainTexture = new MovieTexture(30f);
        go.AddComponent<AudioSource>();
        var movie = go.AddComponent<MovieTexturePlayer>();
        Set(movie, "_movieTextureHolder", texture);
        Set(movie, "_playOnStart", false);
        var saver = go.AddComponent<ScreenSaver>();
        Set(saver, "_movieTexturePlayer", movie);
        var pressAnyKey = new GameObject("PressAnyKey");
        Set(saver, "_pressAnyKeyLbl", pressAnyKey);
        go.SetActive(true);
        saver.InactivityTimer = 3f;

        EngineLoop.Run(2.5f);
        Assert.False(movie._VideoPlaying);
        EngineLoop.Run(1f);
        Assert.True(movie._VideoPlaying);
        Assert.True(pressAnyKey.activeSelf);

        EngineLoop.PressKey(KeyCode.Space);
        Frames(2);
        Assert.False(movie._VideoPlaying);
        Assert.False(pressAnyKey.activeSelf);
    }

    // J75: the newsletter popup takes only an e-mail address and appends it to its file.
    [Fact]
    public void TheNewsletterSignUpAppendsOnlyValidAddressesToItsFile()
    {
        string file = "newsletter-" + Guid.NewGuid().ToString("N") + ".csv";
        string path = Path.Combine(Application.streamingAssetsPath, file);
        Directory.CreateDirectory(Application.streamingAssetsPath);
        var go = new GameObject("NewsletterSignUpPopup");
        go.SetActive(false);
        var popup = go.AddComponent<NewsletterSignUpPopup>();
        go.GetComponent<TweenAlpha>().enabled = false;                        // closed: transparent, not tweening
        go.GetComponent<TweenAlpha>().value = 0f;
        var input = Child<UIInput>(go, "Email");
        var validate = Button(go, "Validate", "Sign up", null, null);
        Set(popup, "_inputField", input);
        Set(popup, "_validateButton", validate);
        Set(popup, "_saveFileName", file);
        go.SetActive(true);
        Frames(1);
        try
        {
            input.value = "viking@camp";
            Assert.False(validate.isEnabled);
            input.Submit();
            Assert.False(File.Exists(path));

            input.value = "viking@camp.example";
            Assert.True(validate.isEnabled);
            input.Submit();
            Assert.Equal("viking@camp.example,", File.ReadAllText(path));
            Assert.Equal("", input.value);
        }
        finally { File.Delete(path); }
    }

    // J73: a demo with a store link shows the buy-game button in the main menu and at the end; both open the link.
    [Fact]
    public void TheDemosBuyGameButtonsOpenTheStoreLink()
    {
        Flags(demo: true, store: E_Store.Steam, stores: new[] { new StoreInfos { Store = E_Store.Steam, Link = "https://store.example/obdevo" } });
        var player = new Player(_console);
        player.Start("MainMenu");
        player.Do("key Space");                                               // the title screen gives way to the main panel
        player.Do("click BuyGame");
        Assert.Single(_console.ToString().Split('\n'), l => l.StartsWith("OpenURL: https://store.example/obdevo"));

        GameOverScene.WriteSave(GameOverScene.Sample(E_GameOverType.GoodEnd));
        player.Start("GameOver");                                             // the end video plays; the button is up
        player.Do("click BuyGame");
        Assert.Equal(2, _console.ToString().Split('\n').Count(l => l.StartsWith("OpenURL: https://store.example/obdevo")));
    }

    // Where the buy-game button shows: only in a demo that has a store link (the build's store, else an Undefined one).
    [Fact]
    public void TheBuyGameButtonNeedsADemoAndAStoreLink()
    {
        var other = new StoreInfos { Store = E_Store.Undefined, Link = "https://any.example" };
        var steam = new StoreInfos { Store = E_Store.Steam, Link = "https://steam.example" };
        Flags(store: E_Store.Steam, stores: new[] { steam });
        Assert.False(BuyGameShown());
        Flags(demo: true, store: E_Store.Steam);
        Assert.False(BuyGameShown());
        Assert.Same(steam, Flags(demo: true, store: E_Store.Steam, stores: new[] { other, steam }).GetStoreInfos());
        Assert.True(BuyGameShown());
        Assert.Same(other, Flags(demo: true, store: E_Store.Steam, stores: new[] { other }).GetStoreInfos());
        Assert.True(BuyGameShown());
    }

    bool BuyGameShown()
    {
        GameOverScene.WriteSave(GameOverScene.Sample(E_GameOverType.BadEnd));
        new Player(_console).Start("GameOver");
        bool shown = GameObject.Find("BuyGame/BuyGame") != null;
        EngineLoop.Reset();
        Scenes.RegisterAll();
        return shown;
    }

    // J74: only a Steam build keeps its SteamChecker, which puts the saves under the Steam user's folder.
    [Fact]
    public void OnlyASteamBuildKeepsTheSteamCheckerAndItsSaveFolder()
    {
        var checker = new GameObject("SteamChecker").AddComponent<SteamChecker>();
        Flags();
        Assert.False(checker.gameObject.activeSelf);

        EngineLoop.Reset();
        checker = new GameObject("SteamChecker").AddComponent<SteamChecker>();
        Flags(store: E_Store.Steam);
        Assert.True(checker.gameObject.activeSelf);
        Assert.Equal("0/GameOverSave.dis?tag=", SaveManager.GetGameOverSavePrefix());
    }

    static object Achievement(string id)
    {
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
        new GameObject("SteamManager").AddComponent(typeof(GameOverManager).Assembly.GetType("SteamManager"));
        Assert.Contains(EngineLoop.Errors, e => e.Contains("SteamAPI_Init() failed"));
        var steam = new GameObject("Steam").AddComponent(type);

        type.GetMethod("UnlockAchievement").Invoke(steam, new object[] { "Story_01" });
        type.GetProperty("BattlesWonCount").SetValue(steam, 3);
        Frames(3);

        Assert.True((bool)Achievement("Story_01"));
        Assert.Equal(0, type.GetProperty("BattlesWonCount").GetValue(steam));
    }

    // J67: analytics events reach Analytics.CustomEvent only when the build has analytics on and isn't a demo.
    [Fact]
    public void AnalyticsEventsAreSentOnlyByAnAnalyticsBuildThatIsNotADemo()
    {
        var analytics = new GameObject("Analytics").AddComponent<UnityAnalyticsIntegration>();
        analytics.SendImportantEventOccuredEvent("NoFlag");
        var flags = Flags(analytics: true);
        analytics.SendImportantEventOccuredEvent("Sent");
        Set(flags, "_demo", true);
        analytics.SendImportantEventOccuredEvent("Demo");

        var sent = _console.ToString().Split('\n').Where(l => l.StartsWith("[Analytics]")).ToArray();
        Assert.Equal(new[] { "[Analytics] Sent {}" }, sent.Select(l => l.TrimEnd('\r')));
    }
}
