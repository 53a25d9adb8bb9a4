/*
 * Runs one dryer slot: it holds an assigned item id, a state and a dryness percentage, and keeps
 * the slot's icon, fx objects, gauge, button and collect animation in step with them. The State
 * setter does the main work. Each assignment clears the item and dryness when the state is Empty,
 * refreshes every visual from tables keyed by state and item index, and raises the state-changed
 * event. The Dryness setter clamps the value, moves the gauge and switches the state to Dried at
 * 100. Clicking the slot hands it to the dryer popup's ApplyEffectsAndResetSlot.
 */
#define EDITOR_AND_DEBUG
using UnityEngine;
using System;

public class DryerSlot : TPBehavior
{
    // Serialized Object References.
    [SerializeField]
    protected DataFloatToStringTable[] _iconSpritesTables = null;

    [SerializeField]
    protected DataFloatToIntTable _fxSpritesTable = null;

    [SerializeField]
    protected UISprite _iconSprt = null;

    [SerializeField]
    protected UIProgressBar _drynessGauge = null;

    [SerializeField]
    protected GameObject _goodFxGo = null;

    [SerializeField]
    protected GameObject _badFxGo = null;

    [SerializeField]
    protected TPAnimatedDisplay _collectableAnim = null;

    // Members.
    protected E_DryerSlotState _state = E_DryerSlotState.Error;
    protected string _assignedItemId = null;
    /// <summary>
    /// Percentage from 0 to 100; the Dryness setter clamps it to that range.
    /// </summary>
    protected float _dryness = 0;

    protected UIButton _btn = null;

    /// <summary>
    /// Created on first access through _OnStateChanged, so invoking the event never hits a null.
    /// </summary>
    protected DryerSlotStateEvent _onStateChanged = null;

    [Serializable]
    public class DryerSlotDebug
    {
        public E_DryerSlotState NewState;
    }
    public DryerSlotDebug DbgDataDryerSlot = null;

    #region Init & Save

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Fetched before the state is set below, so the setter can already enable or disable the
        // button.
        _btn = GetComponent<UIButton>();

        // Error is the field's starting value. A state assigned before Awake is kept; otherwise
        // the slot starts Empty and all visuals refresh.
        if (State == E_DryerSlotState.Error)
            State = E_DryerSlotState.Empty;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Replays the collect animation on enable so it matches the current collectability.
        if (_collectableAnim != null)
            StartCoroutine(_collectableAnim.Display(_IsCollectable));
    }

    public override void Init()
    {
        base.Init();

        // Re-broadcasts the current item index and state so listeners can sync with the slot.
        _OnStateChanged.Invoke(AssignedItemInternalIndex, State);
    }

    public SavedData_DryerSlot GetSavedData()
    {
        SavedData_DryerSlot data = new SavedData_DryerSlot();
        data.AssignedItemId = _assignedItemId;
        data.State = State;
        data.Dryness = Dryness;

        return data;
    }

    #endregion // Init & Save

    #region Properties

    public string AssignedItemId
    {
        get { return _assignedItemId; }
        set { _assignedItemId = value; }
    }

    /// <summary>
    /// Maps the three known ids to 0, 1 and 2, which index _iconSpritesTables and go out with the
    /// event; a null or unknown id gives -1.
    /// </summary>
    protected int AssignedItemInternalIndex
    {
        get
        {
            switch(AssignedItemId)
            {
                case "Raw Meat": return 0;
                case "Raw Fish": return 1;
                case "Fresh Fruits": return 2;

                default: return -1;
            }
        }
    }
    public E_DryerSlotState State
    {
        get { return _state; }
        set
        {
            // Each assignment refreshes everything below, even when the value is unchanged.
            _state = value;

            if(_state == E_DryerSlotState.Empty)
            {
				AssignedItemId = null;
                // Resetting dryness to 0 cannot trigger Dried, so setting Empty does not recurse.
                Dryness = 0.0f;
            }

            if(_btn != null)
            {
                _btn.isEnabled = _IsCollectable;
            }

            if(_iconSprt != null)
            {
                string spriteName = null;
                // With index -1 or a missing table, spriteName stays null and the icon is hidden.
                if(_iconSpritesTables != null && AssignedItemInternalIndex >= 0 && AssignedItemInternalIndex < _iconSpritesTables.Length &&
                    _iconSpritesTables[AssignedItemInternalIndex] != null)
                {
                    spriteName = _iconSpritesTables[AssignedItemInternalIndex].GetStringForValue((int)_state);
                }

                _iconSprt.gameObject.SetActive(!string.IsNullOrEmpty(spriteName));
                if(_iconSprt.gameObject.activeSelf)
                {
                    _iconSprt.spriteName = spriteName;
                }
            }

            if(_fxSpritesTable != null)
            {
                // A value of 1 shows the good fx and -1 shows the bad fx; any other value hides
                // both.
                int fxId = _fxSpritesTable.GetIntForValue((int)_state);

                if (_goodFxGo != null)
                {
                    _goodFxGo.SetActive(fxId == 1);
                }
                if (_badFxGo != null)
                {
                    _badFxGo.SetActive(fxId == -1);
                }
            }

            // StartCoroutine cannot run on an inactive object, so the animation is replayed here
            // only when the slot is active in the hierarchy; OnEnable covers the remaining cases.
            if (_collectableAnim != null && 
                gameObject.activeInHierarchy)
            {
                StartCoroutine(_collectableAnim.Display(_IsCollectable));
            }

            if(_drynessGauge != null)
            {
                _drynessGauge.gameObject.SetActive(_IsDrying);
            }

            // Raised last so listeners see the fully updated slot.
            _OnStateChanged.Invoke(AssignedItemInternalIndex, _state);
        }
    }
    public DryerSlotStateEvent _OnStateChanged
    {
        get
        {
            if(_onStateChanged == null)
            {
                _onStateChanged = new DryerSlotStateEvent();
            }
            return _onStateChanged;
        }
    }
    public float Dryness
    {
        get { return _dryness; }
        set
        {
            // For example, 45 becomes a gauge value of 0.45, and 130 is clamped to 100, which
            // fills the gauge and sets Dried.
            _dryness = Mathf.Clamp(value, 0.0f, 100.0f);
            if(_drynessGauge != null)
            {
                _drynessGauge.value = _dryness * 0.01f; // Convert to 0 to 1 range.
            }

            // Setting Dried does not touch dryness, so this cannot loop back here.
            if(_dryness >= 100.0f)
            {
                State = E_DryerSlotState.Dried;
            }
        }
    }

    /// <summary>
    /// Returns true if the slot is displayed and in 'Drying' state.
    /// </summary>
    public bool _IsDrying
    {
        get { return gameObject.activeSelf && State == E_DryerSlotState.Drying; }
    }

    /// <summary>
    /// Returns true if the slot is displayed and in a state where the player can collect an item.
    /// </summary>
    public bool _IsCollectable
    {
        // Only Dried, Rotten and Stolen count, and never while the slot's object is inactive. This
        // value drives both the button and the collect animation.
        get { return gameObject.activeSelf && (State == E_DryerSlotState.Dried || State == E_DryerSlotState.Rotten || State == E_DryerSlotState.Stolen); }
    }

    #endregion // Properties

    public void OnBtnClicked()
    {
        TPSingleton<Logic>.Get().PopupsRef.DryerPopup.ApplyEffectsAndResetSlot(this);
    }

    public void OnTooltip(bool show)
    {
        if (show)
        {
            // The key is built from the state's enum name, for example DryerSlotTooltip_Drying.
            string tooltipKey = String.Format("DryerSlotTooltip_{0}", State);

            if(_IsDrying)
            {
                Vector2 range = TPSingleton<Logic>.Get().PopupsRef.DryerPopup.GetDryRate(TPSingleton<DayManager>.Get()._WeatherManager.Weather);

                // Floored for display, so 37.8 shows as 37, next to the dry-rate range for today's
                // weather.
                float dryness = Mathf.Floor(Dryness);
                string rate = TPHelpers.NguiFormattedSignedAndColoredVector2Display(range, Localization.Get("Vector2_Format_x_To_y"), "[b]{0}[/b]", false, false, true);

                UITooltip.Show(Localization.Format(tooltipKey, dryness, rate));
            }
            else if(Localization.Exists(tooltipKey))
            {
                // Other states show a tooltip only if a localized entry exists; otherwise nothing
                // appears.
                UITooltip.Show(Localization.Get(tooltipKey));
            }
        }
        else
        {
            UITooltip.Hide();
        }
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    [ContextMenu("Dbg Set State")]
    protected void DbgSetState()
    {
        // Goes through the setter so every visual and event side effect runs.
        State = DbgDataDryerSlot.NewState;
    }
}
