/*
 * Drives one camp screen shortcut button. Setting Selected tweens its scale and swaps its icon
 * colour between the selected values and the values captured in Awake. A selected button also
 * slides the shared arrow to its own position. A click scrolls the camp camera to _screenIndex,
 * but only while the current room is the camp room.
 */
using UnityEngine;
using System;

public class CampScreenScrollBtn : TPBehavior {

    /// <summary>
    /// Captured in Awake from the icon's starting colour and the button's starting scale, so
    /// deselecting returns the button to its initial look.
    /// </summary>
    private Color _deselectedColor;
    private Vector3 _deselectedScale;

    [SerializeField]
    private Color _selectedColor = Color.white;
    [SerializeField]
    private Vector3 _selectedScale = new Vector3(1.2f, 1.2f, 1.2f);

    [SerializeField]
    private int _screenIndex;

    [SerializeField]
    private UIButtonColor _iconBtnClr;
    [SerializeField]
    private TweenScale _tweenScale;

    private bool _selected;

    private UIButton _btn;

    #region Soft-related things
    public CampScreenScrollBtnDebug CustomDebug;

    [Serializable]
    public class CampScreenScrollBtnDebug { }
    #endregion

    protected override void Awake()
    {
        base.Awake();
        _deselectedColor = _iconBtnClr.defaultColor; // 이화면은 시작시 Deselect상태
        _deselectedScale = _transform.localScale;

        _btn = GetComponentInChildren<UIButton>();
    }

    //-------------------------------------------------
    #region public properties
    public bool Selected
    {
        get { return _selected; }
        set
        {
            _selected = value;

            if (_extendedDebug.Logs)
            {
                TPDebug.Log(_selected ? "Selected" : "Deselected", this);
            }

            // Starting the tween from the current scale lets a change during a running tween
            // continue from where it is instead of snapping.
            _tweenScale.SetStartToCurrentValue();
            _tweenScale.to = _selected ? _selectedScale : _deselectedScale;
            _tweenScale.ResetToBeginning();
            _tweenScale.PlayForward();

            _iconBtnClr.defaultColor = _selected ? _selectedColor : _deselectedColor;

            if (_selected) 
            {
                // Shared arrow tween from the camp HUD; each selected button retargets it to its
                // own local position.
                TweenPosition arrowTween = TPSingleton<Logic>.Get().CampHudMiscRef.CampScreenBtnsArrowsTweenPos;
                arrowTween.SetStartToCurrentValue();
                arrowTween.to = _transform.localPosition;
                arrowTween.ResetToBeginning();
                arrowTween.PlayForward();
            }

        }
    }

    public bool IsEnabled
    {
        get
        {
            // Reports false when Awake found no UIButton in the children, and in that case the
            // setter does nothing.
            return _btn != null && _btn.isEnabled;
        }
        set
        {
            if (_btn == null)
                return;
            _btn.isEnabled = value;
        }
    }


    #endregion
    //-------------------------------------------------
    #region click callback
    public void OnClick()
    {
        if (TPSingleton<Logic>.Get()._CurrentRoomIsCampRoom) 
        {
            TPSingleton<Logic>.Get().CampRoom.AutoScrollCamToScreen(_screenIndex);
        }
    }
    #endregion
    //-------------------------------------------------

    // DEBUG
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
