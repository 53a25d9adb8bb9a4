/*
 * Displays one player profile slot as a toggle button and keeps it in step with
 * MenuLogic.SelectedProfile. SetContent builds the label from the profile's name, difficulty and
 * iron man flag via MenuSaveManager, or shows empty-slot text. A profile is unusable when its data
 * fails to load or it has at most one save file. Unless the slot is display-only, an unusable
 * profile is then treated like an empty slot and any selection of it is cleared. SetContent reruns
 * on localization.
 */
using UnityEngine;

[RequireComponent(typeof(UIToggle))]
[RequireComponent(typeof(UIButton))]
public class ProfileSlotBtn : TPBehavior
{
    // Refs
    [SerializeField]
    protected int _profileIndex;

    [SerializeField]
    protected bool _notAButton;
    
    [SerializeField]
    [Header("Refs")]
    protected UILabel _gameInfoLbl;



    UIButton _btn;
    UIToggle _toggle;
    
    // Debug
    public ProfileSlotBtnDebug CustomDebug;
    [System.Serializable]
    public class ProfileSlotBtnDebug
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


    public int _ProfileIndex { get { return _profileIndex; } }
    
    // METHODS
    // --------------------------------------------------
    public void SetContent(int profileIndex)
    {
        // init
        _profileIndex = profileIndex;

        SetContent();
    }

    public void SetContent()
    {
        bool profileExist = TPSingleton<MenuSaveManager>.Get(false).ProfileExist(_profileIndex);

        // is profile existing?
        if (profileExist)
        {
            SavedData_PlayerProfile profileData = TPSingleton<MenuSaveManager>.Get(false).LoadPlayerProfileData(_profileIndex);
            if (profileData != null)
            {
                _gameInfoLbl.text = string.Format(
                "{0} - {1}{2}",
                profileData.Name,
                DifficultySettings.GetDifficultyDisplayName(profileData.Difficulty),
                profileData.IronMan ? string.Format(" | {0}", DifficultySettings.GetIronManDisplayName()) : string.Empty);

                string[] saveList = MenuSaveManager.GetProfileSaveFilesIds(_profileIndex);
                // A null list and a single id both count as having no save. For example, one id
                // gives Length 1, which passes the <= 1 test.
                if (saveList == null || saveList.Length <= 1)
                {
                    // The NoSave warning is appended to the label built above, in red bold markup
                    // after a separator.
                    _gameInfoLbl.text = string.Format("{0} | [c][b][FF0000]{1}[/b]", _gameInfoLbl.text, Localization.Get("NoSave"));

                    // if profile only have current save, it will be deleted when returning to menu.
                    // don't allow to select this profile.
                    if (!_notAButton)
                    {
                        // Clearing profileExist makes the enable rule below treat this slot like
                        // an empty one, and a selection pointing at it is reset to -1.
                        profileExist = false;

                        if (TPSingleton<MenuLogic>.Get(false).SelectedProfile == _profileIndex)
                        {
                            TPSingleton<MenuLogic>.Get(false).SelectedProfile = -1;
                        }
                    }
                }
            }
            else
            {
                // this profile can't be used (should not  happen)
                _gameInfoLbl.text = string.Format("[c][b][FF0000]{0}[/b]", Localization.Get("ProfileError"));

                if (!_notAButton)
                {
                    profileExist = false;

                    if (TPSingleton<MenuLogic>.Get(false).SelectedProfile == _profileIndex)
                    {
                        TPSingleton<MenuLogic>.Get(false).SelectedProfile = -1;
                    }
                }
            }
        }
        else
        {
            // no profile data: display as empty slot
            _gameInfoLbl.text = string.Format("[i]{0} - {1}[/i]", Localization.Format("ProfileSlot", _profileIndex), Localization.Format("Empty"));
        }

        // Display-only slots are never enabled. Otherwise a usable profile is always enabled,
        // while an empty or unusable one is enabled only outside load-game mode. For example, an
        // empty slot in load-game mode gives false || !true, which is false, so the button is
        // disabled.
        _btn.isEnabled = !_notAButton && (profileExist || !TPSingleton<MenuLogic>.Get(false).ProfilePageIsInLoadGameMode);

    	_toggle.Set(TPSingleton<MenuLogic>.Get(false).SelectedProfile == _profileIndex, false);
    }

    public void SetAsNotAButton()
    {
        UIButton[] buttons = GetComponents<UIButton>();
        foreach (var btn in buttons)
        {
            btn.disabledColor = btn.defaultColor;
        }

        // Group 0 takes the toggle out of its radio group. With the disabled colour matched to the
        // default, the slot looks normal but cannot be clicked.
        _toggle.group = 0;

        _notAButton = true;
        _btn.isEnabled = false;
    }
    
    // CALLBACKS
    // --------------------------------------------------
    public void OnValueChanged()
    {
        // Only the toggle being switched on updates the selection.
        if (_toggle.value)
        {
            TPSingleton<MenuLogic>.Get(false).SelectedProfile = _profileIndex;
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
