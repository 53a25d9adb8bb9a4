/*
 * Replaces its AudioSource's clip with the _RandomClip of a DataAudioClipTable whenever RandomClip
 * is called; it does not start or stop playback.
 */
using UnityEngine;

public class RandomAudioSourceClip : TPBehavior
{
    [SerializeField]
    private AudioSource _audioSource;

    [SerializeField]
    private DataAudioClipTable _audioClips;

    [System.Serializable]
    public class RandomPlaySoundClipOnPressDebug
    {

    }
    [Space(10)]
    public RandomPlaySoundClipOnPressDebug DbgDataRandomPlaySoundClipOnPress;

    protected override void Awake()
    {
        base.Awake();

        if (_audioSource == null)
        {
            _audioSource = GetComponent<AudioSource>();
        }

        if (_audioSource == null)
        {
            // With no AudioSource found, the component disables itself. RandomClip still checks
            // for null because it can be called directly.
            enabled = false;
            return;
        }
    }

    public void RandomClip()
    {
        if (_audioSource != null && _audioClips != null)
        {
            _audioSource.clip = _audioClips._RandomClip;
        }
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
