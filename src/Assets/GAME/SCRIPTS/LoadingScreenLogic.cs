/*
 * Reads the target scene name from the PlayerPrefs key SceneToLoad in Awake, falling back to
 * MainMenu if the key is absent. Start then loads that scene asynchronously. The credits and intro
 * logic write this key just before loading this scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class LoadingScreenLogic : TPSingleton<LoadingScreenLogic>
{
    [SerializeField]
    private UILabel _loadingLbl;

    private AsyncOperation sceneLoading;
    
    /// <summary>
    /// Always overwritten in Awake, whose fallback is MainMenu rather than this value.
    /// </summary>
    private string _sceneToLoad = "Game";
    
    // Debug
    public LoadingScreenLogicDebug CustomDebug;
    [System.Serializable]
    public class LoadingScreenLogicDebug
    {
    }


    protected override void Awake()
    {
        // init
        base.Awake();

        // init game
        _sceneToLoad = PlayerPrefs.GetString("SceneToLoad", "MainMenu");
    }

    protected void Start()
    {
        StartCoroutine(LoadNextScene());
    }

    private IEnumerator LoadNextScene()
    {
        sceneLoading = SceneManager.LoadSceneAsync(_sceneToLoad);
        yield return sceneLoading;
    }



    // DEBUG
    // --------------------------------------------------
    #region Debug
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
}
