/*
 * Shows a single recipe as a state square whose State is derived from the recipe's crafted,
 * craftable, started and unlocked flags. The recipe comes either from code through Recipe or from
 * _recipeId on enable, and setting Recipe always runs Init, which computes State only while the
 * application is playing.
 */
using System;
using UnityEngine;

public class CraftingPathDisplay : CraftingStateSquareDisplay {

	[SerializeField]
	protected string _recipeId;

	private DataCraftingRecipe _recipe;

	public CraftingPathDisplayDebug DbgDataCraftingPathDisplay = new CraftingPathDisplayDebug();
	[Serializable]
	public class CraftingPathDisplayDebug {
	}

	#region Unity Behaviour

	protected override void OnEnable()
	{
		base.OnEnable();

		// InitWithRecipeId assigns Recipe, whose setter calls Init, so this branch also ends with
		// the state computed.
		if(!string.IsNullOrEmpty(_recipeId) && Recipe == null) {
			InitWithRecipeId();
		} else if(Recipe != null) {
			Init();
		}
	}

	#endregion

	#region Init

	public override void Init() {
		base.Init();

		// Base Init still runs before this check, so the square is initialised even without a
		// recipe.
		if(Recipe == null) {
			// We need to wait for data;
			return;
		}

		if(!Application.isPlaying) {
			// Init functions are made to be called at runtime only
			return;
		}

		InitStateContent();
	}

	public void InitWithRecipeId() {
		if(string.IsNullOrEmpty(_recipeId)) {
			return;
		}

		Recipe = DataCraftingRecipes.GetCraftingRecipe(_recipeId);

		if(Recipe == null) {
			// A missing recipe deactivates the whole square rather than leaving it in an undefined
			// state.
			TPDebug.LogError(string.Format("Recipe with id \"{0}\" not found! Aborting....", _recipeId), this);
			gameObject.SetActive(false);
			return;
		}
	}

	#endregion

	#region API

	public DataCraftingRecipe Recipe {
		get {
			return _recipe;
		}
		set {
			_recipe = value;				 
			Init();
		}
	}

	/// <summary>
	/// Inits sprites or tooltips depending on recipe state (unlocked, craftable, crafted)
	/// </summary>
	public void InitStateContent() {
		if(_recipe == null) {
			return;
		}

		// Checked in priority order: crafted gives Done, then craftable or already started gives
		// Available, then unlocked gives Unavailable, else Locked; a recipe both crafted and
		// craftable is therefore Done.
		State = _recipe._IsAlreadyCrafted ? E_State.Done : (_recipe._IsCraftable || _recipe._HasCraftingStarted) ? E_State.Available : (_recipe._IsUnlocked) ? E_State.Unavailable : E_State.Locked;
	}

	#endregion

	#region Debug

	protected override void DebugInputs() {
		base.DebugInputs();
	}

	#endregion
}
