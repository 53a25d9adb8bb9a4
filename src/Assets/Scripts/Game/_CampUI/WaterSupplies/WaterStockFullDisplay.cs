/*
 * Shows an all-good group while the WaterSupplies camp entity needs to execute its action and a
 * cannot-execute group otherwise, so exactly one group is visible. Awake finds the entity, draws
 * once and hooks the redraw to the AutoRefreshingHud_CampEntity refresh event. It also makes
 * changes in both the non-potable and the potable water stocks call that hud's change refresh.
 */
using UnityEngine;

public class WaterStockFullDisplay : TPBehavior {
    // Parameters

    // Refs
	[SerializeField]
    protected GameObject[] _allGoodDisplays;
    [SerializeField]
    protected GameObject[] _cantExecuteDisplays;

    // Data
    CampEntity _entity;

    [Space(10)]
    public CantExecuteActionDisplayDebug DbgDataCantExecuteActionDisplay;
    [System.Serializable]
    public class CantExecuteActionDisplayDebug {}

	protected override void Awake() {
        base.Awake();
        _entity   = TPSingleton<Logic>.Get().GetCampEntity("WaterSupplies");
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
            TPSingleton<WaterSupplies>.Get().GetSupplies(E_WaterType.NonPotableWater)._OnWaterSuppliesChanged.AddListener(arh.RefreshOnChange);
            TPSingleton<WaterSupplies>.Get().GetSupplies(E_WaterType.PotableWater)._OnWaterSuppliesChanged.AddListener(arh.RefreshOnChange);
        }else {
            TPDebug.LogWarning("ARH NOT FIND FOR THIS DISPLAY",this);
            return;
        }
	}

    public virtual void RefreshCorrectDisplay(){
        // Here "action possible" is the same as the entity's need-to-execute flag; nothing else is
        // checked.
        bool isActionPossible = true;
        if (!_entity._NeedsToExecuteAction) {
            isActionPossible = false;
        }
        // Array elements are used without null checks, so every slot must be assigned in the
        // inspector.
        for (int displayIndex = 0; displayIndex < _allGoodDisplays.Length; displayIndex++){
            _allGoodDisplays[displayIndex].SetActive(isActionPossible);
        }
        for (int displayIndex = 0; displayIndex < _cantExecuteDisplays.Length; displayIndex++){
            _cantExecuteDisplays[displayIndex].SetActive(!isActionPossible);
        }
    }

	protected override void DebugInputs()
	{	
		base.DebugInputs();
	}
}
