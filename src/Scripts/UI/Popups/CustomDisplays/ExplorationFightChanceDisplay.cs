/*
 * Shows the exploration fight chance text, taken from the current action of the Exploration camp
 * entity's changing action. It refreshes once in Awake, then on both refresh events of the
 * auto-refreshing HUD on the same GameObject.
 */
using UnityEngine;

public class ExplorationFightChanceDisplay : TPBehavior
{
    [SerializeField]
    protected UILabel _fightChanceLbl;
    protected CampEntityChangingAction _action;

    [System.Serializable]
    public class ExplorationFightChanceDisplayDebug
    { }
    [Space(10)]
    public ExplorationFightChanceDisplayDebug DbgDataExplorationFightChanceDisplay;


    protected override void Awake()
    {
        base.Awake();
        RefreshEverything();
        AutoRefreshingHud_CampEntity arh = GetComponent<AutoRefreshingHud_CampEntity>();
        if (arh != null)
        {
            arh._OnRefresh.AddListener(RefreshDisplay);
            arh._OnRefreshEverything.AddListener(RefreshEverything);
        }
        else
        {
            TPDebug.LogWarning("ARH NOT FIND FOR THIS DISPLAY", this);
        }
    }

    public void RefreshEverything()
    {
        RefreshDisplay();
    }

    private void RefreshDisplay()
    {
        if (_action == null)
        {
            // The action is fetched on the first refresh and then cached; the cast requires the
            // Exploration entity's action to be a CampEntityChangingAction.
            _action = (CampEntityChangingAction)TPSingleton<Logic>.Get().GetCampEntity("Exploration")._Action;
        }
        // The chance arrives as ready-made text and is only inserted into the Fight_Chance
        // localization string.
        _fightChanceLbl.text = Localization.Format("Fight_Chance", _action.CurrentAction._EstimatedResultCustomText);
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
