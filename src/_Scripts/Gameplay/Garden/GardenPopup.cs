/*
 * Owns the garden parcels found under it at Awake and forwards initialization, save and load,
 * refresh, morning actions and night updates to them. Saves, effect-target overrides and humidity
 * stones all refer to a parcel by its position in that child order, so the order must stay stable.
 * Refresh, action checks, action execution, night effects and humidity stones skip parcels whose
 * object is inactive. Init, GetSavedData and Load include them.
 */
#define EDITOR_AND_DEBUG
using UnityEngine;
using System;

public class GardenPopup : CampEntityBasicPopup
{
    // Serialized Object References.
    [SerializeField]
    protected DataFloatToVec2Table _weatherToHumidityNightChange = null;

    // Members.
    protected GardenParcel[] _parcels = null;

    // Debug
    [Serializable]
    public class GardenPopupDebug
    {

    }
    public GardenPopupDebug DbgDataGardenPopup = null;

    #region Init & Save

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Fills the parcel array that every later call indexes.
        _parcels = GetComponentsInChildren<GardenParcel>();
    }

    public override void Init()
    {
        base.Init();

        for (int cpt = 0; cpt < _parcels.Length; ++cpt)
        {
            _parcels[cpt].Init();
        }
    }

    public SavedData_GardenParcel[] GetSavedData()
    {
        SavedData_GardenParcel[] data = new SavedData_GardenParcel[_parcels.Length];
        for (int cpt = 0; cpt < _parcels.Length; ++cpt)
        {
            // One entry per parcel in child order, including hidden ones, so Load can match them
            // by index.
            data[cpt] = _parcels[cpt]._SavedData;
        }
        return data;
    }

    public void Load(SavedData_GardenParcel[] savedData)
    {
        // Saved entries past the parcel count are ignored; if there are fewer entries, the
        // remaining parcels are left untouched.
        for (int cpt = 0; cpt < savedData.Length; ++cpt)
        {
            if (cpt < _parcels.Length)
            {
                _parcels[cpt].Load(savedData[cpt]);
            }
        }
    }

    #endregion // Init & Save

    #region Display

    /// <summary>
    /// Called when the popup is displayed.
    /// </summary>
    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();

        foreach(GardenParcel parcel in _parcels)
        {
            if(parcel.gameObject.activeSelf)
            {
                parcel.Refresh();
            }
        }
    }

    #endregion // Display

    #region Properties

    public GardenParcel[] _Parcels { get { return _parcels; } }


    #endregion // Properties

    /// <summary>
    /// Returns the min and max values for humidity change at night.
    /// </summary>
    public Vector2 GetNightHumidityChange(E_Weather weather)
    {
        // A weather with no entry returns Vector2.zero, so the night humidity change is 0.
        Vector2? nightChange = _weatherToHumidityNightChange.GetVec2ForStrictValue((int)weather, true);
        if(nightChange.HasValue)
        {
            return TPHelpers.EnsureVectorIsMinMax(nightChange.Value);
        }

        return Vector2.zero;
    }

    /// <summary>
    /// Look if one of the garden parcels has something it needs to do (when the player arrives)
    /// (watering plants, collecting food, etc...)
    /// </summary>
    public bool NeedToExecuteAction()
    {
        // Stops at the first active parcel that reports pending work.
        foreach(GardenParcel parcel in _parcels)
        {
            if(parcel.gameObject.activeSelf && parcel._NeedToExecuteAction)
            {
                return true;
            }
        }
        return false;
    }

    public void ExecuteAction(float effectBonus)
    {
        for (int cpt = 0; cpt < _parcels.Length; ++cpt)
        {
            if (_parcels[cpt] == null || !_parcels[cpt].gameObject.activeSelf)
                continue;

            // Points logged effects at this parcel's position before it acts, looking up the Crops
            // camp entity by the same index.
            TPSingleton<EffectsLog>.Get().TargetPosOverrideForDLE = (TPSingleton<Logic>.Get().GetCampEntity("Crops") as GardenCampEntity).GetParcelDleTargetOverride(cpt);
            _parcels[cpt].ExecuteAction(effectBonus);
        }

        // Cleared afterwards so later effects are not redirected to the last parcel.
        TPSingleton<EffectsLog>.Get().TargetPosOverrideForDLE = null;
    }

    public void ApplyNightEffects()
    {
        foreach (GardenParcel parcel in _parcels)
        {
            if (parcel.gameObject.activeSelf)
            {
                // Growth runs before the humidity change for each parcel.
                parcel.GrowPlantation();

                Vector2 change = GetNightHumidityChange(TPSingleton<DayManager>.Get()._WeatherManager.Weather);
                // Each parcel draws its own random value in the weather's range.
                parcel.AddHumidity(UnityEngine.Random.Range(change.x, change.y));
            }
        }
    }

    /// <summary>
    /// Add humidity to a garden parcel
    /// (used for desert humidity stones)
    /// </summary>
    public bool AddHumidityToParcel(int parcelNumber, float humidity)
    {
        // Returns false when the number is past the last parcel or the parcel is hidden; with 3
        // parcels, number 3 returns false.
        if(_parcels.Length > parcelNumber && 
            _parcels[parcelNumber].gameObject.activeSelf)
        {
            _parcels[parcelNumber].AddHumidity(humidity);
            return true;
        }

        return false;
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    [ContextMenu("Display")]
    protected void DisplayDbg()
    {
        Display();
    }
}
