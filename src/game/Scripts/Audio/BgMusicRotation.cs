/*
 * Rotates background music from a serialized clip list through this GameObject's AudioSource,
 * moving to another track when one finishes. Play records the index and sets _isPlaying, and each
 * frame Update compares that flag with the source's real state. Once the source has stopped on its
 * own, Update calls PlayNext, which either steps through the list in order or picks a random clip,
 * depending on _random. Stop clears the flag so that a deliberate stop is not taken for a finished
 * track. Init runs from Start, or from the first Play if Start has not run.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]

public class BgMusicRotation : TPBehavior
{
    [SerializeField]
    protected AudioClip[] MusicClips;

    [SerializeField]
    protected bool _random;

    private int _currentClipIndex = 0;
    private AudioSource _source;
    /// <summary>
    /// True from a successful Play until Stop; it lets Update read a stopped source as a finished
    /// track rather than an idle one.
    /// </summary>
    private bool _isPlaying;

    /// <summary>
    /// Counts consecutive random picks that landed on the current clip; Play resets it to 0.
    /// </summary>
    private int _rdmNbTries = 0;
    private const int __RDM_MAX_RETRIES = 5;

    [System.Serializable]
    public class BgMusicRotationDebug
    {

    }
    public BgMusicRotationDebug CustomDebug;

    protected void Start()
    {
        if (_source == null) { Init(); }
    }

    protected override void Update()
    {
        base.Update();

        if (_isPlaying && !_source.isPlaying)
        {
            PlayNext();
        }
    }

    public override void Init()
    {
        base.Init();

        _source = GetComponent<AudioSource>();
        _currentClipIndex = 0;
        _isPlaying = false;
    }

    public void Stop()
    {
        if (_source == null)
        {
            return;
        }

        _source.Stop();
        _isPlaying = false;
    }

    public void PlayRandom()
    {
        if (_source == null || MusicClips == null || MusicClips.Length == 0)
        {
            return;
        }

        int rdmIndex = Random.Range(0, MusicClips.Length);
        //Try Again if found  it again, at most __RDM_MAX_RETRIES times.
        //Test if it is more than one music to rotate and it is not the current, else we don't care (inifite loop, too much retries)
        if (MusicClips.Length > 1 && _rdmNbTries < __RDM_MAX_RETRIES && rdmIndex == _currentClipIndex)
        {
            // Re-rolls by recursion. With 2 clips and current index 1, up to five re-rolls may
            // land on 1 again; after that _rdmNbTries is 5, the condition fails and the sixth pick
            // is played even if it repeats.
            _rdmNbTries++;
            PlayRandom();
            return;
        }

        Play(rdmIndex);
    }

    public void Play(int index)
    {
        if (_source == null)
        {
            Init();
        }

        if (_source == null || MusicClips == null || MusicClips.Length == 0)
        {
            return;
        }

        if (index == -1)
        {
            PlayRandom();
            return;
        }

        var aClip = MusicClips[index];
        if (aClip == null)
        {
            return;
        }

        _currentClipIndex = index;
        // Gives the next random choice a fresh budget of five re-rolls.
        _rdmNbTries = 0;

        if (_source.isPlaying)
        {
            _source.Stop();
        }

        _source.clip = MusicClips[_currentClipIndex];
        _source.Play();

        _isPlaying = true;
    }

    public void PlayNextOneInList()
    {
        // Plays the tracks in order and wraps: with 4 clips and current index 3, (3 + 1) % 4 = 0.
        Play((_currentClipIndex + 1) % MusicClips.Length);
    }

    /// <summary>
    /// ContextMenu lets this be triggered from the component's inspector menu.
    /// </summary>
    [ContextMenu("Play Next")]
    public void PlayNext()
    {
        if(_random)
        {
            PlayRandom();
        }
        else
        {
            PlayNextOneInList();
        }
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
