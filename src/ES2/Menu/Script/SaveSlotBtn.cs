/*
 * Displays one save slot of a profile as a toggle button. SetContent(checkpoint, profile) loads
 * the slot data through MenuSaveManager and fills the day, time-of-day, survivors and timestamp
 * labels. It enables the button only when data exists and the slot is not display-only. Switching
 * the toggle on writes the slot's checkpoint index to MenuLogic.SelectedSaveFile. The
 * parameterless SetContent, run on localization, repeats the last call and does nothing until one
 * has happened, which -2 in either index marks.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
[RequireComponent(typeof(UIToggle))]
public class SaveSlotBtn : TPBehavior
{
    // Refs
    [SerializeField]
    protected int _checkpointIndex = -2;

    [SerializeField]
    protected bool _notAButton;
    
    [SerializeField]
    [Header("Refs")]
    protected UILabel _infoLbl;

    [SerializeField]
    protected UILabel _timeStampLbl;
    
    UIButton _btn;
    UIToggle _toggle;
    
    protected int _profileIndex = -2;


    // Debug
    public SaveSlotBtnDebug CustomDebug;
    [System.Serializable]
    public class SaveSlotBtnDebug
    {
    }



    // Init
    protected override void Awake()
    {
        // init
        base.Awake();

        // get refs
        _btn = GetComponent<UIButton>();
        _toggle = GetComponent<UIToggle>();
    }

    protected void Start()
    {
        if (_notAButton)
        {
            SetAsNotAButton();
        }
    }



    // METHODS
    // --------------------------------------------------
    public void SetContent(int checkpointId, int profileIndex)
    {
        _checkpointIndex = checkpointId;
        _profileIndex = profileIndex;

        SaveSlotData saveData = TPSingleton<MenuSaveManager>.Get(false).LoadSaveSlotData(_checkpointIndex, _profileIndex);

        // update checkpoint in case it was a "new" one
        if (saveData != null)
            _checkpointIndex = saveData.CheckpointIndex;

        if (saveData != null)
        {
            _infoLbl.text = Localization.Format("Day#AndSurvivors#", saveData._Days, Localization.Get(string.Format("DayTime_{0}", saveData._TimeOfDay)), saveData._Survivors);
            _timeStampLbl.text = saveData._Timestamp;
        }

        // A missing save leaves both labels with their previous text and disables the button.
        _btn.isEnabled = !_notAButton && saveData != null;
        
    	_toggle.Set(TPSingleton<MenuLogic>.Get(false).SelectedSaveFile == _checkpointIndex, false);
    }

    void SetContent()
    {
        if (_checkpointIndex == -2 || _profileIndex == -2)
            return;

        SetContent(_checkpointIndex, _profileIndex);
    }

    public void SetAsNotAButton()
    {
        UIButton[] buttons = GetComponents<UIButton>();
        foreach (var btn in buttons)
        {
            btn.disabledColor = btn.defaultColor;
        }
        
        // Group 0 removes the toggle from any radio group, so this slot no longer switches others
        // off. The disabled colour is matched to the default, so the disabled button looks normal.
        _toggle.group = 0;
        
        _notAButton = true;
        _btn.isEnabled = false;
    }
    
    // CALLBACKS
    // --------------------------------------------------
    public void OnValueChanged()
    {
        // Only the toggle being switched on writes the selection.
        if (_toggle.value)
        {
            TPSingleton<MenuLogic>.Get(false).SelectedSaveFile = _checkpointIndex;
        }
    }

    #region Callback
    private void OnLocalize()
    {
        SetContent();
    }
    #endregion



    // DEBUG
    // --------------------------------------------------
    #region Debug
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
}
