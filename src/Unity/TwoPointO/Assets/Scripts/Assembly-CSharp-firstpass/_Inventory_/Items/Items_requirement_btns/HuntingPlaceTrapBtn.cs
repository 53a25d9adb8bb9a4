/*
 * Enables the trap button when item requirements hold and the hunting popup reports at least one
 * empty trap. It re-evaluates whenever trap state changes.
 */
using UnityEngine;

public class HuntingPlaceTrapBtn : ItemRequiringBtn
{
	// debug data for the inspector
	public HuntingPlaceTrapBtnDebug DbgDataHuntingPlaceTrapBtn;

	[System.Serializable] public class HuntingPlaceTrapBtnDebug
	{
	}
	// end of debug data for the inspector

	protected override void SubscribeToTargetEvents()
	{
		base.SubscribeToTargetEvents();

		TPSingleton<Logic>.Get().PopupsRef.HuntingPopup._OnTrapStateChanged.AddListener(OnTrapsStateChanged);
	}

	public override void RefreshState()
	{
		if( _btn == null || _targetEffectList == null)
		{
			return;
		}
		_btn.isEnabled = _ItemsRequirementsMet && TPSingleton<Logic>.Get().PopupsRef.HuntingPopup._EmptyTraps.Count > 0;
	}

	protected void OnTrapsStateChanged()
	{
		RefreshState();
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
