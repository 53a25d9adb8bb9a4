/*
 * Queues a recipe for cooking: clicking adds the configured output item and quantity to the
 * cooking queue. The button is enabled when item and water requirements hold plus a cooking check,
 * and it re-evaluates when food to be cooked changes or is cleared.
 */
using UnityEngine;

public class CookingPrepareRecipeBtn : WaterRequiringBtn
{
	[SerializeField] protected DataInventoryEntry _recipeOutputItem = null;

	// debug data for the inspector
	public CookingPrepareRecipeBtnDebug DbgDataCookingPrepareRecipeBtn;

	[System.Serializable] public class CookingPrepareRecipeBtnDebug
	{
	}
	// end of debug data for the inspector

	protected override void SubscribeToTargetEvents()
	{
		base.SubscribeToTargetEvents();
		TPSingleton<Cooking>.Get()._OnFoodToBeCookedChanged.AddListener(OnFoodToBeCookedChanged);
		TPSingleton<Cooking>.Get()._OnFoodToBeCookedCleared.AddListener(RefreshState);
	}

	public override void RefreshState()
	{
		if( _btn == null)
		{
			return;
		}
		// A negative output quantity needs the cooking's recipe quantity for that item above zero.
		// Otherwise fire intensity must strictly exceed the x of the fire consumption, so an
		// intensity equal to x keeps the button disabled.
		if(_recipeOutputItem.Quantity<0)
		{
			_btn.isEnabled = _ItemsRequirementsMet && _WaterRequirementsMet && TPSingleton<Cooking>.Get().GetRecipeQuantity(_recipeOutputItem.ItemId)>0;
		}
		else
		{
			_btn.isEnabled = _ItemsRequirementsMet && _WaterRequirementsMet && TPSingleton<FireIntensityManager>.Get().Value > TPSingleton<Cooking>.Get()._FireIntensityConsumption.x;
		}
	}

	protected void OnFoodToBeCookedChanged(DataInventoryEntry inventoryEntry, int offset)
	{
		RefreshState();
	}

	public void OnBtnClicked()
	{
		TPSingleton<Cooking>.Get().AddFoodToBeCooked(_recipeOutputItem.ItemId, _recipeOutputItem.Quantity);
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
