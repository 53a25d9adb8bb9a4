/*
 * Adds potable and non-potable water checks to the item requirement. Each check applies only when
 * its effect index is set, and supply-change listeners are registered only for the water types in
 * use.
 */
using UnityEngine;

public class WaterRequiringBtn : ItemRequiringBtn
{
	/// <summary>
	/// Either index may be set, both, or neither.
	/// </summary>
	[SerializeField] protected int _nonPotableEffectIndex = -1;  //-1 means none
	[SerializeField] protected int _potableEffectIndex = -1;  //-1 means none

	// debug data for the inspector
	public WaterRequiringBtnDebug DbgDataWaterRequiringBtn;

	[System.Serializable] public class WaterRequiringBtnDebug
	{
	}
	// end of debug data for the inspector

	protected override void SubscribeToTargetEvents()
	{
		base.SubscribeToTargetEvents();

		// Without a resolved effect list no water listeners are added, matching
		// _WaterRequirementsMet returning true in that case.
		if(_targetEffectList == null)
		{
			return;
		}

		if(_potableEffectIndex != -1)
		{
			TPSingleton<WaterSupplies>.Get().GetSupplies(E_WaterType.PotableWater)._OnWaterSuppliesChanged.AddListener(OnWaterSuppliesChanged);
		}

		if(_nonPotableEffectIndex != -1)
		{
			TPSingleton<WaterSupplies>.Get().GetSupplies(E_WaterType.NonPotableWater)._OnWaterSuppliesChanged.AddListener(OnWaterSuppliesChanged);
		}
	}

	public virtual bool _WaterRequirementsMet
	{
		get
		{
			if(_targetEffectList == null)
			{
				return true;
			}

			if(_potableEffectIndex != -1)
			{
				// Needs supplies at least equal to the absolute x of the estimated result, so -5
				// requires 5 units of potable water.
				if(TPSingleton<WaterSupplies>.Get().GetSupplies(E_WaterType.PotableWater).Value < Mathf.Abs(_targetEffectList.GetEstimatedResults(null, _potableEffectIndex).x))
				{
					return false;
				}
			}
			if(_nonPotableEffectIndex != -1)
			{
				if(TPSingleton<WaterSupplies>.Get().GetSupplies(E_WaterType.NonPotableWater).Value < Mathf.Abs(_targetEffectList.GetEstimatedResults(null, _nonPotableEffectIndex).x))
				{
					return false;
				}
			}
			return true;
		}
	}

	public override void RefreshState()
	{
		if( _btn == null)
		{
			return;
		}
		_btn.isEnabled = _ItemsRequirementsMet && _WaterRequirementsMet;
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
