/*
 * Registers three scenes, loads the loading screen, steps five frames and checks which scene is
 * active. Only the loading screen's factory adds LoadingScreenLogic; the other two build bare
 * roots, so reaching them shows only in the scene name. Each test calls RegisterScenes first,
 * because the loads resolve scene names through those registrations.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J01: the loading screen reads SceneToLoad (default MainMenu) and goes on to that scene.
public class LoadingScreenTests : EngineTestBase
{
    private static void RegisterScenes()
    {
        EngineLoop.RegisterScene("LoadingScreen", () => new GameObject("LoadingScreenLogic").AddComponent<LoadingScreenLogic>());
        EngineLoop.RegisterScene("MainMenu", () => new GameObject("MainMenuRoot"));
        EngineLoop.RegisterScene("Credits", () => new GameObject("CreditsRoot"));
    }

    [Fact]
    public void WithoutSceneToLoadTheLoadingScreenGoesToTheMainMenu()
    {
        RegisterScenes();
        SceneManager.LoadScene("LoadingScreen");
        Frames(5);

        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // The loading logic does not survive into the scene it moved on to.
        Assert.Null(TPSingleton<LoadingScreenLogic>.Get(true));
    }

    [Fact]
    public void TheLoadingScreenGoesToTheSceneNamedInThePrefs()
    {
        RegisterScenes();
        PlayerPrefs.SetString("SceneToLoad", "Credits");
        SceneManager.LoadScene("LoadingScreen");
        Frames(5);

        Assert.Equal("Credits", SceneManager.GetActiveScene().name);
        Assert.Empty(EngineLoop.Errors);
    }
}
