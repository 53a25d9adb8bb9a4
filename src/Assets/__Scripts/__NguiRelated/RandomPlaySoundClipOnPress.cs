/*
 * Swaps a UIPlaySound's clip for a random one from a clip table each time the object is pressed.
 * If no UIPlaySound is assigned, Awake falls back to the one on the same object, and it disables
 * the component when none is found.
 */
using UnityEngine;

public class RandomPlaySoundClipOnPress : TPBehavior
{
    [SerializeField]
    private UIPlaySound _playSound;
    [SerializeField]
    private DataAudioClipTable _audioClips;

    // Debug
    [Space(10)]
    public RandomPlaySoundClipOnPressDebug DbgDataRandomPlaySoundClipOnPress;

    protected override void Awake()
    {
        base.Awake();

        if (_playSound == null)
        {
            _playSound = GetComponent<UIPlaySound>();
        }
        if (_playSound == null)
        {
            enabled = false;
        }
    }

    public void RandomClip()
    {
        // If either reference is missing, the current clip is left as it is.
        if (_playSound != null && _audioClips != null)
        {
            _playSound.audioClip = _audioClips._RandomClip;
        }
    }
    void OnPress()
    {
        RandomClip();
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    // Debug
    [System.Serializable]
    public class RandomPlaySoundClipOnPressDebug
    {

    }
}
