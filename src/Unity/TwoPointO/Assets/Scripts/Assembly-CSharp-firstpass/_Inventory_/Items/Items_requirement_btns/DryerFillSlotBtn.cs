/*
 * Enables the button when item requirements hold and the dryer popup has at least one empty slot
 * of the configured kind, meal or not. Slot changes of the other kind are ignored.
 */
using UnityEngine;

public class DryerFillSlotBtn : ItemRequiringBtn
{
	[SerializeField] protected bool _isMeal = true;

	// debug data for the inspector
	public DryerFillSlotBtnDebug DbgDataDryerFillSlotBtn;

	[System.Serializable] public class DryerFillSlotBtnDebug
	{
	}
	// end of debug data for the inspector

	protected override void SubscribeToTargetEvents()
	{
		base.SubscribeToTargetEvents();
		TPSingleton<Logic>.Get().PopupsRef.DryerPopup._OnSlotStateChanged.AddListener(OnSlotStateChanged);
	}

	public override void RefreshState()
	{
		// Also returns when no effect list was resolved, leaving the button's state untouched.
		if( _btn == null || _targetEffectList == null)
		{
			return;
		}
		_btn.isEnabled = _ItemsRequirementsMet && TPSingleton<Logic>.Get().PopupsRef.DryerPopup.GetEmptySlots(_isMeal).Count > 0;
	}

	protected void OnSlotStateChanged(bool isMeal)
	{
		if(isMeal == _isMeal)
		{
			RefreshState();
		}
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
