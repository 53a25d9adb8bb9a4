/*
 * Plays the menu scenes with a host Player that takes typed commands (clicks, keys, typed text,
 * settings, waits) and writes what it shows to one shared StringWriter, then checks the active
 * scene, visible objects, PlayerPrefs and ES2 save files. MainPage gets past the title screen, and
 * NewGameToDifficulty goes on from there to the difficulty page. SeedProfile writes the profile
 * files directly, so the menu finds them when it opens. Tests that need saves seed them before
 * starting the menu, which reads the profiles as it opens. The closing rules tests call
 * MenuSaveManager and SettingsManager directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J02-J11 and J64 (intro, credits, quick loader, main menu, profiles, saves, quit, links, options), through the menu
// scenes as host builds them and host's Player commands; then the profile, checkpoint and settings rules they rest on.
public class MenuTests : EngineTestBase
{
    /// <summary>
    /// Every Player in a test writes here, so the text holds all output so far, not only the latest
    /// screen, and the Contains checks rely on that.
    /// </summary>
    readonly StringWriter _out = new StringWriter();

    public MenuTests()
    {
        // ??= sets the folder only if nothing set it before; the path is found from this source
        // file's location, so it does not depend on the runner's working directory.
        EngineLoop.ResourcesFolder ??= Path.GetFullPath(Path.Combine(Path.GetDirectoryName(SourceFile()), "../../src/Resources"));
        Scenes.RegisterAll();
        // Game is registered as a bare root, so tests that end by loading the game can check the
        // scene name without building the game.
        EngineLoop.RegisterScene("Game", () => new GameObject("GameRoot"));
    }

    /// <summary>
    /// With no argument passed, the compiler fills in the calling file's path.
    /// </summary>
    static string SourceFile([CallerFilePath] string here = "") => here;
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// A path that finds nothing gives false instead of throwing, so this can also check that an
    /// object is absent.
    /// </summary>
    static bool Visible(string path) => GameObject.Find(path) is GameObject go && Player.Visible(go);
    static string Text(string path) => GameObject.Find(path).GetComponent<UILabel>().text;
    /// <summary>
    /// Checkpoint -1 is the current save, as SeedProfile writes it.
    /// </summary>
    static bool ProfileFile(int profile, int checkpoint) => ES2.Exists(SaveManager.GetSaveFilePath(profile, checkpoint));

    // The menu past its title screen: the main page.
    Player MainPage()
    {
        var player = new Player(_out);
        player.Start("LoadingScreen");
        player.Do("key Space");
        return player;
    }

    // New game: a free slot, a name, then the difficulty page.
    Player NewGameToDifficulty(int slot = 1, string name = "Astrid")
    {
        var player = MainPage();
        player.Do("click NewGame");
        player.Do("click Slot" + slot);
        player.Do("click Validate");
        player.Do("type " + name);
        player.Do("click NameYourProfilePopup/Validate");
        return player;
    }

    // A profile as a finished game leaves it: Profile.dis, the current save and checkpoints on the given days.
    static void SeedProfile(int profile, params int[] checkpoints)
    {
        MenuSaveManager.SavePlayerProfileData_Internal(profile, new SavedData_PlayerProfile { Name = "Bjorn", Difficulty = 0 });
        // Append(-1) adds the current save after the listed checkpoints, so every seeded profile
        // has one.
        foreach (int c in checkpoints.Append(-1))
        {
            string p = SaveManager.GetSavePrefix(profile, c);
            // The current save records day 9 and each checkpoint records its own number as the
            // day, which J09 reads back as "Day 9" and "Day 1".
            ES2.Save(c < 0 ? 9 : c, p + "CurrentDay");
            ES2.Save(0, p + "CurrentTimeOfDay");
            ES2.Save(3, p + "Nb_Survivors");
            // Each save gets its own timestamp, which the save list shows and J08 clicks by.
            ES2.Save(Stamp(c), p + "Timestamp");
        }
    }

    /// <summary>
    /// The checkpoint number, padded to two digits, fills the day field, so each checkpoint gets a
    /// distinct string; the current save (-1) gets a fixed string of its own.
    /// </summary>
    static string Stamp(int checkpoint) => checkpoint < 0 ? "2026-12-10 18:00" : $"2026-12-{checkpoint:00} 18:00";

    [Fact]
    public void J02TheIntroMoviePlaysThenTheGameLoads()
    {
        var player = new Player(_out);
        player.Start("Intro");
        Assert.Contains("the movie IntroMovie is playing", Show(player));

        // Waiting three seconds past the movie's length leaves time for the movie to end and the
        // next scene to load.
        player.Do("wait " + (MenuScenes.IntroMovieSeconds + 3));
        Assert.Equal("Game", PlayerPrefs.GetString("SceneToLoad"));
        Assert.Equal("Game", Scene);
    }

    [Fact]
    public void J03CreditsOpenFromTheMainPageAndEscapeGoesBack()
    {
        var player = MainPage();
        player.Do("click Credits");
        player.Do("wait 3");
        Assert.Equal("Credits", Scene);

        player.Do("key Escape");
        player.Do("wait 3");
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void J04TheQuickLoaderLoadsTheProfileAndCheckpointTypedInItsFields()
    {
        SeedProfile(1, 2);
        var player = new Player(_out);
        player.Start("TempLoadingMenu");
        player.Do("click ProfileID");
        player.Do("type 1");
        player.Do("click CheckpointID");
        player.Do("type 2");
        player.Do("click Load");
        player.Do("wait 2");

        // The two typed fields are stored as the pref indices; profile 1 with checkpoint 2 was
        // seeded above, so the load has files to find.
        Assert.Equal(1, PlayerPrefs.GetInt("LoadProfileIndex"));
        Assert.Equal(2, PlayerPrefs.GetInt("LoadCheckpointIndex"));
        Assert.Equal("Game", Scene);
    }

    [Fact]
    public void J05AnyKeyLeavesTheTitleScreenForTheMainPage()
    {
        var player = new Player(_out);
        player.Start("LoadingScreen");
        // With no SceneToLoad set, starting the loading screen lands in MainMenu, on its title
        // screen.
        Assert.Equal("MainMenu", Scene);
        Assert.True(Visible("TitleScreen/PressAnyKey"));
        Assert.False(Visible("MainPage/NewGame"));

        player.Do("key Space");
        Assert.False(Visible("TitleScreen/PressAnyKey"));
        Assert.True(Visible("MainPage/NewGame"));
        // Continue stays disabled because no profile was seeded.
        Assert.False(GameObject.Find("MainPage/Continue").GetComponent<UIButton>().isEnabled);
    }

    [Fact]
    public void J06ANewGameNeedsASlotAndANonEmptyName()
    {
        var player = MainPage();
        player.Do("click NewGame");
        // With no slot selected, Validate is disabled, and the Player reports the click as refused
        // in its output instead of acting.
        player.Do("click ProfilesPage/Validate");
        Assert.Contains("refused: Validate is disabled", _out.ToString());

        player.Do("click Slot2");
        player.Do("click ProfilesPage/Validate");
        Assert.True(Visible("NameYourProfilePopup/Name"));
        // The name popup's Validate stays disabled until a name is typed.
        Assert.False(GameObject.Find("NameYourProfilePopup/Validate").GetComponent<UIButton>().isEnabled);

        player.Do("type Astrid");
        player.Do("click NameYourProfilePopup/Validate");
        Assert.True(Visible("DifficultyPage/Validate"));
        Assert.Equal("Astrid", TPSingleton<MenuLogic>.Get().ProfileDesiredName);
        // The slot number is kept as clicked, so Slot2 gives 2 and slots count from 1.
        Assert.Equal(2, TPSingleton<MenuLogic>.Get().SelectedProfile);
    }

    [Fact]
    public void J06OverwritingAProfileDeletesItsFolder()
    {
        SeedProfile(1, 1);
        var player = MainPage();
        player.Do("click NewGame");
        player.Do("click Slot1");
        // Slot 1 already holds a profile, so Validate asks before overwriting it.
        player.Do("click ProfilesPage/Validate");
        Assert.True(Visible("OverwriteProfilePopup/Validate"));

        // Confirming deletes the profile at once, before any new name is entered, and the slot
        // then reads as empty.
        player.Do("click OverwriteProfilePopup/Validate");
        Assert.False(TPSingleton<MenuSaveManager>.Get().ProfileExist(1));
        Assert.Contains("Empty", Text("ProfilesPage/Slot1/Info"));

        player.Do("click ProfilesPage/Validate");
        Assert.True(Visible("NameYourProfilePopup/Name"));
    }

    [Fact]
    public void J07StartWritesTheProfileAndThePrefsThenPlaysTheIntro()
    {
        var player = NewGameToDifficulty();
        player.Do("click Difficulty2");
        player.Do("set IronMan on");
        // The Tutorial toggle and its pref are inverted: off here becomes SkipTuto 1 below.
        player.Do("set Tutorial off");
        player.Do("set SkipIntro on");
        player.Do("click DifficultyPage/Validate");
        player.Do("wait 3");

        var profile = MenuSaveManager.GetPlayerProfileSavedData(1);
        Assert.Equal(("Astrid", 2, true), (profile.Name, profile.Difficulty, profile.IronMan));
        Assert.Equal(1, PlayerPrefs.GetInt("LoadProfileIndex"));
        // -2 is the checkpoint index of a new game; the same -2 passed to
        // DeleteCheckpointsSuperiorTo removes the whole profile, as a rules test below shows.
        Assert.Equal(-2, PlayerPrefs.GetInt("LoadCheckpointIndex"));
        Assert.Equal(1, PlayerPrefs.GetInt("SkipTuto"));
        Assert.Equal(1, PlayerPrefs.GetInt("SkipIntro"));
        Assert.Equal("Intro", Scene);
    }

    [Fact]
    public void J08LoadingAnOlderCheckpointDeletesTheLaterSaves()
    {
        SeedProfile(1, 1, 2, 3);
        // LoadProfileIndex decides which slot is preselected when the Continue page opens.
        PlayerPrefs.SetInt("LoadProfileIndex", 1);
        var player = MainPage();
        player.Do("click Continue");
        Assert.True(GameObject.Find("ProfilesPage/Slot1").GetComponent<UIToggle>().value);

        player.Do("click ProfilesPage/Validate");
        var listed = GameObject.Find("SaveFilesPage/Checkpoints/Grid").GetComponentsInChildren<UILabel>().Where(l => l.name == "Timestamp").Select(l => l.text);
        // The checkpoints are listed by number, highest first: 3, 2, 1.
        Assert.Equal(new[] { Stamp(3), Stamp(2), Stamp(1) }, listed);

        // A save entry is clicked by its timestamp text.
        player.Do("click " + Stamp(1));
        player.Do("click SaveFilesPage/Validate");
        // Picking checkpoint 1 while later checkpoints exist asks before deleting them.
        Assert.True(Visible("DeleteSubsequentSavesPopup/Validate"));
        player.Do("click DeleteSubsequentSavesPopup/Validate");
        player.Do("wait 3");

        Assert.True(ProfileFile(1, 1));
        // The checkpoints above 1 and the current save (-1) are gone, while the profile data
        // itself stays.
        Assert.False(ProfileFile(1, 2) || ProfileFile(1, 3) || ProfileFile(1, -1));
        Assert.NotNull(MenuSaveManager.GetPlayerProfileSavedData(1));
        Assert.Equal(1, PlayerPrefs.GetInt("LoadCheckpointIndex"));
        Assert.Equal("Game", Scene);
    }

    [Fact]
    public void J09ProfileSlotsShowTheStoredProfiles()
    {
        SeedProfile(2, 1);
        // A profile with data but no save files, which its slot reports as having no save.
        MenuSaveManager.SavePlayerProfileData_Internal(3, new SavedData_PlayerProfile { Name = "Sigrid", Difficulty = 1, IronMan = true });
        PlayerPrefs.SetInt("LoadProfileIndex", 2);
        var player = MainPage();
        player.Do("click Continue");
        string screen = Show(player);
        // Slot text joins the name and difficulty, then adds Iron Man and No save where they
        // apply; difficulty 0 reads Easy and 1 reads Normal.
        Assert.Contains("[Slot1] \"Profile 1 - Empty\"", screen);
        Assert.Contains("[Slot2] \"Bjorn - Easy\"", screen);
        Assert.Contains("[Slot3] \"Sigrid - Normal | Iron Man | No save\"", screen);

        player.Do("click ProfilesPage/Validate");
        screen = Show(player);
        // The current save shows its stored day, time of day 0 as Morning, and the survivor count.
        Assert.Contains("[CurrentSave] \"Day 9, Morning - 3 survivors | " + Stamp(-1) + "\"", screen);
        Assert.Contains("\"Day 1, Morning - 3 survivors | " + Stamp(1) + "\"", screen);
    }

    [Fact]
    public void J10TheQuitPopupQuitsTheApplication()
    {
        var player = MainPage();
        player.Do("click Quit");
        Assert.True(Visible("QuitPopup/Validate"));
        // Opening the popup does not request the quit; only confirming it does.
        Assert.False(EngineLoop.QuitRequested);

        Assert.False(player.Do("click QuitPopup/Validate"));
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void J11TheLinksOpenTheirPages()
    {
        var player = MainPage();
        var console = Console.Out;
        var log = new StringWriter();
        // The links print "OpenURL: " lines to the console, so the console is redirected for the
        // clicks and restored in finally even if a click throws.
        Console.SetOut(log);
        try
        {
            foreach (var link in new[] { "Studio", "Publisher", "Facebook", "Discord", "Twitter", "Instagram", "Website" })
                player.Do("click " + link);
        }
        finally { Console.SetOut(console); }

        var urls = log.ToString().Split('\n').Where(l => l.StartsWith("OpenURL: ")).ToArray();
        // Seven distinct lines means each link opened a different address.
        Assert.Equal(7, urls.Distinct().Count());
        // TrimEnd removes any carriage return left over from splitting on '\n' alone.
        Assert.Contains("OpenURL: https://discord.gg/INVITE_CODE", urls.Select(u => u.TrimEnd()));
    }

    [Fact]
    public void J64TheOptionsChangeTheSettingsAndThePrefs()
    {
        var player = MainPage();
        player.Do("click Options");
        // The language is read before it is changed, so the check below only needs the pref to
        // differ from the start value, whatever that value is.
        string language = Localization.language;
        player.Do("set MasterVolume 0.5");
        player.Do("set Parallax off");
        player.Do("click LanguageRight");

        Assert.Equal(0.5f, TPSingleton<SettingsManager>.Get().MasterVolume);
        // Each option sets both the live setting and its PlayerPrefs key; parallax is stored as an
        // int, 0 for off.
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("MasterVolume"));
        Assert.Equal(0, PlayerPrefs.GetInt("ParallaxEnabled"));
        Assert.NotEqual(language, PlayerPrefs.GetString("Language"));
    }

    // Opened at its defaults, the options show each slider's value (its onChange runs once when it starts).
    [Fact]
    public void TheOptionsShowEveryValueWhenOpened()
    {
        MainPage().Do("click Options");

        // Volumes show as whole percentages, and the scroll speed shows as a multiplier with an x
        // prefix.
        Assert.Equal("100", Text("OptionsPopup/MasterVolumeValue"));
        Assert.Equal("100", Text("OptionsPopup/UiVolumeValue"));
        Assert.Equal("x0.3", Text("OptionsPopup/CamScrollSpeedValue"));
    }

    // J68/J69 in the menu: Pause shows the debug panel's version in red; F2 then opens the console, whose log shows a typed
    // command. The debug mode starts off, as in a new process (the Game scene turns it off, the menu doesn't).
    [Fact]
    public void J68J69PauseShowsTheDebugVersionAndF2OpensTheConsoleInTheMenu()
    {
        // The flag is a private static field, so it is reached by reflection; static state
        // outlives a single test, so it is reset before the menu starts.
        typeof(TPDebug).GetField("__globalInputs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        var player = MainPage();
        Assert.False(Visible("DebugPanel/Version"));

        player.Do("key Pause");
        Assert.True(Visible("DebugPanel/Version"));
        Assert.Equal(Color.red, GameObject.Find("DebugPanel/Version").GetComponent<UILabel>().color);
        player.Do("key F2");
        player.Do("type hello;");
        Assert.Contains("> hello", Text("DebugPanel/Console/Label"));
    }

    // ---------------- rules ----------------

    [Fact]
    public void AnEmptyProfileFolderIsRemovedWhenTheMenuStarts()
    {
        // An empty Profile1 folder under the persistent data path.
        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Profile1"));
        MainPage();

        // The menu removes it when it starts, so it neither counts as a profile nor enables
        // Continue.
        Assert.False(TPSingleton<MenuSaveManager>.Get().ProfileExist(1));
        Assert.False(GameObject.Find("MainPage/Continue").GetComponent<UIButton>().isEnabled);
    }

    [Fact]
    public void ContinueIsOfferedForAProfileInTheLastSlot()
    {
        // Slot 3 is the last slot the menu lists (J09 shows Slot1 to Slot3).
        SeedProfile(3, 1);
        MainPage();

        Assert.True(GameObject.Find("MainPage/Continue").GetComponent<UIButton>().isEnabled);
    }

    [Fact]
    public void CheckpointMinusOneKeepsEverythingAndMinusTwoDeletesTheProfile()
    {
        SeedProfile(1, 1, 2);
        MainPage();
        var saves = TPSingleton<MenuSaveManager>.Get();
        saves.DeleteCheckpointsSuperiorTo(1, -1);
        // The current save and checkpoint 2 both survive, so -1 deletes nothing.
        Assert.True(ProfileFile(1, -1) && ProfileFile(1, 2));

        saves.DeleteCheckpointsSuperiorTo(1, -2);
        Assert.False(saves.ProfileExist(1));
    }

    [Fact]
    public void TheLatestSaveIsTheCurrentOneElseTheHighestCheckpoint()
    {
        // Checkpoint 12 is seeded between 1 and 3, so the highest checkpoint is found by value,
        // not by the order the saves were written.
        SeedProfile(1, 1, 12, 3);
        MainPage();
        var saves = TPSingleton<MenuSaveManager>.Get();
        // While the current save (-1) exists, it is the latest save.
        Assert.True(saves.IsLatestSave(-1, 1));

        saves.Delete(1, -1);
        // With the current save gone, LatestSaveIndex returns true along with the highest
        // checkpoint number.
        Assert.True(saves.LatestSaveIndex(1, out int latest));
        Assert.Equal(12, latest);
    }

    [Fact]
    public void SettingsChangedInTheOptionsAreBackAfterARestart()
    {
        var player = MainPage();
        player.Do("click Options");
        player.Do("set MusicVolume 0.25");
        player.Do("set DleSpeed 1");

        // After Reset, only what the options stored can bring the values back; the scenes must be
        // registered again before the menu can start.
        EngineLoop.Reset();
        Scenes.RegisterAll();
        MainPage();
        var settings = TPSingleton<SettingsManager>.Get();
        Assert.Equal(0.25f, settings.MusicVolume);
        // A DLE speed of 1 on the slider gives a lerp factor of 1 and a speed multiplier of 2,
        // both compared to three decimal places.
        Assert.Equal(1f, settings.DLE_SpeedLerpFactor, 3);
        Assert.Equal(2f, settings._DLE_SpeedMult, 3);
    }

    string Show(Player player)
    {
        // Show appends the current screen to the shared writer, so the returned text also holds
        // all earlier output.
        player.Show();
        return _out.ToString();
    }
}
