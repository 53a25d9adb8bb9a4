/*
 * Displays one hunting trap whose `E_HuntingTrapState` drives its icon, its good and bad effect
 * objects, its collectable animation and whether its button is clickable. Assigning `State` is the
 * path that updates all of these visuals. Awake caches the button and starts the trap as Empty.
 * OnEnable replays the animation that the setter skips while the object is inactive. A click hands
 * the slot to the hunting popup's `ApplyEffectsAndResetTrap`.
 */
using System;
using UnityEngine;

public class HuntingTrapSlot : TPBehavior
{
    #region classes & enum

    [Serializable]
    public class HuntingTrapSlotDebug
    {
        public E_HuntingTrapState NewState;
    }

    #endregion classes & enum

    #region fields & properties

    #region Serialized
    [SerializeField]
    protected DataFloatToStringTable _spritesTable;

    /// <summary>
    /// Values are good==1, normal==0, bad ==-1.
    /// </summary>
    [SerializeField]
    protected DataFloatToIntTable _fxSpritesTable;

    [SerializeField]
    protected UISprite _iconSprt;

    [SerializeField]
    protected TPAnimatedDisplay _collectableAnim;

    [SerializeField]
    protected GameObject _goodFxGo;

    [SerializeField]
    protected GameObject _badFxGo;
    #endregion Serialized

    protected E_HuntingTrapState _state;

    protected UIButton _btn;
    
    public HuntingTrapSlotDebug DbgDataHuntingTrapSlot;

    #endregion fields & properties

    #region methods

    #region unity API

    protected override void Awake()
    {
        base.Awake();
        // The button must be cached before `State` is set, or the setter would skip updating it.
        _btn = GetComponent<UIButton>();
        State = E_HuntingTrapState.Empty;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (_collectableAnim != null)
        {
            StartCoroutine(_collectableAnim.Display(_IsCollectable));
        }
    }

    #endregion unity API

    public E_HuntingTrapState State
    {
        get
        {
            return _state;
        }

        set
        {
            _state = value;
            if (_btn != null)
            {
                // The button is clickable only in the Food, Destroyed and Reusable states, and
                // only while the object is active.
                _btn.isEnabled = _IsCollectable;
            }

            if (_fxSpritesTable != null)
            {
                // The state's int value is the lookup key: a result of 1 turns on the good effect,
                // -1 the bad one, and any other value leaves both off.
                int fxType = _fxSpritesTable.GetIntForValue((int)_state);

                if (_goodFxGo != null)
                {
                    _goodFxGo.SetActive(fxType == 1);
                }
                if (_badFxGo != null)
                {
                    _badFxGo.SetActive(fxType == -1);
                }
            }


            // `StartCoroutine` cannot run on an inactive object, so the animation is skipped here
            // and OnEnable plays it later.
            if (_collectableAnim!=null && gameObject.activeSelf)
            {
                StartCoroutine(_collectableAnim.Display(_IsCollectable));
            }

            if (_iconSprt != null && _spritesTable != null)
            {
                _iconSprt.spriteName = _spritesTable.GetStringForValue((int)_state);
            }
        }
    }

    public bool _IsWaiting
    {
        get
        {
            return gameObject.activeSelf && State == E_HuntingTrapState.Waiting;
        }
    }

    public bool _IsCollectable
    {
        get
        {
            // An inactive slot is never collectable, whatever its stored state.
            return gameObject.activeSelf && (_state == E_HuntingTrapState.Food
                || _state == E_HuntingTrapState.Destroyed
                || _state == E_HuntingTrapState.Reusable);
        }
    }

    #region events
    public void OnBtnClicked()
    {
        TPSingleton<Logic>.Get().PopupsRef.HuntingPopup.ApplyEffectsAndResetTrap(this);
    }

    public void OnTooltip(bool show)
    {
        if (show)
        {
            // The key comes from the enum name, e.g. Waiting gives "HuntingTrapTooltip_Waiting"; a
            // state with no such key shows no tooltip.
            string locId = string.Format("HuntingTrapTooltip_{0}", State);
            if (Localization.Exists(locId))
            {
                UITooltip.Show(Localization.Get(locId));
            }
        }
        else
        {
            UITooltip.Hide();
        }
    }

    #endregion events

    #region Dbg

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    /// <summary>
    /// Editor context-menu entry that applies `NewState` through the `State` setter, so every
    /// visual updates.
    /// </summary>
    [ContextMenu("Dbg Set State")]
    protected void DbgSetState()
    {
        State = DbgDataHuntingTrapSlot.NewState;
    }

    #endregion Dbg

    #endregion methods
}
