/*
 * Base for NGUI popups driven by one UITweener of type T. Display plays it forward and Hide plays
 * it in reverse, and its onFinished callback ends in OnPopupDisplayed or OnPopupHidden depending
 * on the direction. Around those four hooks the class switches children on and off, pauses or
 * replays the DOTween tweens found under the popup, drives the shared overlay, HUD fade and blur,
 * plays sounds and raises TPPopupEventsHolder events. Awake fetches the tweener before Start.
 * Start's first Display or Hide runs before _started is set, so that first call skips events and
 * sounds. Subclasses only say which tweener they use and when the popup counts as visible.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;

public abstract class TweeningPopup<T> : TPBehavior where T : UITweener
{
    #region Inspector
    #region General Behaviour
    [Header("General Behaviour")]
    public bool DisplayedOnStart;

    public bool DeactivateOnHidden = true;

    public bool CloseOnEscapeKeyDown;
    public bool CloseOnEnterKeyDown;

    [SerializeField]
    protected bool _disableHudOnDisplay;

    [SerializeField]
    protected bool _useBlurOnDisplay;
    #endregion

    #region Background Visual Settings
    [Header("Background Visual Settings")]
    public bool UseOverlay = true;

    public Color OverlayColor = new Color(0, 0, 0, 1);

    [Tooltip("Use this to specify the depth of the overlay. to use the popup depth -1 as default value set to -1")]
    [SerializeField]
    protected int OverlayOverrideDepth = -1;

    [Tooltip("Set a value > 0 in order to override the duration of the animation for the blur effect")]
    [SerializeField]
    protected float _blurOverrideDuration = -1;
    #endregion

    #region Sound
    [Header("Sound")]
    [FormerlySerializedAs("OpenAndCloseSfx")]
    [SerializeField]
    protected UIPlaySound _openSfx;

    [SerializeField]
    protected UIPlaySound _closeSfx;

    [SerializeField]
    [Tooltip("If true and _closeSfx is null, will copy _openSfx in _closeSfx")]
    protected bool _useOpenSfxForClose = true;
    #endregion

    #region Events
    [Header("Events")]
    public TPPopupEventsHolder Events;
    #endregion
    #region Selection Events
    [Space]
    public GameObject SelectedUiComponent;
    #endregion
    #endregion

    #region TPBehaviour implementation
    protected override void Awake()
    {
        base.Awake();

        _Displayed = false;

        _mainTweener = GetComponent<T>();

        // The open sound doubles as the close sound only when no close sound is assigned, so an
        // explicit _closeSfx wins.
        if(_useOpenSfxForClose && _closeSfx == null && _openSfx != null)
        {
            _closeSfx = _openSfx;
        }

        // One hook serves both directions; OnTweenFinished reads the tween direction to tell them
        // apart.
        EventDelegate.Add(Tweener.onFinished, OnTweenFinished);
    }

    protected virtual void Start()
    {
        RegisterSubComponents<Transform>();

        // Only tweens that exist when Start runs are registered. Tweens created later are never
        // paused, rewound or played by the popup.
        DoToAllSubComponents<Transform>(t => RegisterMyTweeners(t));

        // This runs while _started is still false, so the call skips events and sounds. Hide on a
        // popup that is not visible returns at once.
        if(!DisplayedOnStart)
            Hide();
        else
            Display();

        _started = true;
    }

    protected override void Update()
    {
        base.Update();

        // The first Update after Display or Hide only sets the flag and returns, so a key pressed
        // in the frame the tween started cannot close the popup straight away.
        if(!_oneFrameHasPassedSinceTweenStart)
        {
            _oneFrameHasPassedSinceTweenStart = true;
            return;
        }

        // Both keys are checked against _Visible, so a popup that is still opening can already be
        // closed.
        if(_Visible && CloseOnEscapeKeyDown && Input.GetKeyDown(KeyCode.Escape))
        {
            Hide();
        }

        if(_Visible
           && CloseOnEnterKeyDown
           && TPHelpers.AnyEnterKeyPressed())
        {
            Hide();
        }
    }
    #endregion

    /// <summary>
    /// Set in Awake from GetComponent&lt;T&gt;; subclasses read it through Tweener, cast to their
    /// concrete tween type.
    /// </summary>
    protected UITweener _mainTweener;

    /// <summary>
    /// Gets the displayed status of the popup.
    /// <b>This does not tell if the popup is closed or not:</b> it tells if the opening animation is finished.
    /// </summary>
    /// <value><c>true</c> the opening was finished; otherwise, <c>false</c>.</value>
    public bool _Displayed { get; protected set; }

    protected bool _started = false;

    /// <summary>
    /// Cleared whenever a tween starts and set again by the next Update; it gates the key handling.
    /// </summary>
    protected bool _oneFrameHasPassedSinceTweenStart = false;
    /// <summary>
    /// When true, the next Display or Hide still runs its hooks but skips the tween, then resets
    /// the flag, so it cancels a single call.
    /// </summary>
    protected bool _cancelTweening = false;

    /// <summary>
    /// The main tweener of this popup
    /// </summary>
    public abstract T Tweener { get; }

    #region TPPopup
    /// <summary>
    /// Shows this popup
    /// </summary>
    public virtual void Display()
    {
        // An already visible popup gets no second forward play and no duplicate hooks or events.
        if(_Visible)
            return;

        OnPopupDisplay();

        _oneFrameHasPassedSinceTweenStart = false;
        if(!_cancelTweening)
        {
            Tweener.PlayForward();
        }
        else
        {
            TPDebug.LogWarning("Displaying cancelled!", this);
            _cancelTweening = false;
        }
    }

    /// <summary>
    /// Hides this popup
    /// </summary>
    public virtual void Hide()
    {
        if(!_Visible)
            return;

        OnPopupHide();

        _oneFrameHasPassedSinceTweenStart = false;
        if(!_cancelTweening)
        {
            Tweener.PlayReverse();
        }
        else
        {
            TPDebug.LogWarning("Hiding cancelled!", this);
            _cancelTweening = false;
        }
    }

    /// <summary>
    /// Toggle the _visible state of this popup
    /// </summary>
    public virtual void Toggle()
    {
        if(_Visible)
            Hide();
        else
            Display();
    }

    #region Popup States
    /// <summary>
    /// Determines whether this popup has started. Useful to prevent NullReferenceException at startup.
    /// </summary>
    /// <value><c>true</c> if this popup has started; otherwise, <c>false</c>.</value>
    public bool _Started
    {
        get
        {
            // Also requires Logic to have started. Setting the property writes only the local
            // flag.
            return _started && Logic.Get()._IsStarted;
        }
        set
        {
            _started = value;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this popup is visible.
    /// </summary>
    /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
    public abstract bool _Visible { get; }
    #endregion

    /// <summary>
    /// Waits for the popup to be hidden
    /// </summary>
    /// <returns>IEnumerator</returns>
    public virtual IEnumerator WaitForClosure()
    {
        // Coroutine helper that waits, frame by frame, until _Visible turns false.
        yield return new WaitWhile(() => _Visible);
    }

    /// <summary>
    /// Waits for the popup to be displayed
    /// </summary>
    /// <returns>IEnumerator</returns>
    public IEnumerator WaitForDisplayed()
    {
        // Completes once OnPopupDisplayed sets _Displayed, which happens at the end of the opening
        // tween, not when it starts.
        yield return new WaitWhile(() => { return !_Displayed; });
    }
    #endregion

    #region Events
    public virtual void OnPopupDisplay()
    {
        if(DeactivateOnHidden)
        {
            // Children come back on first, then the registered tweens restart from the beginning
            // and localized texts are refreshed.
            NGUITools.SetActiveChildren(gameObject, true);

            // REWIND TWEENERS
            for(int i = 0; i < _tweeners.Count; ++i)
            {
                _tweeners[i].Rewind();
            }

            BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
        }

        if(UseOverlay && TPOverlay.Get(true) != null)
        {
            TPOverlay.Get().Tint = OverlayColor;
            // The overlay fades over the popup's own tween duration; a depth of -1 leaves the
            // depth choice to TPOverlay.
            TPOverlay.Get().Enable(true, this, _mainTweener.duration, OverlayOverrideDepth);
        }

        if(_disableHudOnDisplay)
        {
            HudDisplayManager.Get().EnableHUDCompletely(false, this, _mainTweener.duration);
        }

        if(_useBlurOnDisplay)
        {
            EntityHighligther.Get().ActivateBlur(true, this, _blurOverrideDuration > 0 ? _blurOverrideDuration : _mainTweener.duration);
        }

        // Until Start has finished, the overlay, HUD and blur are still applied, but the OnDisplay
        // event and the open sound are not.
        if(!_started)
            return;

        if(Events.OnDisplay != null)
        {
            Events.OnDisplay.Invoke();
        }

        if(_openSfx != null)
        {
            _openSfx.Play();
        }
    }

    public virtual void OnPopupHide()
    {
        if(DeactivateOnHidden)
        {
            for(int i = 0; i < _tweeners.Count; ++i)
            {
                // Tweens are paused rather than removed, so OnPopupDisplay can rewind and replay
                // the same ones next time.
                _tweeners[i].Pause();
            }
        }

        // Cleared at the start of hiding, so _Displayed stays false for the whole closing
        // animation.
        _Displayed = false;

        if(!_started)
            return;

        if(Events.OnHide != null)
        {
            Events.OnHide.Invoke();
        }

        if(_closeSfx != null)
        {
            _closeSfx.Play();
        }

        if(UseOverlay && TPOverlay.Get(true) != null)
        {
            TPBehavior lastBehavior = TPOverlay.Get()._LastEnablingBehavior;
            // Only the popup that last enabled the overlay, or none, turns it off; if another
            // popup enabled it later, that popup keeps it. The HUD and blur below follow the same
            // rule.
            if(lastBehavior == null || lastBehavior == this)
                TPOverlay.Get().Enable(false, this, _mainTweener.duration, -1);
        }

        if(_disableHudOnDisplay)
        {
            TPBehavior lastBehavior = HudDisplayManager.Get()._LastEnablingAlphaBehavior;
            if(lastBehavior == null || lastBehavior == this)
                HudDisplayManager.Get().EnableHUDCompletely(true, this, _mainTweener.duration);
        }

        if(_useBlurOnDisplay)
        {
            TPBehavior lastBehavior = EntityHighligther.Get()._LastEnablingBlurBehavior;
            if(lastBehavior == null || lastBehavior == this)
                EntityHighligther.Get().ActivateBlur(false, this, _blurOverrideDuration > 0 ? _blurOverrideDuration : _mainTweener.duration);
        }
    }

    public virtual void OnPopupDisplayed()
    {
        if(DeactivateOnHidden)
        {
            for(int i = 0; i < _tweeners.Count; ++i)
            {
                _tweeners[i].Play();
            }
        }

        _Displayed = true;

        // Each completed opening switches the UI to controller navigation and selects
        // SelectedUiComponent, which may be null.
        UICamera.currentScheme = UICamera.ControlScheme.Controller;
        UICamera.selectedObject = SelectedUiComponent;

        if(Events.OnDisplayed != null)
        {
            Events.OnDisplayed.Invoke();
        }
    }

    public virtual void OnPopupHidden()
    {
        if(DeactivateOnHidden)
        {
            // Children are deactivated only after the reverse tween ends, so the closing animation
            // stays visible.
            NGUITools.SetActiveChildren(gameObject, false);
        }

        if(Events.OnHidden != null)
        {
            Events.OnHidden.Invoke();
        }
    }

    #region Tweeners
    List<Tween> _tweeners = new List<Tween>();

    private void RegisterMyTweeners(Transform t)
    {
        // Tweens found for this transform are appended to the list; a null result adds nothing.
        List<Tween> tweenersFound = DOTween.TweensByTarget(t, true);
        if(tweenersFound != null)
        {
            _tweeners.AddRange(tweenersFound);
        }
    }

    public void OnTweenFinished()
    {
        // Reverse means Hide's PlayReverse has just finished; any other direction is treated as a
        // finished opening.
        if(Tweener.direction == AnimationOrTween.Direction.Reverse)
        {
            OnPopupHidden();
        }
        else
        {
            OnPopupDisplayed();
        }
    }
    #endregion
    #endregion

    #region Debug
    [ContextMenu("Display")]
    protected void DBG_Display()
    {
        Display();
    }

    [ContextMenu("Hide")]
    protected void DBG_Hide()
    {
        Hide();
    }
    #endregion
}
