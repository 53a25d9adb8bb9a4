/*
 * Drives a full-screen NGUI sprite that fades in behind the behaviour that enabled it and blocks
 * input while shown. Update resizes the sprite every frame to the screen or to the UIRoot manual
 * size. Enable sets the panel depth, starts a TweenAlpha and manages the blocking collider, and
 * OnClick runs the delegates registered through SetOnClickDelegate.
 */
using UnityEngine;
using CydaRex;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(UISprite))]
public class TPOverlay : TPSingleton<TPOverlay>
{
    #region CONSTANTS
    /// <summary>
    /// Floor for the overlay alpha, so an enabled tint never reads as fully transparent.
    /// </summary>
    private const float __MIN_ALPHA_WHEN_ENABLED = 0.003921569f;
    #endregion

    #region PROPERTIES
    public Color Tint
    {
        get {
            return new Color(
                _sprite.color.r, _sprite.color.g, _sprite.color.b, 
                Mathf.Clamp(_sprite.color.a, __MIN_ALPHA_WHEN_ENABLED, 1f)
            );
        }
        set {
			// Only exactly zero is raised: 0.001 is stored as is, though the getter then reports
			// it clamped up to the floor.
			if(value.a == 0f) {
				value.a = __MIN_ALPHA_WHEN_ENABLED;
			}
            _sprite.color = value;
        }
    }

	public TPBehavior _LastEnablingBehavior {get; private set;}
    #endregion

    #region STRUCTS
    [System.Serializable]
    public class TPOverlayDebug {}
    #endregion

    #region VARIABLES (PUBLIC)
    public List<EventDelegate> OnClickDel;
    public UIPanel Panel;
    public float FadeDuration = .2f;

    public TPOverlayDebug CustomDebug;
    #endregion

    #region VARIABLES (PRIVATE)
    private UISprite _sprite;
    private Collider _blockingCollider;
    private UIRoot _uiRoot;
    private int _backupDepth;
    private bool _dontSetAlphaToZeroOnTweenStart;
    #endregion

    #region METHODS
    protected override void Awake() {
        base.Awake();

        _sprite = GetComponent<UISprite>();
        _blockingCollider = GetComponent<Collider>();
        _uiRoot = TPHelpers.FindInParents<UIRoot>(gameObject);

        if((bool)Panel == false) {
            Panel = transform.parent.GetComponent<UIPanel>();
        }
    }

	protected override void Update() {
		base.Update();

        int uiWidth = 0;
        int uiHeight = 0;

        if(_uiRoot == null) {
            TPDebug.LogError("TPOverlay can't work without a UIRoot.", this);

            return;
        }

        if(_uiRoot.scalingStyle == UIRoot.Scaling.Flexible) {
            uiWidth = Screen.width;
            uiHeight = Screen.height;
        }
        else {
            uiWidth = _uiRoot.manualWidth;
            uiHeight = _uiRoot.manualHeight;
        }

        if(_sprite.width != uiWidth) {
            _sprite.width = uiWidth;
        }

        if(_sprite.height != uiHeight) {
            _sprite.height = uiHeight;
        }
	}

    public void Enable(bool enable, TPBehavior firer, float fadeDuration = -1f, int overrideDepth = -1) {
		_dontSetAlphaToZeroOnTweenStart = false;

		if(enable) {
			// A different behaviour taking over an already enabled overlay makes the fade start
			// from the floor instead of zero.
			if(_LastEnablingBehavior != null && _LastEnablingBehavior != firer) {
				_dontSetAlphaToZeroOnTweenStart = true;
			}

			_LastEnablingBehavior = firer;
			_blockingCollider.enabled = true;
		} else {
			_LastEnablingBehavior = null;
			OnClickDel.Clear();
		}

		if(Panel != null) {
			// A non-negative overrideDepth wins; otherwise the overlay goes one below the firer's
			// panel, e.g. firer depth 10 gives 9. A firer without a UIPanel leaves the depth as it
			// was.
			if(overrideDepth > -1) {
				Panel.depth = overrideDepth;
			} else {
				UIPanel firerPanel = firer.GetComponent<UIPanel>();
				if(firerPanel != null) {
					Panel.depth = firerPanel.depth - 1;
				}
			}
        }
        else {
            TPDebug.LogWarning("Panel not specified for the overlay", this);
        }

        float tintAlpha = Tint.a;
        _sprite.alpha = enable ? (_dontSetAlphaToZeroOnTweenStart ? __MIN_ALPHA_WHEN_ENABLED : 0f) : tintAlpha;
        // Only exactly -1 selects FadeDuration; fade-in targets the tint alpha read before the
        // reset above, and fade-out ends at 0.
        TweenAlpha tween = TweenAlpha.Begin(gameObject, fadeDuration == -1f ? FadeDuration : fadeDuration, enable ? tintAlpha : 0f, 0f);
        if(!enable) {
            // The collider stays on through the fade-out and is switched off only when the tween
            // finishes.
            tween.AddOnFinished(OnTweenFinished);
        }
    }

    private void OnTweenFinished() {
        _blockingCollider.enabled = false;
    }

    public void SetOnClickDelegate(EventDelegate.Callback onClickCallback, bool oneShot = true) {
        EventDelegate onClick = new EventDelegate(onClickCallback);
        onClick.oneShot = oneShot;
        // Set replaces the list contents with this one delegate.
        EventDelegate.Set(OnClickDel, onClick);
    }

    public void OnClick() {
        if (EventDelegate.IsValid(OnClickDel))
            EventDelegate.Execute(OnClickDel);
    }

    #region METHODS (OVERRIDE)
    protected override void DebugInputs() {
        base.DebugInputs();
    }
    #endregion
    #endregion
}
