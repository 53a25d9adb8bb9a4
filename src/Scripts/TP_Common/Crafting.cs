/*
 * Tracks progress on camp upgrades and forged items, and mirrors every change into a
 * SavedData_Craft so the state survives reloads. Load only swaps in saved data; Init reads it,
 * pushing saved progress into both recipe tables and resolving saved selections back to the
 * tables' own recipe objects, so Init must run after Load for loaded values to take effect.
 * Progress moves only through SetRecipeValue and its wrappers: the first step from zero pays the
 * materials, every step is logged, and a full value delivers the output, clears the selection and
 * drops the saved progress. Camp and forging (Item) recipes keep separate selections, categories,
 * saved dictionaries and change events.
 */
using UnityEngine;
using UnityEngine.Events;

public class Crafting : TPSingleton<Crafting>
{
    #region Init & Save management
    /// <summary>
    /// Starting from a fresh save means Init and the setters have a save object to write to even
    /// when Load is never called.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Instanciate default values
        _SavedData = new SavedData_Craft();
    }
    // Use this for initialization
    protected void Start()
    {
        Init();
    }
    public override void Init()
    {
        base.Init();

        // Init all crafting recipes with saved values
        DataCraftingRecipes.Init(_SavedData.CraftValues);
        DataForgingRecipes.Init(_SavedData.ForgeValues);

        // Save 2 state of SelectedRecipes (the save gives back copies: take the tables' own recipes, keyed "Recipe_" + their loc id)
        _currentlySelectedRecipe         = _SavedData.SelectedCraftingRecipe == null ? null : DataCraftingRecipes.GetCraftingRecipe("Recipe_" + _SavedData.SelectedCraftingRecipe._LocId);
        _currentlySelectedForgingRecipe  = _SavedData.SelectedForgingRecipe == null ? null : DataForgingRecipes.GetForgingRecipe("Recipe_" + _SavedData.SelectedForgingRecipe._LocId);

        // Save 2 states of selected category
        _selectedRecipeCategoryCampEntityID         = _SavedData.SelectedCraftingRecipeCategoryCampEntityID;
        _selectedForgingRecipeCategoryID            = _SavedData.SelectedForgingRecipeCategoryID;
    }

    /// <summary>
    /// Only replaces the save object; the values reach the recipe tables and selections when Init
    /// next runs.
    /// </summary>
    public void Load (SavedData_Craft savedData)
    {
        _SavedData = savedData;
    }
    #endregion // Init & Save management


    #region Crafting functions
    public void SetRecipeValue(DataCraftingRecipe recipe, float newValue)
    {
        if (recipe == null)
        {
            TPDebug.LogError("Craft() => recipe can't be null. Aborting..", this);
            return;
        }

        // The old value is kept because it decides whether materials are paid and is logged next
        // to the new value.
        float oldValue = recipe.CurrentCraftValue;
        // Materials are charged only when the value was exactly 0 before this call, as negative
        // quantities to the inventory and water supplies; e.g. 0 to 30 pays, 30 to 60 does not.
        recipe.CurrentCraftValue = newValue;

        // Give materials in case we've just started crafting this item
        if (oldValue == 0f)
        {
            // Currency
            for (int j = 0; j < recipe._CraftMaterials.Length; ++j)
                Inventory.Get().AddItem(recipe._CraftMaterials[j].ItemId, -recipe._CraftMaterials[j].Quantity);
            // Water
            if (recipe._CraftWaterMaterials != null)
            {
                // Water materials may be null, so they are checked before the loop.
                for (int j = 0; j < recipe._CraftWaterMaterials.Length; ++j)
                    WaterSupplies.Get().AddToSupplies(recipe._CraftWaterMaterials[j].WaterType, -recipe._CraftWaterMaterials[j].Quantity);
            }
        }
        
        // And log
        if (recipe._Type == E_CraftTargetType.Camp)
            EffectsLog.Get().AddDynamicLogEntry(new DLE_Crafting(Logic.Get().CampRoom.GetEntity("Workshop"), recipe, oldValue, recipe.CurrentCraftValue, recipe._CraftDifficulty));
        else
            EffectsLog.Get().AddDynamicLogEntry(new DLE_Crafting(Logic.Get().CampRoom.GetEntity("Forge"), recipe, oldValue, recipe.CurrentCraftValue, recipe._CraftDifficulty));

        // Check if this was the last craft needed, in case we need to reset this as the current crafting recipe.
        if (recipe._CraftValueIsFull)
        {
            // A finished camp recipe becomes a game flag named by its output id, and its value
            // stays full.
            if (recipe._Type == E_CraftTargetType.Camp)
            {
                CActionEffect.SetFlag(recipe._OutputId, true);
                // Going through the setters saves the cleared selection, fires the change event
                // and resets the sawmill flag.
                CurrentlySelectedRecipe = null;
                SelectedRecipeCategoryCampEntityID = null;

                // The progress entry is removed from the save, since the flag now records
                // completion.
                _SavedData.CraftValues.Remove(DataCraftingRecipes.FindCraftingRecipeID(recipe));

                // Update steam stat
                if (SteamStatsAndAchievements.Get(true))
                    SteamStatsAndAchievements.Get().UpgradesCraftedCount++;
            }
            else if (recipe._Type == E_CraftTargetType.Item)
            {
                // A finished forging recipe gives its output quantity of the output item.
                CActionEffect.GiveItem(recipe._OutputId, recipe._OutputQuantity);
                SelectedForgingRecipeCategoryID = null;
                CurrentlySelectedForgingRecipe = null;
                // Resetting to 0 lets the same item be forged again, and the next step from 0
                // charges its materials afresh.
                recipe.CurrentCraftValue = 0f;

                _SavedData.ForgeValues.Remove(DataForgingRecipes.FindForgingRecipeID(recipe));

                // Update steam stat
                if (SteamStatsAndAchievements.Get(true))
                    SteamStatsAndAchievements.Get().ItemsForgedCount += recipe._OutputQuantity;
            }
        }
        else
        {
            // Unfinished progress is written under the table's recipe ID; the indexer adds or
            // overwrites the entry. A recipe whose type is neither Camp nor Item is logged but not
            // saved or completed.
            if (recipe._Type == E_CraftTargetType.Camp)
                _SavedData.CraftValues[DataCraftingRecipes.FindCraftingRecipeID(recipe)] = recipe.CurrentCraftValue;
            else if (recipe._Type == E_CraftTargetType.Item)
                _SavedData.ForgeValues[DataForgingRecipes.FindForgingRecipeID(recipe)] = recipe.CurrentCraftValue;
        }
    }
    /// <summary>
    /// Resolves the id through the crafting table only.
    /// </summary>
    public void SetRecipeValue(string id, float newValue)
    {
        DataCraftingRecipe recipe = DataCraftingRecipes.GetCraftingRecipe(id);
        if (recipe == null)
        {
            TPDebug.LogError(string.Format("SetRecipeValue() => recipe with id {0} not found. Aborting..",id), this);
            return;
        }

        SetRecipeValue(recipe, newValue);
    }
    /// <summary>
    /// Relative form: with 40 current and offset 25 it calls SetRecipeValue with 65, so payment and
    /// completion follow the same rules.
    /// </summary>
    public void AddToRecipeValue(DataCraftingRecipe recipe, float offset)
    {
        SetRecipeValue(recipe, recipe.CurrentCraftValue + offset);
    }
    public void AddToRecipeValue(string id, float offset)
    {
        DataCraftingRecipe recipe = DataCraftingRecipes.GetCraftingRecipe(id);
        if (recipe == null)
        {
            TPDebug.LogError(string.Format("AddToRecipeValue() => recipe with id {0} not found. Aborting..",id), this);
            return;
        }

        AddToRecipeValue(recipe, offset);
    }
    /// <summary>
    /// Clears the selection and category through the setters, so both are saved and the event
    /// fires; progress and paid materials stay on the recipe.
    /// </summary>
    public void CancelCurrentCrafting(E_CraftTargetType type)
    {
        if (type == E_CraftTargetType.Camp)
        {
            CurrentlySelectedRecipe = null;
            SelectedRecipeCategoryCampEntityID = null;
        }
        if (type == E_CraftTargetType.Item)
        {
            CurrentlySelectedForgingRecipe = null;
            SelectedForgingRecipeCategoryID = null;
        }
    }
    #endregion // Crafting functions


    #region Getter/Setter
    /// <summary>
    /// Replaced by Awake and Load; every setter below writes through to it.
    /// </summary>
    public SavedData_Craft                          _SavedData
    {
        get;
        protected set;
    }

    protected DataCraftingRecipe                    _currentlySelectedRecipe;
    protected string                                _selectedRecipeCategoryCampEntityID;

    protected DataCraftingRecipe                    _currentlySelectedForgingRecipe;
    protected string                                _selectedForgingRecipeCategoryID;

    public string                                   SelectedRecipeCategoryCampEntityID
    {
        get { return _selectedRecipeCategoryCampEntityID; }
        // A null category is saved as an empty string, and Init copies that back as is, so after a
        // reload a cleared category reads as empty rather than null.
        set
        {
            _selectedRecipeCategoryCampEntityID = value;

            //Automatically Save
            _SavedData.SelectedCraftingRecipeCategoryCampEntityID = value != null ? value : string.Empty;
        }
    }
    public string                                   SelectedForgingRecipeCategoryID
    {
        get { return _selectedForgingRecipeCategoryID; }
        // Same null-to-empty rule as the camp category.
        set
        {
            _selectedForgingRecipeCategoryID = value;

            //Automatically Save
            _SavedData.SelectedForgingRecipeCategoryID = value != null ? value : string.Empty;
        }
    }



    /// <summary>
    /// Returns null for any type other than Camp or Item.
    /// </summary>
    public DataCraftingRecipe                       GetCurrentSelectedRecipe(E_CraftTargetType type)
    {
        if (type == E_CraftTargetType.Camp)
            return _currentlySelectedRecipe;

        if (type == E_CraftTargetType.Item)
            return _currentlySelectedForgingRecipe;

        return null;
    }
    public DataCraftingRecipe                       CurrentlySelectedRecipe
    {
        get { return _currentlySelectedRecipe; }
        // Each assignment saves the selection, notifies listeners and recomputes the sawmill flag,
        // in that order.
        set
        {
            _currentlySelectedRecipe = value;

            //Automatically save
            _SavedData.SelectedCraftingRecipe = _currentlySelectedRecipe;

            // Fire event
            _OnCurrentlySelectedRecipeChanged.Invoke();

            // Find out if this is the sawmill case.
            GameFlag flag = GameFlags.Get().GetFlag("MISC_SawmillSelected");
            // The flag is touched only when it exists; it becomes true only for a recipe whose loc
            // id is "Sawmill", and false for any other recipe or for null.
            if(flag != null)
            {
                flag.value = (value != null && value._LocId == "Sawmill");
            }
        }
    }
    public DataCraftingRecipe                       CurrentlySelectedForgingRecipe
    {
        get { return _currentlySelectedForgingRecipe; }
        set
        {
            _currentlySelectedForgingRecipe = value;

            //Automatically save
            _SavedData.SelectedForgingRecipe = _currentlySelectedForgingRecipe;

            // Fire event
            _OnCurrentlySelectedRecipeForgeChanged.Invoke();
        }
    }
    /// <summary>
    /// Reads the camp selection field directly, so a camp recipe must be selected before this is
    /// queried.
    /// </summary>
    public bool                                     _IsCurrentlySelectedRecipeCraftable
    {
        get { return _currentlySelectedRecipe._IsCraftable; }
    }
    #endregion // Getter/Setter


    #region Events
    private UnityEvent                              _onCurrentlySelectedRecipeChanged;
    private UnityEvent                              _onCurrentlySelectedRecipeForgeChanged;

    /// <summary>
    /// Created on first access, so setters can invoke it without a null check and listeners can
    /// subscribe at any time.
    /// </summary>
    public UnityEvent                               _OnCurrentlySelectedRecipeChanged
    {
        get
        {
            if (_onCurrentlySelectedRecipeChanged == null)
                _onCurrentlySelectedRecipeChanged = new UnityEvent();
            return _onCurrentlySelectedRecipeChanged;
        }
    }
    /// <summary>
    /// Fired only by the forging selection setter.
    /// </summary>
    public UnityEvent                               _OnCurrentlySelectedRecipeForgeChanged
    {
        get
        {
            if (_onCurrentlySelectedRecipeForgeChanged == null)
                _onCurrentlySelectedRecipeForgeChanged = new UnityEvent();
            return _onCurrentlySelectedRecipeForgeChanged;
        }
    }
    #endregion // Events


    #region Debug
    /// <summary>
    /// Inspector values naming a recipe id and a target craft value.
    /// </summary>
    [System.Serializable]
    public class        CraftingDebug
    {
        public string   CraftId = "CampFire";
        public float    NewCraftValue = 100f;
    }
    public CraftingDebug    CustomDebug;
    
    /// <summary>
    /// Adds nothing beyond the base debug input handling.
    /// </summary>
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion // Debug
}
