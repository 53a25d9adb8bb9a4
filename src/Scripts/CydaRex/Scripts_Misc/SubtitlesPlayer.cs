/*
 * Plays a timed list of localized subtitles on a label through a coroutine. Play starts the
 * coroutine only while the component is active and enabled. Each frame the coroutine adds the
 * frame time to an elapsed clock. When the clock reaches the next entry's Threshold, it shows that
 * entry's localized text. When it passes the current entry's end time, it clears the label. Once
 * the clock reaches Duration, the coroutine calls Stop, which halts it and clears the label; Stop
 * can also be called from outside at any time.
 */
using UnityEngine;
using System.Collections;
using CydaRex;

[ExecuteInEditMode]
public class SubtitlesPlayer : TPBehavior
{
    #region Inspector data
    [Space(10)]
    public SubtitlesPlayerDebug DbgDataSubtitlesPlayer;
    [System.Serializable]
    public class SubtitlesPlayerDebug
    {
    }
    #endregion

    #region Serialized private data
    [SerializeField] protected DataFloatToSubtitleTable _subtitles;
    [SerializeField] protected UILabel _subtitlesDisplay;
    #endregion

    #region Used form outside
    #endregion

    #region Private/protected data
    /// <summary>
    /// Length of playback in seconds. The default of -1 ends the loop on its first check unless
    /// that frame's delta exceeds one second, so set it before calling Play.
    /// </summary>
    protected float _duration = -1;
    #endregion

    #region Init (Awake, Start, OnEnable, OnDisable, OnDestroy)
    protected override void Awake()
    {
        base.Awake();
    }
    #endregion

    #region Public methods
    public void Play()
    {
        if (isActiveAndEnabled)
        { _playCoroutine = StartCoroutine(Play_Coroutine()); }
    }
    public void Stop()
    {
        if (_playCoroutine != null)
        {
            StopCoroutine(_playCoroutine);
            _playCoroutine = null;

            DisplaySubtitle(null);
        }
    }
    public float Duration
    {
        get { return _duration; }
        set { _duration = value; }
    }
    #endregion

    #region Private methods/methods that shouldn't be used from outside
    private Coroutine _playCoroutine = null;
    protected IEnumerator Play_Coroutine()
    {
        // Starting at minus one frame's delta means the first loop pass brings the clock to about
        // zero, so an entry with Threshold 0 shows on the first frame.
        _time = -Time.deltaTime;
        int index = -1;

        while (_time < Duration)
        {
            _time += Time.deltaTime;

            // Entries are expected in ascending Threshold order, and at most one entry is shown
            // per frame. For example, with thresholds 0 and 2, at time 2.01 the index moves from 0
            // to 1.
            if (index < (_subtitles.Count - 1) && _time >= _subtitles[index + 1].Threshold)
            {
                ++index;
                DisplaySubtitle(_subtitles[index].Value._LocalizationKey);
            }
            else if (index >= 0 && _subtitles[index].Value._EndTime >= 0 && _time >= _subtitles[index].Value._EndTime)
            {
                // Clearing only happens for an entry whose _EndTime is zero or more. Once that
                // time has passed, the label is cleared again on every frame until the next
                // threshold is reached.
                DisplaySubtitle(null);
            }

            yield return null;
        }

        Stop();
    }
    private float _time = 0;
    protected void DisplaySubtitle(string subtitle)
    {
        // A null or empty key clears the label instead of looking up a translation.
        if (string.IsNullOrEmpty(subtitle))
        { _subtitlesDisplay.text = string.Empty; }
        else
        { _subtitlesDisplay.text = Localization.Get(subtitle); }
    }
    #endregion

    #region Others
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion

    #region Misc
    #endregion
}
