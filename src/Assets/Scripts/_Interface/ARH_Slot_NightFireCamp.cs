using UnityEngine;

/// <summary>
/// Slot HUD of the night fire camp (under Logic.CampHudMiscRef.NightTimeArhContainer):
/// shows the states of the character sitting by the fire and the impact the current night step has on them.
/// </summary>
public class ARH_Slot_NightFireCamp : AutoRefreshingHud_CampEntitySlot
{
	[Header("Night")]
	[SerializeField, Tooltip("State impacted while the food is shared")]
	protected string _foodSharingStateId = "Hunger";

	public bool _FoodSharing { get; protected set; }

	public override void RefreshContentStatesImpact()
	{
		if (_FoodSharing)
		{
			RefreshContentStatesImpactForFoodSharing(true);
			return;
		}

		if (TargetSlot == null || TargetCharacter == null || TargetCharacter._IsDead)
		{
			SetAllStatesImpact(E_StateImpact.None);
			return;
		}

		base.RefreshContentStatesImpact();
	}

	/// <summary>
	/// While the food is shared, only the food sharing state is highlighted, for the characters who can eat.
	/// </summary>
	public void RefreshContentStatesImpactForFoodSharing(bool enable)
	{
		_FoodSharing = enable;
		if (!enable)
		{
			RefreshContentStatesImpact();
			return;
		}

		SetAllStatesImpact(E_StateImpact.None);

		if (_stateDisplays == null || TargetCharacter == null || TargetCharacter._IsDead || !TargetCharacter._CanEat)
			return;

		for (int i = 0; i < _stateDisplays.Length; i++)
		{
			if (_stateDisplays[i] != null && _stateDisplays[i].StateId == _foodSharingStateId)
				_stateDisplays[i].Impact = E_StateImpact.Positive;
		}
	}

	protected void SetAllStatesImpact(E_StateImpact impact)
	{
		if (_stateDisplays == null)
			return;

		for (int i = 0; i < _stateDisplays.Length; i++)
		{
			if (_stateDisplays[i] != null)
				_stateDisplays[i].Impact = impact;
		}
	}
}
