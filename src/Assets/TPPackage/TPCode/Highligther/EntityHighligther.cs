/*
 * Drives a screen blur, spread over two blur components, that focuses on one selected entity, and
 * shows a floating name label for the hovered entity. Select works as a toggle: a first call with
 * a target puts it on the don't-blur layer and tweens the blur up, and the next call tweens it
 * back to zero. The tween's completion callback then restores the layer, turns the blur off and
 * clears the selection. _selectedTarget, _isGoingBackwards and _blurTweener are shared by every
 * blur path, and each new blur call first completes any running tween. While something is
 * selected, hover changes are recorded but the label is left alone unless forced.
 */
using CydaRex;
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using System;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Singleton in charge of highligthing in some way entities (like changing the shader)
/// </summary>
public class EntityHighligther : TPSingleton<EntityHighligther>
{
    #region Variables

    public BlurOptimized Blur;
    public UILabel EntityNameLbl;
    public BlurOptimized MaskBlur;
    public float SelectedTransitionDuration = 0.5f;
    public float SelectedEndBlurSize = 3f;
    protected FollowElement _entityNameLblFollowElement;
    private Entity _selectedTarget = null;
    public Entity _hoveredTarget { get; protected set; }
    public CampEntitySlot _HoveredCampEntitySlot { get; protected set; }
    public TPBehavior _LastEnablingBlurBehavior { get; private set; }
    private Coroutine _hoverDisplayCoroutine = null;
    private bool _isGoingBackwards = false;
    private Tweener _blurTweener = null;

    public EntityHighligtherDebug CustomDebug;
    [Serializable]
    public class EntityHighligtherDebug
    {

    }
    #endregion

    #region Unity Methods

    protected override void Awake()
    {
        base.Awake();

        // May be null; DisplayEntityName checks it before use.
        _entityNameLblFollowElement = EntityNameLbl.GetComponent<FollowElement>();
    }

    protected void Start()
    {
        // Start also clears hover and turns both blur components off, so the scene begins
        // unblurred with the label hidden.
        TPSingleton<CampEntitiesSlotsManager>.Get()._OnSlotPickingModeChanged.AddListener(OnSlotPickingModeChanged);

        Hover(null);
        HoverCampEntitySlot(null);

        Blur.enabled = false;
        MaskBlur.enabled = false;
    }

    #endregion

    #region Main Methods

    //--- Select ---
    public void Select(Entity target)
    {
        // Completes the running tween so only one tween writes the blur size at a time.
        if (_blurTweener != null && !_blurTweener.IsComplete())
            _blurTweener.Complete();

        // With a target already selected, this call always deselects, whatever target is passed.
        if (_selectedTarget)
        {
            _isGoingBackwards = true;
        }
        else
        {
            // With nothing selected, a null target starts no tween.
            if (!target)
                return;

            _selectedTarget = target;

            // Puts the target's hierarchy on __LAYER_DONT_BLUR, passing the camp-slot and LUT-mask
            // layers to the helper as a list.
            TPHelpers.SetLayerRecursively(target.gameObject, Constants.__LAYER_DONT_BLUR, new List<int> { Constants.__LAYER_CAMP_SLOTS, Constants.__LAYER_LUT_MASK });

            Blur.enabled = true;
            MaskBlur.enabled = true;

            _isGoingBackwards = false;
        }

        // Tweens from the current blur size to 0 or to SelectedEndBlurSize and writes each step to
        // both components, so they stay equal; with the defaults, a selection goes 0 → 3 over 0.5
        // s with InOutSine easing.
        _blurTweener = DOTween.To(() => { return Blur.blurSize; },
                                v => { Blur.blurSize = v; MaskBlur.blurSize = v; },
                                _isGoingBackwards ? 0f : SelectedEndBlurSize,
                                SelectedTransitionDuration).SetEase(Ease.InOutSine).SetId("Blur")
                                                           .OnComplete(OnBlurTweenFinished);
    }
    /// <summary>
    /// Coroutine form of Select with a caller-given duration. A null target with nothing selected
    /// still starts a tween, and its direction comes from the _isGoingBackwards left by the
    /// previous call. Its completion callback does not refresh the hover label.
    /// </summary>
    public IEnumerator AnimatedBlur(Entity target, float duration)
    {
        if (_blurTweener != null && !_blurTweener.IsComplete())
            _blurTweener.Complete();

        if (_selectedTarget)
        {
            _isGoingBackwards = true;
        }
        else if (target)
        {
            _selectedTarget = target;

            TPHelpers.SetLayerRecursively(target.gameObject, Constants.__LAYER_DONT_BLUR, new List<int> { Constants.__LAYER_CAMP_SLOTS, Constants.__LAYER_LUT_MASK });

            Blur.enabled = true;
            MaskBlur.enabled = true;

            _isGoingBackwards = false;
        }

        _blurTweener = DOTween.To(() => { return Blur.blurSize; },
                                v => { Blur.blurSize = v; MaskBlur.blurSize = v; },
                                _isGoingBackwards ? 0f : SelectedEndBlurSize,
                                duration).SetEase(Ease.InOutSine).SetId("Blur")
                                         .OnComplete(OnAnimatedBlurTweenFinished);

        yield return _blurTweener.WaitForCompletion();
    }
    /// <summary>
    /// Records the firer only when enabling and clears it when disabling, then runs the bool
    /// overload of AnimatedBlur as a coroutine.
    /// </summary>
    public void ActivateBlur(bool enable, TPBehavior firer, float duration)
    {
        _LastEnablingBlurBehavior = enable ? firer : null;

        StartCoroutine(TPSingleton<EntityHighligther>.Get().AnimatedBlur(enable, duration));
    }
    /// <summary>
    /// Fades the blur in or out without choosing a target. On a fade out that ends while a target
    /// is selected, the callback also restores that target's layer and clears the selection.
    /// </summary>
    public IEnumerator AnimatedBlur(bool doBlur, float duration)
    {
        if (_blurTweener != null && !_blurTweener.IsComplete())
            _blurTweener.Complete();

        _isGoingBackwards = !doBlur;

        // Enabled even when fading out so the fade to zero is visible; the completion callback
        // turns them off.
        Blur.enabled = true;
        MaskBlur.enabled = true;

        _blurTweener = DOTween.To(() => { return Blur.blurSize; },
                                v => { Blur.blurSize = v; MaskBlur.blurSize = v; },
                                _isGoingBackwards ? 0f : SelectedEndBlurSize,
                                duration).SetEase(Ease.InOutSine).SetId("Blur")
                                         .OnComplete(OnAnimatedBlurTweenFinished);

        yield return _blurTweener.WaitForCompletion();
    }

    //--- Hover ---
    public void Hover(Entity target, bool force = false)
    {
        // Always stored, even while a selection blocks the label, so OnBlurTweenFinished can show
        // it after a deselect.
        _hoveredTarget = target;

        if (_selectedTarget == null || force)
        {
            // Stops any pending display, so rapid hover changes only show the last target.
            if (_hoverDisplayCoroutine != null)
                StopCoroutine(_hoverDisplayCoroutine);

            // The label update is delayed by one frame.
            _hoverDisplayCoroutine = StartCoroutine(TPHelpers.DelayAction(new WaitForFrames(1), delegate { DisplayEntityName(target); }));
        }
    }
    private void DisplayEntityName(Entity entity)
    {
        if (entity)
        {
            if (_entityNameLblFollowElement != null)
                _entityNameLblFollowElement.TargetAsEntity = entity;
            EntityNameLbl.text = entity._Name;
            EntityNameLbl.gameObject.SetActive(true);
        }
        else
            EntityNameLbl.gameObject.SetActive(false);
    }
    /// <summary>
    /// Tells the hovered entity to leave its hover state but keeps _hoveredTarget set.
    /// </summary>
    private void CancelCurrentHover()
    {
        if (_hoveredTarget)
            _hoveredTarget.OnHover(false);
    }

    //--- Hover CampEntitySlot ---
    public void HoverCampEntitySlot(CampEntitySlot target)
    {
        _HoveredCampEntitySlot = target;
    }
    #endregion

    #region Private Methods

    //--- Callbacks ---
    private void OnBlurTweenFinished()
    {
        if (_isGoingBackwards)
        {
            if (_selectedTarget)
                TPHelpers.SetLayerRecursively(_selectedTarget.gameObject, Constants.__LAYER_DEFAULT, new List<int> { Constants.__LAYER_CAMP_SLOTS, Constants.__LAYER_LUT_MASK });

            Blur.enabled = false;
            MaskBlur.enabled = false;

            _selectedTarget = null;

            // Selection is now cleared, so this shows the name of whatever is still hovered.
            Hover(_hoveredTarget);
        }
    }
    private void OnAnimatedBlurTweenFinished()
    {
        if (_isGoingBackwards)
        {
            if (_selectedTarget)
                TPHelpers.SetLayerRecursively(_selectedTarget.gameObject, Constants.__LAYER_DEFAULT, new List<int> { Constants.__LAYER_CAMP_SLOTS, Constants.__LAYER_LUT_MASK });

            Blur.enabled = false;
            MaskBlur.enabled = false;

            _selectedTarget = null;
        }
    }

    /// <summary>
    /// Only entering slot-picking mode cancels the hover; leaving it does nothing here.
    /// </summary>
    public void OnSlotPickingModeChanged(bool slotPicking)
    {
        if (slotPicking)
            CancelCurrentHover();
    }

    #endregion

    #region Debug
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion

}
