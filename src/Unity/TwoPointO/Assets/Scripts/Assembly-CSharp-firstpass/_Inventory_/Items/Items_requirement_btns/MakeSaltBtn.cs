using UnityEngine;

/// <summary>
/// Also requires the fire intensity to cover the fire effect at _fireIntensityEffectIndex.
/// </summary>
public class MakeSaltBtn : WaterRequiringBtn
{
	[SerializeField] protected int _fireIntensityEffectIndex = 1; //for the debug of the requirement (absolute also)

	// debug data for the inspector
	public MakeSaltBtnDebug DbgDataMakeSaltBtn;

	[System.Serializable] public class MakeSaltBtnDebug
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
	    // Fire Value must be at least the absolute estimated y, so a y of -20 needs 20 or more.
	    _btn.isEnabled = _ItemsRequirementsMet && _WaterRequirementsMet && TPSingleton<FireIntensityManager>.Get().Value >= Mathf.Abs(_targetEffectList.GetEstimatedResults(null, _fireIntensityEffectIndex).y);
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
