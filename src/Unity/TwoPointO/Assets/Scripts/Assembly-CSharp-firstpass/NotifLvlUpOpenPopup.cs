/*
 * Opens the character sheet's level-up view for the character held by the linked camp slot HUD,
 * hiding other popups first. Its UIButton is disabled while the day manager advances time.
 */
using UnityEngine;

public class NotifLvlUpOpenPopup : TPBehavior
{
	public AutoRefreshingHud_CampEntitySlot SlotHud;

	// debug data for the inspector
	[Space(10)]	public NotifLvlUpOpenPopupDebug DbgDataNotifLvlUpOpenPopup;
	[System.Serializable] public class NotifLvlUpOpenPopupDebug
	{
	}
	// end of debug data for the inspector

	protected override void Awake()
	{
		base.Awake();
		TPSingleton<DayManager>.Get()._OnAdvanceTime.AddListener(OnDayManagerAdvanceTime);
	}

	public void OnClick()
	{
		// Does nothing when no slot HUD is linked or the slot holds no character.
		if(SlotHud != null && SlotHud.TargetCharacter != null)
		{
			TPSingleton<Logic>.Get().HideAllPopups();
			TPSingleton<Logic>.Get().PopupsRef.CharacterSheetPopup.DisplayAndOpenLvlUp(SlotHud.TargetCharacter);
		}
	}

	protected void OnDayManagerAdvanceTime(bool advancing)
	{
		// The UIButton is looked up on every call, so this game object must carry one.
		GetComponent<UIButton>().isEnabled = !advancing;
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
