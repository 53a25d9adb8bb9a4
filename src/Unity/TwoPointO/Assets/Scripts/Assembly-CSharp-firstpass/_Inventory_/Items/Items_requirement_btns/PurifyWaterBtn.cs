/*
 * Enables the purification button when item and water requirements hold, potable supplies are not
 * full, and fire intensity reaches the absolute y of the estimated result at the configured effect
 * index. It re-evaluates on fire intensity changes.
 */
using UnityEngine;

public class PurifyWaterBtn : WaterRequiringBtn
{
	[SerializeField] protected int _fireIntensityEffectIndex = 1; //for the debug of the requirement (absolute also)

	// debug data for the inspector
	public PurifyWaterBtnDebug PurifyWaterBtnDebugData;

	[System.Serializable] public class PurifyWaterBtnDebug
	{
	}
	// end of debug data for the inspector

	protected override void SubscribeToTargetEvents()
	{
		base.SubscribeToTargetEvents();
		TPSingleton<FireIntensityManager>.Get()._OnFireIntensityChanged.AddListener(OnFireIntensityChanged);
		// With no potable effect index the base class does not listen to potable supplies, so they
		// are subscribed here for the not-full check.
		if(_potableEffectIndex == -1)
		{
			TPSingleton<WaterSupplies>.Get().GetSupplies(E_WaterType.PotableWater)._OnWaterSuppliesChanged.AddListener(OnWaterSuppliesChanged);
		}
	}

	public override void RefreshState()
	{
		if( _btn == null)
		{
			return;
		}
		// For an estimated y of -20, fire intensity must be at least 20.
		_btn.isEnabled = _ItemsRequirementsMet && _WaterRequirementsMet && TPSingleton<WaterSupplies>.Get().IsWaterSuppliesFull(E_WaterType.PotableWater) == false && TPSingleton<FireIntensityManager>.Get().Value >= Mathf.Abs(_targetEffectList.GetEstimatedResults(null, _fireIntensityEffectIndex).y);
	}

	protected void OnFireIntensityChanged(float newVal)
	{
		RefreshState();
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
