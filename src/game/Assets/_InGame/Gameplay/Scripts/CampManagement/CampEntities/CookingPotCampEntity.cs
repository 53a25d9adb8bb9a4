/*
 * Camp entity for the cooking pot. Init makes the cooking popup's hide event refresh the HUD name,
 * and makes each time advance reset the food waiting to be cooked unless cooking can still run.
 */
using UnityEngine;

public class CookingPotCampEntity : CampEntity
{
	public override void Init()
	{
		base.Init();
		TPSingleton<Logic>.Get(false).PopupsRef.CookingPopup.Events.OnHide.AddListener(new UnityEngine.Events.UnityAction(RefreshHUD));
		TPSingleton<DayManager>.Get(false)._OnAdvanceTime.AddListener(new UnityEngine.Events.UnityAction<bool>(OnAdvanceTime));
	}

	public void RefreshHUD()
	{
		_hudInfo.RefreshContentName();
	}

	public override bool _NeedsToExecuteAction
	{
		get
		{
			if(!gameObject.activeSelf)
				return false;
			return _HasAssignedCharacters && TPSingleton<Cooking>.Get(false)._IsThereEnoughFireToCook && TPSingleton<Cooking>.Get(false)._NbFoodToBeCooked > 0;
		}
	}

	private void OnAdvanceTime(bool advancingTime)
	{
		if(!advancingTime)
			return;
		// Queued food survives a time advance only when cooking can still run and it is not yet
		// before night; in every other case it is reset.
		if(_NeedsToExecuteAction && !TPSingleton<DayManager>.Get(false)._IsBeforeNight)
			return;
		TPSingleton<Cooking>.Get(false).ResetFoodToBeCooked();
	}
}
