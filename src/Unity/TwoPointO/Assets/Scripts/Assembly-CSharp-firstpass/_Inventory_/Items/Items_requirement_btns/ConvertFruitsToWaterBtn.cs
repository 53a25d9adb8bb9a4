/*
 * Enables the button only when the required items are held and potable water supplies are not
 * full. It refreshes on potable water changes in addition to the inventory changes the base class
 * listens to.
 */
using UnityEngine;

public class ConvertFruitsToWaterBtn : ItemRequiringBtn
{
	// debug data for the inspector
	public ConvertFruitsToWaterBtnDebug DbgDataConvertFruitsToWaterBtn;

	[System.Serializable] public class ConvertFruitsToWaterBtnDebug
	{
	}
	// end of debug data for the inspector

	protected override void SubscribeToTargetEvents()
	{
		base.SubscribeToTargetEvents();
		TPSingleton<WaterSupplies>.Get().GetSupplies(E_WaterType.PotableWater)._OnWaterSuppliesChanged.AddListener(OnWaterSuppliesChanged);
	}

	public override void RefreshState()
	{
		if( _btn == null)
		{
			return;
		}
		_btn.isEnabled = _ItemsRequirementsMet && TPSingleton<WaterSupplies>.Get().IsWaterSuppliesFull(E_WaterType.PotableWater) == false;
	}

	protected void OnWaterSuppliesChanged()
	{
		RefreshState();
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
