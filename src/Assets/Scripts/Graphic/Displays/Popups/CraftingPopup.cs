/*
 * Drives the crafting popup: a left list of categories, a centre page of recipes for the chosen
 * category, and a right panel that details one recipe. Picking a category through SelectedCategory
 * clears the recipe, loads that category's page prefab and toggles one recipe on inside it.
 * Setting SelectedRecipe rebuilds the right panel and replays its animations. The Crafting
 * singleton is shared state: OnClickButtonOk writes the chosen recipe and category into it, and
 * the next OnPopupDisplay and SetupCategoryPage read them back to restore the selection.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CraftingPopup : FadingPopup
{
	#region Original fields - TO SET IN INSPECTOR
	
	[Header("Categories (left panel)")]
	[SerializeField]
	[UnityEngine.Serialization.FormerlySerializedAs("ScrollView")]
	protected UIScrollView _categoriesScrollView;
	
	[Header("Category page (center panel)")]
	[SerializeField]
	protected GameObject _categoryPageContainer;
	[SerializeField]
    protected CraftingStateSquareDisplay _tier1StateDisplay;
	[SerializeField]
    protected CraftingStateSquareDisplay _tier2StateDisplay;
	
	[Header("Selected recipe (right panel)")]
	[SerializeField]
	protected GameObject _selectedRecipeInfoContainer;
	[Obsolete("not used anymore")]
	[SerializeField]
	protected UILabel _selectedRecipeNameLbl;
	[SerializeField]
	protected UILabel _selectedRecipeDescLbl;
	[SerializeField]
	protected UILabel _selectedRecipeEffectsDescLbl;
	[SerializeField]
	protected CraftingRecipeDisplay _entityRecipeDisplay;
	[SerializeField]
	protected CraftingRecipeDisplay _upgradeRecipeDisplay;
	[SerializeField]
	protected MaterialStock[] _materialStocks;
	[SerializeField]
	protected UIButton _okButton;
	[SerializeField]
	protected CraftingGauge _selectedRecipeProgressBar;
	[SerializeField]
	protected GameObject _disableWhenSelectedRecipeIsAlreadyCraftedGo;
	[SerializeField]
	protected GameObject _enableWhenSelectedRecipeIsAlreadyCraftedGo;
	[SerializeField]
	protected GameObject _disableWhenSelectedRecipeIsBeingCrafted;
	[SerializeField]
	protected GameObject _enableWhenSelectedRecipeIsBeingCrafted;
	[SerializeField]
	protected GameObject _enableWhenSelectedRecipeIsCraftable;
	[SerializeField]
	protected TPAnimatedDisplay _rightPartAnim;
	[SerializeField]
	protected TPAnimatedDisplay _lightSprtAnim;
	[SerializeField]
	protected E_CraftTargetType _craftType;
    #endregion

    #region Original fields - SET IN CODE
    /// <summary>
    /// Backing field for SelectedCategory; write through the property so the page and recipe are
    /// rebuilt with it.
    /// </summary>
    private CraftingCategoryEntry _selectedCategory;
	/// <summary>
	/// Page instance built by SetupCategoryPage from a prefab; it is destroyed and replaced on each
	/// category change.
	/// </summary>
	protected GameObject _categoryPage;
	protected DataCraftingRecipe _selectedRecipe;
	#endregion

	#region Original methods
	#region Display stuff
	/// <summary>
	/// Needed for the QueuedPopupDisplayer actionToPerform
	/// </summary>
	/// <param name="actionToPerform"></param>
	public void Display(CAction actionToPerform)
	{
		Display();
	}
	
	/// <summary>
	/// Scrolls the category list to the top, then brings the remembered category into view and
	/// selects it, then refreshes the two tier markers.
	/// </summary>
	public override void OnPopupDisplay()
	{
		base.OnPopupDisplay();
		
		// We want that some recipes can be selected by default
		_categoriesScrollView.ResetPosition();
		if (!string.IsNullOrEmpty(TPSingleton<Crafting>.Get().SelectedRecipeCategoryCampEntityID))
		{
			UIGrid grid = _categoriesScrollView.GetComponentInChildren<UIGrid>();
			CraftingCategoryEntry[] categories = grid.GetComponentsInChildren<CraftingCategoryEntry>();
			int selectedCategoryIdx;
			// The loop leaves selectedCategoryIdx equal to categories.Length when no entry
			// matches, which the next test uses to skip selection.
			for (selectedCategoryIdx = 0; selectedCategoryIdx < categories.Length; selectedCategoryIdx++)
			{
				if (categories[selectedCategoryIdx]._CampEntityId == TPSingleton<Crafting>.Get().SelectedRecipeCategoryCampEntityID)
				{
					break;
				}
			}
			if (selectedCategoryIdx < categories.Length)
			{
				if (grid != null)
				{
					// Panel bottom minus the entry's bottom edge (its centre minus half a scaled
					// cell). For example, a panel bottom at -1.0, an entry centre at -1.2, a scale
					// of 0.002 and a cellHeight of 100 give a bottom edge of -1.3 and a diff of
					// 0.3. The list is then moved up by 0.3 so the entry sits on the panel edge.
					float diff = _categoriesScrollView.panel.worldCorners[0].y - (categories[selectedCategoryIdx].transform.position.y - grid.transform.lossyScale.y * grid.cellHeight / 2);
					// In this block we center the selected element, but we don't want to listen to diff<0, 
					// because bottom elements cannot go higher than the crafting panel
					if (diff > 0)
					{
						_categoriesScrollView.MoveAbsolute(Vector3.up * diff);
					}
				}
				
				// The remembered entry is selected whether or not the list had to scroll.
				categories[selectedCategoryIdx].Select(true);
			}
		}
		
		if (_tier1StateDisplay != null)
		{
			DataCraftingRecipe recipe = DataCraftingRecipes.GetCraftingRecipe("Recipe_Workshop_Study1");
			// Done only when the recipe exists and is already crafted; a missing recipe shows as
			// Locked.
			_tier1StateDisplay.State = recipe != null && recipe._IsAlreadyCrafted ? CraftingStateSquareDisplay.E_State.Done : CraftingStateSquareDisplay.E_State.Locked;
		}
		if (_tier2StateDisplay != null)
		{
			DataCraftingRecipe recipe = DataCraftingRecipes.GetCraftingRecipe("Recipe_Workshop_Study2");
			_tier2StateDisplay.State = recipe != null && recipe._IsAlreadyCrafted ? CraftingStateSquareDisplay.E_State.Done : CraftingStateSquareDisplay.E_State.Locked;
		}
	}
	
	
	/// <summary>
	/// Clearing the category first also clears the recipe and destroys the page through the setter.
	/// The extra SelectedRecipe = null still runs, which hides the info panel even when no category
	/// was selected.
	/// </summary>
	public override void OnPopupHide()
	{
		base.OnPopupHide();
		
		// reinitializing popup for the next use
		if (SelectedCategory != null)
		{
			SelectedCategory.Select(false);
			SelectedCategory = null;
		}
		SelectedRecipe = null;
	}
	
	public override void OnPopupHidden()
	{
		base.OnPopupHidden();
	}
	#endregion
	
	#region Setup methods
	
	/// <summary>
	/// Reassigning the same entry does nothing. Otherwise the recipe is cleared before the new page
	/// is built, so the right panel never shows a recipe from the previous category.
	/// </summary>
	public CraftingCategoryEntry SelectedCategory
	{
		get {
			return _selectedCategory;
		}
		set {
			if (_selectedCategory == value)
			{
				return;
			}
			
			if (SelectedRecipe != null)
			{
				SelectedRecipe = null;
			}
			
			_selectedCategory = value;
			SetupCategoryPage();
			
			// The flag ends up true only while the selected category's id is "Sawmill";
			// deselecting sets it to false.
			GameFlag flag = TPSingleton<GameFlags>.Get().GetFlag("MISC_SawmillCategorySelected");
			if (flag != null)
			{
				flag.value = value != null && value._CampEntityId == "Sawmill";
			}
		}
	}
	
    public CraftingCategoryEntry CurrentlyCraftedRecipeCategory
    {
        get;
        set;
    }

	/// <summary>
	/// Destroys the previous page first, so a null category leaves the centre panel empty.
	/// </summary>
	protected virtual void SetupCategoryPage()
	{
		if (_categoryPage != null)
		{
			// Unity's Destroy is deferred to the end of the frame, so the old page still exists
			// while the new one is added.
			Destroy(_categoryPage);
		}
		
		if (SelectedCategory == null)
		{
			return;
		}
		
		// The prefab path is built from the category id; an id of "Sawmill" loads
		// "Prefabs/Interface/Crafting/Pages/CraftingRecipes_Sawmill".
		GameObject categoryPagePrefab = Resources.Load<GameObject>("Prefabs/Interface/Crafting/Pages/CraftingRecipes_" + SelectedCategory._CampEntityId);
		if (categoryPagePrefab == null)
		{
			Debug.LogError(string.Format("SetupCategoryPage() => categoryPage prefab not found for id \"{0}\"! Aborting...", SelectedCategory._CampEntityId), this);
			return;
		}
		// NGUITools.AddChild instantiates the prefab under the container.
		_categoryPage = NGUITools.AddChild(_categoryPageContainer, categoryPagePrefab);
		
		CraftingRecipeDisplay[] recipesDisplay = _categoryPage.GetComponentsInChildren<CraftingRecipeDisplay>();
		// Turning a display's UIToggle on is what lets CraftingRecipeDisplay.OnSelected, when
		// hooked to the toggle, push that recipe into SelectedRecipe. If no display matches either
		// branch, no recipe is selected.
		if (SelectedCategory._CampEntityId == TPSingleton<Crafting>.Get().SelectedRecipeCategoryCampEntityID)
		{
			// If there is a remembered SelectedRecipe for this Category, select the associated CraftingRecipeDisplay
			foreach(CraftingRecipeDisplay recipe in recipesDisplay)
			{
				if (recipe.Recipe == TPSingleton<Crafting>.Get().CurrentlySelectedRecipe)
				{
					recipe.GetComponent<UIToggle>().value = true;
					break;
				}
			}
		}
		else
		{
			// No SelectedRecipe remembered for this Category, so we select the first craftingRecipeDisplay without requirement
			foreach(CraftingRecipeDisplay recipe in recipesDisplay)
			{
				if (recipe.Recipe._HasNoRequirement)
				{
					recipe.GetComponent<UIToggle>().value = true;
					break;
				}
			}
		}
	}

	/// <summary>
	/// There is no equality check, so every assignment, including null, rebuilds the panel and
	/// restarts both animations.
	/// </summary>
	public DataCraftingRecipe SelectedRecipe
	{
		get {
			return _selectedRecipe;
		}
		set {
			_selectedRecipe = value;
			SetupRecipeDisplay();
			
			StartCoroutine(HideAndReDisplayRightPartAnim());
			StartCoroutine(HideAndReDisplayLightSprtAnim());
		}
	}
	
	/// <summary>
    /// Setups the recipe panel, when you select a crafting recipe
    /// </summary>
    protected virtual void SetupRecipeDisplay()
    {
        if (_selectedRecipeInfoContainer != null)
        {
            _selectedRecipeInfoContainer.SetActive(SelectedRecipe != null);
            if (!_selectedRecipeInfoContainer.activeSelf)
            {
                return;
            }
        }
		
		// Covers the case where no info container is assigned in the Inspector.
		if (SelectedRecipe == null)
		{
			return;
		}
		
		bool isAlreadyCrafted = SelectedRecipe._IsAlreadyCrafted;
		if (_disableWhenSelectedRecipeIsAlreadyCraftedGo != null)
		{
			_disableWhenSelectedRecipeIsAlreadyCraftedGo.SetActive(!isAlreadyCrafted);
		}
		if (_enableWhenSelectedRecipeIsAlreadyCraftedGo != null)
		{
			_enableWhenSelectedRecipeIsAlreadyCraftedGo.SetActive(isAlreadyCrafted);
		}
		
		if (_disableWhenSelectedRecipeIsBeingCrafted != null)
		{
			_disableWhenSelectedRecipeIsBeingCrafted.SetActive(!SelectedRecipe._HasCraftingStarted);
		}
		if (_enableWhenSelectedRecipeIsBeingCrafted != null)
		{
			// Also counts as being crafted when the recipe is the one Crafting already holds for
			// this craft type, even before progress starts.
			_enableWhenSelectedRecipeIsBeingCrafted.SetActive(SelectedRecipe._HasCraftingStarted || SelectedRecipe == TPSingleton<Crafting>.Get().GetCurrentSelectedRecipe(_craftType));
		}
		
		if (_enableWhenSelectedRecipeIsCraftable != null)
		{
			_enableWhenSelectedRecipeIsCraftable.SetActive(SelectedRecipe._IsCraftable || SelectedRecipe._HasCraftingStarted);
		}
		
		if (_selectedRecipeDescLbl != null)
        {
			_selectedRecipeDescLbl.text = SelectedRecipe._Description;
        }

		if (_selectedRecipeEffectsDescLbl != null)
		{
			_selectedRecipeEffectsDescLbl.text = SelectedRecipe._EffectsDescription;
		}
		
		// Recipes with no requirement use the entity display and hide the upgrade one; all other
		// recipes use the reverse.
		if (SelectedRecipe._HasNoRequirement)
		{
            if (_entityRecipeDisplay != null)
            {
                _entityRecipeDisplay.Recipe = SelectedRecipe;
                _entityRecipeDisplay.gameObject.SetActive(true);
            }
			if (_upgradeRecipeDisplay != null)
			{
				_upgradeRecipeDisplay.gameObject.SetActive(false);
			}
		}
		else
		{
            if (_upgradeRecipeDisplay != null)
            {
                _upgradeRecipeDisplay.Recipe = SelectedRecipe;
                _upgradeRecipeDisplay.gameObject.SetActive(true);
            }
			if (_entityRecipeDisplay != null)
			{
				_entityRecipeDisplay.gameObject.SetActive(false);
			}
		}

        if (_selectedRecipeProgressBar != null)
        {
            _selectedRecipeProgressBar.Init(SelectedRecipe, SelectedRecipe.CurrentCraftValue, SelectedRecipe._CraftDifficulty);
        }
        
		// Material slots are filled before the OK button state is set, and both run only for a
		// non-null recipe.
		SetupSelectedRecipeMaterialsSlots(SelectedRecipe);
		
		SetupOkBtn();
    }

	/// <summary>
	/// Setups the material stocks. Stocks beyond the recipe's materials are hidden.
	/// </summary>
	/// <param name="recipe">The selected recipe.</param>
	protected virtual void SetupSelectedRecipeMaterialsSlots(DataCraftingRecipe recipe)
	{
		// For an already crafted recipe, the stocks keep whatever the previous recipe left in
		// them.
		if (recipe._IsAlreadyCrafted)
		{
			return;
		}
		
		for (int i = 0; i < _materialStocks.Length; i++)
		{
			if (_materialStocks[i] == null)
				continue;

			// Stocks are matched to materials by index. With 2 materials and 4 stocks, stocks 0
			// and 1 get a material, and stocks 2 and 3 get null and hide themselves.
			DataInventoryEntry craftMaterial = recipe != null && i < recipe._CraftMaterials.Length ? recipe._CraftMaterials[i] : null;
			_materialStocks[i].Init(craftMaterial);
		}
	}
	
	/// <summary>
	/// Exits early for already crafted recipes, leaving the button as it was.
	/// </summary>
	public virtual void SetupOkBtn()
	{
		if (SelectedRecipe._IsAlreadyCrafted)
		{
			return;
		}
		
		// Only display the Ok Btn when something new is selected to be crafted
		if (_okButton != null)
        {
            // Shown only when the selection differs from the recipe Crafting already holds for
            // this craft type. Clickable when the recipe is craftable or already has progress.
            _okButton.gameObject.SetActive(SelectedRecipe != null && SelectedRecipe != TPSingleton<Crafting>.Get().GetCurrentSelectedRecipe(_craftType));
			_okButton.isEnabled = (SelectedRecipe != null && (SelectedRecipe._IsCraftable || SelectedRecipe.CurrentCraftValue > 0));
        }
    }

	/// <summary>
	/// Sorting method for the MaterialSlot list.
	/// </summary>
	/// <returns>The comparison of the game object names.</returns>
	/// <param name="a">The first slot.</param>
	/// <param name="b">The second slot.</param>
	public static int SortAlphabetical(MaterialSlot a, MaterialSlot b)
	{
		return a.gameObject.name.CompareTo(b.gameObject.name);
	}
	#endregion

	#region Animations
	/// <summary>
	/// Waits for the hide to finish before displaying again; if nothing is assigned it ends at
	/// once.
	/// </summary>
	private IEnumerator HideAndReDisplayRightPartAnim()
	{
		if (_rightPartAnim == null)
		{
			yield break;
		}
		
		yield return StartCoroutine(_rightPartAnim.Display(false));
		yield return StartCoroutine(_rightPartAnim.Display(true));
	}
	
	private IEnumerator HideAndReDisplayLightSprtAnim()
	{
		if (_lightSprtAnim == null)
		{
			yield break;
		}
		
		yield return StartCoroutine(_lightSprtAnim.Display(false));
		yield return StartCoroutine(_lightSprtAnim.Display(true));
	}
	#endregion

	#region Callbacks for inspector fields (standard callbacks are protected)
	// Buttons methods
	public virtual void OnClickButtonOk()
	{
        TPSingleton<Crafting>.Get().CurrentlySelectedRecipe = SelectedRecipe;
		TPSingleton<Crafting>.Get().SelectedRecipeCategoryCampEntityID = SelectedCategory._CampEntityId;
		Hide();
	}
	
	/// <summary>
	/// Tooltip for Tier 1 Sprite, may call back to OnTier1Tooltip() inside CraftingPopup.
	/// </summary>
	/// <param name="show"></param>
	private void OnTier1Tooltip(bool show)
	{
		if (show)
		{
			UITooltip.Show(Localization.Format("Crafting_Tier_Tooltip_ToFormat", 
												"I", 
												DataCraftingRecipes.GetRecipeName("Recipe_Workshop_Study1")));

		}
		else
		{
			UITooltip.Hide();
		}
	}
	
	/// <summary>
	/// Tooltip for Tier 2 Sprite, may call back to OnTier2Tooltip() inside CraftingPopup.
	/// </summary>
	/// <param name="show"></param>
	private void OnTier2Tooltip(bool show)
	{
		if (show)
		{
			UITooltip.Show(Localization.Format("Crafting_Tier_Tooltip_ToFormat", 
												"II", 
												DataCraftingRecipes.GetRecipeName("Recipe_Workshop_Study2")));

		}
		else
		{
			UITooltip.Hide();
		}
	}

    #endregion
    #endregion
    #region Debug
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    [Serializable]
    public class CraftingPopupDebug
    {
        public bool DontRegenerateContent;
        public string DisplayRecipeId = "Recipe_WaterSupplies";
    }
    public CraftingPopupDebug CustomDebug;
	#endregion
}
