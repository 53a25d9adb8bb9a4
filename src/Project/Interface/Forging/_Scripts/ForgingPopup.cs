using UnityEngine;

/// <summary>
/// Popup allowing to forge items. 
/// 
/// The behavior is probably too complicated !
/// </summary>
public class ForgingPopup : CraftingPopup
{
	// ====== Data ======

	// (the behavior is quite complicated, here an explanation):

	// The popup is composed from one common part and categories pages :
	//  - The common part is a part which does not change when the user changes the current item category
	//  - The pages are parts that correspond to one category each.

	// A "category page" displays item the player can forge from this category along with the items they're missing
	// to forge all the items of the category. It also displays the crafting bench with the current status.
	// When the user clicks on one of the cat page, the corresponding page replaces the previously selected one
	// and only display item from one category.

	// The content of each page is loaded in this class based on the PROD_LoadRuntimeRecipeDisplay components that they bear.

	// The left part is reserved for the category list (which is one page).

	// The crafting bench is common for each page of the popup and it replaces the items displayed
	// with the selected items (by the player or by default, first an last item of the list)


	// ====== 

	// Specialized members
	[SerializeField]
	protected CraftingRecipeDisplay _itemRecipeDisplay;

	[SerializeField]
	protected WaterMaterialStock[] _waterMaterialStocks;

	// ====== Properties =======

	public ForgingCategoryEntry SelectedForgingCategory
	{
		set
		{
			// Re-selecting the current category would destroy and rebuild its page and lose the
			// recipe selection.
			if (_selectedForgingCategory == value)
			{
				return;
			}

			// --

			if (SelectedRecipe != null)
			{
				// The recipe is cleared before the page is rebuilt, so the new page's toggles set
				// the recipe again.
				SelectedRecipe = null;
			}

			// -- We reset the recipe too because the category selected changed, but we want to display the recipe currently selected if it exists

			_selectedForgingCategory = value;
			SetupCategoryPage();
		}

		get { return _selectedForgingCategory; }
	}

	// =============

	public override void OnPopupDisplay()
	{
		base.OnPopupDisplay();

		_categoriesScrollView.ResetPosition();

		// Default category of popup (the first one) because only one category is displayed at a time
		if (!string.IsNullOrEmpty(TPSingleton<Crafting>.Get().SelectedForgingRecipeCategoryID))
		{
			UIGrid categoriesList = _categoriesScrollView.GetComponentInChildren<UIGrid>();

			ForgingCategoryEntry[] entries = categoriesList.GetComponentsInChildren<ForgingCategoryEntry>();
			int selectedIndex = 0;
			// If the saved category ID is not found, selectedIndex ends at entries.Length and
			// nothing is selected or scrolled.
			for (; selectedIndex < entries.Length; selectedIndex++)
			{
				if (entries[selectedIndex]._CategoryID == TPSingleton<Crafting>.Get().SelectedForgingRecipeCategoryID)
				{
					break;
				}
			}

			if (selectedIndex < entries.Length) // found?
			{
				if (categoriesList != null)
				{
					// Calculate diff from the top
					float offset = _categoriesScrollView.panel.worldCorners[0].y
						- (entries[selectedIndex].transform.position.y
						- categoriesList.transform.lossyScale.y * categoriesList.cellHeight / 2.0f);

					if (offset > 0.0f)
					{
						_categoriesScrollView.MoveAbsolute(offset * Vector3.up);
					}
				}

				entries[selectedIndex].Select(true);
			}
		}
	}

	public override void OnPopupHide()
	{
		base.OnPopupHide();

		// - 
		if (SelectedForgingCategory != null)
		{
			// The toggle is unchecked first. Setting the category to null then destroys the page
			// through SetupCategoryPage.
			SelectedForgingCategory.Select(false);
			SelectedForgingCategory = null;
		}

		SelectedRecipe = null;
	}

	// ====== Private ======

	private ForgingCategoryEntry _selectedForgingCategory;

	// ====== The one that sets the current category displayed

	protected override void SetupCategoryPage()
	{
		// The old page is always removed first, so a null or missing category leaves an empty
		// container rather than a stale page. Destroy only takes effect at the end of the frame.
		if (_categoryPage != null) Destroy(_categoryPage);

		// --

		if (SelectedForgingCategory == null) return;

		// --

		GameObject catPageAsset = Resources.Load<GameObject>(
			string.Format("Prefabs/Interface/Forge/Pages/ForgingRecipes_{0}",
			SelectedForgingCategory._CategoryID));

		ForgingCategoryDisplay display = catPageAsset != null
			? catPageAsset.GetComponentInChildren<ForgingCategoryDisplay>()
			: null;
		if (display != null)
		{
			display.InitDisplay(SelectedForgingCategory._CategoryID);
		}

		// --

		if (catPageAsset == null)
		{
			Debug.LogError(string.Format("SetupCategoryPage() => categoryPage prefab not found for id \"{0}\"! Aborting...",
				SelectedForgingCategory._CategoryID), this);
			return;
		}

		// --

		// -- We generate the category page associated with the currently selected category
		_categoryPage = NGUITools.AddChild(_categoryPageContainer, catPageAsset);

		// -- We set the recipe associated with the current one to be selected
		CraftingRecipeDisplay[] recipeDisplays = _categoryPage.GetComponentsInChildren<CraftingRecipeDisplay>();

		// If the current category is the one the player selected as current forging category page, we set the selection
		// for the last recipe the player selected
		if (SelectedForgingCategory._CategoryID == TPSingleton<Crafting>.Get().SelectedForgingRecipeCategoryID)
		{
			// Checking one toggle unchecks the others in its group, so only the saved recipe ends
			// up selected.
			foreach (CraftingRecipeDisplay display2 in recipeDisplays)
			{
				// Get the recipe toggle for the recipe and check it (the other one will be unchecked implicitly)
				if (display2.Recipe == TPSingleton<Crafting>.Get().CurrentlySelectedForgingRecipe)
				{
					display2.GetComponent<UIToggle>().value = true;
					break;
				}
			}
		}
		// Else, we set the selection for the first recipe that has been put in the prefab
		else
		{
			// Otherwise the first recipe in the prefab's hierarchy order becomes the default.
			if (recipeDisplays != null && recipeDisplays.Length > 0 && recipeDisplays[0] != null)
			{
				recipeDisplays[0].GetComponent<UIToggle>().value = true;
			}
		}
	}

	// ====== NGUI

	// Overridden method
	protected override void SetupSelectedRecipeMaterialsSlots(DataCraftingRecipe recipe)
	{
		if (_waterMaterialStocks.Length != _materialStocks.Length)
		{
			TPDebug.LogError("Water stock array must have the same size than Material stock, aborting...", this);
		}

		// --

		DataInventoryEntry material = null;
		DataWaterEntry waterMaterial = null;

		int curWaterSlotIt = 0;
		int curRecipeSlotIt = 0;
		// Slots are filled in order: normal materials take slots 0..n-1, then water materials take
		// the following slots. With 3 materials, 2 water entries and 6 slots, slots 0-2 are
		// normal, 3-4 are water and 5 is empty.
		for (int i = 0; i < _materialStocks.Length; i++)
		{
			if (_materialStocks[i] == null && _waterMaterialStocks[i] == null)
			{
				continue;
			}

			if (recipe == null)
			{
				material = null;
				waterMaterial = null;
			}
			else if (i >= recipe._CraftMaterials.Length) // last slots
			{
				if (recipe._CraftWaterMaterials != null
                    && curWaterSlotIt < recipe._CraftWaterMaterials.Length)
				{
					material = null;
					waterMaterial = recipe._CraftWaterMaterials[curWaterSlotIt];
					curWaterSlotIt++;
				}
				else
				{
					material = null;
					waterMaterial = null;
				}
			}
			else
			{
				waterMaterial = null;
				material = recipe._CraftMaterials[i];
				curRecipeSlotIt++; // we only count the "normal" craft materials because the other arrays can be longer
			}

			// -- 

            // Init normal materials
			_materialStocks[i].Init(material);

            // Init water materials
			_waterMaterialStocks[i].Init(waterMaterial);
		}

		if (curWaterSlotIt + curRecipeSlotIt > _materialStocks.Length)
		{
			TPDebug.LogError(" Too many assigned materials for recipe " + recipe, this);
		}
	}

	public override void OnClickButtonOk()
	{
		// Saved so that the next OnPopupDisplay scrolls to this category and reselects this
		// recipe. A category must be selected when this runs.
		TPSingleton<Crafting>.Get().CurrentlySelectedForgingRecipe = SelectedRecipe;
		TPSingleton<Crafting>.Get().SelectedForgingRecipeCategoryID = SelectedForgingCategory._CategoryID;

		Hide();
	}
}
