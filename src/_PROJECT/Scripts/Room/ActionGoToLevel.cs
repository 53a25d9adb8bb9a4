/*
 * Fades the screen to FadeColor, then loads the scene named LevelToLoad when the fade reports it
 * has finished.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;


public class ActionGoToLevel : TPBehavior
{
    public string LevelToLoad;
    public float Delay;

    protected bool _inProgress;
    public float FadeOutDuration = 1f;
    public Color FadeColor = Color.black;


    protected override void OnEnable()
    {
        base.OnEnable();
    }


    public void GoToLevel()
    {
        if (_inProgress)
            return;

        // The flag is never cleared here, so after the first GoToLevel call on this component,
        // later calls are ignored.
        _inProgress = true;

        CameraFade.StartAlphaFade(FadeColor, false, FadeOutDuration, Delay, new Action(OnScreenFadeFinish), false);
    }
    public void OnScreenFadeFinish()
    {
        SceneManager.LoadScene(LevelToLoad);
    }
}
