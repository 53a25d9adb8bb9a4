using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J62/J63 (the game over and its ending screens) and the ending conditions per character, through the GameOver scene
// as host builds it.
public class GameOverTests : EngineTestBase
{
    readonly StringWriter _out = new StringWriter();

    public GameOverTests()
    {
        // The scenes must be registered for Player.Start("GameOver") and for the scene's own moves
        // to MainMenu and Credits.
        Scenes.RegisterAll();
        // Ending conditions and the game-over flags read GameFlags.Get().
        new GameObject("GameFlags").AddComponent<GameFlags>().Init();
    }

    // The game's Resources folder (src/Resources), also when the tests are built outside the source tree (BUILD_SANDBOX),
    // set before any test reads a resource (Localization reads its table once).
    [ModuleInitializer]
    internal static void UseGameResources() => UseGameResources(null);

    /// <summary>
    /// The discard parameter gives this overload its own signature, so the parameterless call above
    /// resolves here instead of to itself. CallerFilePath fills `here` at compile time with this
    /// source file's path.
    /// </summary>
    static void UseGameResources(string _, [CallerFilePath] string here = "")
    {
        // ??= keeps a folder already set, as BUILD_SANDBOX builds set one. Otherwise the path goes
        // two folders up from tests/Assembly-CSharp.Tests to src/Resources.
        EngineLoop.ResourcesFolder ??= Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "../../src/Resources"));
    }

    Player StartGameOver(DataGameOverInfos infos)
    {
        // The scene reads this save on start; without it the scene returns to the menu, as the
        // second test shows.
        GameOverScene.WriteSave(infos);
        var player = new Player(_out);
        player.Start("GameOver");
        return player;
    }

    static bool GameOverSaveExists => ES2.Exists(SaveManager.GetGameOverSavePrefix());
    static string Text(string path) => GameObject.Find(path).GetComponent<UILabel>().text;
    static bool Visible(string path) => Player.Visible(GameObject.Find(path));

    [Fact]
    public void ABadEndShowsTheDaysSurvivedAndItsCauseThenGoesBackToTheMainMenu()
    {
        var player = StartGameOver(GameOverScene.Sample(E_GameOverType.BadEnd));

        // Once the scene has started, the game-over save is gone: it is read only once.
        Assert.False(GameOverSaveExists);
        Assert.True(Visible("BadEndPopup/Description"));
        // The label is split into three parts; joined, they must equal the whole localized line
        // with the sample's 25 days.
        Assert.Equal(Localization.Get("YouSurvivedXDays").Replace("{0}", "25"), Text("DaysSurvived/Part1") + Text("DaysSurvived/Days") + Text("DaysSurvived/Part2"));
        Assert.Equal(Localization.Get("BadEnding_Desc_BjornFight"), Text("BadEndPopup/Description"));
        Assert.False(Visible("CharactersEndingPopup/Title"));

        player.Do("click Continue");
        player.Run(1f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WithoutAGameOverSaveTheGameOverSceneGoesBackToTheMainMenu()
    {
        var player = new Player(_out);
        player.Start("GameOver");
        player.Run(1f);

        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AGoodEndPlaysItsVideoThenEachCharactersEndingThenRollsTheCredits()
    {
        // Difficulty 2, so every difficulty achievement is awarded; an unknown achievement id
        // would land in EngineLoop.Errors, which is checked at the end.
        GameAssets.Difficulty.Init(2, true);                                    // every difficulty achievement is tried
        var player = StartGameOver(GameOverScene.Sample(E_GameOverType.GoodEnd));
        Assert.NotNull(Object.FindObjectOfType<MovieTexturePlayer>());
        Assert.False(Visible("CharactersEndingPopup/Title"));

        // Runs the end video to its length, after which its player object is destroyed.
        player.Run(GameOverScene.EndVideoSeconds);
        Assert.Null(Object.FindObjectOfType<MovieTexturePlayer>());
        Assert.Equal(Localization.Get("CharacterEnding_Eirik_1"), Text("BioPage/Bio"));
        // Two pages on from Eirik's is the third character's page, Kari's.
        player.Do("key RightArrow");
        player.Do("key RightArrow");
        Assert.Equal(CharacterEntity.GetLocalizedName("Kari"), Text("BioPage/Name"));
        Assert.Equal(Localization.Format("DeathCauseFatigueFemale_Desc", 12, "[b]" + CharacterEntity.GetLocalizedName("Kari") + "[/b]"),
                     Text("BioPage/Bio"));                                     // Kari died: her death instead of her ending

        player.Do("click Continue");
        player.Run(2f);
        Assert.Equal("Credits", SceneManager.GetActiveScene().name);
        Assert.Empty(EngineLoop.Errors);                                        // e.g. no unknown achievement id
    }

    [Fact]
    public void ANeutralEndPlaysASecondVideoAfterTheEndingsAndEscapeSkipsItToTheCredits()
    {
        var player = StartGameOver(GameOverScene.Sample(E_GameOverType.NeutralEnd));
        player.Run(GameOverScene.EndVideoSeconds);
        player.Do("click Continue");
        var second = Object.FindObjectOfType<MovieTexturePlayer>();
        Assert.StartsWith("NeutralEndSecondVideo", second.name);
        Assert.True(second._VideoPlaying);

        player.Do("key Escape");
        player.Run(0.5f);
        Assert.Equal("Credits", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheIronManNoticeShowsOnABadEndOfAnIronManGameButNotWhenTheDemoEnded()
    {
        GameAssets.Difficulty.Init(1, true);
        StartGameOver(DataGameOverInfos.CreateBadGameOverInfos(7, "BjornFight"));
        Assert.True(Visible("Infos/IronManInfos"));

        // The second case needs an empty engine. The reset also drops the registered scenes and
        // the difficulty, so both are set again.
        EngineLoop.Reset();
        Scenes.RegisterAll();
        GameAssets.Difficulty.Init(1, true);
        StartGameOver(DataGameOverInfos.CreateBadGameOverInfos(5, DataGameOverInfos.__BADENDINGCAUSE_DEMO));
        // GameObject.Find skips inactive objects, so the inactive notice is reached through its
        // parent's transform.
        Assert.False(GameObject.Find("Infos").transform.Find("IronManInfos").gameObject.activeSelf);
    }

    // J62: a final battle won from the camp (the custom battle popup of the debug mode: FINAL-EASY-DBG) ends the game:
    // GameOverSave.dis is saved with the crew's endings, and the GameOver scene shows them (a neutral end: the volcano lives).
    [Fact]
    public void AFinalBattleWonByTypedInputSavesTheEndingsAndLoadsTheGameOverScene()
    {
        MenuSaveManager.SavePlayerProfileData_Internal(1, new SavedData_PlayerProfile { Name = "Ending", Difficulty = 1 });
        PlayerPrefs.SetInt("LoadProfileIndex", 1);
        // -2 starts a new game; -1 would load the current save.
        PlayerPrefs.SetInt("LoadCheckpointIndex", -2);
        PlayerPrefs.SetInt("SkipIntro", 1);
        PlayerPrefs.SetInt("SkipTuto", 1);
        var player = new Player(_out);
        player.Start("Game");
        // Waits for up to 90 seconds of game time, one second at a time, for the game to start.
        for (int i = 0; i < 90 && !Logic.Get()._IsStarted; i++) player.Run(1f);
        GameFlags.Get().GetFlag("MOIRA-VOLVA").value = true;                      // Moira's second ending

        player.Do("key Pause", "key LeftShift+B", "set BattleID FINAL-EASY-DBG", "click Fight", "wait 1");
        player.Do("click Kari", "click Eirik", "click Moira", "click Validate", "wait 8");
        // At most 30 attack rounds; the loop stops as soon as the win has loaded GameOver.
        for (int i = 0; i < 30 && SceneManager.GetActiveScene().name != "GameOver"; i++) player.Do("key Alpha1", "click Plunderer", "wait 2");

        Assert.Equal("GameOver", SceneManager.GetActiveScene().name);
        player.Run(GameOverScene.EndVideoSeconds);
        Assert.Equal(Localization.Get("CharactersEndingPopup_Title_GoodEnd"), Text("CharactersEndingPopup/Title"));
        var names = new List<string>();
        var bios = new List<string>();
        // The increment turns one page after each page is read, so there is exactly one page per
        // starting character, in their order.
        for (int i = 0; i < GameScene.StartingCharacters.Length; i++, player.Do("key RightArrow"))
        {
            names.Add(Text("BioPage/Name"));
            bios.Add(Text("BioPage/Bio"));
        }
        Assert.Equal(GameScene.StartingCharacters.Select(CharacterEntity.GetLocalizedName), names);
        Assert.Contains(Localization.Get("CharacterEnding_Moira_2"), bios);
        Assert.Contains(Localization.Get("CharacterEnding_Eirik_0"), bios);
    }

    // The rules of DataCharactersEndingConditions: a character's first met condition gives its ending (1..n), none the
    // default (0); conditions on other characters count them only while they are in the crew and alive.
    [Fact]
    public void ACharactersEndingIsItsFirstMetConditionAndCountsOnlyTheLivingCrew()
    {
        // The ending conditions need a CharactersManager to count who is in the crew and alive; it
        // is created empty here.
        new GameObject("CharactersManager").AddComponent<CharactersManager>();
        GameFlag Flag(string id) => GameFlags.Get().GetFlag(id);

        Assert.Equal(0, DataCharactersEndingConditions.GetCharacterEndingIndex("Eirik"));
        Flag("ROMANCE-BLOD-EUSTACHE").value = true;
        Assert.Equal(0, DataCharactersEndingConditions.GetCharacterEndingIndex("Eirik"));   // Eustache isn't in the crew
        Assert.Equal(1, DataCharactersEndingConditions.GetCharacterEndingIndex("Eustache"));
        Flag("EIRIK-BLOD-BRIGHT-FUTURE").value = true;
        Assert.Equal(1, DataCharactersEndingConditions.GetCharacterEndingIndex("Eirik"));
        Flag("MOIRA-VOLVA").value = true;
        Assert.Equal(2, DataCharactersEndingConditions.GetCharacterEndingIndex("Moira"));
        Assert.Equal(1, DataCharactersEndingConditions.GetCharacterEndingIndex("Solveig"));  // without Knut she goes free
        Assert.Equal(0, DataCharactersEndingConditions.GetCharacterEndingIndex("Egill"));    // no ending of his own
    }
}
