/*
 * Drives one character's entry in the camp side bar by binding the portrait, state gauges, skill
 * display and level-up button to a CharacterEntity. It keeps the activity label and stat-impact
 * hints in step with the character's slot: SetContent listens for slot changes, and each slot
 * change moves a second listener onto the new slot's action, so both events end in
 * RefreshActivity. Horizontal drags go to the character, while vertical or leftward drags, presses
 * and scrolls are relayed to the side bar's scroll view.
 */
using UnityEngine;
using System;

/// <summary>
/// Script that allows for all the interactions with a character's image in the side bar 
/// </summary>
public class CharacterSideBarEntry : TPBehavior
{
    [Serializable]
    public class CharacterSideBarEntryDebug {}
	public CharacterSideBarEntryDebug CustomDebug;
	
    public CharacterEntity _Character { get; protected set; } 

	#region Virtual fields

	[SerializeField]
	protected CharacterPortrait _portrait = null;
	[SerializeField]
	protected UILabel _activityLbl = null;
	[SerializeField]
	protected UIDragScrollView _dragScrollView = null;
	[SerializeField]
	protected LvlUpNotifButton _lvlUpNotifButton = null;

	protected CampEntitySlot _currentSlot = null;

	protected const float ScrollAngle = 45; // In degrees

	private bool _currentDragIsHorizontalMode = false; 
	private bool _dragStartApplied = false;

	protected CharacterSkillDisplay _skillDisplay = null;

	#endregion



	/// <summary>
	/// Gets the content from too entity
	/// </summary>
	public void SetContent (CharacterEntity character)
	{
		// Unhooks from the previous character first so a reused entry doesn't refresh for two
		// characters.
		if (_Character != null)
		{
			_Character._OnCurrentSlotChanged.RemoveListener(OnCharacterCurrentSlotChanged);
		}

		_Character = character;

		_Character._OnCurrentSlotChanged.AddListener(OnCharacterCurrentSlotChanged);

		_portrait.SetContent(_Character);

		CharacterStateGauge[] gauges = GetComponentsInChildren<CharacterStateGauge>();
        if (gauges != null)
        {
            foreach (CharacterStateGauge gauge in gauges)
                gauge.TargetCharacter = _Character;
        }
		// Includes inactive children because RefreshActivity switches the skill display off when
		// the activity has no skill.
		_skillDisplay = GetComponentInChildren<CharacterSkillDisplay>(true);
        _skillDisplay.TargetCharacter = _Character;
		_lvlUpNotifButton.SetContent(character);

		// Hooks the current slot's action and fills the activity label right away, without waiting
		// for a slot change.
		OnCharacterCurrentSlotChanged();
	}

	/// <summary>
	/// When he character changes slot, we display its next activity, or last activity if it is the
	/// end of the day
	/// </summary>
	public void RefreshActivity ()
	{
		// At night the label is left untouched, so it keeps showing the last activity of the day.
		if (_activityLbl == null || Logic.Get(false).CampRoom == null || DayManager.Get(false)._IsNight)
		{
			return;
		}

		// With no slot the character is shown as being in the camp entity named "Shelter".
		_activityLbl.text = 
			(_Character.CurrentSlot != null)? 
			_Character.CurrentSlot._OwnerEntity._Name
			: Logic.Get(false).CampRoom.GetCampEntity("Shelter")._Name;

		//
		// Handle stats impact display
		//
		CharacterStateGauge[] gauges = GetComponentsInChildren<CharacterStateGauge>();
		if ( _Character.CurrentSlot != null && _Character.CurrentSlot._Action != null )
		{
			if (gauges != null)
			{
				// Each gauge gets the action's impact on its own state id.
				foreach (CharacterStateGauge gauge in gauges)
					gauge.Impact = (_Character.CurrentSlot._Action != null)? _Character.CurrentSlot._Action.GetImpactOnState(gauge.StateId) : E_StateImpact.None;
			}
			
			if (_skillDisplay != null)
			{
				_skillDisplay.gameObject.SetActive( _Character.CurrentSlot._Action._AssociatedSkill != null );
				_skillDisplay.AssociatedSkill = _Character.CurrentSlot._Action._AssociatedSkill;
			}
		}
		else // There is no activity impact => enforce neutral color
		{
			foreach (CharacterStateGauge gauge in gauges)
				gauge.Impact = E_StateImpact.None;
			_skillDisplay.gameObject.SetActive( false );
		}
	}
	
	#region Events

	//
	// Character actions
	//

	protected void OnCharacterCurrentSlotChanged ()
	{
		// Moves the RefreshActivity listener from the old slot's action to the new one, so changes
		// to the action redraw this entry.
		if (_currentSlot != null && _currentSlot._Action != null)
		{
			_currentSlot._Action._OnImportantThingsChanged.RemoveListener(RefreshActivity);
        }

		_currentSlot = _Character.CurrentSlot;

		if (_currentSlot != null && _currentSlot._Action != null)
		{
			_currentSlot._Action._OnImportantThingsChanged.AddListener(RefreshActivity);
		}

		RefreshActivity();
	}

	public void OnFocusBtnClicked ()
	{
		Logic.Get(false).CampHudMiscRef.CharactersSideBar.AutoScrollToCharacterBtnCallback(_Character);
	}

	public void OnCharSheetBtnClicked ()
	{
		Logic.Get(false).CampHudMiscRef.CharactersSideBar.OpenCharSheetBtnCallback(_Character);
	}

	public void OnUseItemBtnClicked ()
	{
		Logic.Get(false).CampHudMiscRef.CharactersSideBar.OpenUseItemPopupCallback(_Character);
	}

	/// <summary>
	/// Presses on the entry are relayed to the scroll view so the list can still be dragged from
	/// here.
	/// </summary>
	private void OnPress(bool pressed){
		if (_dragScrollView != null)
		{
			UICamera.Notify(_dragScrollView.gameObject, "OnPress", pressed);	
		}
	}

	public void OnClick()
	{
		// A click toggles the character's simulated drag: any click ends it, but only touch ID -2,
		// NGUI's right mouse button, starts one.
		if (_Character.SimulateDrag) {
			_Character.SimulateDrag = false;
		}
		else
		if (UICamera.currentTouchID	== -2)
			{
			_Character.SimulateDrag = true;
		}
	}
	
	private void InternalOnDragStart(bool isHorizontal){
			_dragStartApplied = true;

			_currentDragIsHorizontalMode = isHorizontal;	
			if (_currentDragIsHorizontalMode)
			{
				_Character.OnDragStart();
			}
	}
	
	/// <summary>
	/// The first drag event fixes the mode for the whole drag. ScrollAngle 45 gives tan = 1, so
	/// delta (3, -6) has ratio 0.5 and scrolls the list, while delta (5, 2) has ratio 2.5 and drags
	/// the character. Any leftward delta scrolls, and if the scroll view can't move vertically
	/// every drag goes to the character.
	/// </summary>
	public void OnDrag(Vector2 delta)
	{
		if (!_dragStartApplied){
			if ( _dragScrollView.scrollView.shouldMoveVertically && 
					( 	delta.x < 0 || 
						( delta.y != 0 && Mathf.Abs(delta.x)/Mathf.Abs(delta.y) < Mathf.Tan (ScrollAngle * Mathf.Deg2Rad))
					) ) {
				InternalOnDragStart(false);
			}else{
				InternalOnDragStart(true);
			}
		}

		if (_currentDragIsHorizontalMode){
			_Character.OnDrag();
		}else{
			if (_dragScrollView != null)
			{
				UICamera.Notify(_dragScrollView.gameObject, "OnDrag", delta);
			}
		}
	}
	

	public void OnDragEnd()
	{
		// Clears the flag so the next drag is classified again.
		_dragStartApplied = false;
		if (_currentDragIsHorizontalMode){
			_Character.OnDragEnd();
		}
	}
	
	/// <summary>
	/// Mouse-wheel input is relayed to the scroll view in the same way as presses.
	/// </summary>
	private void OnScroll(float delta){
		if (_dragScrollView != null)
		{
			UICamera.Notify(_dragScrollView.gameObject, "OnScroll", delta);
		}
	}
	
	#endregion

	#region hack to force retranslate onEnable (really don't know why it's not done automatically by the
	/// <summary>
	/// Called by NGUI localization so RefreshActivity redraws the activity label in the current
	/// language.
	/// </summary>
	private void OnLocalize(){
		RefreshActivity();
	}

	#endregion

	#region Debug and custom methods

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

	#endregion
}
