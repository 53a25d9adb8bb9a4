// Stand-in for CameraFade (the full-screen fade script the game calls): the fade runs on the player loop,
// holds the overlay colour as a value (no drawing) and calls back after delay + duration.
using System;
using UnityEngine;

public class CameraFade : MonoBehaviour
{
    static CameraFade _instance;

    Color _color, _from, _to;
    float _delay, _duration, _elapsed;
    Action _onFinish;
    bool _fading, _dontKill;

    // isFadeIn: from the colour to transparent; otherwise from transparent to the colour.
    public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration, float fadeDelay, Action OnFadeFinish, bool dontKillOnFinish)
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("CameraFade");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<CameraFade>();
        }
        Color clear = new Color(newScreenOverlayColor.r, newScreenOverlayColor.g, newScreenOverlayColor.b, 0f);
        _instance._from = isFadeIn ? newScreenOverlayColor : clear;
        _instance._to = isFadeIn ? clear : newScreenOverlayColor;
        _instance._color = _instance._from;
        _instance._delay = fadeDelay;
        _instance._duration = fadeDuration;
        _instance._elapsed = 0f;
        _instance._onFinish = OnFadeFinish;
        _instance._dontKill = dontKillOnFinish;
        _instance._fading = true;
    }

    void Update()
    {
        if (!_fading)
            return;
        _elapsed += Time.deltaTime;
        float t = _duration > 0f ? (_elapsed - _delay) / _duration : (_elapsed >= _delay ? 1f : 0f);
        _color = Color.Lerp(_from, _to, t);
        if (_elapsed < _delay + _duration)
            return;
        _fading = false;
        Action onFinish = _onFinish;
        _onFinish = null;
        if (onFinish != null)
            onFinish();
        // Unless told to stay (e.g. black until the next scene), the overlay goes away when done.
        if (!_fading && !_dontKill)
        {
            _instance = null;
            Destroy(gameObject);
        }
    }
}
