/*
 * Binds a toggle button to one difficulty index. It shows the difficulty's display name, mirrors
 * and updates MenuLogic.SelectedDifficulty, and shows that difficulty's tooltip while OnTooltip
 * reports true. SetContent reruns on localization so the label follows the current language.
 */
using UnityEngine;

[RequireComponent(typeof(UIToggle))]
public class DifficultyBtn : TPBehavior
{
    // Refs
    [SerializeField]
    protected int _difficultyIndex;

    [SerializeField]
    protected UILabel _nameLbl;

    UIToggle _toggle;



    // Debug
    public DifficultyBtnDebug CustomDebug;
    [System.Serializable]
    public class DifficultyBtnDebug
    {
    }



    // Init
    protected override void Awake()
    {
        // init
        base.Awake();

        // get refs
        _toggle = GetComponent<UIToggle>();
    }



    // METHODS
    // --------------------------------------------------
    public void SetContent()
    {
        _nameLbl.text = DifficultySettings.GetDifficultyDisplayName(_difficultyIndex);

        // The toggle is checked only when this button's index matches the menu's current
        // selection.
        _toggle.Set(TPSingleton<MenuLogic>.Get(false).SelectedDifficulty == _difficultyIndex, false);
    }



    // CALLBACKS
    // --------------------------------------------------
    public void OnValueChanged()
    {
        // Only the toggle being switched on writes the selection. A toggle turning off in the same
        // group leaves it untouched.
        if (_toggle.value)
        {
            TPSingleton<MenuLogic>.Get(false).SelectedDifficulty = _difficultyIndex;
        }
    }

    #region Callback
    private void OnLocalize()
    {
        SetContent();
    }

    private void OnTooltip(bool show)
    {
        if (show)
        {
            // Tooltip text comes from the menu's DifficultySettings instance, while the label uses
            // the static display-name lookup.
            UITooltip.Show(TPSingleton<MenuLogic>.Get(false)._DifficultySettings.GetTooltip(_difficultyIndex));
        }
        else
        {
            UITooltip.Hide();
        }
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
