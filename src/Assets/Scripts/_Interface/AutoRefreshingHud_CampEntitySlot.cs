/*
 * Keeps a camp slot's HUD in step with the slot and the character in it. Setting TargetSlot moves
 * listeners from the old slot to the new one, and the slot's in/out events then push the slot's
 * real assigned character into TargetCharacter. Setting TargetCharacter rewires the level-up
 * listeners and refreshes the skill display and state gauges. RefreshContentLevelUp shows or hides
 * a level-up notification, which is loaded from Resources on first use and reused afterwards. When
 * the HUD shows the dragged character's info, it follows the slot manager's picking-character
 * event instead of the slot's in/out events.
 */
using System;
using UnityEngine;

public class AutoRefreshingHud_CampEntitySlot : TPBehavior
{
	[SerializeField] protected CharacterSkillDisplay _skillDisplay;
	[SerializeField] protected CharacterStateGauge[] _stateDisplays;

	[SerializeField] protected Vector2 _notifLevelUpOffset;
	[SerializeField] protected bool _isDraggedCharInfo;
	[SerializeField] protected string _levelUpNotifName;

	protected CampEntitySlot _targetSlot;
	protected CharacterEntity _targetCharacter;

	/// <summary>
	/// Created by the first InstanceNotif(true) call and kept afterwards; later calls only change
	/// its active state.
	/// </summary>
	protected GameObject _notifLvlUpGO;

	protected override void Awake()
	{
		base.Awake();
		InitStatesDisplays();
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		RefreshContentLevelUp();
	}

	#region Notifs instantiations
	/// <summary>
	/// Passing true loads the prefab named by _levelUpNotifName from
	/// Prefabs/Interface/Notifications on the first call, parents it to this HUD's parent and gives
	/// it a back-reference to this HUD. Passing false only deactivates an existing instance and
	/// never creates one.
	/// </summary>
	public void InstanceNotif(bool setActive)
	{
		if (setActive)
		{			
			if (_notifLvlUpGO == null)
			{
				_notifLvlUpGO = Instantiate(Resources.Load(string.Format(@"Prefabs/Interface/Notifications/{0}", _levelUpNotifName)), transform.parent) as GameObject;

				_notifLvlUpGO.transform.localScale = Vector3.one;
                _notifLvlUpGO.AddComponentIfMissing<NotifLvlUpOpenPopup>().SlotHud = this; 
            }
			_notifLvlUpGO.SetActive(true);
		}
		else if (_notifLvlUpGO != null)
		{
			_notifLvlUpGO.SetActive(false);
		}
	}
	#endregion

	#region Properties
	public CampEntitySlot TargetSlot
	{
		get
		{
			return _targetSlot;
		}

		set
		{
			// Listeners come off the outgoing slot before _targetSlot is replaced, so the old slot
			// stops calling into this HUD.
			if (_targetSlot != null)
			{
				// A dragged-info HUD never subscribed to the slot's in/out or picking-mode events,
				// so for it only the owner's full-refresh listener is removed.
				if (!IsDraggedCharInfo)
				{
					_targetSlot._OnCharacterIn.RemoveListener(SetTargetCharWithSlotAssignedChar);
					_targetSlot._OnCharacterOut.RemoveListener(SetTargetCharWithSlotAssignedChar);

					if (!String.IsNullOrEmpty(_levelUpNotifName))
					{
						TPSingleton<CampEntitiesSlotsManager>.Get()._OnSlotPickingModeChanged.RemoveListener(ActivateNotif);
					}
				}

				_targetSlot._OwnerEntity._OnShouldRefreshMyHudCompletely.RemoveListener(RefreshEverything);
			}

			_targetSlot = value;
			// Runs after the assignment so that a FollowElement on this object tracks the new
			// slot, or null.
			SetFollowElementTarget();

			if (_targetSlot != null)
			{
				if (!IsDraggedCharInfo)
				{
					_targetSlot._OnCharacterIn.AddListener(SetTargetCharWithSlotAssignedChar);
					_targetSlot._OnCharacterOut.AddListener(SetTargetCharWithSlotAssignedChar);

					if (!String.IsNullOrEmpty(_levelUpNotifName))
					{
						TPSingleton<CampEntitiesSlotsManager>.Get()._OnSlotPickingModeChanged.AddListener(ActivateNotif);
					}
				}

				_targetSlot._OwnerEntity._OnShouldRefreshMyHudCompletely.AddListener(RefreshEverything);
			}

			// Runs even when the new slot is null, which resets every gauge to E_StateImpact.None.
			RefreshContentStatesImpact();
		}
	}

	/// <summary>
	/// Parameterless overload that behaves as if false were passed: the notification shows only
	/// when the target character has pending level-ups.
	/// </summary>
	void ActivateNotif() { ActivateNotif(false); }

	/// <summary>
	/// A true value always hides the notification. A false value shows it only when the target
	/// character exists and its _LevelUpCount is above zero. Nothing happens when no notification
	/// name is set.
	/// </summary>
	void ActivateNotif(bool val)
	{
		if (!String.IsNullOrEmpty(_levelUpNotifName))
		{
			if (val)
				InstanceNotif(false);

			else if (_targetCharacter != null && _targetCharacter._LevelUpCount > 0)
				InstanceNotif(true);

			else
				InstanceNotif(false);
		}
	}

	public virtual CharacterEntity TargetCharacter
	{
		get
		{
			return _targetCharacter;
		}

		set
		{
			// The old character's listeners are detached first, so only the current character
			// triggers level-up refreshes.
			if (_targetCharacter != null)
			{
				_targetCharacter._OnLevelUpCountChange.RemoveListener(RefreshContentLevelUp);
                _targetCharacter._OnCurrentSlotChanged.RemoveListener(RefreshContentLevelUp);
            }

			_targetCharacter = value;

			if (_targetCharacter != null)
			{
				RefreshContentSkill();
				RefreshContentStates();

				_targetCharacter._OnLevelUpCountChange.AddListener(RefreshContentLevelUp);
                _targetCharacter._OnCurrentSlotChanged.AddListener(RefreshContentLevelUp);
            }
		}
	}

	/// <summary>
	/// Reads and writes go through _skillDisplay; without one, the getter returns null and the
	/// setter ignores the value.
	/// </summary>
	public DataSkill AssociatedSkill
	{
		get
		{
			if (_skillDisplay == null)
				return null;
			return _skillDisplay.Skill;
		}
		set
		{
			if (_skillDisplay == null)
				return;
			_skillDisplay.Skill = value;
			RefreshContentSkill();
		}
	}

	/// <summary>
	/// Shifts each gauge's NGUI child depths by ten times its index (0, 10, 20, ...), so later
	/// gauges draw above earlier ones. Null entries keep their slot in the numbering.
	/// </summary>
	public virtual void InitStatesDisplays()
	{
		if (_stateDisplays != null)
		{
			for (int i = 0; i < _stateDisplays.Length; i++)
			{
				if (_stateDisplays[i] == null)
					continue;

				TPHelpers.NguiOffsetAllChildrenDepth(_stateDisplays[i].gameObject, i * 10);
			}
		}
	}

	public bool IsDraggedCharInfo
	{
		get
		{
			return _isDraggedCharInfo;
		}
		set
		{
			// Subscriptions change only on a real change of value, so setting the same value twice
			// never adds a second listener to the picking-character event.
			if (_isDraggedCharInfo == value)
				return;

			if (_isDraggedCharInfo)
			{
				TPSingleton<CampEntitiesSlotsManager>.Get()._OnSlotPickingCharacterChanged.RemoveListener(SetTargetCharacter);
			}

			_isDraggedCharInfo = value;

			if (_isDraggedCharInfo)
			{
				TPSingleton<CampEntitiesSlotsManager>.Get()._OnSlotPickingCharacterChanged.AddListener(SetTargetCharacter);
			}
		}
	}

	#endregion

	protected virtual void SetFollowElementTarget()
	{
		FollowElement followElement = GetComponent<FollowElement>();
		if (followElement != null)
		{
			followElement.TargetAsSlot = _targetSlot;
		}
	}

	#region Refresh
	/// <summary>
	/// Needs a slot to run. State impacts refresh first, then the level-up notification, the skill
	/// and the states.
	/// </summary>
	public virtual void RefreshEverything()
	{
		if (TargetSlot == null)
			return;

		RefreshContentStatesImpact();
		RefreshContentLevelUp();
		RefreshContentSkill();
		RefreshContentStates();
	}

	/// <summary>
	/// The skill display is shown only when it holds a skill, and it receives the character before
	/// it is activated. Active state is changed only when it differs.
	/// </summary>
	public virtual void RefreshContentSkill()
	{
		if (TargetCharacter == null)
			return;

		if (_skillDisplay != null)
		{
			if (AssociatedSkill != null)
			{
				_skillDisplay.TargetCharacter = TargetCharacter;

				if (!_skillDisplay.gameObject.activeSelf)
				{
					_skillDisplay.gameObject.SetActive(true);
				}
			}
			else
			{
				if (_skillDisplay.gameObject.activeSelf)
				{
					_skillDisplay.gameObject.SetActive(false);
				}
			}
		}
	}

	public virtual void RefreshContentStates()
	{
		if (_stateDisplays != null)
		{
			for (int i = 0; i < _stateDisplays.Length; i++)
			{
				if (_stateDisplays[i] == null)
					continue;

				_stateDisplays[i].TargetCharacter = TargetCharacter;
			}
		}
	}

	public virtual void RefreshContentStatesImpact()
	{
		if (_stateDisplays != null)
		{
			for (int i = 0; i < _stateDisplays.Length; i++)
			{
				if (_stateDisplays[i] == null)
					continue;

				// Each gauge gets the impact that the slot's action has on its StateId, or None
				// when there is no slot or no action.
				_stateDisplays[i].Impact = TargetSlot != null && TargetSlot._Action != null ? TargetSlot._Action.GetImpactOnState(_stateDisplays[i].StateId) : E_StateImpact.None;
			}
		}
	}

	public virtual void RefreshContentLevelUp()
	{
		if (TargetCharacter == null)
			return;

		// The notification shows only when the slot's assigned character is set and is the same as
		// its real assigned character. Any other case, including no slot, hides it.
		if (TargetSlot != null && TargetSlot._RealAssignedCharacter != null && TargetSlot.AssignedCharacter != null && TargetSlot.AssignedCharacter == TargetSlot._RealAssignedCharacter)
		{
			if (!String.IsNullOrEmpty(_levelUpNotifName))
			{
				InstanceNotif(TargetCharacter._LevelUpCount > 0);
				if (_notifLvlUpGO != null)
				{
					// Makes the notification follow the character entity rather than the slot.
					_notifLvlUpGO.AddComponentIfMissing<FollowElement>().TargetAsEntity = _targetCharacter;
				}
			}
		}
		else
		{
			if (!String.IsNullOrEmpty(_levelUpNotifName))
			{
				InstanceNotif(false);
			}
		}

	}
	#endregion

	/// <summary>
	/// Slot in/out callback: the target becomes whatever character the slot really holds, which may
	/// be null.
	/// </summary>
	public void SetTargetCharWithSlotAssignedChar(CampEntitySlot slot)
	{
		TargetCharacter = slot._RealAssignedCharacter;
	}

	public void SetTargetCharacter(CharacterEntity character)
	{
		TargetCharacter = character;
	}
}
