/*
 * Shows a finished recipe in a fading popup: it fills the description and effects labels,
 * activates the entity display for a recipe with no requirement or the upgrade display otherwise,
 * assigns the recipe to that display, and then calls the base Display. The reward sound plays once
 * the base class reports the popup as displayed.
 */
using System;
using UnityEngine;

public class CraftingFinishedPopup : FadingPopup {

	[SerializeField]
	protected CraftingRecipeDisplay _entityRecipeDisplay;
	[SerializeField]
	protected CraftingRecipeDisplay _upgradeRecipeDisplay;
	[SerializeField]
	protected UILabel _descriptionLabel;
	[SerializeField]
	protected UILabel _effectsLabel;
	[SerializeField]
	protected UIPlaySound _rewardSfx;

	[Space(10)]
	public CraftingFinishedPopupDebug DbgDataCraftingFinishedPopup = new CraftingFinishedPopupDebug();
	[Serializable]
	public class CraftingFinishedPopupDebug {
	}

	#region API

	public void Display(DataCraftingRecipe finishedRecipe) {
		_descriptionLabel.text = finishedRecipe._Description;
		_effectsLabel.text = finishedRecipe._EffectsDescription;

		// Only one of the two recipe displays is active at a time, so an earlier popup's display
		// does not remain visible.
		if(finishedRecipe._HasNoRequirement) {
			_entityRecipeDisplay.gameObject.SetActive(true);
			_upgradeRecipeDisplay.gameObject.SetActive(false);

			_entityRecipeDisplay.Recipe = finishedRecipe;
		} else {
			_upgradeRecipeDisplay.gameObject.SetActive(true);
			_entityRecipeDisplay.gameObject.SetActive(false);

			_upgradeRecipeDisplay.Recipe = finishedRecipe;
		}

		// The content is filled before the base Display call, so the popup appears with the new
		// recipe already set.
		Display();
	}

	public override void OnPopupDisplayed() {
		base.OnPopupDisplayed();

		// The sound is optional; a popup without one is still shown.
		if(_rewardSfx != null) {
			_rewardSfx.Play();
		}
	}

	#endregion

	#region Debug

	protected override void DebugInputs() {
		base.DebugInputs();
	}

	#endregion
}
