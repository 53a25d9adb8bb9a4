/*
 * Shows the cooking pot's success and critical chances and the fire intensity that cooking would
 * consume. It also shows exactly one of three display groups: not enough fire, nothing to cook, or
 * ready. Values are read from the Cooking and FireIntensityManager singletons on each refresh.
 * Awake fills everything and subscribes to their change events, and Start adds the cooking popup's
 * hide event and the refresh events of the auto-refreshing HUD on the same object. Food changes
 * refresh the fire consumption and the groups, fire changes refresh the groups, and the refresh
 * tick refreshes the chances.
 */
using UnityEngine;

public class CookingPotCookChancesDisplay : TPBehavior
{
    [SerializeField]
    protected UILabel _cookingChancesLbl;

    [SerializeField]
    protected UILabel _fireIntensityConsumedLbl;

    [SerializeField]
    protected UILabel _noRecipeLbl;

    [SerializeField]
    protected UILabel _noFireLbl;


    [SerializeField]
    protected GameObject[] _needFireDisplays;

    [SerializeField]
    protected GameObject[] _needRecipeDisplays;

    [SerializeField]
    protected GameObject[] _allGoodDisplays;


    [System.Serializable]
    public class CookingPotCookChancesDisplayDebug
    { }
    public CookingPotCookChancesDisplayDebug DbgDataCookingPotCookChancesDisplay;


    protected override void Awake()
    {
        base.Awake();

        RefreshChancesContent();
        TPSingleton<Cooking>.Get()._OnFoodToBeCookedChanged.AddListener(OnFoodToBeCookedChanged);
        TPSingleton<Cooking>.Get()._OnFoodToBeCookedCleared.AddListener(OnFoodToBeCookedCleared);

        RefreshFireIntensityConsumedContent();
        TPSingleton<FireIntensityManager>.Get()._OnFireIntensityChanged.AddListener(OnFireIntensityChanged);

        // The groups are set once here; after that they change only through the food and fire
        // callbacks.
        RefreshCorrectDisplay();
    }

    protected void Start()
    {
        //In case the recipe is changed externally
        TPSingleton<Logic>.Get().PopupsRef.CookingPopup.Events.OnHide.AddListener(RefreshChancesContent);
        // The refresh hooks come from an AutoRefreshingHud_CampEntity on the same GameObject;
        // without one, only the event-driven refreshes run.
        AutoRefreshingHud_CampEntity arh = GetComponent<AutoRefreshingHud_CampEntity>();
        if (arh != null)
        {

            arh._OnRefresh.AddListener(RefreshEstimation);
            arh._OnRefreshEverything.AddListener(RefreshEverything);
        }
        else
        {
            TPDebug.LogWarning("ARH NOT FIND FOR THIS DISPLAY", this);
        }
    }

    public void RefreshEverything()
    {
        RefreshChancesContent();
        RefreshFireIntensityConsumedContent();
    }

    public void RefreshEstimation()
    {
        RefreshChancesContent();
    }

    public void RefreshChancesContent()
    {
        float successChance = TPSingleton<Cooking>.Get()._SuccessChances;
        float critChance = TPSingleton<Cooking>.Get()._CritChances;
        if (_cookingChancesLbl != null)
        {
            // Chances are stored as fractions and shown as rounded percentages: a success of 0.756
            // and a crit of 0.1 become 76 and 10.
            _cookingChancesLbl.text = Localization.Format("CampEntity_Action_EstimatedResult_CookingPot_CookChances", Mathf.Round(successChance * 100f), Mathf.Round(critChance * 100f));
        }
    }

    public void RefreshFireIntensityConsumedContent()
    {
        Vector2 fireIntesityConsumed = TPSingleton<Cooking>.Get()._FireIntensityConsumption;
        if (_fireIntensityConsumedLbl != null)
        {
            // The x and y of the consumption are rounded separately: (2.4, 5.6) becomes 2 and 6.
            _fireIntensityConsumedLbl.text = Localization.Format("CampEntity_Action_EstimatedResult_CookingPot_FireConsumption", Mathf.Round(fireIntesityConsumed.x), Mathf.Round(fireIntesityConsumed.y));
        }
    }

    protected void RefreshCorrectDisplay()
    {
        bool needsFire = !TPSingleton<Cooking>.Get()._IsThereEnoughFireToCook;
        // Lack of fire takes precedence: the recipe warning shows only when there is enough fire,
        // so exactly one of the three groups ends up active.
        bool needsCookables = !needsFire && !TPSingleton<Cooking>.Get()._ThereIsFoodToBeCooked;

        if (_needFireDisplays != null)
        {
            // Null entries in each array are skipped.
            foreach (GameObject needFireDisplay in _needFireDisplays)
            {
                if (needFireDisplay == null)
                {
                    continue;
                }
                needFireDisplay.SetActive(needsFire);
            }
        }

        if (_needRecipeDisplays != null)
        {
            foreach (GameObject needRecipeDisplay in _needRecipeDisplays)
            {
                if (needRecipeDisplay == null)
                {
                    continue;
                }
                needRecipeDisplay.SetActive(needsCookables);
            }
        }

        if (_allGoodDisplays != null)
        {
            foreach (GameObject allGoodDisplay in _allGoodDisplays)
            {
                if (allGoodDisplay == null)
                {
                    continue;
                }
                allGoodDisplay.SetActive(!needsFire && !needsCookables);
            }
        }
    }

    protected void OnFoodToBeCookedChanged(DataInventoryEntry inventoryEntry, int offset)
    {
        // A food change updates the consumption and the active group, but not the chances; those
        // come from the popup hide and the refresh tick.
        RefreshFireIntensityConsumedContent();
        RefreshCorrectDisplay();
    }

    protected void OnFoodToBeCookedCleared()
    {
        RefreshFireIntensityConsumedContent();
        RefreshCorrectDisplay();
    }

    protected void OnFireIntensityChanged(float newVal)
    {
        RefreshCorrectDisplay();
        // Besides updating this display, each fire change tells the CookingPot camp entity to
        // refresh.
        TPSingleton<Logic>.Get().GetCampEntity("CookingPot").RefreshOnChange();
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
