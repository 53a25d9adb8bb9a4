/*
 * Builds one entry of the forge category list. It sets the category icon and localized name from
 * the category id, then loads that category's page prefab and adds one recipe state display per
 * recipe listed on it. Each time the entry is enabled, those displays' states are refreshed.
 * Checking the entry's toggle makes it the forge popup's selected category, and the grid orders
 * the recipe displays by crafting state.
 */
using System;

using UnityEngine;

/// <summary>
/// A entry for a category to add to the list of entries present in the popup (the ones you click to display the category page)
/// </summary> 
public class ForgingCategoryEntry : TPBehavior
{
	// ====== Data ======

	// -- Serialized 

	[SerializeField]
	protected string _categoryID;

	[SerializeField]
	protected UISprite _categoryIcon;

	[SerializeField]
	protected UILabel _categoryNameLbl;

	[SerializeField]
	protected UIGrid _recipeStateDisplayHolder;

	[SerializeField]
	protected CraftingRecipeDisplay _recipeStateDisplayPrefab;

	// --

	private bool _categoryContentInited = false;

	private UIToggle _toggle;

	// -- Debug

	[System.Serializable]
	public class ForgingCategoryEntryDebug
	{
	}

	public ForgingCategoryEntryDebug DbgDataForgingCategoryEntry;

	// ====== Behavior =======
	protected override void Awake()
	{
		base.Awake();

		// --

		_toggle = GetComponent<UIToggle>();
		InitCategoryContent();
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		// --

		if (!_categoryContentInited)
		{
			InitCategoryContent();
		}

		// Recipe states can change between openings, so they are refreshed on every enable, unlike
		// the one-time category content.
		InitStateContent();
	}

	// ====== Interface ======
	public void InitCategoryContent()
	{
		// -- Content

		if (_categoryIcon != null)
		{
			_categoryIcon.spriteName = string.Format("UI_ForgePortrait_{0}", _categoryID);
		}

		if (_categoryNameLbl != null)
		{
			_categoryNameLbl.text = Localization.Get(string.Format("Forge_Category_Name_{0}", _categoryID));
		}

		// -- Setup recipe states 

		GameObject catPageAsset = Resources.Load<GameObject>(
			string.Format("Prefabs/Interface/Forge/Pages/ForgingRecipes_{0}", _categoryID));

		// This is a component on the loaded prefab asset, not on a scene instance.
		ForgingCategoryDisplay display = catPageAsset != null
			? catPageAsset.GetComponentInChildren<ForgingCategoryDisplay>()
			: null;
		if (display != null)
		{
			display.InitDisplay(_CategoryID);
		}

		if (_recipeStateDisplayHolder != null && _recipeStateDisplayPrefab != null)
		{
			// The comparator is negated, so displays with a higher crafting state value come
			// first.
			_recipeStateDisplayHolder.onCustomSort = (x, y) => -CraftingStateComparator(x, y);

			// Browse the category list and set the right recipe for each toggle
			if (catPageAsset != null)
			{
				PROD_LoadRuntimeRecipeDisplay[] loadedRecipeDisps = catPageAsset
					.GetComponentsInChildren<PROD_LoadRuntimeRecipeDisplay>();

				if (loadedRecipeDisps != null)
				{
					int count = 0;
					foreach (PROD_LoadRuntimeRecipeDisplay recipeDisp in loadedRecipeDisps)
					{
						DataCraftingRecipe recipe = DataForgingRecipes.GetForgingRecipe(recipeDisp._RecipeID);
						if (recipe != null)
						{
							CraftingRecipeDisplay newDisp = NGUITools
								.AddChild(_recipeStateDisplayHolder.gameObject,
								_recipeStateDisplayPrefab.gameObject)
								.GetComponent<CraftingRecipeDisplay>();

							newDisp.Recipe = recipe;

							count++;
						}
						else
						{
							Debug.LogError("recipe doesn't exist, skipping " + recipeDisp._RecipeID, this);
						}
					}

					// Only valid recipes are counted; e.g. 5 recipes give 5 / 2.0 = 2.5, rounded
					// up to 3 per line, so the grid fills two rows.
					_recipeStateDisplayHolder.maxPerLine
						= Mathf.CeilToInt((count / 2.0f));
				}
			}
			else
			{
				Debug.LogError(string.Format("SetupCategoryPage() => categoryPage prefab not found for id \"{0}\"! Aborting...",
					_CategoryID), this);
			}
		}

		// --

		_categoryContentInited = true;
	}

	public void InitStateContent()
	{
		if (_recipeStateDisplayHolder != null)
		{
			CraftingRecipeDisplay[] recipeDisps = _recipeStateDisplayHolder
				.GetComponentsInChildren<CraftingRecipeDisplay>();

			if (recipeDisps != null)
			{
				foreach (CraftingRecipeDisplay disp in recipeDisps)
				{
					disp.InitStateContent();
				}
			}

			// Lays the grid out again after the states were updated.
			_recipeStateDisplayHolder.Reposition();
		}
	}

	public void Select(bool select)
	{
		if (_toggle == null) return;

		_toggle.Set(select);
	}

	// ====== Properties

	public string _CategoryID
	{
		get { return _categoryID; }
	}

	// ====== Imported ======

	public void OnSelected()
	{
		// Toggle callbacks also fire on deselection, so only the entry that becomes checked is set
		// as the selected category.
		if (_toggle != null && _toggle.value)
		{
			TPSingleton<Logic>.Get().PopupsRef.ForgePopup.SelectedForgingCategory = this;
		}
	}

	private void OnLocalize()
	{
		if (_categoryNameLbl != null)
		{
			_categoryNameLbl.text = Localization.Get(string.Format("Forge_Category_Name_{0}", _categoryID));
		}
	}

	private void OnTooltip(bool show)
	{
	}



	/// <summary>
	/// Returns the difference of the two states; e.g. states 3 and 1 give 2, which the negated grid
	/// sort turns into x placed first.
	/// </summary>
	protected int CraftingStateComparator(Transform x, Transform y)
	{
		CraftingStateSquareDisplay disp1 = x.GetComponentInChildren<CraftingStateSquareDisplay>();
		CraftingStateSquareDisplay disp2 = y.GetComponentInChildren<CraftingStateSquareDisplay>();

		// A transform lacking a state square compares lower, so after negation it ends up last;
		// two lacking ones compare equal.
		if (disp1 == null)
		{
			if (disp2 != null) return -1;

			return 0; // equal
		}
		else
		{
			if (disp2 == null) return 1;
		}

		// -- Compare

		return (int)disp1.State - (int)disp2.State;
	}

	// ====== Private ======

	// -- Debug section 

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
