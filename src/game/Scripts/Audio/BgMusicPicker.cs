/*
 * Plays background music from an inspector-set clip array through one AudioSource set to loop, so
 * a chosen clip repeats until another call changes it. Init takes the AudioSource from the same
 * GameObject when none is assigned and marks the component ready; Start runs Init, and Play also
 * runs it if Start has not yet done so. PlayRandom and PlayNext both choose an index and go
 * through Play, which records the index that PlayNext steps forward from.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]

public class BgMusicPicker : TPBehavior
{
    public AudioClip[] MusicClips;

    [SerializeField]
    private AudioSource _source;
    private int _currentClipIndex = 0;

    private bool inited = false;

    [System.Serializable]
    public class BgMusicPickerDebug
    {

    }
    public BgMusicPickerDebug CustomDebug;

    protected override void Awake()
    {
        base.Awake();
    }

    protected void Start()
    {
        if (!inited) { Init(); }
    }

    public override void Init()
    {
        base.Init();

        if (_source == null)
        {
            _source = GetComponent<AudioSource>();
        }

        // With looping on, a clip never ends by itself, so changing track takes an explicit Play,
        // PlayRandom or PlayNext call.
        _source.loop = true;

        _currentClipIndex = 0;
        inited = true;
    }

    public void Stop()
    {
        if (_source == null)
        {
            return;
        }

        _source.Stop();
    }

    public void PlayRandom()
    {
        if (_source == null || MusicClips == null || MusicClips.Length == 0)
        {
            return;
        }

        int rdmIndex = Random.Range(0, MusicClips.Length);

        Play(rdmIndex);
    }

    public void Play(int index = -1)
    {
        if (!inited)
        {
            Init();
        }

        if (_source == null || MusicClips == null || MusicClips.Length == 0)
        {
            return;
        }

        // -1 is the default argument, so Play() with no index picks a random clip; any other index
        // is used as given and must lie within MusicClips.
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

        if (_source.isPlaying)
        {
            _source.Stop();
        }

        _source.clip = MusicClips[_currentClipIndex];
        _source.Play();
    }

    public void PlayNext()
    {
        // Wraps to the start: with 3 clips and current index 2, (2 + 1) % 3 = 0.
        Play((_currentClipIndex + 1) % MusicClips.Length);
    }

    public void Clear()
    {
        Stop();

        // The component stays inited, so later Play calls return early until MusicClips is
        // assigned again.
        _source.clip = null;
        MusicClips = null;
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
