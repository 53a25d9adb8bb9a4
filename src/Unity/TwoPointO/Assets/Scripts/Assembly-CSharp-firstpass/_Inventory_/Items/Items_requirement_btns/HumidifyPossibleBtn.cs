/*
 * Enables the button when item and water requirements hold and the linked garden parcel can still
 * take humidity. It refreshes when the parcel's humidity changes.
 */
using UnityEngine;

public class HumidifyPossibleBtn : WaterRequiringBtn
{
	[SerializeField] protected GardenParcel _parcel = null;

	// debug data for the inspector
	public HumidifyPossibleBtnDebug DbgDataHumidifyPossibleBtn;

	[System.Serializable] public class HumidifyPossibleBtnDebug
	{
	}
	// end of debug data for the inspector

	protected override void SubscribeToTargetEvents()
	{
		base.SubscribeToTargetEvents();
		// Requires _parcel to be assigned before Init runs.
		_parcel.HumidityChanged += OnHumidityChanged;
	}

	/// <summary>
	/// Humidity must be strictly below 100, so a parcel at exactly 100 disables the button.
	/// </summary>
	public bool _HumidityRequirementMet { get { return (_parcel._Humidity < 100f); } }

	public override void RefreshState()
	{
		if( _btn == null)
		{
			return;
		}
	    _btn.isEnabled = _ItemsRequirementsMet && _WaterRequirementsMet && _HumidityRequirementMet;
	}

	protected void OnHumidityChanged()
	{
		RefreshState();
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
