/*
 * Keeps the camp's water stocks as one DataWaterSupplies entry per E_WaterType, and lets callers
 * add to a stock's amount or to its maximum. Saved quantities reach the entries in two steps. Load
 * only stores the array, and Init later copies its first two values into entries 0 and 1, so Load
 * has to run before Init for them to apply. From Awake, six GameFlags callbacks raise a maximum by
 * a value read from an upgrade table whenever their flag turns true. Hydration and type-name
 * lookups are table-driven or static helpers that do not touch the stocks.
 */
using UnityEngine;
using System;

public class WaterSupplies : TPSingleton<WaterSupplies>
{
    /// <summary>
    /// Indexed directly by (int)E_WaterType, so the array order must match the enum; Init assumes
    /// at least two entries.
    /// </summary>
    [SerializeField]
    protected DataWaterSupplies[] _supplies;

    // Upgrades (dec/inc) values for supplies
    [SerializeField]
    protected DataFloatToFloatTable _potableMaxValueUpgrades;

    [SerializeField]
    protected DataFloatToFloatTable _nonPotableMaxValueUpgrades;

    // Map of water quantity to effect of hydration
    [SerializeField]
    protected DataFloatToFloatTable _waterQuantityToHydration;

    /// <summary>
    /// Set by Load and read by Init. It stays null when nothing was loaded, and Init then leaves
    /// the serialized values in place.
    /// </summary>
    protected float[] _startingValues;

    // Debug
    public WaterSuppliesDebug CustomDebug;

    #region Monobehaviour

    protected override void Awake()
    {
        base.Awake();

        // Registered in Awake rather than in Init, so the upgrade callbacks already exist by the
        // time Init runs.
        InitUpgradesFlags();
    }

    #endregion
    #region TPSingleton implementation

    public override void Init()
    {
        base.Init();

        // This check only logs and carries on; the loaded values below are still written.
        if(!GameFlags.Get()._IsInited)
            TPDebug.LogError("GameFlags should be initialized before calling this function. Water quantity will be clamped to the non upgraded max", this);

        // Fewer than two loaded values are ignored entirely rather than applied partly; a
        // one-element array leaves both entries at their serialized values.
        if(_startingValues != null
           && _startingValues.Length >= 2)
        {
            _supplies[0].Value = _startingValues[0];
            _supplies[1].Value = _startingValues[1];
        }
    }

    #endregion
    #region Functions

    public void Load(float[] waterQuantities)
    {
        // Keeps the caller's array reference; nothing changes until the next Init.
        _startingValues = waterQuantities;
    }

    public DataWaterSupplies GetSupplies(E_WaterType waterType)
    {
        // There is no range check: an enum value whose int falls outside _supplies throws
        // IndexOutOfRangeException.
        return _supplies[(int)waterType];
    }

    public void AddToSupplies(E_WaterType waterType, float offset)
    {
        DataWaterSupplies supplies = GetSupplies(waterType);

        // A negative offset consumes water; any limit on the result is left to DataWaterSupplies.
        supplies.Value += offset;
    }

    public void AddToMaxSupplies(E_WaterType waterType, float offset)
    {
        DataWaterSupplies supplies = GetSupplies(waterType);

        supplies.MaxValue += offset;
    }

    public bool IsWaterSuppliesFull(E_WaterType waterType)
    {
        DataWaterSupplies supplies = GetSupplies(waterType);
        return supplies._IsFull;
    }

    public static string GetWaterTypeName(E_WaterType waterType)
    {
        return Localization.Get(waterType.ToString());
    }

    public static E_WaterType GetWaterTypeFromId(string waterTypeId)
    {
        try
        {
            // Whitespace is stripped before parsing, so an id such as "Potable Water" matches
            // PotableWater. Enum.Parse with these arguments is case-sensitive.
            return (E_WaterType)Enum.Parse(typeof(E_WaterType), TPHelpers.RemoveWhitespace(waterTypeId));
        }
        catch(Exception)
        {
            Debug.LogError(string.Format("GetWaterTypeFromId() => id [{0}] unknown! returning by default E_WaterType.PotableWater.", waterTypeId));
            // Unknown ids are logged and mapped to E_WaterType.Error, so callers should check for
            // that value before using the result as an index.
            return E_WaterType.Error;
        }
    }

    public float GetHydration(float waterQuantity)
    {
        // Maps a quantity of water to its hydration effect through the table; how values between
        // keys are handled belongs to DataFloatToFloatTable.
        return _waterQuantityToHydration.GetFloatForValue(waterQuantity);
    }
    #endregion

    #region Upgrade
    // 6 Upgrades: two types (potable/non potable) and three tiers each
    private void InitUpgradesFlags()
    {
        // Each flag maps to one callback. The flag suffix 1 to 3 selects the tier key 0, 1 or 2,
        // read from the matching upgrade table.
        GameFlags.Get().AddCallbackToFlag("CAMP_ENTITY_WaterSupplies_MoreNonPotable1", OnUpgradeNonPotableMaxVal1FlagChanged);
        GameFlags.Get().AddCallbackToFlag("CAMP_ENTITY_WaterSupplies_MoreNonPotable2", OnUpgradeNonPotableMaxVal2FlagChanged);
        GameFlags.Get().AddCallbackToFlag("CAMP_ENTITY_WaterSupplies_MoreNonPotable3", OnUpgradeNonPotableMaxVal3FlagChanged);

        GameFlags.Get().AddCallbackToFlag("CAMP_ENTITY_WaterSupplies_MorePotable1", OnUpgradePotableMaxVal1FlagChanged);
        GameFlags.Get().AddCallbackToFlag("CAMP_ENTITY_WaterSupplies_MorePotable2", OnUpgradePotableMaxVal2FlagChanged);
        GameFlags.Get().AddCallbackToFlag("CAMP_ENTITY_WaterSupplies_MorePotable3", OnUpgradePotableMaxVal3FlagChanged);
    }

    private void OnUpgradeNonPotableMaxVal1FlagChanged(bool flagVal)
    {
        // Only a true value adds to the maximum and false leaves it alone, so every call with true
        // adds the bonus again.
        if (flagVal)
        {
            // Tier 1 reads key 0f from the non-potable table; for example, a table value of 5
            // raises that maximum by 5.
            AddToMaxSupplies(E_WaterType.NonPotableWater, _nonPotableMaxValueUpgrades.GetFloatForValue(0f));
        }
    }

    private void OnUpgradeNonPotableMaxVal2FlagChanged(bool flagVal)
    {
        if (flagVal)
        {
            AddToMaxSupplies(E_WaterType.NonPotableWater, _nonPotableMaxValueUpgrades.GetFloatForValue(1f));
        }
    }

    private void OnUpgradeNonPotableMaxVal3FlagChanged(bool flagVal)
    {
        if (flagVal)
        {
            AddToMaxSupplies(E_WaterType.NonPotableWater, _nonPotableMaxValueUpgrades.GetFloatForValue(2f));
        }
    }

    private void OnUpgradePotableMaxVal1FlagChanged(bool flagVal)
    {
        if(flagVal)
        {
            // Potable water follows the same scheme with _potableMaxValueUpgrades, where tiers 1
            // to 3 read keys 0f, 1f and 2f.
            AddToMaxSupplies(E_WaterType.PotableWater, _potableMaxValueUpgrades.GetFloatForValue(0f));
        }
    }

    private void OnUpgradePotableMaxVal2FlagChanged(bool flagVal)
    {
        if(flagVal)
        {
            AddToMaxSupplies(E_WaterType.PotableWater, _potableMaxValueUpgrades.GetFloatForValue(1f));
        }
    }

    private void OnUpgradePotableMaxVal3FlagChanged(bool flagVal)
    {
        if(flagVal)
        {
            AddToMaxSupplies(E_WaterType.PotableWater, _potableMaxValueUpgrades.GetFloatForValue(2f));
        }
    }
    #endregion

    #region Debug

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    [ContextMenu("Add Potable Water")]
    public void DBG_AddPotableWater()
    {
        TPDebug.Log(string.Format("--Debug Command-- Added {0} {1} to Water Supplies"
                                  , CustomDebug.SuppliesToAdd
                                  , E_WaterType.PotableWater.ToString())
                                  , this);

        // Inspector context-menu command that adds CustomDebug.SuppliesToAdd (1 by default) to the
        // potable stock.
        AddToSupplies(E_WaterType.PotableWater, CustomDebug.SuppliesToAdd);
    }

    [ContextMenu("Add Non Potable Water")]
    public void DBG_AddNonPotableWater()
    {
        TPDebug.Log(string.Format("--Debug Command-- Added {0} {1} to Water Supplies"
                                  , CustomDebug.SuppliesToAdd
                                  , E_WaterType.NonPotableWater.ToString())
                                  , this);

        AddToSupplies(E_WaterType.NonPotableWater, CustomDebug.SuppliesToAdd);
    }

    #endregion

    #region Debug Classes

    [Serializable]
    public class WaterSuppliesDebug
    {
        public float SuppliesToAdd = 1f;
    }

    #endregion
}
