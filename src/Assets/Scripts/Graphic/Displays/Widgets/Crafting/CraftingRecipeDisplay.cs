/*
 * Shows one recipe as a selectable entry: icon, name, output quantity, difficulty gauge and state
 * square. The recipe comes either from an assigned Recipe or from _recipeId, which is looked up in
 * the crafting or forging table depending on _craftType. Each assignment to Recipe reruns Init, so
 * content and state refresh whenever the recipe changes. When its UIToggle turns on, OnSelected
 * hands the recipe to the crafting or forge popup.
 */
using UnityEngine;
using System;

public class CraftingRecipeDisplay : TPBehavior
{
	[SerializeField]
	protected E_CraftTargetType _craftType;
	
	[SerializeField]
	protected string _recipeId;

	[SerializeField]
	protected UISprite _recipeIconSprt;
	[SerializeField]
	protected DataFloatToColorTable _iconStateColors;
	[SerializeField]
	protected UILabel _quantityLbl;

	[SerializeField]
	protected UILabel _recipeNameLbl;

	[SerializeField]
	protected UIProgressBar _recipeDifficultyGauge;
	[SerializeField]
	protected DataFloatToFloatTable _recipeDifficultyToGaugeValue;

	[SerializeField]
	protected CraftingStateSquareDisplay _stateDisplay;
	[SerializeField]
	protected Material _notBuiltMaterial;
	
	private UIToggle _toggle;

	private DataCraftingRecipe _recipe;

    protected override void Awake()
    {
        base.Awake();
        _toggle = GetComponent<UIToggle>();
    }

	/// <summary>
	/// Resolves the id only while no recipe is set. Once a recipe exists, re-enabling just
	/// refreshes the display.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();

		if (!string.IsNullOrEmpty(_recipeId) && Recipe == null)
		{
			InitWithRecipeId();
		}
		else
		{
			Init();
		}
	}

    /// <summary>
    /// The recipe's content is drawn in the editor too, but state colours and materials are applied
    /// only while playing.
    /// </summary>
    public override void Init()
    {
        base.Init();

        if (Recipe == null)
        {
            return;
        }
        
        InitRecipeContent();

        if (!Application.isPlaying)
        {
            return;
        }
		InitStateContent();
    }

	public void InitWithRecipeId()
	{
		if (string.IsNullOrEmpty(_recipeId))
		{
			return;
		}
		
		// Building types read the crafting table and Item types read the forging table. Any other
		// type leaves Recipe unchanged.
		if (_craftType == E_CraftTargetType.Building)
		{
			Recipe = DataCraftingRecipes.GetCraftingRecipe(_recipeId);
		}
		else if (_craftType == E_CraftTargetType.Item)
		{
			Recipe = DataForgingRecipes.GetForgingRecipe(_recipeId);
		}
		
		if (Recipe == null)
		{
			TPDebug.LogError(string.Format("Recipe with id \"{0}\" not found! Aborting....", _recipeId), this);
			// An unresolved id disables the whole entry, so it does not appear on the page.
			gameObject.SetActive(false);
			return;
		}
	}

	public DataCraftingRecipe Recipe
	{
		get {
			return _recipe;
		}

		// Init runs on every assignment, so setting null leaves the previous visuals in place,
		// because Init returns early.
		set {
			_recipe = value;
			Init();
		}
	}
	
	public string RecipeId
	{
		get {
			return _recipeId;
		}
		set {
			_recipeId = value;
			InitWithRecipeId();
		}
	}
	
	public void InitRecipeContent()
	{
		if (_recipe == null) 
		{
			return;
		}

        if (_recipeIconSprt != null)
        {
            _recipeIconSprt.spriteName = _recipe._IconName;
        }

		if (_recipeNameLbl != null)
		{
			_recipeNameLbl.text = _recipe._Name;
		}

        if (_recipeDifficultyGauge != null)
        {
            // Difficulty passes through the lookup table when one is assigned; otherwise the raw
            // difficulty is used directly as the gauge value.
            _recipeDifficultyGauge.value = _recipeDifficultyToGaugeValue != null ? _recipeDifficultyToGaugeValue.GetFloatForValue(_recipe._CraftDifficulty) : _recipe._CraftDifficulty;

        }

		if (_quantityLbl != null)
		{
			_quantityLbl.text = _recipe._OutputQuantity.ToString();
		}
	}

	public void InitStateContent()
	{
		if (_recipe == null) 
		{
			return;
		}
		
		if (_stateDisplay != null)
		{
			// Precedence is Done, then Available (craftable or started), then Unavailable
			// (unlocked only), then Locked.
			_stateDisplay.State = _recipe._IsAlreadyCrafted ? CraftingStateSquareDisplay.E_State.Done 
									: (_recipe._IsCraftable || _recipe._HasCraftingStarted) ? CraftingStateSquareDisplay.E_State.Available 
									: _recipe._IsUnlocked ? CraftingStateSquareDisplay.E_State.Unavailable : CraftingStateSquareDisplay.E_State.Locked;
		}
		
		if (_recipeIconSprt != null)
		{
			if (_notBuiltMaterial != null)
			{
				// Crafted recipes drop the override material; all others use _notBuiltMaterial.
				_recipeIconSprt.material = _recipe._IsAlreadyCrafted ? null : _notBuiltMaterial;
			}
			
			if (_iconStateColors != null)
			{
				// The colour key is 2 for crafted, 1 for unlocked and 0 for locked. The colour
				// changes only when the table has an exact entry for that key.
				Color? color = _iconStateColors.GetColorForStrictValue(_recipe._IsAlreadyCrafted ? 2 : _recipe._IsUnlocked ? 1 : 0);
				if (color.HasValue)
				{
					_recipeIconSprt.color = color.Value;
				}
			}
		}
	}
	
	public void Select()
	{
		if (_toggle == null)
		{
			return;
		}
		
		_toggle.value = true;
	}
	
	/// <summary>
	/// Toggle-off events are ignored. Building entries feed CraftingPopup and Item entries feed
	/// ForgePopup.
	/// </summary>
	public void OnSelected()
	{
		if (_toggle != null && _toggle.value)
		{
			if (_craftType == E_CraftTargetType.Building)
			{
				TPSingleton<Logic>.Get().PopupsRef.CraftingPopup.SelectedRecipe = _recipe;
			}
			else if (_craftType == E_CraftTargetType.Item)
			{
				TPSingleton<Logic>.Get().PopupsRef.ForgePopup.SelectedRecipe = _recipe;
			}
		}
	}
	
	/// <summary>
	/// Tooltip for recipes that may be locked, may call back to OnTooltip() inside CraftingRecipeDisplay.
	/// </summary>
	/// <param name="show"></param>
	private void OnTooltip(bool show)
	{
		if (show && !_recipe._IsUnlocked)
		{
			UITooltip.Show(_recipe._LockedTooltip);
		}
		else
		{
			UITooltip.Hide();
		}
	}
	
	#region Debug
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    [Serializable]
    public class CraftingRecipeDisplayDebug
    {
    }
    public CraftingRecipeDisplayDebug DbgDataCraftingRecipeDisplay;
	#endregion
}
