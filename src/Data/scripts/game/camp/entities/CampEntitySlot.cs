/*
 * A clickable spot on a camp entity where a character can be placed, holding hover visuals,
 * placement settings for the placed character and stat impact tables. Awake registers the slot
 * with the slots manager and subscribes to night start, and Init then binds the owning entity that
 * the later handlers and properties rely on. Hover and drag input swap the visuals, track the
 * character the slots manager is currently picking, and ask the owner to refresh its HUD.
 * Assigning a character moves the owner's skill, state and trait handlers from the old character
 * to the new one and raises the out and in events.
 */
using UnityEngine;
using ObdeVo;

public class CampEntitySlot : TPBehavior
{
	#region Member vars
	[System.Serializable]
	public class UiSettings
	{
		[Tooltip("Optional override of the slot's display name.\nIf not set, it will use the Camp Entity's Action name.")]
		public string LocId = string.Empty;
		public Vector2 NameDisplayOffset = new Vector2(0, 50);
	}

	[SerializeField] protected UiSettings _uiSettings;

	[System.Serializable]
	public class VisualsSettings
	{
		public DataColor HaloColorNormal;
		public DataColor HaloColorOnHover;

		public DataColor CircleColorNormal;
		public DataColor CircleColorOnHover;

		public DataColor IconColorNormal;
		public DataColor IconColorOnHover;

		/// <summary>
		/// Applied only to the icon renderer's transform; ScaleNormal.x also sets the collider
		/// resize ratio in Awake.
		/// </summary>
		public Vector3 ScaleNormal = new Vector3(1, 1, 1);
		public Vector3 ScaleOnHover = new Vector3(1, 1, 1);
	}

	[SerializeField] protected VisualsSettings _visualsSettings;

	[System.Serializable]
	public class AssignedCharacterSettings
	{
		[Tooltip("Z Order applied to the assigned characters' visuals, staring at given value + 1.\n It is advised to keep a good range between different slots (+-50) so that it will accomodate all the sub-sprites of the character, and possibly some additional scenery stuff inbetween")]
		public int ContentDisplayZOrder;
		public E_CharacterPose CharacterPose;
		public E_CharacterDirection CharacterDirection;
		
		public float CharacterScale = 1;
		public Vector3 CharacterDisplayOffset = Vector3.zero;

		[Tooltip("Tint applied to the assigned character.")]
		public Color Tint = Color.white;
	}

	[SerializeField] protected AssignedCharacterSettings _assignedCharacterSettings;
	[SerializeField] protected Transform _dleTargetOverride;
	[SerializeField] protected string[] _activateArrowOnQuestIds;

	[SerializeField] protected SpriteRenderer _iconRenderer;
	[SerializeField] protected SpriteRenderer _haloRenderer;
	[SerializeField] protected SpriteRenderer _circleRenderer;

	/// <summary>
	/// The defaults hold one entry per character state, each with no impact; the array is read
	/// through _ImpactOnStates.
	/// </summary>
	[SerializeField] protected StateImpact[] _impactOnStates = new StateImpact[]
	{
		new StateImpact("Hunger", E_StateImpact.None),
		new StateImpact("Fatigue", E_StateImpact.None),
		new StateImpact("Sickness", E_StateImpact.None),
		new StateImpact("Injury", E_StateImpact.None),
		new StateImpact("Depression", E_StateImpact.None),
	};

	[SerializeField] protected StateImpact[] _impactOnSkills;

	protected CharacterEntity _assignedCharacter;
	protected SpriteRenderer _spriteRenderer;
	/// <summary>
	/// Set while a picked character hovers this slot; the AssignedCharacter getter returns it in
	/// place of the stored character.
	/// </summary>
	CharacterEntity _characterBeingDraggedOverMe;
	/// <summary>
	/// Sprite height in world units, cached in Awake so GetTop can reach the sprite's top without
	/// rereading the bounds.
	/// </summary>
	float _boundHeight;

	/// <summary>
	/// Both events are created lazily by their property getters, so code that invokes them never
	/// meets a null event.
	/// </summary>
	private CampSlotEvent _onCharacterIn, _onCharacterOut;
	#endregion

	#region Properties
	public StateImpact[] _ImpactOnStates { get { return _impactOnStates; } }
	public StateImpact[] _ImpactOnSkills { get { return _impactOnSkills; } }

	//
	// Owner Entity
	//
	public CampEntity _OwnerEntity { get; protected set; }
	#endregion

	#region Base Stuff
	/// <summary>
	/// Switches the icon scale and the halo, icon and circle colors between the normal and the
	/// hover set; if any of the six colors is unassigned, nothing at all changes.
	/// </summary>
	private void ModifyVisuals(bool OnHover = false)
	{
		if (_visualsSettings.HaloColorNormal == null) return;
		if (_visualsSettings.HaloColorOnHover == null) return;
		if (_visualsSettings.IconColorNormal == null) return;
		if (_visualsSettings.IconColorOnHover == null) return;
		if (_visualsSettings.CircleColorNormal == null) return;
		if (_visualsSettings.CircleColorOnHover == null) return;

		if (!OnHover)
		{
			_iconRenderer.transform.localScale = _visualsSettings.ScaleNormal;
			_haloRenderer.color = _visualsSettings.HaloColorNormal._Color;
			_iconRenderer.color = _visualsSettings.IconColorNormal._Color;
			_circleRenderer.color = _visualsSettings.CircleColorNormal._Color;
		}
		else
		{
			_iconRenderer.transform.localScale = _visualsSettings.ScaleOnHover;
			_haloRenderer.color = _visualsSettings.HaloColorOnHover._Color;
			_iconRenderer.color = _visualsSettings.IconColorOnHover._Color;
			_circleRenderer.color = _visualsSettings.CircleColorOnHover._Color;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		_spriteRenderer = GetComponent<SpriteRenderer>();
		// Registration happens before the owner is known, so _OwnerEntity stays null until Init
		// runs.
		TPSingleton<CampEntitiesSlotsManager>.Get().AddSlot(this);
		AssignedCharacter = null;

		// The listener stays for the object's life; OnNightStart detaches the owner's handlers
		// from the character each night.
		TPSingleton<DayManager>.Get()._OnNightStarted.AddListener(OnNightStart);

		_boundHeight = _spriteRenderer.bounds.size.y;

		// The resizer exists only long enough to run once: Ratio undoes the normal icon scale,
		// e.g. a ScaleNormal.x of 2 gives 0.5, and the component is then destroyed.
		var tmpColResizer = TPHelpers.AddComponentIfMissing<CharactersCollidersResizer>(gameObject);
		tmpColResizer.Ratio = 1f / _visualsSettings.ScaleNormal.x;
		tmpColResizer.Execute();
		Destroy(tmpColResizer);
	}

	/// <summary>
	/// Must run before any character is assigned or hovered, since the AssignedCharacter setter and
	/// OnHover use _OwnerEntity.
	/// </summary>
	public virtual void Init(CampEntity ownerEntity)
	{
		base.Init();
		_OwnerEntity = ownerEntity;

		ModifyVisuals();
	}

	#region Properties
	// Id key is built as following: "CampEntity.name|slotIndex"
	public string _Id { get { return string.Format("{0}|{1}", _OwnerEntity.name, _OwnerEntity._Slots.FindIndex(slot => slot == this)); } }
	/// <summary>
	/// When LocId is empty the owner's action name is used; otherwise LocId is looked up through
	/// Localization.
	/// </summary>
	public string _Name { get { return string.IsNullOrEmpty(_uiSettings.LocId) ? _OwnerEntity._ActionName : Localization.Get(_uiSettings.LocId); } }
	#endregion

	/// <summary>
	/// The sprites, the collider hits and this component's own Unity callbacks all follow the one
	/// flag.
	/// </summary>
	public void Enable(bool enable)
	{
		_spriteRenderer.enabled = enable;
		_haloRenderer.enabled = enable;
		_circleRenderer.enabled = enable;

		GetComponent<Collider2D>().enabled = enable;
		this.enabled = enable;
	}
	#endregion

	#region UI Stuff
	/// <summary>
	/// Overridable so a subclass can expose a different action than the owner's default one.
	/// </summary>
	public virtual CampEntityAction _Action { get { return _OwnerEntity._Action; } }

	//NGUI Stuff - Needs to know how the camera has moved to give the right screen coore
	public Vector2 GetTop(bool nguiSpace = false, bool addDisplayOffset = false)
	{
		// Moves up by the part of the sprite height above its pivot: a height of 2 with pivot y
		// 0.5 gives 1 unit, and pivot y 0 gives 2 units.
		Vector2 tmpResult = Camera.main.WorldToViewportPoint(_spriteRenderer.transform.position + new Vector3(0, _boundHeight * (1 - TPHelpers.GetSpritePivot(_spriteRenderer.sprite).y), 0));
		if (nguiSpace) tmpResult = TPSingleton<WorldToUiSpaceConverter>.Get().ViewportToNGUISpace(tmpResult);
		// The offset is added after any conversion, so it is in the units of whichever space is
		// returned.
		if (addDisplayOffset) tmpResult += _uiSettings.NameDisplayOffset;
		return tmpResult;
	}

	public Transform _DleTargetOverride { get { return _dleTargetOverride; } }

	//
	// Assigned Character
	//
	public virtual CharacterEntity AssignedCharacter
	{
		get
		{
			// While a character is dragged over the slot, readers see that character instead of
			// the stored one; _RealAssignedCharacter bypasses this.
			if (_characterBeingDraggedOverMe != null) return _characterBeingDraggedOverMe;
			return _assignedCharacter;
		}

		set
		{
			// Only one character at a time: to replace a character, assign null first, because a
			// non-null value over an existing one is ignored.
			if (_assignedCharacter != null && value != null)
			{
				return;
			}

			var tmpOldChar = _assignedCharacter;
			_assignedCharacter = value;

			// The out event fires after the old character's handlers are detached, and the in
			// event fires before the new character's handlers are attached.
			if (tmpOldChar != null)
			{
				tmpOldChar._OnSkillValueChanged.RemoveListener(_OwnerEntity.OnAssignedCharacterSkillChange);
				tmpOldChar._OnStateValueChanged.RemoveListener(_OwnerEntity.OnAssignedCharacterStateChange);
				tmpOldChar.TraitAdded -= _OwnerEntity.OnAssignedCharacterTraitsChange;
				tmpOldChar.TraitRemoved -= _OwnerEntity.OnAssignedCharacterTraitsChange;

				_OnCharacterOut.Invoke(this);
			}

			if (_assignedCharacter != null)
			{
				_OnCharacterIn.Invoke(this);

				_assignedCharacter._OnSkillValueChanged.AddListener(_OwnerEntity.OnAssignedCharacterSkillChange);
				_assignedCharacter._OnStateValueChanged.AddListener(_OwnerEntity.OnAssignedCharacterStateChange);
				_assignedCharacter.TraitAdded += _OwnerEntity.OnAssignedCharacterTraitsChange;
				_assignedCharacter.TraitRemoved += _OwnerEntity.OnAssignedCharacterTraitsChange;
			}
		}
	}

	public virtual CharacterEntity _RealAssignedCharacter { get { return _assignedCharacter; } }
	public virtual bool _IsCharacterOver { get { return _characterBeingDraggedOverMe != null; } }

	public CampSlotEvent _OnCharacterIn
	{
		get
		{
			if (_onCharacterIn == null) _onCharacterIn = new CampSlotEvent();
			return _onCharacterIn;
		}
	}

	public CampSlotEvent _OnCharacterOut
	{
		get
		{
			if (_onCharacterOut == null) _onCharacterOut = new CampSlotEvent();
			return _onCharacterOut;
		}
	}

	public int _ContentDisplayLayer { get { return _assignedCharacterSettings.ContentDisplayZOrder + 1; } }
	public E_CharacterPose _CharacterPose { get { return _assignedCharacterSettings.CharacterPose; } }
	public E_CharacterDirection _CharacterDirection { get { return _assignedCharacterSettings.CharacterDirection; } }
	/// <summary>
	/// Spreads the single float over all three axes, e.g. 1.5 gives (1.5, 1.5, 1.5).
	/// </summary>
	public Vector3 _CharacterScale { get { return new Vector3(_assignedCharacterSettings.CharacterScale, _assignedCharacterSettings.CharacterScale, _assignedCharacterSettings.CharacterScale); } }
	public Vector3 _CharacterPos { get { return _transform.position + _assignedCharacterSettings.CharacterDisplayOffset; } }
	public Color _CharacterTint { get { return _assignedCharacterSettings.Tint; } }
	#endregion

	#region Tweaks
	/// <summary>
	/// Detaches the owner's handlers at nightfall without clearing the assignment, so the character
	/// stays in the slot and no out event fires.
	/// </summary>
	void OnNightStart()
	{
		if (AssignedCharacter != null && _OwnerEntity != null)
		{
			AssignedCharacter._OnSkillValueChanged.RemoveListener(_OwnerEntity.OnAssignedCharacterSkillChange);
			AssignedCharacter._OnStateValueChanged.RemoveListener(_OwnerEntity.OnAssignedCharacterStateChange);
			AssignedCharacter.TraitAdded -= _OwnerEntity.OnAssignedCharacterTraitsChange;
			AssignedCharacter.TraitRemoved -= _OwnerEntity.OnAssignedCharacterTraitsChange;
		}
	}
	#endregion

	#region Public Inputs Only

	#region UICharacter Inputs
	//
	// Hover
	//
	public void OnHoverOver()
	{
		OnHover(true);
	}

	public void OnHoverOut()
	{
		OnHover(false);
	}

	public void OnHover(bool isOver)
	{
		if (isOver)
		{
			ModifyVisuals(true);

			TPSingleton<SoundManager>.Get().PlayCharacterHoverOnSlotSound();
			// Captures whichever character the manager is picking; if that is null, the getter
			// falls back to the stored character.
			_characterBeingDraggedOverMe = TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingCharacter;
			// While hovered, a picking-mode change calls this method back with the new flag, so a
			// change to false clears the hover state.
			TPSingleton<CampEntitiesSlotsManager>.Get()._OnSlotPickingModeChanged.AddListener(OnHover);
		}
		else
		{
			ModifyVisuals(false);

			_characterBeingDraggedOverMe = null;
			TPSingleton<CampEntitiesSlotsManager>.Get()._OnSlotPickingModeChanged.RemoveListener(OnHover);
		}


		// Runs on both enter and exit, so the owner's HUD follows the dragged character and its
		// removal.
		_OwnerEntity.RefreshHudInfoOnDraggedChar(this);
	}

	//
	// Hover
	//
	public void OnDragOver()
	{
		// Dragging over the slot is handled exactly like hovering it.
		OnHoverOver();
	}

	public void OnDragOut()
	{
		OnHoverOut();
	}

	//
	// Click
	//
	public void OnClick()
	{
		if (_extendedDebug.Logs) TPDebug.Log("OnClick", this);

		// In picking mode a click ends the picked character's simulated drag and clears this
		// slot's hover state; outside picking mode a click only logs.
		if (TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingMode)
		{
			TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingCharacter.SimulateDrag = false;
			OnHoverOut();
		}
	}

	//
	// Drag
	//
	public void OnDragStart()
	{
		if (_extendedDebug.Logs) TPDebug.Log("OnDragStart", this);

		// Starting a drag on the slot is treated as a click.
		OnClick();
	}
	#endregion
	#endregion

	#region Inspector
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

	[System.Serializable]
	public class CampEntityDebug
	{
	}
	#endregion
}
