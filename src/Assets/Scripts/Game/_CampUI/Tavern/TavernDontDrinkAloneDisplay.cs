/*
 * Switches Tavern UI between an alone group and a not-alone group and tints the state labels from
 * the Tavern camp entity. At most one assigned character counts as alone, so zero or one character
 * shows the alone group. Setup runs in Awake: it finds the entity, draws once, and subscribes the
 * redraw to the refresh event of the AutoRefreshingHud_CampEntity on the same object.
 */
using UnityEngine;

public class TavernDontDrinkAloneDisplay : TPBehavior {
    // Parameters

    // Refs
	[SerializeField]
    protected GameObject[] _aloneDisplays;
    [SerializeField]
    protected GameObject[] _notAloneDisplays;
    [SerializeField]
    protected UILabel[] _statesLbls;

    // Data
    private CampEntity _tavernEntity;


    [System.Serializable]
    public class TavernDontDrinkAloneDisplayDebug {}
    public TavernDontDrinkAloneDisplayDebug DbgDataTavernDontDrinkAloneDisplay;


    protected override void Awake() {
        base.Awake();
        _tavernEntity = TPSingleton<Logic>.Get().GetCampEntity("Tavern");
        // On a missing entity the method returns before drawing or subscribing, so the object
        // stays active but is never drawn.
        if (_tavernEntity == null) {
            TPDebug.LogError("_tavernEntity not found! Disabling self...", this);
            return;
        }
        RefreshCorrectDisplay();
        //refreshing
        var arh = GetComponent<AutoRefreshingHud_CampEntity>();
        if (arh != null) {
            arh._OnRefresh.AddListener(RefreshCorrectDisplay);
        }else {
            TPDebug.LogWarning("ARH NOT FIND FOR THIS DISPLAY",this);
            return;
        }
    }

    protected void RefreshCorrectDisplay(){
        bool isAlone = _tavernEntity._NbAssignedCharacters <= 1;
        bool requirementsRespected = _tavernEntity._ActionPositivelyImpactedStatesWontChange;

        if (_aloneDisplays != null) {
            foreach (var elem in _aloneDisplays){
                // Empty array slots are skipped, so partly filled arrays are accepted.
                if (elem == null) {
                    continue;
                }
                elem.gameObject.SetActive(isAlone);
            }
        }
        if (_notAloneDisplays != null) {
            foreach (var elem in _notAloneDisplays){
                if (elem == null) {
                    continue;
                }
                elem.gameObject.SetActive(!isAlone);
            }
            // The labels are recoloured only inside the not-alone null check, and they get the
            // not-OK colour when the entity reports that its positively impacted states won't
            // change.
            if (_statesLbls != null) {
                if (requirementsRespected) {
                    foreach(var state in _statesLbls){
                        state.color = Constants.__REQUIRMENT_NOTOK;
                    }
                }else {
                    foreach(var state in _statesLbls){
                        state.color = Constants.__REQUIRMENT_OK;
                    }
                }
            }
        }
    }

	protected override void DebugInputs()
	{	
		base.DebugInputs();
	}
}
