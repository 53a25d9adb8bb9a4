/*
 * Plays the intro movie while fading the screen in from black. Once the movie stops playing, it
 * fades to black over one second. It then stores the next scene id under SceneToLoad in
 * PlayerPrefs and loads the LoadingScreen scene, which reads that key.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class IntroLogic : TPSingleton<IntroLogic>
{
    [SerializeField]
    protected MovieTexturePlayer _moviePlayer;
    
    [SerializeField]
    protected string _nextLevelId = "Game";
    
    // Debug
    public IntroLogicDebug CustomDebug;
    [System.Serializable]
    public class IntroLogicDebug
    {
    }

    protected void Start()
    {
        // screen fade in
        CameraFade.StartAlphaFade(Color.black, true, 1f, 0f, OnScreenFadeInFinish, false);

        PlayMovie();
    }

    // play movie
    public void PlayMovie()
    {
        StartCoroutine(PlayMovieCoroutine());
    }

    protected IEnumerator PlayMovieCoroutine()
    {
        // With no movie player assigned, the coroutine ends here, so no fade-out or scene change
        // happens.
        if (_moviePlayer == null)
            yield break;

        float fadeDuration = 1f;

        _moviePlayer.PlayMovie();
        // The same duration is used for the fade-out below.
        _moviePlayer.DelayIfEndedPrematurely = fadeDuration;
        yield return _moviePlayer._WaitWhilePlaying;

        CameraFade.StartAlphaFade(Color.black, false, fadeDuration, 0f, OnScreenFadeOutFinish, true);
    }



    // CALLBACK
    // --------------------------------------------------
    #region Callback
    public void OnScreenFadeInFinish()
    {
    }

    public void OnScreenFadeOutFinish()
    {
        // load next level
        PlayerPrefs.SetString("SceneToLoad", _nextLevelId);
        SceneManager.LoadScene("LoadingScreen");
    }
    #endregion



    // DEBUG
    // --------------------------------------------------
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
