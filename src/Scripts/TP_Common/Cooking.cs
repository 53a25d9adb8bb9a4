using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Singleton that keeps the food queued in the cooking pot, rolls each queued unit into an output
/// when cooking, and spends fire intensity in proportion to the queue size.
/// </summary>
public class Cooking : TPSingleton<Cooking>
{
    #region Variables

    [SerializeField]
    [Tooltip("Max offset of the cooking success chances granted by the character' skill bonus.\ne.g. 0.25 => a character with 100 in Cooking will have +25% success chances, and one with 0 will have -25%")]
    protected float                         _cookingSuccessChancesMaxSkillBonus = 0.25f;

    [SerializeField]
    protected DataFloatToFloatTable         _cookingBaseSuccessChancesTable;
    [SerializeField]
    protected DataFloatToFloatTable         _cookingBaseCritChancesTable;
    [SerializeField]
    protected DataFloatToVec2Table          _cookingFireIntensityConsumptionTable;


    /// <summary>
    /// Queued recipe inputs, one entry per item id (AddFoodToList merges duplicates); entries whose
    /// quantity drops to 0 or below are removed.
    /// </summary>
    protected List<DataInventoryEntry>      _foodToBeCooked = new List<DataInventoryEntry>();
    /// <summary>
    /// Scratch list of outputs for a single Cook call; it is cleared at the start of every Cook.
    /// </summary>
    protected List<DataInventoryEntry>      _cookedFood     = new List<DataInventoryEntry>();

    /// <summary>
    /// Associates 2 ids: cooking input and cooking output. Player can cook a recipe if it sees the input id in its inventory
    /// </summary>
    protected Dictionary<string, string>    _cookingOutputLookup = new Dictionary<string, string>
                                            {
                                                { "Roasted Meat", "Roasted Meat" },
                                                { "Fried Fish", "Fried Fish" },
                                                { "Cooked Meal 1", "Cooked Meal" },
                                                { "Cooked Meal 2", "Cooked Meal" },
                                                { "Vegetable Soup", "Vegetable Soup" }
                                            };
    /// <summary>
    /// Cooking effects are always "normal" on the usual lookups, because they're made to be applied on cook.
    /// For situations where we need to apply the reverse effect (such as removing when cancelling crafting),
    /// we use this reverse lookup.
    /// </summary>
    protected Dictionary<string, string>    _cookingInputReverseEffectsLookup = new Dictionary<string, string>
                                            {
                                                { "Roasted Meat", "CAMP_CookRecipe_RoastedMeat_Reversed" },
                                                { "Fried Fish", "CAMP_CookRecipe_FriedFish_Reversed" },
                                                { "Cooked Meal 1", "CAMP_CookRecipe_CookedMeal1_Reversed" },
                                                { "Cooked Meal 2", "CAMP_CookRecipe_CookedMeal2_Reversed" },
                                                { "Vegetable Soup", "CAMP_CookRecipe_VegetableSoup_Reversed" },
                                            };
    protected CookingPotCampEntity          _cookingPotEntityCached;


    // Events
    private DataInventoryEntryOffsetEvent   _onFoodToBeCookedChanged;
    private UnityEvent                      _onFoodToBeCookedCleared;


    #region Debug
    [System.Serializable]
    public class            CookingDebug
    {

    }
    public CookingDebug     DbgDataCooking;
    #endregion

    #endregion // Variables


    #region Init & Save management

    public Cooking() : base()
    {
    }

    public List<DataInventoryEntry> GetFoodToBeCookedList()
    {
        return _foodToBeCooked;
    }

    /// <summary>
    /// Adds on top of whatever is already queued rather than replacing it, and fires the changed
    /// event once per loaded entry.
    /// </summary>
    public void Load(List<DataInventoryEntry> foodToBeCooked)
    {
        for (int i = 0; i < foodToBeCooked.Count; i++)
        {
            AddFoodToBeCooked(foodToBeCooked[i].ItemId, foodToBeCooked[i].Quantity);
        }
    }

    /// <summary>
    /// Fetched lazily; stays null when the camp has no "CookingPot" entity or it is not a
    /// CookingPotCampEntity, and the lookup is retried on every access until it succeeds.
    /// </summary>
    public CookingPotCampEntity _cookingPotEntity
    {
        get
        {
            if (_cookingPotEntityCached == null)
            {
                CampEntity campEntity = Logic.Get().GetCampEntity("CookingPot");
                if (campEntity != null)
                {
                    _cookingPotEntityCached = campEntity as CookingPotCampEntity;
                }
            }

            return _cookingPotEntityCached;
        }
    }
    #endregion // Init & Save management


    #region Cooking
    #region 1 - On Button clicked
    /// <summary>
    /// Chances are computed once for the whole batch, then every queued unit rolls on its own. Fire
    /// consumption must be read before the queue is cleared, because it scales with the queued unit
    /// count.
    /// </summary>
    public void Cook(List<CharacterEntity> actors)
    {
        if (_extendedDebug.Logs) TPDebug.Log("COOKING!", this);

        ClearFoodList(ref _cookedFood);

        // Compute actors contribution to cook
        float prepSuccessChances = GetSuccessChances(actors);

        // Compute critchances
        float critChances = GetCriticalChances(actors);

        // Cook each food to be cooked
        string result;
        foreach (DataInventoryEntry foodToBeCooked in _foodToBeCooked)
        {
            // Ids without an output mapping produce nothing, but they are still dropped when the
            // queue is cleared below.
            if (!_cookingOutputLookup.TryGetValue(foodToBeCooked.ItemId, out result))
                continue;
            // Crit is only rolled after success passes, so a unit's odds are: tasty = success *
            // crit, plain = success * (1 - crit), crap = 1 - success. With success 0.6 and crit
            // 0.25 that gives 0.15 / 0.45 / 0.4.
            for (int i = 0; i < foodToBeCooked.Quantity; i++)
            {
                // Check if we pass the first on/off check
                if (UnityEngine.Random.value <= prepSuccessChances)
                {
                    // Check if we pass the crit check
                    if (UnityEngine.Random.value <= critChances)
                        AddCookedFood(string.Format("{0} {1}", "Tasty", result), 1);
                    else
                        AddCookedFood(result, 1);
                }
                else
                    AddCookedFood("Crap Meal", 1);
            }
        }
        
        // Give outputs to inventory
        foreach (DataInventoryEntry cookedFood in _cookedFood)
            CActionEffect.GiveItem(cookedFood.ItemId, cookedFood.Quantity);

        // Remove fire intensity
        Vector2 fireIntensityConsumption = _FireIntensityConsumption;
        // The Vector2 is (min, max), so the amount removed is a random value between those two
        // bounds.
        CActionEffect.AddToFireIntensity(-UnityEngine.Random.Range(fireIntensityConsumption.x, fireIntensityConsumption.y));

        // XP Gain
        for (int i = 0; i < actors.Count; i++)
        {
            // Null actors are skipped here, just as they are in the skill computation.
            if (actors[i] != null)
                actors[i].SkillGainStandardXp("Cooking");
        }

        // Clearing also fires the cleared event, so listeners see the queue empty once outputs are
        // given.
        ClearFoodList(ref _foodToBeCooked);
    }
    #endregion // 1


    #region 2 - Get Cooking values (chances + firestuff)
    #region Chances
    /// <summary>
    /// Sums every character's Cooking modifier, then remaps the sum from the ±0.665 range onto
    /// ±_cookingSuccessChancesMaxSkillBonus. With the default 0.25, a sum of 0.665 maps to +0.25. A
    /// null or empty list gives 0 rather than a penalty.
    /// </summary>
    protected float GetCharacterSkillMultiplier(List<CharacterEntity> characters)
    {
        // Null check
        if (characters == null || characters.Count == 0)
            return 0f;

        // Gather character' skill bonus
        float skillBonus = 0f;
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i] != null)
                skillBonus += characters[i].GetSkillActionModifier("Cooking");
        }

        // Convert the skill bonus into a normalized value between [-_cookingSuccessChancesMaxSkillBonus, _cookingSuccessChancesMaxSkillBonus].
        float skillBonusMax = 0.665f;
        skillBonus = skillBonus.Remap(-skillBonusMax, skillBonusMax, -_cookingSuccessChancesMaxSkillBonus, _cookingSuccessChancesMaxSkillBonus);

        return skillBonus;
    }
    /// <summary>
    /// Computed value from characters' skill bonuses, rounded for display clarity
    /// </summary>
    /// <param name="characters"></param>
    /// <returns></returns>
    public float GetCharacterSkillDisplayActionModifier(List<CharacterEntity> characters)
    {
        // Percentage points for display, e.g. 0.1234 becomes 12.
        return Mathf.Round(GetCharacterSkillMultiplier(characters) * 100f);
    }
    /// <summary>
    /// Neutral 1 when there is no cooking pot.
    /// </summary>
    protected float GetConditionMultiplier()
    {
        if (_cookingPotEntity == null)
            return 1f;

        // Gather "Condition" offset (that is not displayed on screen) 
        return Logic.Get()._DataCampEntityCondition.GetMultForConditionValue(_cookingPotEntity.Condition);
    }

    #region Success chances
    /// <summary>
    /// The skill bonus is added before the condition multiplier, so condition also scales the
    /// bonus. Example: base 0.5, skill +0.1, condition 0.8 gives (0.5 + 0.1) * 0.8 = 0.48. The
    /// result is clamped to [0, 1].
    /// </summary>
    protected float GetSuccessChances(List<CharacterEntity> characters)
    {
        // Start with the base success chances
        float prep = _baseSuccessChances;

        // Add character skill multiplier
        prep += GetCharacterSkillMultiplier(characters);

        // Apply condition multiplier
        prep *= GetConditionMultiplier();

        return Mathf.Clamp01(prep);
    }
    /// <summary>
    /// The table is read at key 1 once the first cooking tools flag is set, otherwise at key 0.
    /// </summary>
    protected float _baseSuccessChances
    {
        get
        {
            // Check if we have the first tool (or more)
            if (TPSingleton<GameFlags>.Get().GetFlag("CAMP_ENTITY_CookingPot_CookingTools1").value)
                return _cookingBaseSuccessChancesTable.GetFloatForValue(1);
            else
                return _cookingBaseSuccessChancesTable.GetFloatForValue(0);
        }
    }
    /// <summary>
    /// Computed success chances => Base success chances + skill bonus + condition
    /// </summary>
    public float _SuccessChances
    {
        get
        {
            // -1 means there is no pot, outside the valid [0, 1] range, so callers must check for
            // it before using the value as a chance.
            if (_cookingPotEntity == null)
                return -1f;
            return GetSuccessChances(_cookingPotEntity._AssignedCharacters);
        }
    }
    #endregion

    #region Crit chances
    /// <summary>
    /// Uses the same skill bonus and condition as success, so skill raises or lowers both chances
    /// together.
    /// </summary>
    protected float GetCriticalChances(List<CharacterEntity> characters)
    {
        // Start with the base crit chances
        float prep = _baseCritChances;

        // Add character skill multiplier
        prep += GetCharacterSkillMultiplier(characters);

        // Apply condition multiplier
        prep *= GetConditionMultiplier();

        return Mathf.Clamp01(prep);
    }
    protected float _baseCritChances
    {
        get
        {
            // Check if we have the second tool (or more)
            if (TPSingleton<GameFlags>.Get().GetFlag("CAMP_ENTITY_CookingPot_CookingTools2").value)
                return _cookingBaseCritChancesTable.GetFloatForValue(1);
            else
                return _cookingBaseCritChancesTable.GetFloatForValue(0);
        }
    }
    /// <summary>
    /// Computed crit chances => Base crit chances + skill bonus + condition
    /// </summary>
    public float _CritChances
    {
        get
        {
            if (_cookingPotEntity == null)
                return -1f;
            return GetCriticalChances(_cookingPotEntity._AssignedCharacters);
        }
    }
    #endregion
    #endregion // Chances


    #region Fire intensity
    /// <summary>
    /// Scales the per-recipe range by the total queued units, then clamps each bound to [0, 100].
    /// Example: per recipe (3, 5) with 4 units gives (12, 20); with 30 units, 150 is clamped to
    /// 100.
    /// </summary>
    protected Vector2 GetFireIntensityConsumption()
    {
        Vector2 fireIntensityConsumption = _cookingFireIntensityConsumptionPerRecipe * (float)_NbFoodToBeCooked;

        // Not clamped to the current fire intensity, the player manages that by themselves
        fireIntensityConsumption.x = Mathf.Clamp(fireIntensityConsumption.x, 0f, 100f);
        fireIntensityConsumption.y = Mathf.Clamp(fireIntensityConsumption.y, 0f, 100f);

        // In case of debug values, we need to swap x and y if that's the case
        fireIntensityConsumption = TPHelpers.EnsureVectorIsPositiveAndMinMax(fireIntensityConsumption);

        return fireIntensityConsumption;
    }
    /// <summary>
    /// IronCookingPot2 is checked first, so it wins when both pot flags are set.
    /// </summary>
    protected Vector2 _cookingFireIntensityConsumptionPerRecipe
    {
        get
        {
            // Check if we have either pot 1 or 2
            if (TPSingleton<GameFlags>.Get().GetFlag("CAMP_ENTITY_CookingPot_IronCookingPot2").value)
                return _cookingFireIntensityConsumptionTable.GetVec2ForValue(2);
            else if (TPSingleton<GameFlags>.Get().GetFlag("CAMP_ENTITY_CookingPot_IronCookingPot1").value)
                return _cookingFireIntensityConsumptionTable.GetVec2ForValue(1);
            else
                return _cookingFireIntensityConsumptionTable.GetVec2ForValue(0);
        }
    }
    public Vector2 _FireIntensityConsumption
    {
        get { return GetFireIntensityConsumption(); }
    }
    #endregion // Fire intensity
    #endregion // 2
    #endregion // Cooking


    #region Cooking Pot Effects
    /// <summary>
    /// A negative quantity removes units; see AddFoodToList.
    /// </summary>
    public void AddFoodToBeCooked(string itemId, int quantity)
    {
        AddFoodToList(ref _foodToBeCooked, itemId, quantity);
    }
    public void AddCookedFood(string itemId, int quantity)
    {
        AddFoodToList(ref _cookedFood, itemId, quantity);
    }
    /// <summary>
    /// Simple logic to un-crafts all foods that are currently under the FoodToBeCooked section
    /// </summary>
    public void ResetFoodToBeCooked()
    {
        // Reverse effects run once per queued unit before the queue is cleared. Ids with no
        // reverse mapping or no effects list are dropped without any undo.
        string reverseResult;
        DataUsableItemEffectList effectsList;
        // Reverse cook each food to be cooked
        foreach (DataInventoryEntry foodToBeCooked in _foodToBeCooked)
        {
            // Find out if this is even a cooking recipe
            if (!_cookingInputReverseEffectsLookup.TryGetValue(foodToBeCooked.ItemId, out reverseResult))
                continue;
            // Get the corresponding effects list
            effectsList = DataLookup.GetEffectsList(reverseResult);
            if (effectsList == null)
                continue;
            // Apply as many times as necessary
            for (int i = 0; i < foodToBeCooked.Quantity; i++)
                effectsList.Execute(null);
        }

        // And finally clear the food to be cooked list - thus automatically un-crafting it.
        ClearFoodList(ref _foodToBeCooked);
    }
    /// <summary>
    /// A matching entry gets the signed quantity added and is removed at 0 or below. A new entry is
    /// only created for a positive quantity, so a negative offset on an unknown id does nothing.
    /// The changed event fires only for the pending list, with the entry (even one just removed)
    /// and the offset, and only if an entry was found or created.
    /// </summary>
    protected void AddFoodToList(ref List<DataInventoryEntry> list, string itemId, int quantity)
    {
        if (list == null)
            return;

        DataInventoryEntry foundDataEntry;
        if (TryGetEntry(ref list, itemId, out foundDataEntry))
        {
            if (_extendedDebug.Logs) TPDebug.Log(string.Format("Entry with ID \"{0}\" found, adding {1} quantity to it.", itemId, quantity), this);
            foundDataEntry.Quantity += quantity;
            // Remove if it's got 0 or less in it
            if (foundDataEntry.Quantity <= 0)
            {
                list.Remove(foundDataEntry);
                if (_extendedDebug.Logs) TPDebug.Log(string.Format("-- Entry is now empty => Removing it."), this);
            }
        }
        else if (quantity > 0)
        {
            if (_extendedDebug.Logs) TPDebug.Log(string.Format("Entry with ID \"{0}\" doesn't exist yet, adding it with {1} quantity.", itemId, quantity), this);
            foundDataEntry = new DataInventoryEntry(itemId, quantity);
            list.Add(foundDataEntry);
        }

        // Call event if needed
        if (list == _foodToBeCooked && foundDataEntry != null && quantity != 0)
            _OnFoodToBeCookedChanged.Invoke(foundDataEntry, quantity);
    }
    /// <summary>
    /// The list is compared by reference, so only passing the _foodToBeCooked field itself triggers
    /// the cleared event.
    /// </summary>
    protected void ClearFoodList(ref List<DataInventoryEntry> list)
    {
        if (list == null)
            return;

        list.Clear();

        // Call event if needed
        if (list == _foodToBeCooked)
            _OnFoodToBeCookedCleared.Invoke();
    }
    #endregion // Cooking Pot Effects


    #region Events
    /// <summary>
    /// Created on first access so listeners can subscribe at any time; never returns null.
    /// </summary>
    public DataInventoryEntryOffsetEvent     _OnFoodToBeCookedChanged
    {
        get
        {
            if (_onFoodToBeCookedChanged == null)
                _onFoodToBeCookedChanged = new DataInventoryEntryOffsetEvent();
            return _onFoodToBeCookedChanged;
        }
    }
    public UnityEvent                        _OnFoodToBeCookedCleared
    {
        get
        {
            if (_onFoodToBeCookedCleared == null)
                _onFoodToBeCookedCleared = new UnityEvent();
            return _onFoodToBeCookedCleared;
        }
    }
    #endregion // Events


    #region Getter Functions
    protected bool TryGetEntry(ref List<DataInventoryEntry> list, string itemId, out DataInventoryEntry entry)
    {
        if (list == null)
        {
            entry = null;
            return false;
        }

        // Ids are unique in these lists because AddFoodToList merges duplicates, so the first
        // match is the only one.
        entry = list.Find(ent => ent.ItemId == itemId);
        return entry != null;
    }
    public int GetRecipeQuantity(string itemId)
    {
        DataInventoryEntry entry;
        if (TryGetEntry(ref _foodToBeCooked, itemId, out entry))
        {
            return entry.Quantity;
        }

        return 0;
    }
    /// <summary>
    /// Total units across all entries; this drives fire consumption.
    /// </summary>
    public int _NbFoodToBeCooked
    {
        get
        {
            int totalCount = 0;
            foreach (DataInventoryEntry data in _foodToBeCooked)
                totalCount += data.Quantity;
            return totalCount;
        }
    }
    /// <summary>
    /// Equivalent to "any units queued", since entries at 0 or below are removed.
    /// </summary>
    public bool _ThereIsFoodToBeCooked
    {
        get { return _foodToBeCooked.Count > 0; }
    }
    /// <summary>
    /// Compares only the minimum of the range; the actual draw in Cook can go up to the maximum.
    /// </summary>
    public bool _IsThereEnoughFireToCook
    {
        get { return _FireIntensityConsumption.x <= TPSingleton<FireIntensityManager>.Get().Value; }
    }
    #endregion // Getter Functions


    #region Debug
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion // Debug
}
