/*
 * Shows one skill category's name, icon and rounded states multiplier for a character, and can
 * refresh itself when that character's state values change. The Character setter moves the state
 * listener from the old character to the new one. Refresh reads the category and the current
 * character to build the percent text.
 */
using UnityEngine;

public class SkillCategoryDisplay : TPBehavior {
    [SerializeField]
    protected DataSkillCategory _skillCategory = null;

    [SerializeField]
    protected AutoRefreshInfo _autoRefreshInfo = null;

    [SerializeField]
    protected UILabel _skillCategoryNameDisplay = null;
    [SerializeField]
    protected UISprite _skillCategoryIcon = null;
    [SerializeField]
    protected UILabel _display = null;

    protected CharacterEntity _character = null;

    protected override void Awake() {
        base.Awake();
        SetCategoryName();
        if (_skillCategoryIcon != null) {
            _skillCategoryIcon.spriteName = _skillCategory._Icon;
        }
    }
    public CharacterEntity Character {
        get { return _character; }
        // Always unsubscribes from the previous character. Subscribes and refreshes only when auto
        // refresh is on and the new value is not null, so with auto refresh off the caller must
        // call Refresh.
        set {
            if (_character != null) {
                _character._OnStateValueChanged.RemoveListener(OnCharacterStateChanged);
            }
            _character = value;
            if (_autoRefreshInfo.AutoRefresh && value != null) {
                value._OnStateValueChanged.AddListener(OnCharacterStateChanged);
                Refresh();
            }
        }
    }

    /// <summary>
    /// Refresh the display of the skill category modifier
    /// </summary>
    public void Refresh() {
        if (_skillCategory != null && _display != null) {
            int statesMultiplier = Mathf.RoundToInt(_skillCategory.GetStatesMultiplier(_character));
            // Zero shows as -0%, and other values show a sign only when negative: 12.6 becomes 13%
            // and -3.4 becomes -3%.
            _display.text = statesMultiplier == 0 ? "-0%" : string.Format("{0}%", statesMultiplier);
        }
    }

    public void SetCategoryName() {
        if (_skillCategoryNameDisplay != null) {
            _skillCategoryNameDisplay.text = _skillCategory._Name;
        }
    }

    /// <summary>
    /// Refresh hook on character states change
    /// </summary>
    public void OnCharacterStateChanged(string state) {
        Refresh();
    }

    /// <summary>
    /// Reads the current character, so one must be set before the tooltip opens.
    /// </summary>
    protected void OnTooltip(bool show) {
        if (show) {
            UITooltip.Show(_character.GetSkillCategoryTooltipText(_skillCategory));
        }
        else {
            UITooltip.Hide();
        }
    }

    /// <summary>
    /// Re-applies the category name on localization, such as the OnLocalize broadcast the character
    /// sheet sends when it switches pages.
    /// </summary>
    private void OnLocalize() {
        SetCategoryName();
    }

    #region debug

    // Inspector debugging
    [System.Serializable]
    public class SkillModifierDisplayDebug {
    }
    public SkillModifierDisplayDebug CustomDebug;

    /// <summary>
    /// Overrided DebugInputs to test some behaviours with keyboard inputs
    /// </summary>
    protected override void DebugInputs() {
        base.DebugInputs();
    }

    #endregion

}
