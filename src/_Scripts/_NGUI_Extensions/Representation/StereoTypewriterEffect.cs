/*
 * Reveals the text of the sibling StereoscopicLabel step by step at charsPerSecond, using unscaled
 * real time. Newlines and sentence-ending punctuation add extra pauses. On reset, Update takes a
 * snapshot of the first label's processed text. It then moves an offset forward past markup
 * symbols. Either it sets the label to the revealed prefix, or it queues fade entries whose alpha
 * rises over fadeInTime and rebuilds the text with alpha tags. With keepFullDimensions, the hidden
 * rest of the text follows a zero-alpha tag so the label keeps its final size. When all text is
 * revealed and faded, onFinished runs once with current set to this component.
 */
#pragma warning disable 108
using UnityEngine;
using System.Collections.Generic;
using System.Text;

[RequireComponent(typeof(StereoscopicLabel))]
public class StereoTypewriterEffect : MonoBehaviour
{
    /// <summary>
    /// Set only while onFinished delegates execute, so that a handler can tell which effect has
    /// finished.
    /// </summary>
    public static StereoTypewriterEffect current;

    public int charsPerSecond = 20;
    public float fadeInTime = 0f;
    public float delayOnPeriod = 0f;
    public float delayOnNewLine = 0f;
    public UIScrollView scrollView;
    public bool keepFullDimensions = false;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    StereoscopicLabel mLabel;
    string mFullText = string.Empty;
    int mCurrentOffset = 0;
    float mNextChar = 0f;
    bool mReset = true;
    bool mActive = false;
    /// <summary>
    /// One entry per revealed step that is still fading, holding its start index in mFullText, its
    /// text and its alpha from 0 to 1.
    /// </summary>
    BetterList<FadeEntry> mFade = new BetterList<FadeEntry>();

    struct FadeEntry
    {
        public int index;
        public string text;
        public float alpha;
    }

    /// <summary>
    /// Whether the sentence is still fading in.
    /// </summary>

    public bool isActive { get { return mActive; } }

    /// <summary>
    /// Reset the counter and start over.
    /// </summary>

    public void ResetToBeginning()
    {
        // Finish is called first, so an active run completes and fires onFinished before the
        // restart is flagged.
        Finish();
        mReset = true;
        mActive = true;
    }

    /// <summary>
    /// Finish revealing the text.
    /// </summary>

    public void Finish()
    {
        if (mActive)
        {
            mActive = false;

            // Display the full text
            if (!mReset)
            {
                // Only applied once Update has taken a snapshot of the text. With a reset pending,
                // mFullText is reloaded on the next Update instead.
                mCurrentOffset = mFullText.Length;
                mFade.Clear();
                mLabel.text = mFullText;
            }

            if (keepFullDimensions && scrollView != null) scrollView.UpdatePosition();

            current = this;
            EventDelegate.Execute(onFinished);
            current = null;
        }
    }

    /// <summary>
    /// Every enable restarts the reveal from the first character.
    /// </summary>
    void OnEnable () { mReset = true; mActive = true; }

    void Update ()
    {
        float time = RealTime.time;

        if (!mActive)
        {
            return;
        }

        if (mReset)
        {
            mCurrentOffset = 0;
            mNextChar = 0f;
            mReset = false;
            mLabel = GetComponent<StereoscopicLabel>();
            // Only the first label's processed text is read. Writing through
            // StereoscopicLabel.text then pushes each revealed state to all of its labels.
            mFullText = mLabel.Lbls[0].processedText;
            mFade.Clear();
            if (keepFullDimensions && scrollView != null) scrollView.UpdatePosition();
        }

        // A long frame can reveal several steps at once, because each step only pushes mNextChar
        // forward by its own delay.
        while (mCurrentOffset < mFullText.Length && mNextChar <= time)
        {
            int prev = mCurrentOffset;
            // Clamping to at least 1 keeps the delay division below from dividing by zero.
            charsPerSecond = Mathf.Max(1, charsPerSecond);

            // Markup symbols are skipped whole, so they are revealed together with the next
            // visible character instead of taking time of their own.
            while (NGUIText.ParseSymbol(mFullText, ref mCurrentOffset)) { }
            if (mCurrentOffset < mFullText.Length) ++mCurrentOffset;

            float delay = 1f / charsPerSecond;
            char c = prev < mFullText.Length ? mFullText[prev] : '\n';

            if (c == '\n')
            {
                delay += delayOnNewLine;
            }
            else if (prev + 1 == mFullText.Length || mFullText[prev + 1] <= ' ')
            {
                // A period, exclamation mark or question mark that ends the text or is followed by
                // whitespace adds delayOnPeriod. For example, 20 chars per second with a 0.5 pause
                // gives 0.05 + 0.5 = 0.55 s before the next step.
                if (c == '.')
                {
                    if (prev + 2 < mFullText.Length && mFullText[prev + 1] == '.' && mFullText[prev + 2] == '.')
                    {
                        delay += delayOnPeriod * 3f;
                        prev += 2;
                    }
                    else delay += delayOnPeriod;
                }
                else if (c == '!' || c == '?')
                {
                    delay += delayOnPeriod;
                }
            }

            // The first step is scheduled from now. Later steps add to the previous due time, so
            // the overall pace does not drift with frame rate.
            if (mNextChar == 0f) mNextChar = time + delay;
            else mNextChar += delay;

            // With fading enabled, the label text is built in the fade pass below instead of here.
            if (fadeInTime != 0f)
            {
                FadeEntry fe = new FadeEntry();
                fe.index = prev;
                fe.alpha = 0f;
                fe.text = mFullText.Substring(prev, mCurrentOffset - prev);
                mFade.Add(fe);
            }
            else
            {
                // Example: for "Hello" at offset 2, keepFullDimensions gives "He[00]llo";
                // otherwise the label shows "He".
                mLabel.text = keepFullDimensions ?
                    mFullText.Substring(0, mCurrentOffset) + "[00]" + mFullText.Substring(mCurrentOffset) :
                    mFullText.Substring(0, mCurrentOffset);
                // The scroll view is only repositioned when the text grows. In keepFullDimensions
                // mode the size is fixed, so it is updated only on reset and on Finish.
                if (!keepFullDimensions && scrollView != null) scrollView.UpdatePosition();
            }
        }

        if (mFade.size > 0)
        {
            for (int i = 0; i < mFade.size; )
            {
                FadeEntry fe = mFade[i];
                // Alpha rises by frame time divided by fadeInTime. With 0.2 s and 0.05 s frames it
                // gains 0.25 per frame, so an entry finishes in 4 frames. The index advances only
                // when the entry is kept.
                fe.alpha += RealTime.deltaTime / fadeInTime;
                if (fe.alpha < 1f) { mFade[i] = fe; ++i; }
                else mFade.RemoveAt(i);
            }

            if (mFade.size == 0)
            {
                mLabel.text = keepFullDimensions ?
                    mFullText.Substring(0, mCurrentOffset) + "[00]" + mFullText.Substring(mCurrentOffset) :
                    mFullText.Substring(0, mCurrentOffset);
            }
            else
            {
                // Entries are in reveal order and the oldest finish first. So the plain prefix
                // before the first remaining entry covers all finished steps, and each remaining
                // step follows its own alpha tag.
                System.Text.StringBuilder mText = new System.Text.StringBuilder();
                for (int i = 0; i < mFade.size; ++i)
                {
                    FadeEntry fe = mFade[i];
                    if (i == 0) mText.Append(mFullText.Substring(0, fe.index));
                    mText.Append('[');
                    mText.Append(NGUIText.EncodeAlpha(fe.alpha));
                    mText.Append(']');
                    mText.Append(fe.text);
                }

                if (keepFullDimensions)
                {
                    mText.Append("[00]");
                    mText.Append(mFullText.Substring(mCurrentOffset));
                }

                mLabel.text = mText.ToString();
            }
        }
        else if (mCurrentOffset == mFullText.Length)
        {
            // Reached once all text is shown and no fades remain. onFinished fires a single time,
            // then mActive is cleared so later Updates return early.
            current = this;
            EventDelegate.Execute(onFinished);
            current = null;
            mActive = false;
        }
    }
}
