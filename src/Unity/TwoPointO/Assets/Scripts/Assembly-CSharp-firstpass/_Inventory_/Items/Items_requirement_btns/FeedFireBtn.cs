/*
 * Enables the button when the required items are held and the fire is lit but not at full
 * intensity. It re-evaluates on every fire intensity change, besides inventory changes.
 */
using UnityEngine;

public class FeedFireBtn : ItemRequiringBtn
{
	// debug data for the inspector
	public FeedFireBtnDebug FeedFireBtnDebugData;

	[System.Serializable] public class FeedFireBtnDebug
	{
	}
	// end of debug data for the inspector

	protected override void SubscribeToTargetEvents()
	{
		base.SubscribeToTargetEvents();
		TPSingleton<FireIntensityManager>.Get()._OnFireIntensityChanged.AddListener(OnFireIntensityChanged);
	}

	public override void RefreshState()
	{
		if( _btn == null)
		{
			return;
		}
		_btn.isEnabled = _ItemsRequirementsMet && TPSingleton<FireIntensityManager>.Get()._IsFireIntensityFull == false && TPSingleton<FireIntensityManager>.Get()._IsFireLit;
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
