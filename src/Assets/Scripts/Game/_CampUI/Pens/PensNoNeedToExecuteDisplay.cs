/*
 * Shows exactly one of three groups of Pens UI objects: an all-good group when sheep are alive and
 * the Pens entity still needs to execute its action, a no-sheep group when no sheep is alive, and
 * a sheep-but-no-action group otherwise. Start looks up the Pens camp entity, draws once, then
 * subscribes the redraw to the refresh event of an AutoRefreshingHud_CampEntity on the same
 * object; without that component the display is drawn only once.
 */
using UnityEngine;

public class PensNoNeedToExecuteDisplay : TPBehavior {
    // Parameters

    // Refs
	[SerializeField]
    protected GameObject[] _allGoodDisplays;
    [SerializeField]
    protected GameObject[] _noSheepDisplays;
    [SerializeField]
    protected GameObject[] _sheepNoActionDisplays;

    // Data
    CampEntity _entity;

    [Space(10)]
    public CantExecuteActionDisplayDebug DbgDataCantExecuteActionDisplay;
    [System.Serializable]
    public class CantExecuteActionDisplayDebug {}

	protected void Start() {
        _entity   = TPSingleton<Logic>.Get().GetCampEntity("Pens");
        if (_entity == null) {
            TPDebug.LogError("Entity  is null : deactivating the ARH", this);
            gameObject.SetActive(false);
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

    public virtual void RefreshCorrectDisplay(){
            // Sheep state is read from the Pens popup under Logic.PopupsRef rather than from the
            // entity, so that popup must be reachable whenever this runs.
            bool noSheep       = !TPSingleton<Logic>.Get().PopupsRef.PensPopup._IsAnySheepAlive;
            bool noActionNeeded = !_entity._NeedsToExecuteAction;

            // The three conditions are exclusive: with no sheep only the second group shows
            // whatever the action flag says, and with sheep alive but no action needed only the
            // third group shows.
            for (int displayIndex = 0; displayIndex < _allGoodDisplays.Length; displayIndex++){
                _allGoodDisplays[displayIndex].SetActive(!noSheep && !noActionNeeded);
            }
            for (int displayIndex = 0; displayIndex < _noSheepDisplays.Length; displayIndex++){
                _noSheepDisplays[displayIndex].SetActive(noSheep);
            }
            for (int displayIndex = 0; displayIndex < _sheepNoActionDisplays.Length; displayIndex++){
                _sheepNoActionDisplays[displayIndex].SetActive(noActionNeeded && !noSheep);
            }
    }

	protected override void DebugInputs()
	{	
		base.DebugInputs();
	}
}
