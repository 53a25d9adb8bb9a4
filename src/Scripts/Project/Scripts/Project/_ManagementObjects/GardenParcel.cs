/*
 * Drives one garden plot in a popup by holding plowing, humidity and growth values plus the
 * planted seed. Each value's property setter clamps it and copies it into the parcel's saved data,
 * and the plowing and growth setters also raise an event. Load restores those values from saved
 * data and replants the saved seed, while Refresh pushes the current state into the gauges, labels
 * and harvest preview. ExecuteAction either harvests a grown plant or plows further, and
 * GrowPlantation advances growth once per call, both using the multipliers from the formulas part.
 * Localization changes re-run OnLocalize, which re-initialises the gauges with their titles.
 */
using UnityEngine;
using System.Collections;
using CydaRex;
using System.Collections.Generic;

public class GardenParcel : TPBehavior
{
    [Header("Header Refs")]
    [SerializeField]
    protected UILabel _parcelTitle;

    [SerializeField]
    protected UILabel _stateInfoLabel;

    [SerializeField]
    protected UISprite _stateInfoIcon;

    [Header("Gauges Refs")]
    [SerializeField]
    protected GenericTweeningGauge _growthGauge;

    [SerializeField]
    protected GenericTweeningGauge _growthBestValue;

    [SerializeField]
    protected GenericTweeningGauge _growthHarvestableValue;

    [SerializeField]
    protected GenericTweeningGauge _plowingGauge;

    [SerializeField]
    protected GenericTweeningGauge _humidityGauge;

    [SerializeField]
    protected GenericTweeningGauge _humidityBestValue;

    [Header("LowerPart Refs")]
    [SerializeField]
    protected UILabel _humidifyButtonInfo;

    [SerializeField]
    protected GameObject _harvestInfosHolder;

    [SerializeField]
    protected ItemQuantityDisplay _harvestedItem;

    [SerializeField]
    protected TweenAlpha _plantSeedHolder;

    [SerializeField]
    protected UIPlaySound _plantSeedSfxPlaySound;

    /// <summary>
    /// A seed's position in this array is its saved identity. UseSeed stores the index as
    /// E_GardenSeed and Load maps the saved value back by index, so reordering entries changes
    /// which seed existing saves restore.
    /// </summary>
    [Space]
    [SerializeField]
    protected GardenSeed[] _seedTypes;

    /// <summary>
    /// Starts as an empty instance so the setters have somewhere to write before Load assigns the
    /// real one.
    /// </summary>
    protected SavedData_GardenParcel _savedData = new SavedData_GardenParcel();
        
    /// <summary>
    /// Zero-based index taken from the GameObject name in Awake; OnLocalize displays it plus one.
    /// </summary>
    protected int _parcelIndex;

    protected float _growth;
    protected float _humidity;
    protected float _plowing;
    
    /// <summary>
    /// Null means nothing is planted. Refresh, the tooltips and ExecuteAction switch between
    /// plowing and growing modes on this value.
    /// </summary>
    protected GardenSeed _usedSeed;

    protected FloatEvent _onPlotValueChanged;
    protected GardenGrowthEvent _onGrowthValueChanged;

    /// <summary>
    /// Game flag read by GetGrowthRateUpgradeMultiplier; when it exists and is true, growth gains
    /// the fertilizer multiplier.
    /// </summary>
    protected const string Fertilizer1_FlagID = "CAMP_ENTITY_Crops_Fertilizer1";

	/// <summary>
	/// Each prefix is joined with a state name, or with the seed object's name for the icon, to
	/// build localization keys and sprite names.
	/// </summary>
	protected const string StateInfoPrefix = "GardenPopup_Parcel_Info_";
	protected const string StateIconPrefix = "UI_GardenPopUp_Portrait_";
	
	protected const string State_Plowed = "Plowed";
	protected const string State_Plowing = "PlowingInProgress";

    /// <summary>
    /// Inspector amounts used only by the context-menu debug actions at the end of the class.
    /// </summary>
    [Space(10)]
    public GardenParcelDebug DbgDataGardenParcel;

	// PROPERTIES
    protected float _Growth
    {
        get { return _growth; }
        set
        {
            // Clamped to the range 0 through the maximum growth constant. The event fires on every
            // assignment, even an unchanged value, and passes the current seed, so clearing
            // _usedSeed before resetting growth reports a null seed.
            _growth = Mathf.Clamp(value, 0f, DataLookup.__GARDEN_HARVESTING_MAX_GROWTH);
            _SavedData.Growth = _growth;

            _OnGrowthValueChanged.Invoke(_usedSeed, _growth);
        }
    }

    public event UnityEngine.Events.UnityAction HumidityChanged;
    /// <summary>
    /// Public read, protected write; HumidityChanged is raised only when the assigned value differs
    /// from the stored one.
    /// </summary>
    public float _Humidity
    {
        get { return _humidity; }
        protected set
        {
            if (_humidity != value)
            {
                // Clamped to 0–100, so adding 20 to 90 stores 100, and the saved data receives the
                // clamped value.
                _humidity = Mathf.Clamp(value, 0f, 100f);
                _SavedData.Humidity = _humidity;

                if (HumidityChanged != null)
                {
                    HumidityChanged();
                }
            }
        }
    }

    protected float _Plowing
    {
        get { return _plowing; }
        set
        {
            // Uses the same 0–100 clamp. Exactly 100 counts as fully plowed, which is the value
            // Refresh, _NeedToExecuteAction and ExecuteAction compare against.
            _plowing = Mathf.Clamp(value, 0f, 100f);
            _SavedData.Plowing = _plowing;

            _OnPlotValueChanged.Invoke(_plowing);
        }
    }

    /// <summary>
    /// Created on first access, so the setters and Init can invoke it even if no listener ever
    /// asked for it.
    /// </summary>
    public FloatEvent _OnPlotValueChanged
    {
        get
        {
            if (_onPlotValueChanged == null)
            {
                _onPlotValueChanged = new FloatEvent();
            }

            return _onPlotValueChanged;
        }
    }

    public GardenGrowthEvent _OnGrowthValueChanged
    {
        get
        {
            if (_onGrowthValueChanged == null)
            {
                _onGrowthValueChanged = new GardenGrowthEvent();
            }

            return _onGrowthValueChanged;
        }
    }

	// INIT
    protected override void Awake()
    {
        base.Awake();

        // Expects a name whose second space-separated word is a number. For example, "Parcel 3"
        // parses to 3 and becomes index 2 after the decrement below.
        if (!int.TryParse(name.Split(new char[]{' '})[1], out _parcelIndex))
        {
            TPDebug.LogError("Parcel index not setted correctly !", null);
            _parcelIndex = -1;
        }
        
		// useless 0-decale
        _parcelIndex--;
        
        OnLocalize();
        // Re-runs OnLocalize whenever the language changes; OnDestroy removes the handler from
        // this static event.
        Localization.onLocalize += OnLocalize;

        // The marker gauges are initialised to their fixed targets here, and PlayUseSeedTransition
        // later tweens them up from 0 to these values.
        _growthBestValue.Init(string.Empty, DataLookup.__GARDEN_HARVESTING_BEST_GROWTH, DataLookup.__GARDEN_HARVESTING_MAX_GROWTH, 0f);
        _growthHarvestableValue.Init(string.Empty, DataLookup.__GARDEN_HARVESTING_HARVESTABLE_GROWTH, DataLookup.__GARDEN_HARVESTING_MAX_GROWTH, 0f);
        _humidityBestValue.Init(string.Empty, 0f, 100f, 0f);
    }

	protected void OnDestroy()
	{
		Localization.onLocalize -= OnLocalize;
	}

    public SavedData_GardenParcel _SavedData
    {
        get { return _savedData; }
        set { _savedData = value; }
    }

    public void Load(SavedData_GardenParcel savedData)
    {
        // Assigned first because each setter below writes into _SavedData; the setters then write
        // the same values back after clamping.
        _SavedData = savedData;
        // Cleared before growth is set, so the growth event reports no seed until UseSeed runs.
        _usedSeed = null;

        _Growth = _SavedData.Growth;
        _Humidity = _SavedData.Humidity;
        _Plowing = _SavedData.Plowing;

        int seedTypeIndex = (int)_SavedData.UsedSeed;
		// An index outside the array, such as a negative enum value, gives null. UseSeed ignores
		// null, so the parcel stays unplanted.
		GardenSeed seed = seedTypeIndex >= 0 && seedTypeIndex < _seedTypes.Length ? _seedTypes[seedTypeIndex] : null;
        UseSeed(seed);
    }

    public void Refresh()
    {
        _plowingGauge.Value = _Plowing;
        _growthGauge.Value = _Growth;
        _humidityGauge.Value = _Humidity;

        // The planting choices appear only on a fully plowed, empty plot.
        _plantSeedHolder.gameObject.SetActive(_Plowing == 100f && _usedSeed == null);

        // Harvest info needs both a seed and growth at or above the harvestable threshold. The
        // growth and plowing gauges are shown one at a time, depending on whether a seed is
        // planted.
        _harvestInfosHolder.SetActive(_Growth >= DataLookup.__GARDEN_HARVESTING_HARVESTABLE_GROWTH && _usedSeed != null);
        _growthGauge.gameObject.SetActive(_usedSeed != null);
        _plowingGauge.gameObject.SetActive(_usedSeed == null);

        _humidityBestValue.gameObject.SetActive(_usedSeed != null);

        if (_usedSeed != null)
        {
            _harvestedItem.AssignedItemId = _usedSeed._HarvestedItemID;

            _stateInfoLabel.text = _usedSeed._PlantName;
			_stateInfoIcon.spriteName = StateIconPrefix + _usedSeed.name;

            if (_Growth >= DataLookup.__GARDEN_HARVESTING_HARVESTABLE_GROWTH)
            {
	            // The preview range is the effect multiplier times the harvest-growth multiplier
	            // times the seed's range, with each end rounded. For example, 1.2 × 0.9 = 1.08
	            // applied to a range of 5 to 10 gives 5.4 to 10.8, shown as 5 to 11.
	            Vector2 itemQuantityRange = (GetEffectMultiplier() * GetHarvestGrowthMultiplier()) * _usedSeed._HarvestQuantity;
	            _harvestedItem.ItemQuantityRange = new Vector2(Mathf.Round(itemQuantityRange.x), Mathf.Round(itemQuantityRange.y));
			}
		}
        else
        {
            // Without a seed, the label and icon reflect plowing, and only exactly 100 counts as
            // plowed.
            if (_Plowing < 100f)
            {
				_stateInfoIcon.spriteName = StateIconPrefix + State_Plowing;
				_stateInfoLabel.text = Localization.Get(StateInfoPrefix + State_Plowing);
            }
            else
            {
                _stateInfoIcon.spriteName = StateIconPrefix + State_Plowed;
                _stateInfoLabel.text = Localization.Get(StateInfoPrefix + State_Plowed);
            }
        }
    }
        
    public override void Init()
    {
        base.Init();

        // Re-sends the current values so that listeners attached before this point receive the
        // starting state.
        _OnPlotValueChanged.Invoke(_plowing);
        _OnGrowthValueChanged.Invoke(_usedSeed, _growth);
    }

    // SEED PROCESS
    public void UseSeed(GardenSeed seed)
    {
        // A null seed is ignored, so nothing is cleared here; ExecuteAction is where the seed gets
        // removed.
        if (seed != null)
        {
            _usedSeed = seed;

            // Finds the seed's index by reference. A seed missing from _seedTypes leaves the saved
            // seed value unchanged.
            for (int i = 0; i < _seedTypes.Length; i++)
            {
                if (_seedTypes[i] == seed)
                {
                    _SavedData.UsedSeed = (E_GardenSeed)i;
                    break;
                }
            }

            // Runs on the Logic singleton rather than on this component, so deactivating the
            // parcel's GameObject does not stop the transition.
            TPSingleton<Logic>.Get(false).StartCoroutine(PlayUseSeedTransition());

            _OnGrowthValueChanged.Invoke(_usedSeed, _growth);
        }
    }
    
    protected IEnumerator PlayUseSeedTransition()
    {
        // Buttons under the planting holder are disabled, so no other seed can be chosen during
        // the animation.
        var plantButtons = _plantSeedHolder.GetComponentsInChildren<UIButton>();
        foreach (var item in plantButtons)
        {
            item.isEnabled = false;
        }

        if (_plantSeedSfxPlaySound != null)
        {
            _plantSeedSfxPlaySound.Play();
        }

        _humidityBestValue.gameObject.SetActive(true);
        _humidityBestValue.Value = 0f;
        // The three marker gauges tween from 0 to their targets in parallel over 0.5 seconds. The
        // wait below resumes only once none of them is still tweening.
        TPSingleton<Logic>.Get(false).StartCoroutine(_humidityBestValue.TweenTo(_usedSeed._BestHumidity, 0.5f, -1f));

        _plowingGauge.gameObject.SetActive(false);

        _growthGauge.gameObject.SetActive(true);

        _growthBestValue.gameObject.SetActive(true);
        _growthBestValue.Value = 0f;
        TPSingleton<Logic>.Get(false).StartCoroutine(_growthBestValue.TweenTo(DataLookup.__GARDEN_HARVESTING_BEST_GROWTH, 0.5f, -1f));

        _growthHarvestableValue.gameObject.SetActive(true);
        _growthHarvestableValue.Value = 0f;
        TPSingleton<Logic>.Get(false).StartCoroutine(_growthHarvestableValue.TweenTo(DataLookup.__GARDEN_HARVESTING_HARVESTABLE_GROWTH, 0.5f, -1f));

        yield return new WaitWhile(() => _humidityBestValue._Tweening || _growthBestValue._Tweening || _growthHarvestableValue._Tweening);

        _plantSeedHolder.PlayForward();
        // Waits until the alpha tween component turns itself off at the end, then rewinds it for
        // the next time the holder appears.
        yield return new WaitWhile(() => _plantSeedHolder.enabled);
        _plantSeedHolder.ResetToBeginning();

        // Refresh then hides the planting holder, because a seed is now set.
        Refresh();
    }

    // HUMIDIFY PROCESS
    public void AddDefaultHumidity()
    {
        // Random.Range with float arguments can return either end of the humidify range.
        AddHumidity(Random.Range(DataLookup.__GARDEN_HUMIDIFY_RANGE.x, DataLookup.__GARDEN_HUMIDIFY_RANGE.y));
    }

    public void AddHumidity(float humidity)
    {
        _Humidity += humidity;

        // Tweens the gauge to the clamped stored value, not to the raw sum.
        TPSingleton<Logic>.Get(false).StartCoroutine(_humidityGauge.TweenTo(_Humidity, -1f, -1f));
    }

    // ACTION PROCESS
    /// <summary> If any parcels require action </summary>
    public bool _NeedToExecuteAction
    {
        // True when the plot is harvestable or not yet fully plowed. A plant that is growing but
        // not yet harvestable needs no action.
        get { return _Growth >= DataLookup.__GARDEN_HARVESTING_HARVESTABLE_GROWTH || _Plowing < 100f; }
    }

    /// <summary>
    /// Harvesting takes priority over plowing. The harvest quantity is a random draw from the
    /// seed's range, times effectBonus, times the harvest-growth multiplier, then rounded: a draw
    /// of 8 with bonus 1.5 and multiplier 0.8 gives 9.6, rounded to 10. After a harvest, plowing
    /// drops by a random amount from the loss range, clamped at 0.
    /// </summary>
    public void ExecuteAction(float effectBonus)
    {
        // Harvest Seed
        if (_Growth >= DataLookup.__GARDEN_HARVESTING_HARVESTABLE_GROWTH)
        {
            // Item
            int itemQuantity = Mathf.RoundToInt((Random.Range(_usedSeed._HarvestQuantity.x, _usedSeed._HarvestQuantity.y) * effectBonus) * GetHarvestGrowthMultiplier());
            CActionEffect.GiveItem(_usedSeed._HarvestedItemID, itemQuantity, false);

            // Reset value
            _usedSeed = null;
            _SavedData.UsedSeed = E_GardenSeed.None;
            // Growth is reset after _usedSeed is cleared, so the growth event reports a null seed.
            _Growth = 0f;

            // Plowing
            _Plowing -= Random.Range(DataLookup.__GARDEN_HARVESTING_PLOWING_LOSS.x, DataLookup.__GARDEN_HARVESTING_PLOWING_LOSS.y);
        }
        // Plowing
        else if (_Plowing < 100f)
        {
            float previousPlowing = _Plowing;

            // The plowing gain is effectBonus times a random plow rate; the setter caps the total
            // at 100.
            float toAdd = effectBonus * Random.Range(DataLookup.__GARDEN_PLOW_RATE.x, DataLookup.__GARDEN_PLOW_RATE.y);
            _Plowing += toAdd;

            // The log entry records plowing before and after, with the after value already
            // clamped, for the camp entity that is currently acting.
            TPSingleton<EffectsLog>.Get(false).AddDynamicLogEntry(new DLE_Plowing(TPSingleton<DayManager>.Get(false)._CurrentlyActingCampEntity, previousPlowing, _Plowing));
        }
    }

    public void GrowPlantation()
    {
        if (_usedSeed != null)
        {
            // The growth gain is (1 − humidity malus) × a random growth rate × the fertilizer
            // multiplier. For example, a malus of 0.25, a rate of 10 and a multiplier of 1.5 add
            // 11.25, which the setter then clamps. An empty plot does not grow.
            _Growth += (1f - GetHumidityGrowthMalus()) * Random.Range(_usedSeed._GrowthRate.x, _usedSeed._GrowthRate.y) * GetGrowthRateUpgradeMultiplier();
        }
    }

    // UTILITY PART
    public void OnLocalize()
    {
        // The title shows the one-based parcel number.
        _parcelTitle.text = Localization.Format("GardenPopup_Parcel_Title", new string[] { (_parcelIndex + 1).ToString() });

        // The gauges are re-initialised with their localized titles and the current values; when
        // called from Awake, this runs before Load.
        _plowingGauge.Init(Localization.Get("GardenPopup_Parcel_Plowing"), _Plowing, 100f, 0f);
        _growthGauge.Init(Localization.Get("GardenPopup_Parcel_Growth"), _Growth, DataLookup.__GARDEN_HARVESTING_MAX_GROWTH, 0f);
        _humidityGauge.Init(Localization.Get("GardenPopup_Parcel_Humidity"), _Humidity, 100f, 0f);

        // The humidify hint is filled with the two ends of the humidify range.
        _humidifyButtonInfo.text = Localization.Format("GardenPopup_Parcel_HumidifyInfo", new object[] { DataLookup.__GARDEN_HUMIDIFY_RANGE.x, DataLookup.__GARDEN_HUMIDIFY_RANGE.y });
    }

    public void OnGrowthTooltip(bool show)
    {
        // The tooltip is hidden when no seed is planted, because the malus formula reads the
        // seed's best humidity.
        if (show && _usedSeed != null)
        {
            float growthRateUpgradeMulti = GetGrowthRateUpgradeMultiplier();
            float humidityGrowthMalus = 1f - GetHumidityGrowthMalus();

            // Shows the lowest and highest growth a single GrowPlantation call can add, using the
            // same formula without the random draw.
            string growthText1 = TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round((growthRateUpgradeMulti * _usedSeed._GrowthRate.x) * humidityGrowthMalus), false, false);
            string growthText2 = TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round((growthRateUpgradeMulti * _usedSeed._GrowthRate.y) * humidityGrowthMalus), false, false);
            string tooltip = Localization.Format("GardenPopup_Parcel_Tooltip_Growth", new object[] { growthText1, growthText2, DataLookup.__GARDEN_HARVESTING_HARVESTABLE_GROWTH });

			// The malus text is appended only when the rounded percentage is not zero, and it is
			// shown as a negative number.
			int malusPercentageDisplayed = Mathf.RoundToInt(GetHumidityGrowthMalus() * 100f);
			if (malusPercentageDisplayed != 0)
			{
				string humidityMalusText = TPHelpers.NguiFormattedColoredFloatDisplay(malusPercentageDisplayed * -1, false, true);
				tooltip += " ";
				tooltip += Localization.Format("GardenPopup_Parcel_Tooltip_Growth_HumidityMalus", new object[] { humidityMalusText });
			}

            UITooltip.Show(tooltip);
        }
        else
        {
            UITooltip.Hide();
        }
    }

    public void OnHumidityTooltip(bool show)
    {
        if (show)
        {
            // The expected night humidity change for the current weather comes from the garden
            // popup, shown as a rounded minimum and maximum.
            Vector2 nightChange = TPSingleton<Logic>.Get(false).PopupsRef.GardenPopup.GetNightHumidityChange(TPSingleton<DayManager>.Get(false)._WeatherManager.Weather);
            string humidityChange1 = TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(nightChange.x), false, false);
            string humidityChange2 = TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(nightChange.y), false, false);
            UITooltip.Show(Localization.Format("GardenPopup_Parcel_Tooltip_Humidity", new object[] { humidityChange1, humidityChange2, TPSingleton<DayManager>.Get(false)._WeatherManager._WeatherName }));
        }
        else
        {
            UITooltip.Hide();
        }
    }

    public void OnPlowingTooltip(bool show)
    {
        // Shown only while the plot is empty, when plowing is the pending action. The range
        // mirrors ExecuteAction's plowing gain, using the current effect multiplier as the bonus.
        if (show && _usedSeed == null)
        {
            float effectMulti = GetEffectMultiplier();
            string plowRateText1 = TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(effectMulti * DataLookup.__GARDEN_PLOW_RATE.x), false, false);
            string plowRateText2 = TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(effectMulti * DataLookup.__GARDEN_PLOW_RATE.y), false, false);
            UITooltip.Show(Localization.Format("GardenPopup_Parcel_Tooltip_Plowing", new object[] { plowRateText1, plowRateText2 }));
        }
        else
        {
            UITooltip.Hide();
        }
    }

    // FORMULAS PART
    protected float GetHumidityGrowthMalus()
    {
        float diff = Mathf.Abs(_Humidity - _usedSeed._BestHumidity);
        // Rises linearly with the distance from the seed's best humidity and is capped once that
        // distance exceeds the max-diff constant. At half that distance, the malus is half the
        // maximum malus. A planted seed is required.
        return diff > DataLookup.__GARDEN_GROW_MAX_HUMIDITY_MALUS_DIFF ? DataLookup.__GARDEN_GROW_MAX_HUMIDITY_MALUS : (diff * DataLookup.__GARDEN_GROW_MAX_HUMIDITY_MALUS) / DataLookup.__GARDEN_GROW_MAX_HUMIDITY_MALUS_DIFF;
    }

    protected float GetGrowthRateUpgradeMultiplier()
    {
        GameFlag fertilizer1Flag = TPSingleton<GameFlags>.Get(false).GetFlag(Fertilizer1_FlagID);
        // A missing flag or a false value gives a multiplier of 1.
        if (fertilizer1Flag != null && fertilizer1Flag.value)
        {
            return DataLookup.__GARDEN_GROW_UPGRADE_FERTILIZER_1_MULT;
        }

        return 1f;
    }

    protected float GetHarvestGrowthMultiplier()
    {
        // Measures how far growth sits from the best growth. "before" is true at or past the best
        // value, because Mathf.Sign(0) returns 1.
        float diff = (_Growth - DataLookup.__GARDEN_HARVESTING_BEST_GROWTH);
        bool before = Mathf.Sign(diff) >= 0f;
        // The span used for normalizing runs from best to max when growth is at or past best, and
        // from best to harvestable when it is below.
        float min = Mathf.Abs((before ? DataLookup.__GARDEN_HARVESTING_MAX_GROWTH : DataLookup.__GARDEN_HARVESTING_HARVESTABLE_GROWTH) - DataLookup.__GARDEN_HARVESTING_BEST_GROWTH);

        // From 0 to 1, 0 being the best (100+) and 1 being the worst (180+ or 80-)
        diff = Mathf.Clamp01(Mathf.Abs(diff) / min);
        // After this line the score is 1 at exactly the best growth and 0 when growth is a full
        // span or more away.
        diff = 1f - diff;

        // Growth at or past best uses the after-best range, and growth below best uses the
        // before-best range. The 0–1 score is remapped onto that range's x to y values.
        Vector2 rangeRef = before ? DataLookup.__GARDEN_HARVESTING_AFTER_BEST_MULT_RANGE : DataLookup.__GARDEN_HARVESTING_BEFORE_BEST_MULT_RANGE;
        return TPHelpers.Remap(diff, 0f, 1f, rangeRef.x, rangeRef.y);
    }

    protected float GetEffectMultiplier()
    {
        CampEntity cropsEntity = TPSingleton<Logic>.Get(false).GetCampEntity("Crops");
        // Returns the x component of the Crops camp entity's estimated results for action 0,
        // computed with that entity's assigned characters.
        return cropsEntity.GetActionEstimatedResults(0, cropsEntity._AssignedCharacters).x;
    }

	// DEBUG PART
	[ContextMenu("Plow!")]
	void PlowDbg()
	{
		// The debug actions go through the clamping setters and then call Refresh, so saved data
		// and events update just as in play.
		_Plowing += DbgDataGardenParcel.plowingToAdd;
		Refresh();
	}

	[ContextMenu("Grow!")]
	void GrowDbg()
	{
		_Growth += DbgDataGardenParcel.growthToAdd;
		Refresh();
	}

	[ContextMenu("Water!")]
	void HumidifyDbg()
	{
		_Humidity += DbgDataGardenParcel.humidityToAdd;
		Refresh();
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

	/// <summary>
	/// Serializable so the debug amounts can be edited in the inspector.
	/// </summary>
	[System.Serializable]
	public class GardenParcelDebug
	{
		public float plowingToAdd;
		public float growthToAdd;
		public float humidityToAdd;
	}
}
