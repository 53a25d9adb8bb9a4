/*
 * Starts a looping screensaver movie after a period with no key press and no mouse movement, and
 * stops it on the next key press. While the movie is not playing, Update counts idle time in
 * _timer and calls Play once that time reaches _inactivityTimer (300 seconds by default). While
 * the movie is playing, any key requests a premature stop, hides the prompt, resets the timer and
 * switches the sound mix back. Play shows a press-any-key label, moves audio to a screensaver-only
 * mixer snapshot over half a second, and raises MovieStarted.
 */
using UnityEngine;
using UnityEngine.Events;

public class ScreenSaver : TPBehavior
{
    [SerializeField]
    [Tooltip("the time without action to wait before launching screensaver")]
    protected float _inactivityTimer = 300;
    [SerializeField]
    protected MovieTexturePlayer _movieTexturePlayer;
    [SerializeField]
    protected GameObject _pressAnyKeyLbl;

    protected float _timer;
    protected Vector3 _oldMousePosition;

    // debug
    [Space(10)]
    public ScreenSaverDebug DbgDataScreenSaver;

    protected void Start()
    {
        _movieTexturePlayer.Loop = true;
        _pressAnyKeyLbl.SetActive(false);
        _timer = 0;
    }

    protected override void Update()
    {
        base.Update();

        if(_movieTexturePlayer._VideoPlaying)
        {
            if (Input.anyKey)
            {
                _movieTexturePlayer.StopMoviePrematurely();
                _pressAnyKeyLbl.SetActive(false);
                _timer = 0;

                SoundManager.Get().TransitionToNormalMix();
            }
        }
        else if (_inactivityTimer > 0)
        {
            if(Input.anyKey == true
                || Input.mousePosition != _oldMousePosition)
            {
                _timer = 0;
            }
            else
            {
                _timer += Time.deltaTime;
                if(_inactivityTimer <= _timer)
                {
                    Play();
                }
            }

        }

        // Storing the position every frame means mouse movement is measured from one frame to the
        // next.
        _oldMousePosition = Input.mousePosition;

    }

    // Events
    public event UnityAction MovieStarted;

    public void Play()
    {
        if (!_movieTexturePlayer._VideoPlaying)
        {
            _movieTexturePlayer.PlayMovie();
            _pressAnyKeyLbl.SetActive(true);
            SoundManager.Get().TransitionToAudioMixerSnapshot("ScreenSaverOnly", 0.5f);

            if(MovieStarted != null)
            {
                MovieStarted.Invoke();
            }
        }
    }

    public float InactivityTimer
    {
        get
        {
            return _inactivityTimer;
        }
        set
        {
            // Negative values clamp to zero, which disables the countdown, and the timer is reset
            // so the new limit counts from now.
            _inactivityTimer = Mathf.Max(0f, value);
            _timer = 0;
        }
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    // Debug
    [System.Serializable]
    public class ScreenSaverDebug
    {

    }


}
