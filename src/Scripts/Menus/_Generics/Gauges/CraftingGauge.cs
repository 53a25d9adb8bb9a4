using UnityEngine;
using DG.Tweening;

/**
 * Gauge used offscenes in crafting.
 * Needs a valueMax as input (set with the recipe), not a progress value.
 */
public class CraftingGauge : GenericTweeningGauge{

	#region Variables
	
	
	
	#region For Debug only : data that will be shown in an editor window
	[System.Serializable]
	public class CraftingGaugeDebug{} //fake class just for design purpose
	public CraftingGaugeDebug DbgDataCraftingGauge;
	#endregion For Debug only : data that will be shown in an editor window

	
	
	//ref prefabs
	[SerializeField] private CraftingRecipeDisplay _upgradeOrItemRecipeDisplay;
	[SerializeField] private CraftingRecipeDisplay _entityRecipeDisplay; //if upgrade AND no requirement, show the money/pp display only

	#endregion
	
	#region External Interface
	/// <summary>
	/// The range runs from 0 to valueMax. The recipe display is set up after the base Init.
	/// </summary>
	public void Init(DataCraftingRecipe recipe, float value, float valueMax){
		this.Init(recipe._Name, value, valueMax, 0f);
		
		SetRecipeDisplay(recipe);
	}
	#endregion External Interface

	#region Recipe animated Display
	protected void SetRecipeDisplay(DataCraftingRecipe recipe){

		// A null recipe leaves both displays in their current state.
		if(recipe == null)
			return;

		// Camp recipes with no requirement use the entity display, and every other recipe uses the
		// upgrade/item display. At most one of the two is shown.
		if(recipe._HasNoRequirement && recipe._Type == E_CraftTargetType.Camp){
			if(_entityRecipeDisplay != null){
				_entityRecipeDisplay.Recipe = recipe;
				_entityRecipeDisplay.gameObject.SetActive(true);
			}
			if(_upgradeOrItemRecipeDisplay != null)
				_upgradeOrItemRecipeDisplay.gameObject.SetActive(false);

		}else{
			if(_upgradeOrItemRecipeDisplay != null){
				_upgradeOrItemRecipeDisplay.Recipe = recipe;
				_upgradeOrItemRecipeDisplay.gameObject.SetActive(true);
			}
			if(_entityRecipeDisplay != null)
				_entityRecipeDisplay.gameObject.SetActive(false);
		}

	}
	#endregion Recipe animated Display

	#region Debug
	protected override void DebugInputs(){
		base.DebugInputs();
	}
	#endregion
}
