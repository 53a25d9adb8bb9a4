// Stand-in for NGUI: tweens, SpringPanel and TypewriterEffect, moving their values in Update on the player loop.
using System.Collections.Generic;
using UnityEngine;
using AnimationOrTween;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
    public enum Style { Once, Loop, PingPong }

    public static UITweener current;
    public Method method = Method.Linear;
    public Style style = Style.Once;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float mFactor;
    int mDirection = 1;
    bool mStarted;
    float mStartTime;

    public float tweenFactor { get => mFactor; set => mFactor = Mathf.Clamp01(value); }
    public Direction direction => mDirection < 0 ? Direction.Reverse : Direction.Forward;

    void Update() { DoUpdate(); }

    // Starts counting (after delay) on its first call, then moves the factor by the frame's time over duration.
    void DoUpdate()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
        if (!mStarted) { delta = 0f; mStarted = true; mStartTime = time + delay; }
        if (time < mStartTime) return;
        mFactor += duration > 0f ? mDirection * delta / duration : mDirection;
        if (style == Style.Loop && mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
        else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
            mDirection = -mDirection;
        }
        if (style == Style.Once && (duration <= 0f || (mDirection > 0 ? mFactor >= 1f : mFactor <= 0f)))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            UITweener prev = current;
            current = this;
            EventDelegate.Execute(onFinished);
            current = prev;
        }
        else Sample(mFactor, false);
    }

    public void Sample(float factor, bool isFinished)
    {
        // NGUI's tweener also maps the value through its animationCurve and offers BounceIn and
        // BounceOut; neither exists here.
        float v = Mathf.Clamp01(factor);
        if (method == Method.EaseIn) v = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - v));
        else if (method == Method.EaseOut) v = Mathf.Sin(0.5f * Mathf.PI * v);
        else if (method == Method.EaseInOut) v -= Mathf.Sin(2f * Mathf.PI * v) / (2f * Mathf.PI);
        OnUpdate(v, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void Play(bool forward)
    {
        mDirection = forward ? 1 : -1;
        if (!enabled) { enabled = true; mStarted = false; }
        DoUpdate();
    }

    public void PlayForward() => Play(true);
    public void PlayReverse() => Play(false);

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0 ? 1f : 0f;
        Sample(mFactor, false);
    }

    public void SetOnFinished(EventDelegate.Callback del) => EventDelegate.Set(onFinished, del);
    public void AddOnFinished(EventDelegate.Callback del) => EventDelegate.Add(onFinished, del);
    public virtual void SetStartToCurrentValue() { }
    public virtual void SetEndToCurrentValue() { }

    // Gets or adds the tween on go and restarts it forward from its beginning (onFinished cleared).
    public static T Begin<T>(GameObject go, float duration, float delay = 0f) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.mDirection = 1;
        comp.duration = duration;
        comp.delay = delay;
        comp.style = Style.Once;
        comp.onFinished.Clear();
        comp.enabled = true;
        return comp;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    float mAlpha = 1f;

    public float value
    {
        // With no UIRect on the object, the alpha only goes into a private field, where NGUI's
        // TweenAlpha falls back to a sprite renderer, light, material or a UIRect among the
        // children.
        get { UIRect r = GetComponent<UIRect>(); return r != null ? r.alpha : mAlpha; }
        set { UIRect r = GetComponent<UIRect>(); if (r != null) r.alpha = value; else mAlpha = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration, delay);
        comp.from = comp.value;
        comp.to = alpha;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace;

    public Vector3 value
    {
        get => worldSpace ? transform.position : transform.localPosition;
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }
    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value { get => transform.localScale; set => transform.localScale = value; }

    protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }
    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;
    Color mColor = Color.white;

    public Color value
    {
        // With no UIWidget, the colour likewise only goes into a private field, where NGUI also
        // drives sprite renderers, lights, materials or a child widget.
        get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : mColor; }
        set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; else mColor = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }
    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        comp.from = comp.value;
        comp.to = color;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}

// Moves an object's local position towards target, faster with a higher strength, then switches itself off.
public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    void Update()
    {
        Transform t = transform;
        // NGUI's SpringPanel also shifts the panel's clip offset by the same move and calls its
        // onFinished on arrival; this only moves the transform.
        t.localPosition = Vector3.Lerp(t.localPosition, target, 1f - Mathf.Exp(-strength * RealTime.deltaTime));
        if ((t.localPosition - target).sqrMagnitude < 1e-4f) { t.localPosition = target; enabled = false; }
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }
}

// Reveals the text of the UILabel on the same object a few characters at a time (markup symbols at once).
public class TypewriterEffect : MonoBehaviour
{
    public static TypewriterEffect current;
    public int charsPerSecond = 20;
    public float delayOnPeriod;
    public float delayOnNewLine;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    UILabel mLabel;
    string mFullText = "";
    int mOffset;
    float mNextChar;
    bool mReset = true;
    bool mActive;

    public bool isActive => mActive;

    public void ResetToBeginning()
    {
        // NGUI's ResetToBeginning also runs Update at once; here the text starts over on the next
        // frame's Update.
        Finish();
        mReset = true;
        mActive = true;
    }

    public void Finish()
    {
        if (!mActive) return;
        mActive = false;
        if (!mReset) { mOffset = mFullText.Length; mLabel.text = mFullText; }
        Fire();
    }

    void Fire()
    {
        TypewriterEffect prev = current;
        current = this;
        EventDelegate.Execute(onFinished);
        current = prev;
    }

    void OnEnable() { mReset = true; mActive = true; }

    void Update()
    {
        if (!mActive) return;
        float time = RealTime.time;
        if (mReset)
        {
            mReset = false;
            mLabel = GetComponent<UILabel>();
            mFullText = mLabel != null ? mLabel.processedText : "";
            mOffset = 0;
            mNextChar = time;
        }
        while (mOffset < mFullText.Length && mNextChar <= time)
        {
            while (NGUIText.ParseSymbol(mFullText, ref mOffset)) { }
            if (mOffset >= mFullText.Length) break;
            char c = mFullText[mOffset++];
            mNextChar += 1f / Mathf.Max(1, charsPerSecond) + (c == '\n' ? delayOnNewLine : c == '.' || c == '!' || c == '?' ? delayOnPeriod : 0f);
        }
        if (mLabel != null) mLabel.text = mFullText.Substring(0, mOffset);
        if (mOffset >= mFullText.Length) { mActive = false; Fire(); }
    }
}
