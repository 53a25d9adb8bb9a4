/*
 * Plays a MovieTexture shown through a UI texture widget, together with an AudioSource taken from
 * that widget and an optional subtitles player. PlayMovie starts a coroutine that waits until the
 * movie can play, then starts video, audio and subtitles, waits while the video plays, and finally
 * calls StopMovie. StopMoviePrematurely instead starts a second coroutine that waits an optional
 * delay and then calls StopMovie. StopMovie halts all media, hides the widget, cancels both
 * coroutines and clears their handles. Awake must run before any of this, because it caches the
 * texture and audio source and builds the reusable wait instructions that the properties expose.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class MovieTexturePlayer : TPBehavior
{
    /// <summary>
    /// Should the video replay at the end or just stop ?
    /// </summary>
    [SerializeField]
    protected bool _loop;

    /// <summary>
    /// Stop video on escape key pressed
    /// </summary>
    [SerializeField]
    protected bool _stopOnEscapeKey;

    /// <summary>
    /// Delay applied when the movie is stopped prematurely
    /// </summary>
    [SerializeField]
    protected float _delayIfEndedPrematurely;

    [HeaderAttribute("Refs")]
    [SerializeField]
    protected UITexture _movieTextureHolder;
    [SerializeField]
    protected SubtitlesPlayer _subtitlesPlayer;

    [HeaderAttribute("Data")]
    [SerializeField]
    protected bool _playOnStart = true;

    // refs
    protected MovieTexture _movieTexture;
    protected AudioSource _audioSource;

    // runtime vars
    protected Coroutine _playCoroutine;
    protected Coroutine _stopPrematurelyCoroutine;

    // custom debug
    public MovieTexturePlayerDebug CustomDebug;

    protected override void Awake()
    {
        base.Awake();
        // The widget stays hidden until PlayMovie_Coroutine enables it, so nothing is displayed
        // before playback starts.
        _movieTextureHolder.enabled = false;
        // This cast requires the holder's main texture to be a MovieTexture.
        _movieTexture = (MovieTexture)_movieTextureHolder.mainTexture;
        _audioSource = _movieTextureHolder.GetComponent<AudioSource>();
        _movieTexture.Stop();
        // The Loop setter pushes the serialized value into both the texture and the audio, so it
        // needs the two refs cached above.
        Loop = _loop;
        // These are built once and reused, and each yield re-evaluates the lambda every frame.
        _WaitWhileVideoPlaying = new WaitWhile(() => _VideoPlaying);
        _WaitWhilePlaying = new WaitWhile(() => _Playing);
    }

    protected void Start()
    {
        if (_playOnStart)
        {
            PlayMovie();
        }
    }

    protected override void Update()
    {
        base.Update();
        // Escape only counts while the video is playing and no premature stop is already pending.
        if (_Playing)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                StopMoviePrematurely();
            }
        }
    }

    /// <summary>
    /// This is true from PlayMovie until StopMovie clears the handle, so it also covers the wait
    /// for isReadyToPlay.
    /// </summary>
    public bool _VideoPlayingOrLoading
    {
        get
        {
            return _playCoroutine != null;
        }
    }

    public bool _VideoPlaying
    {
        get
        {
            return _movieTexture.isPlaying;
        }
    }
    /// <summary>
    /// This turns false as soon as a premature stop is requested, even though the video keeps
    /// running during the delay.
    /// </summary>
    public bool _Playing
    {
        get
        {
            return _VideoPlaying && _stopPrematurelyCoroutine == null;
        }
    }

    public CustomYieldInstruction _WaitWhileVideoPlaying { get; protected set; }

    public CustomYieldInstruction _WaitWhilePlaying { get; protected set; }

    /// <summary>
    /// The setter keeps texture and audio looping in step, but the getter reports only the
    /// texture's flag.
    /// </summary>
    public bool Loop
    {
        get
        {
            return _movieTexture.loop;
        }
        set
        {
            _movieTexture.loop = value;
            _audioSource.loop = value;
        }
    }

    public float DelayIfEndedPrematurely
    {
        get
        {
            return _delayIfEndedPrematurely;
        }
        set
        {
            _delayIfEndedPrematurely = value;
        }
    }

    public void PlayMovie()
    {
        // StopMovie cancels the coroutine through this handle, and _VideoPlayingOrLoading reads
        // it.
        _playCoroutine = StartCoroutine(PlayMovie_Coroutine());
    }
    protected IEnumerator PlayMovie_Coroutine()
    {
        if (!_movieTexture.isReadyToPlay)
        {
            Debug.Log("Movie not loaded", this);
            // This yields every frame until the movie reports that it is ready.
            yield return new WaitUntil(() =>
            {
                return _movieTexture.isReadyToPlay;
            });
        }
        Debug.Log("Start playing movie", this);
        _movieTextureHolder.enabled = true;
        _movieTexture.Play();
        _audioSource.Play();
        if (_subtitlesPlayer != null)
        {
            // The subtitles are timed against the movie's full duration.
            _subtitlesPlayer.Duration = _movieTexture.duration;
            _subtitlesPlayer.Play();
        }
        // When looping, isPlaying stays true, so this wait only ends once the video is stopped
        // some other way.
        yield return _WaitWhileVideoPlaying;
        // StopMovie stops this coroutine through its handle, but because it is the last step,
        // nothing after it is skipped.
        StopMovie();
    }
    protected void StopMovie()
    {
        Debug.Log("Stop playing movie", this);
        _movieTexture.Stop();
        _audioSource.Stop();
        if (_subtitlesPlayer != null)
        {
            _subtitlesPlayer.Stop();
        }
        _movieTextureHolder.enabled = false;
        // Clearing both handles lets later calls start fresh, since StopMoviePrematurely returns
        // early while its handle is set.
        if (_playCoroutine != null)
        {
            StopCoroutine(_playCoroutine);
            _playCoroutine = null;
        }
        if (_stopPrematurelyCoroutine != null)
        {
            StopCoroutine(_stopPrematurelyCoroutine);
            _stopPrematurelyCoroutine = null;
        }
    }
    /// <summary>
    /// A delay of -1 means use _delayIfEndedPrematurely, and a second request while one is pending
    /// is ignored.
    /// </summary>
    public void StopMoviePrematurely(float delay = -1f)
    {
        if (_stopPrematurelyCoroutine != null)
        {
            return;
        }
        _stopPrematurelyCoroutine = StartCoroutine(StopMoviePrematurelyCoroutine(delay));
    }
    protected IEnumerator StopMoviePrematurelyCoroutine(float delay = -1f)
    {
        // For example, with the field set to 2, calling StopMoviePrematurely() waits 2 seconds,
        // while an explicit 0 or any other non-positive value skips the wait.
        if (delay == -1f)
        {
            delay = _delayIfEndedPrematurely;
        }
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        StopMovie();
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();


    }

    /// <summary>
    /// This context-menu entry toggles playback: it stops the movie if it is playing and starts it
    /// otherwise.
    /// </summary>
    [ContextMenu("playvideo")]
    public void PlayVideoDbg()
    {
        if (_movieTexture.isPlaying)
        {
            StopMovie();
        }
        else
        {
            PlayMovie();
        }
    }

    [System.Serializable]
    public class MovieTexturePlayerDebug
    {

    }
}
