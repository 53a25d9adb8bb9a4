/*
 * Holds a room's screen anchor points, its per-weather visuals and two ambient loops, one for the
 * room type and one for the weather. Awake mutes both AudioSources. PlayAmbient then fades their
 * shared volume between 0 and 1 over one second with a DOTween tween, starting playback on
 * fade-in, and the tween's completion callback stops both sources once the volume reaches 0.
 * SetRoomTypeAmbient and SetWeatherAmbient swap clips, falling back to AmbientSfxClip or to the
 * loop for the DayManager's current weather. _weatherVisuals, indexed by the E_Weather value,
 * supplies the LUTs, skies and ambient loops.
 */
using DG.Tweening;
using UnityEngine;

public class RoomContent : TPBehavior
{
    [SerializeField]
    protected Transform[] _screensPositions;
    public Transform[] _ScreensPositions => _screensPositions;

    public GameObject PropsGO;

    [SerializeField]
    protected AudioClip AmbientSfxClip = null;
    [SerializeField]
    protected AudioSource _ambientSource = null;
    [SerializeField]
    protected AudioSource _weatherAmbientSource = null;
    protected Tweener _ambientVolumeTween;

    /// <summary>
    /// One entry per E_Weather value, reached through its int cast; an index out of range or a null
    /// entry makes every lookup return null.
    /// </summary>
    [SerializeField]
    protected DataWeatherVisuals[] _weatherVisuals = new DataWeatherVisuals[4];

    [System.Serializable]
    public class RoomContentDebug
    {

    }
    public RoomContentDebug CustomDebug;

    protected override void Awake()
    {
        base.Awake();

        if (_ambientSource == null)
        {
            _ambientSource = GetComponent<AudioSource>();
        }

        // Runs with playAgain false, so the clip is only assigned and not started.
        SetRoomTypeAmbient(AmbientSfxClip, false);

        if (_screensPositions == null || _screensPositions.Length == 0)
        {
            // Falls back to the component's own _transform so _ScreensPositions always holds at
            // least one entry.
            _screensPositions = new Transform[1] {_transform};
        }

        if (_ambientSource != null)
        {
            // Starting at 0 lets the first PlayAmbient(true) fade in from silence.
            _ambientSource.volume = 0;
        }

        if (_weatherAmbientSource != null)
        {
            _weatherAmbientSource.volume = 0;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // A null clip loads the loop for the current weather each time the room is enabled,
        // without starting it.
        SetWeatherAmbient(null, false);
    }

    //##################################################
    // Weather

    public Texture2D GetLutForWeatherAndDayTime(E_Weather weather, int dayTime)
    {
        int weatherIndex = (int)weather;
        if (_weatherVisuals == null || weatherIndex < 0 || weatherIndex >= _weatherVisuals.Length)
        {
            return null;
        }

        var weatherVisual = _weatherVisuals[weatherIndex];
        if (weatherVisual == null)
        {
            return null;
        }

        return weatherVisual.GetLutForDayTime(dayTime);
    }

    public Sprite GetSkyForWeatherAndDayTime(E_Weather weather, int dayTime)
    {
        int weatherIndex = (int)weather;
        if (_weatherVisuals == null || weatherIndex < 0 || weatherIndex >= _weatherVisuals.Length)
        {
            return null;
        }

        var weatherVisual = _weatherVisuals[weatherIndex];
        if (weatherVisual == null)
        {
            return null;
        }

        return weatherVisual.GetSkyForDayTime(dayTime);
    }

    //##################################################
    // Audio

    public void PlayAmbient(bool play = true)
    {
        float volumeValue = (play) ? 1 : 0;
        float time = 1f;
        // While a fade is running it is retargeted instead of replaced: ChangeEndValue with
        // snapStartValue true restarts from the current volume toward the new target over a full
        // second, so a fade-out interrupted by a fade-in turns around without a jump.
        if (_ambientVolumeTween != null && _ambientVolumeTween.IsPlaying())
        {
            _ambientVolumeTween.ChangeEndValue(volumeValue, time, true);
        }
        else
        {
            _ambientVolumeTween = DOTween.To(
                () => _ambientSource.volume, x =>
                {
                    if (_ambientSource != null)
                    {
                        _ambientSource.volume = x;
                    }
                    if (_weatherAmbientSource != null)
                    {
                        _weatherAmbientSource.volume = x;
                    }
                },
                volumeValue, time)
                .SetId("Room Ambient Volume")
                .SetEase(Ease.InSine)
                .OnComplete(OnAmbientVolumeTweenComplete);
        }

        // Sources start at once on fade-in; on fade-out they keep playing until the tween
        // completes and OnAmbientVolumeTweenComplete stops them.
        if (play)
        {
            PlayRoomTypeAmbient(play);
            PlayWeatherAmbient(play);
        }
    }

    public void PlayRoomTypeAmbient(bool play = true)
    {
        // Returning when the source is already in the requested state keeps repeated calls from
        // restarting the clip.
        if (_ambientSource == null || _ambientSource.isPlaying == play)
        {
            return;
        }

        if (_ambientSource.clip == null)
        {
            return;
        }

        if (play)
        {
            _ambientSource.Play();
        }
        else
        {
            _ambientSource.Stop();
        }
    }

    public void SetRoomTypeAmbient(AudioClip clip = null, bool playAgain = true)
    {
        if (_ambientSource == null)
        {
            return;
        }

        if (clip == null)
        {
            clip = AmbientSfxClip;
        }

        // Same clip: returns so a loop that is already playing is not restarted.
        if (clip == _ambientSource.clip)
        {
            return;
        }

        _ambientSource.clip = clip;
        if (playAgain)
        {
            // Jumps straight to full volume with no fade, so the new clip is heard at once
            // whatever fade came before.
            _ambientSource.volume = 1f;
            PlayRoomTypeAmbient(true);
        }
    }

    public void PlayWeatherAmbient(bool play = true)
    {
        if (_weatherAmbientSource == null || _weatherAmbientSource.isPlaying == play)
        {
            return;
        }

        if (_weatherAmbientSource.clip == null)
        {
            return;
        }

        if (play)
        {
            _weatherAmbientSource.Play();
        }
        else
        {
            _weatherAmbientSource.Stop();
        }
    }

    public void SetWeatherAmbient(AudioClip clip = null, bool playAgain = true)
    {
        if (_weatherAmbientSource == null)
        {
            return;
        }

        if (clip == null)
        {
            // A null clip means the loop matching the DayManager's current weather.
            clip = GetWeatherAmbientClip(TPSingleton<DayManager>.Get(false)._WeatherManager.Weather);
        }

        if (clip == _weatherAmbientSource.clip)
        {
            return;
        }

        _weatherAmbientSource.clip = clip;
        if (playAgain)
        {
            _weatherAmbientSource.volume = 1f;
            PlayWeatherAmbient(true);
        }
    }

    public AudioClip GetWeatherAmbientClip(E_Weather weather)
    {
        int weatherIndex = (int)weather;
        if (_weatherVisuals == null || weatherIndex < 0 || weatherIndex >= _weatherVisuals.Length)
        {
            return null;
        }

        var weatherVisual = _weatherVisuals[weatherIndex];
        if (weatherVisual == null)
        {
            return null;
        }

        return weatherVisual._AmbientLoop;
    }

    private void OnAmbientVolumeTweenComplete()
    {
        // Only a tween that ended at 0 stops the sources; a finished fade-in leaves them playing.
        if (_ambientSource.volume == 0f)
        {
            PlayRoomTypeAmbient(false);
            PlayWeatherAmbient(false);
        }
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
