/*
 * Builds one crafting category tab for the camp entity named by _campEntityId. Awake fills the
 * portrait and name and adds one recipe display to the grid for each recipe found in a prefab
 * loaded from Resources, while each OnEnable refreshes the built or unbuilt containers and every
 * recipe's state. A recipe with no requirement goes to the single entity display instead of the
 * grid. The grid sorts its children with CraftingStateComparator reversed, and turning the toggle
 * on makes this entry the crafting popup's selected category.
 */
using System;
using UnityEngine;

public class CraftingCategoryEntry : TPBehavior {

	[SerializeField]
	protected string _campEntityId;

	[SerializeField]
	protected CampEntityPortrait _portrait;
	[SerializeField]
	protected UILabel _entityNameLbl;

	[SerializeField]
	protected GameObject _stateToBuildContainer;
	[SerializeField]
	protected GameObject _stateBuildedContainer;
	[SerializeField]
	protected UIGrid _recipeStateDisplayHolder;
	[SerializeField]
	protected CraftingRecipeDisplay _recipeStateDisplayPrefab;
	[SerializeField]
	protected CraftingRecipeDisplay _entityRecipeStateDisplay;

	private bool entityContentInited;
	private UIToggle _toggle;

	public CraftingCategoryEntryDebug DbgDataCraftingCategoryEntry = new CraftingCategoryEntryDebug();
	[Serializable]
	public class CraftingCategoryEntryDebug {
	}

	#region Unity Behaviour

	protected override void Awake() {
		base.Awake();

		// Can stay null if no UIToggle sits on this object; Select and OnSelected then do nothing.
		_toggle = GetComponent<UIToggle>();

		InitEntityContent();
	}

	protected override void OnEnable() {
		base.OnEnable();

		// If Awake's call returned early because the camp entity was not found, the flag is still
		// false, so the setup is retried on every enable until it succeeds.
		if(!entityContentInited) {
			InitEntityContent();
		}

		InitStateContent();
	}

	#endregion

	#region Api

	/// <summary>
	/// Each call adds a grid child per recipe without clearing the holder; the entityContentInited
	/// flag is what limits it to one successful run from the lifecycle methods.
	/// </summary>
	public void InitEntityContent() {
		CampEntity campEntity = TPSingleton<Logic>.Get().GetCampEntity(_campEntityId);
		if(campEntity == null) {
			return;
		}

		// Inits portrait
		if(_portrait != null) {
			_portrait.SetContent(campEntity);
		}

		// Inits name
		if(_entityNameLbl != null) {
			_entityNameLbl.text = campEntity._Name;
		}

		// Prefab with recipes for this category, loaded at runtime
		GameObject recipesPagePrefab = Resources.Load<GameObject>(string.Format("Prefabs/Interface/Crafting/Pages/CraftingRecipes_{0}", _campEntityId));

		// Adds all existing recipes to UI
		if(_recipeStateDisplayHolder != null && _recipeStateDisplayPrefab != null) {
			// Sorts elements by place holder child order
			_recipeStateDisplayHolder.onCustomSort = (Transform x, Transform y) => {
				// Negating the comparator puts higher state values first: for states 0 and 2 the
				// comparator gives -2, negated to 2, so the state-2 element is placed before the
				// state-0 one.
				return -CraftingStateComparator(x, y);
			};

			if(recipesPagePrefab != null) {
				PROD_LoadRuntimeRecipeDisplay[] runtimeRecipes = recipesPagePrefab.GetComponentsInChildren<PROD_LoadRuntimeRecipeDisplay>();
				if(runtimeRecipes != null) {
					// Counts only recipes placed in the grid; for example 5 counted recipes give
					// maxPerLine = ceil(5 / 2.0) = 3, so the grid shows rows of 3 and 2.
					int recipesDisplayed = 0;
					foreach(PROD_LoadRuntimeRecipeDisplay runtimeRecipeDisplay in runtimeRecipes) {
						DataCraftingRecipe recipe = DataCraftingRecipes.GetCraftingRecipe(runtimeRecipeDisplay._RecipeID);
						if(recipe != null) {
							// A recipe with no requirement is shown in the dedicated entity
							// display and is not counted; without that display it falls through to
							// the grid.
							if(recipe._HasNoRequirement && _entityRecipeStateDisplay != null) {
								_entityRecipeStateDisplay.Recipe = recipe;
							} else {
								CraftingRecipeDisplay recipeDisplay = NGUITools.AddChild(_recipeStateDisplayHolder.gameObject, _recipeStateDisplayPrefab.gameObject).GetComponent<CraftingRecipeDisplay>();
								recipeDisplay.Recipe = recipe;
								recipesDisplayed++;
							}
						} else {
							Debug.LogError("recipe doesn't exist, skipping", this);
						}
					}

					// Since each category allways display two rows, we set the max elements per line, no matter how much content there is in each category
					_recipeStateDisplayHolder.maxPerLine = Mathf.CeilToInt(recipesDisplayed / 2.0f);
				}
			} else {
				Debug.LogError(string.Format("SetupCategoryPage() => categoryPage prefab not found for id \"{0}\"! Aborting...", _campEntityId), this);
			}
		}

		// Set even when the prefab or the grid references are missing, so a failed recipe lookup
		// is not retried on later enables.
		entityContentInited = true;
	}

	/// <summary>
	/// Called on every enable; it only updates visibility and the existing displays, relying on
	/// InitEntityContent having created the grid children.
	/// </summary>
	public void InitStateContent() {
		CampEntity campEntity = TPSingleton<Logic>.Get().GetCampEntity(_campEntityId);
		if(campEntity == null) {
			return;
		}

		// Inits portrait
		if(_portrait != null) {
			_portrait.SetContent(campEntity);
		}

		// Display setup container if item is still not built, hide it otherwise
		if(_stateToBuildContainer != null) {
			_stateToBuildContainer.SetActive(!campEntity._IsBuilt);
		}

		if(_entityRecipeStateDisplay != null) {
			_entityRecipeStateDisplay.InitStateContent();
		}

		// Only display recipes for already built items
		if(_recipeStateDisplayHolder != null) {
			// The built container is toggled only when the grid holder is assigned, and it is the
			// inverse of the to-build container set above.
			_stateBuildedContainer.gameObject.SetActive(campEntity._IsBuilt);

			if(campEntity._IsBuilt) {
				CraftingRecipeDisplay[] recipeDisplays = _recipeStateDisplayHolder.GetComponentsInChildren<CraftingRecipeDisplay>();
				if(recipeDisplays != null) {
					foreach(CraftingRecipeDisplay recipeDisplay in recipeDisplays) {
						// Each child recomputes its state before the reposition, so the custom
						// sort sees current states.
						recipeDisplay.InitStateContent();
					}
				}

				// Refresh positions in the grid
				_recipeStateDisplayHolder.Reposition();
			}
		}
	}

	public void Select(bool select) {
		if(_toggle == null) {
			return;
		}

		// Passes true as the second argument, so the toggle's own listeners can react, which may
		// include OnSelected.
		_toggle.Set(select, true);
	}

	#endregion

	public string _CampEntityId {
		get {
			return _campEntityId;
		}
	}

	#region Callbacks

	public void OnSelected() {
		// Acts only when the toggle is on; turning it off leaves the popup's selected category
		// unchanged.
		if(_toggle != null && _toggle.value) {
			TPSingleton<Logic>.Get().PopupsRef.CraftingPopup.SelectedCategory = this;
		}
	}

	/// <summary>
	/// Re-reads the entity name so the label follows a language change; the portrait is left as is.
	/// </summary>
	void OnLocalize() {
		CampEntity campEntity = TPSingleton<Logic>.Get().GetCampEntity(_campEntityId);
		if(campEntity == null) {
			return;
		}

		// Inits name
		if(_entityNameLbl != null) {
			_entityNameLbl.text = campEntity._Name;
		}
	}

	void OnTooltip(bool show) {
	}

	#endregion

	#region Internal

	/// <summary>
	/// Elements without a state square sort as lowest: null against non-null gives -1, both null
	/// give 0, and otherwise the difference of the E_State integer values, for example 3 against 1
	/// gives 2.
	/// </summary>
	protected int CraftingStateComparator(Transform x, Transform y) {
		CraftingStateSquareDisplay stateX = x.GetComponentInChildren<CraftingStateSquareDisplay>();
		CraftingStateSquareDisplay stateY = y.GetComponentInChildren<CraftingStateSquareDisplay>();

		if(stateX == null) {
			if(stateY != null) {
				return -1;
			} else {
				return 0;
			}
		}

		if(stateY == null) {
			return 1;
		}

		return (int)stateX.State - (int)stateY.State;
	}

	#endregion

	#region Debug

	protected override void DebugInputs() {
		base.DebugInputs();
	}

	#endregion
}
