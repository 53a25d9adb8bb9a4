/*
 * Shows one of two display groups for the crops camp entity, depending on whether it currently
 * needs to execute its action. Start looks up the entity, sets the groups once, and re-evaluates
 * them on each refresh tick of the auto-refreshing HUD on the same object.
 */
using UnityEngine;

public class CropsNoNeedToExecuteDisplay : TPBehavior
{
    [SerializeField]
    protected GameObject[] _allGoodDisplays;

    [SerializeField]
    protected GameObject[] _cantExecuteDisplays;

    private CampEntity _entity;

    [System.Serializable]
    public class CantExecuteActionDisplayDebug
    { }
    [Space(10)]
    public CantExecuteActionDisplayDebug DbgDataCantExecuteActionDisplay;


    protected void Start()
    {
        _entity = TPSingleton<Logic>.Get().GetCampEntity("Crops");
        // Without the crops entity, the whole GameObject is switched off and nothing is
        // subscribed.
        if (_entity == null)
        {
            TPDebug.LogError("Entity {0} is null : deactivating the ARH", this);
            gameObject.SetActive(false);
            return;
        }
        RefreshCorrectDisplay();
        AutoRefreshingHud_CampEntity arh = GetComponent<AutoRefreshingHud_CampEntity>();
        if (arh != null)
        {
            arh._OnRefresh.AddListener(RefreshCorrectDisplay);
        }
        else
        {
            TPDebug.LogWarning("ARH NOT FIND FOR THIS DISPLAY", this);
        }

    }

    public virtual void RefreshCorrectDisplay()
    {
        bool needsToExecuteActions = _entity._NeedsToExecuteAction;

        // Exactly one group is visible. The arrays and their entries are used without null checks,
        // so every inspector slot must be assigned.
        for (int i = 0; i < _allGoodDisplays.Length; ++i)
        {
            _allGoodDisplays[i].SetActive(needsToExecuteActions);
        }

        for (int i = 0; i < _cantExecuteDisplays.Length; ++i)
        {
            _cantExecuteDisplays[i].SetActive(!needsToExecuteActions);
        }
    }
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
