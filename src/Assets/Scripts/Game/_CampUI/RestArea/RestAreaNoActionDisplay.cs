/*
 * Tints the Rest Area state labels with the requirement-OK colour when the RestArea camp entity
 * reports that it needs to execute its action, and with the not-OK colour otherwise. Start finds
 * the entity, colours once, and hooks the recolour to both the normal and the refresh-everything
 * events of the AutoRefreshingHud_CampEntity on the same object.
 */
using UnityEngine;

public class RestAreaNoActionDisplay : TPBehavior {
    // Parameters

    // Refs
	[SerializeField]
    protected GameObject[] _allGoodDisplays;
    [SerializeField]
    protected UILabel[] _statesLbls;

    // Data
    CampEntity _entity;

    [Space(10)]
    public CantExecuteActionDisplayDebug DbgDataCantExecuteActionDisplay;
    [System.Serializable]
    public class CantExecuteActionDisplayDebug {}

	protected void Start() {
        _entity   = TPSingleton<Logic>.Get().GetCampEntity("RestArea");
        if (_entity == null) {
            TPDebug.LogError("Entity is null : deactivating the ARH", this);
            gameObject.SetActive(false);
            return;
        }
        RefreshCorrectDisplay();
        //refreshing
        var arh = GetComponent<AutoRefreshingHud_CampEntity>();
        if (arh != null) {
            arh._OnRefresh.AddListener(RefreshCorrectDisplay);
            arh._OnRefreshEverything.AddListener(RefreshCorrectDisplay);
        }else {
            TPDebug.LogWarning("ARH NOT FIND FOR THIS DISPLAY",this);
            return;
        }
	}

    public virtual void RefreshCorrectDisplay(){
        bool requirementsRespected = _entity._NeedsToExecuteAction;

        // Every label gets the same colour, and an empty label array leaves nothing to change.
        if (!requirementsRespected) {
            foreach(var state in _statesLbls){
                state.color = Constants.__REQUIRMENT_NOTOK;
            }
            return;
        }
        foreach(var state in _statesLbls){
            state.color = Constants.__REQUIRMENT_OK;
        }
    }

	protected override void DebugInputs()
	{	
		base.DebugInputs();
	}
}
