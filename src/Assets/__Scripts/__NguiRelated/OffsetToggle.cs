/*
 * Moves a target object with DOTween to show an NGUI toggle's hover and checked states, and
 * offsets the depth of the widgets under it while the toggle is checked. Awake hooks the toggle's
 * onChange and records the target's resting local position, which every offset is added to.
 * OnEnable snaps to the current state without animating. OnHover and OnSelect tween between the
 * rest and hover positions only while the toggle is unchecked. OnToggleChanged tweens to the
 * checked, hovered or rest position.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

[RequireComponent(typeof(UIToggle))]
public class OffsetToggle : TPBehavior
{
    [SerializeField]
    protected GameObject _tweenTarget;
    [SerializeField]
    protected Vector3 _hoveredOffset;
    [SerializeField]
    protected Vector3 _toggledOffset;
    [SerializeField]
    protected int _toggledDepthOffset;
    [SerializeField]
    protected float _duration;

    [SerializeField]
    public UnityEvent Toggled;

    protected UIToggle _toggle;

    protected Tweener _tween;

    protected Vector3 _tweenTargetDefaultPosition;

    protected override void Awake()
    {
        base.Awake();

        _toggle = GetComponent<UIToggle>();

        // onChange fires on every value change, including when the toggle is unchecked.
        EventDelegate.Add(_toggle.onChange, OnToggleChanged);

        // Without a target, the resting position stays at zero and OnEnable disables the
        // component.
        if (_tweenTarget != null)
        {
            _tweenTargetDefaultPosition = _tweenTarget.transform.localPosition;
        }
    }


    protected override void OnEnable()
    {
        if (_tweenTarget != null)
        {
            // base.OnEnable only runs when a target exists.
            base.OnEnable();
            if (_toggle.value)
            {
                _tweenTarget.transform.localPosition = _tweenTargetDefaultPosition + _toggledOffset;
                // The depth is raised here and taken back in OnDisable if the toggle is still
                // checked then.
                TPHelpers.NguiOffsetAllChildrenDepth(gameObject, _toggledDepthOffset);
            }
            else
            {
                _tweenTarget.transform.localPosition = _tweenTargetDefaultPosition;
                // This restores the hover offset if the pointer is already over the object when it
                // is enabled.
                OnHover(UICamera.IsHighlighted(gameObject));
            }
        }
        else
        {
            enabled = false;
        }
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        if (_toggle.value)
        {
            TPHelpers.NguiOffsetAllChildrenDepth(gameObject, -_toggledDepthOffset);
        }
        if(_tween != null && _tween.IsPlaying())
        {
            // Kill(true) completes the tween, which leaves the target at the tween's end position.
            _tween.Kill(true);
        }
    }

    public bool _Value
    {
        get
        {
            return _toggle.value;
        }
    }

    protected void OnHover(bool isOver)
    {
        // A checked toggle ignores hover, so it stays at its toggled offset.
        if (isActiveAndEnabled && _toggle.value == false)
        {
            var targetPos = isOver ? _tweenTargetDefaultPosition + _hoveredOffset : _tweenTargetDefaultPosition;
            _tween = DOTween.To(() => _tweenTarget.transform.localPosition, v => _tweenTarget.transform.localPosition= v, targetPos, _duration).SetEase(Ease.InOutSine);
        }
    }

    protected void OnToggleChanged()
    {
        // Toggled is raised only when the toggle becomes checked, not when it is unchecked.
        if (_toggle.value && Toggled != null)
        {
            Toggled.Invoke();
        }
        if (isActiveAndEnabled)
        {
            TPHelpers.NguiOffsetAllChildrenDepth(gameObject, _toggle.value ? _toggledDepthOffset : -_toggledDepthOffset);

            // The target is chosen by priority: the checked position first, then the hovered
            // position if the object is highlighted, otherwise the rest position.
            var targetPos = _toggle.value ? _tweenTargetDefaultPosition + _toggledOffset :
                                UICamera.IsHighlighted(gameObject) ? _tweenTargetDefaultPosition + _hoveredOffset : 
                                _tweenTargetDefaultPosition;
            // If a tween is already running, ChangeEndValue retargets it from the current position
            // instead of starting a second tween on the same transform.
            if (_tween == null || _tween.IsPlaying() == false)
            {
                _tween = DOTween.To(() => _tweenTarget.transform.localPosition, v => _tweenTarget.transform.localPosition = v, targetPos, _duration).SetEase(Ease.InOutSine);
            }
            else
            {
                _tween.ChangeEndValue(targetPos, true);
            }
        }
    }

    protected void OnSelect(bool isSelected)
    {
        if (isActiveAndEnabled)
        {
            // avoid bringing it to front when selected with mouse
            if(isSelected == false || UICamera.currentScheme == UICamera.ControlScheme.Controller)
            {
                OnHover(isSelected);
            }
        }
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    // Custom Debug
    public TabDebug CustomDebug;
    [System.Serializable]
    public class TabDebug
    {

    }
}
