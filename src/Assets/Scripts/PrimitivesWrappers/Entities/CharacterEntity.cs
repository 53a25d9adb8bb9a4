/*
 * Models a camp character on top of LivingEntity. It keeps skills, opinions, five state gauges,
 * thirst, XP and level, and traits, and copies each change into a SavedData_Character so the save
 * matches the live values. Awake creates an empty save unless one is already set and builds the
 * five state objects at zero; Init then rebuilds every runtime structure from that save, in a
 * fixed order, so Load must come before Init for a loaded game. The CurrentSlot setter handles
 * placement in the camp, and drag-and-drop moves the character between slots through StartDrag,
 * UpdateDrag and EndDrag. Changes raise lazily created UnityEvents and often add effects-log
 * entries, and the tooltip builders turn the same numbers into localized NGUI-markup text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

using CydaRex;

using ObdeVo.Battle;

using Random = UnityEngine.Random;

/// <summary>
/// Base class for any character entity (PC and NPC)
/// </summary>
public class CharacterEntity : LivingEntity
{
	#region Variables

	#region Unity Inspector

	/// <summary>
	/// Template skill list that InitSkillsDict reads once to fill _skills. It is set to null
	/// afterwards, so it is only usable during the first Init of this instance.
	/// </summary>
	[SerializeField]
	[Header("Skills")]
	private DataCharacterSkills _dataCharacterSkills;

	/// <summary>
	/// Template default opinions that InitOpinionsDict reads once. Like the skill template, it is
	/// set to null after use.
	/// </summary>
	[SerializeField]
	[Header("Opinions")]
	private DataCharacterOpinions _dataCharacterOpinions;

	/// <summary>
	/// Copied into the save statistics when Awake creates a new save, and exposed read-only through
	/// _PersonalizedColor.
	/// </summary>
	[Header("Graphs")]
	[SerializeField]
	protected Color _personalizedColor = Color.white;

	/// <summary>
	/// Source of starting traits and of the level-up trait pool. Unlike the skill and opinion
	/// templates it stays referenced, because InitTraits, GetLevelUpTraitsSelection and SelectTrait
	/// keep drawing from and trimming this pool.
	/// </summary>
	[SerializeField]
	[Header("Traits")]
	private DataCharacterTraits _traitsData;

	/// <summary>
	/// Inspector battle data. GetDataBattleCharacterInfos applies it as a mask onto a freshly built
	/// infos object.
	/// </summary>
	[SerializeField]
	[Header("Battle")]
	protected DataBattleCharacterInfos _battleInfos;

	/// <summary>
	/// Maps a skill value to a tooltip color. GetSkillTooltipText uses it for both the clamped
	/// modified value and the base value.
	/// </summary>
	[Header("Tooltips")]
	[SerializeField]
	private DataFloatToColorTable _tooltipsSkillValueToColor = null;

	/// <summary>
	/// Maps a state value from 0 to 100 to a color, for GetStateTooltipText and
	/// GetColoredStateValue.
	/// </summary>
	[SerializeField]
	private DataFloatToColorTable _tooltipsStateValueToColor = null;

	/// <summary>
	/// Current XP toward the next level. It is only written through _Xp, which copies every value
	/// into the save.
	/// </summary>
	[Header("Level")]

	private float _xp = 0f;

	/// <summary>
	/// Current level. It is only written through _Level, which saves it, may unlock level
	/// achievements and raises _OnXpGained.
	/// </summary>
	private int _level;

	/// <summary>
	/// Level-ups still waiting for a trait choice. LevelUp adds the levels actually gained and
	/// SelectTrait spends one per choice.
	/// </summary>
	private int _levelUpCount = 0;

	/// <summary>
	/// When the CurrentSlot setter leaves a slot outside time advancing, it aims this action at
	/// that slot's owner entity, or at "Shelter" when the entity has no action, so the character
	/// can be sent back there later.
	/// </summary>
	[Header("CampEntitySlots")]
	public CA_SendToCampEntity SendToLastEntityAction;

	/// <summary>
	/// One entry per E_CharacterPose, indexed by TPHelpers.EnumAsIndex. InitGraphs replaces each
	/// prefab entry with its instance, so from then on the array holds scene objects, and
	/// CurrentPose shows exactly one of them.
	/// </summary>
	[SerializeField]
	public GameObject[] PosesGOs;

	/// <summary>
	/// Parent of the pose instances. InitGraphs logs an error and builds no visuals when it is
	/// null.
	/// </summary>
	[SerializeField]
	protected Transform VisualsContainerTR;

	/// <summary>
	/// Read-only through _MainCharacter. The tooltip describes its intended effect.
	/// </summary>
	[Header("Misc")]

	[Tooltip("Main characters cannot be kicked and cause game over if they die")]
	[SerializeField]
	protected bool _mainCharacter = false;

	/// <summary>
	/// Copied into the save statistics when Awake creates a new save.
	/// </summary>
	[Tooltip("Is the character male or female?")]
	[SerializeField]
	protected bool _isMale;

	/// <summary>
	/// While true, _Name returns "???". InitMisc reloads the value from the save, so after Init the
	/// saved flag wins over the inspector value.
	/// </summary>
	[Tooltip("If true, the character's name will remain unknown until scripted to be discovered")]
	[SerializeField]
	protected bool _isNameUnknown = false;

	/// <summary>
	/// Exposed read-only through KickDialogueId.
	/// </summary>
	[SerializeField]
	protected int _kickDialogueId = -1;

	/// <summary>
	/// Number of biography parts, counting part 0. GetBio always adds part 0 and looks up a game
	/// flag for each later part.
	/// </summary>
	[FormerlySerializedAs("_partBioNumber")]
	[Tooltip("In how many parts the biography of this character is divided")]
	[SerializeField]
	protected int _bioPartsAmount;

	#endregion

	#region Internal

	/// <summary>
	/// Stores all character skills.
	/// <para/> Declared as Dict to be able to access skills via their key. 
	/// </summary>
	protected Dictionary<string, DataCharacterSkill> _skills = new Dictionary<string, DataCharacterSkill>();

	/// <summary>
	/// Stores all character opinions.
	/// <para/> Declared as Dict to be able to access opinions via their key. 
	/// </summary>
	protected Dictionary<string, DataCharacterOpinion> _opinions = new Dictionary<string, DataCharacterOpinion>();

	/// <summary>
	/// What is the current post night offset of the Hunger
	/// </summary>
	public float _HungerPostNightOffset { get; protected set; }

	/// <summary>
	/// Like _HungerPostNightOffset, this and the three offsets below are only set in this class by
	/// InitStates, which zeroes them.
	/// </summary>
	public float _FatiguePostNightOffset { get; protected set; }

	public float _SicknessPostNightOffset { get; protected set; }

	public float _InjuryPostNightOffset { get; protected set; }

	public float _DepressionPostNightOffset { get; protected set; }

	/// <summary>
	/// Can the character eat for food sharing ?
	/// </summary>
	public bool _CanEat { get; protected set; }

	/// <summary>
	/// Persistent record that every setter here writes into. Awake creates it only when it is null,
	/// and Load swaps it. Init reads every runtime value from it, so it must be the intended save
	/// before Init runs.
	/// </summary>
	public SavedData_Character _SavedData { get; protected set; }

	// STATES:
	protected KillingState _hungerState;
	/// <summary>
	/// The five gauges are created at zero by InitStates in Awake and filled by LoadStates from
	/// StatesValues in the order Hunger, Fatigue, Sickness, Injury, Depression (indices 0 to 4).
	/// Each setter below writes to the same index.
	/// </summary>
	protected KillingState _fatigueState;
	protected KillingState _sicknessState;
	protected KillingState _injuryState;
	protected KillingState _depressionState;
	/// <summary>
	/// Integer thirst level. Each value from 1 up to __CHARACTER_MAX_THIRST carries its own trait,
	/// which the _Thirst setter swaps.
	/// </summary>
	protected int _thirst;

	// TRAITS:
	/// <summary>
	/// The traits the character has.
	/// </summary>
	protected CharacterTraitsManager _traits = new CharacterTraitsManager();

	// CAMP ENTITIES COMMON
	protected CampEntitySlot _currentSlot;
	/// <summary>
	/// Set by BackupCampEntitySlot(false), then restored and cleared by BackupCampEntitySlot(true).
	/// </summary>
	protected CampEntitySlot _slotBackup;
	/// <summary>
	/// Cached marker transform of the current pose. RefreshVisualTop rebuilds it on each pose
	/// change, and _CurrentVisualTopTR rebuilds it if it is empty.
	/// </summary>
	protected Transform _currentVisualTopTR;

	/// <summary>
	/// Translucent copy of the standing pose that follows the pointer during a drag. StartDrag
	/// creates it and EndDrag destroys it.
	/// </summary>
	protected GameObject _dragNDropGhostGO;

	/// <summary>
	/// Current pose. It indexes PosesGOs and decides which instance _CharacterVisual returns.
	/// </summary>
	protected E_CharacterPose _currentPose;

	/// <summary>
	/// Sorting order to give the next pose. The CurrentSlot setter stores the slot's display layer
	/// here just before changing the pose, and RefreshSortingOrder then applies it to the new
	/// visual.
	/// </summary>
	protected int _sortingOrderForNextPose;

	/// <summary>
	/// Name of the child that GetVisualTop searches for recursively. Its position is what GetTop
	/// reports as the character's top.
	/// </summary>
	private const string __VISUAL_TOP_TRANSFORM_NAME = "CHARACTER_UI_ROOT";

	protected static float __fadePercentage01;

	// SPRITER
	protected Color _tintBackup; //	tooling code

	/// <summary>
	/// While true, LateUpdate moves the ghost every frame, because a click-started drag receives no
	/// OnDrag calls. The next click ends it.
	/// </summary>
	protected bool _simulateDrag; // used to get the same function on mouse OR touch inputs

	/// <summary>
	/// stock every campEntity used for the Secluded achievement
	/// </summary>
	protected Dictionary<CampEntity, int> _campEntitiesUsageStats; //	tooling code

	#endregion

	#region Events and callbacks

	/// <summary>
	/// Each event field below starts null and is created on first read through its matching
	/// property. Listeners and invokers must go through the property, not the field.
	/// </summary>
	private UnityEvent _onDeathFinalized = null;

	private UnityEvent _onCurrentSlotChanged = null;


	/// <summary>
	/// Raised by AddToSkillValue with the DataSkill whose value changed.
	/// </summary>
	private DataSkillEvent _onSkillValueChanged = null;


	/// <summary>
	/// Raised on every write to _LevelUpCount, including the load in InitLevels.
	/// </summary>
	private UnityEvent _onLevelUpCountChange = null;

	/// <summary>
	/// Raised at the end of each AddToXp call, on every _Level write, and when LevelUp reaches the
	/// maximum level.
	/// </summary>
	private UnityEvent _onXpGained = null;


	/// <summary>
	/// Raised with the state id ("Hunger", "Fatigue" and so on) by LoadStates, and by each state
	/// setter whose value really changes.
	/// </summary>
	private StringEvent _onStateValueChanged = null;


	/// <summary>
	/// Invoked by DisplayCanEatUi with the display flag, when it is set.
	/// </summary>
	public UnityAction<bool> OnDisplayCanEatUi;


	/// <summary>
	/// Invoked by OnHover with this character and whether the pointer is over it.
	/// </summary>
	public UnityAction<CharacterEntity, bool> Hovered;

	#endregion

	#endregion
	#region DEBUG VARIABLES GROUP
#pragma warning disable 0414 // disabled as these fields are here only for graphical convenience in Unity inspector
	/// <summary>
	/// Inspector debug settings. Of these fields this class reads only Cheat_StatesCantChange: when
	/// it is set, every state setter returns before changing anything.
	/// </summary>
	[Serializable]
	public class CharacterEntityDebug
	{
		public enum E_StateDebug { Hunger, Fatigue, Sickness, Injury, Depression };
		public E_StateDebug StateToEdit = E_StateDebug.Hunger;
		public bool Cheat_StatesCantChange = false;
		public float StateValue = 10f;

		public string SkillId = "Strength";
		public float SkillValueOffset = 10f;
		public float SkillXpOffset = 50f;

		public float XpOffset = 3f;
		public int LevelOffset = 1;

		public string TraitIDs_csv = "Strong 1,Dehydration 1";

		public string OpinionOtherCharacterId = "Alejandro";
		public float OpinionOffset = 30f;
	}
	/// <summary>
	/// The state setters read its cheat flag on every call, so this field must hold an instance.
	/// Unity fills serializable class fields on objects it deserializes.
	/// </summary>
	public CharacterEntityDebug CustomDebug;
#pragma warning restore 0414
	#endregion
	#region STANDARD

	#region Init

	/// <summary>
	/// Built on first read with a zero counter for each camp room entity, except the entity
	/// returned for "NightFireCamp". The ContainsKey test keeps the same entity from being added
	/// twice.
	/// </summary>
	public Dictionary<CampEntity, int> _CampEntitiesUsageStats
	{
		get
		{
			if (_campEntitiesUsageStats == null)
			{
				_campEntitiesUsageStats = new Dictionary<CampEntity, int>();
				foreach (Entity entity in TPSingleton<Logic>.Get().CampRoom._Entities)
				{
					// Entities that are not CampEntity are cast with as, so the key is whatever
					// that cast yields.
					if (!_campEntitiesUsageStats.ContainsKey(entity as CampEntity) && entity != TPSingleton<Logic>.Get().GetCampEntity("NightFireCamp"))
					{
						_campEntitiesUsageStats.Add(entity as CampEntity, 0);
					}
				}
			}

			return _campEntitiesUsageStats;
		}
	}

	public int _BioPartsAmount
	{
		get
		{
			return _bioPartsAmount;
		}
	}

	/// <summary>
	/// False from the start of Awake until Init has run all of its steps.
	/// </summary>
	public bool _IsFullyInitialized { get; protected set; }

	/// <summary>
	/// Resets the init flag, runs LivingEntity's Awake, creates a fresh save only when none is set
	/// yet, and builds the state objects. InitStates must run here and not in Init, because
	/// LoadStates in Init writes into those objects.
	/// </summary>
	protected override void Awake()
	{
		// backup
		_IsFullyInitialized = false;

		// standard
		base.Awake();

		// clean start: to be moved later
		if (_SavedData == null)
		{
			// The new save takes its color, gender and name-unknown flag from the inspector
			// values. A save assigned earlier keeps its own values.
			_SavedData = new SavedData_Character();

			_SavedData.Statistics.Color = _PersonalizedColor;
			_SavedData.Statistics.Male = _IsMale;
			_SavedData.IsNameUnknown = IsNameUnknown;
		}

		// always call these methods AFTER all data have been loaded!!
		_simulateDrag = false;

		InitStates();
	}

    /// <summary>
    /// Moves the ghost in two cases. The first is a simulated drag. The second is slot picking for
    /// this character while the parallax camera scrolls, because the world moves under a still
    /// pointer and the ghost must be re-projected.
    /// </summary>
    protected void LateUpdate()
    {
        if (_simulateDrag || (TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingMode && TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingCharacter == this && TPSingleton<ParallaxScrollingCam>.Get()._IsScrolling))
        {
            UpdateDrag();
        }
    }

    /// <summary>
    /// Rebuilds runtime data from _SavedData in this order: skills, state values, thirst, XP and
    /// level, opinions, traits, then the name flag. _IsDeathFinalized is reset first, so
    /// FinalizeDeath can run for a later death of this instance.
    /// </summary>
    public override void Init()
	{
		// standard
		base.Init();

		// backup
		_IsDeathFinalized = false;

		InitSkillsDict();

		LoadStates();

		InitThirst();

		InitLevels();

		InitOpinionsDict();

		InitTraits();

		InitMisc();

		_IsFullyInitialized = true;
	}

	/// <summary>
	/// Only swaps the save reference and re-reads nothing. Init must run afterwards for the loaded
	/// values to reach skills, states, levels, opinions and traits.
	/// </summary>
	public void Load(SavedData_Character loadedData)
    {
		_SavedData = loadedData;
    }

	/// <summary>
	/// Overridden with no body. Input triggers are attached to each pose instance instead, through
	/// the overload below that InitGraphs calls.
	/// </summary>
	protected override void SetupEventsTriggers()
	{
	}

	/// <summary>
	/// Adds a UIEventTrigger to the target if missing and subscribes the click, hover and drag
	/// handlers. Each delegate is added only when the list does not already contain an equal one,
	/// so a second call on the same object does not double the callbacks.
	/// </summary>
	protected void SetupEventsTriggers(Transform target)
	{
		UIEventTrigger trigger = TPHelpers.AddComponentIfMissing<UIEventTrigger>(target.gameObject);

		EventDelegate onClickED = new EventDelegate(this.OnClick);
		if (!trigger.onClick.Contains(onClickED))
		{
			trigger.onClick.Add(onClickED);
		}
		EventDelegate onHoverOverED = new EventDelegate(this.OnHoverOver);
		if (!trigger.onHoverOver.Contains(onHoverOverED))
		{
			trigger.onHoverOver.Add(onHoverOverED);
		}
		EventDelegate onHoverOutED = new EventDelegate(this.OnHoverOut);
		if (!trigger.onHoverOut.Contains(onHoverOutED))
		{
			trigger.onHoverOut.Add(onHoverOutED);
		}
		EventDelegate onDragOutED = new EventDelegate(this.OnDragOut);
		if (!trigger.onDragOut.Contains(onDragOutED))
		{
			trigger.onDragOut.Add(onDragOutED);
		}
		EventDelegate onDragOverED = new EventDelegate(this.OnDragOver);
		if (!trigger.onDragOver.Contains(onDragOverED))
		{
			trigger.onDragOver.Add(onDragOverED);
		}
		EventDelegate onDragStartED = new EventDelegate(this.OnDragStart);
		if (!trigger.onDragStart.Contains(onDragStartED))
		{
			trigger.onDragStart.Add(onDragStartED);
		}
		EventDelegate onDragED = new EventDelegate(this.OnDrag);
		if (!trigger.onDrag.Contains(onDragED))
		{
			trigger.onDrag.Add(onDragED);
		}
		EventDelegate onDragEndED = new EventDelegate(this.OnDragEnd);
		if (!trigger.onDragEnd.Contains(onDragEndED))
		{
			trigger.onDragEnd.Add(onDragEndED);
		}
	}
	
	public override void LoadPotentialSavedCActionsInfo()
	{
	}

	/// <summary>
	/// Goes through the IsNameUnknown setter, so the value is also written back to the save.
	/// </summary>
	protected void InitMisc()
    {
        IsNameUnknown = _SavedData.IsNameUnknown;
    }

	/// <summary>
	/// Part 0 is always included. For each later part from 1 to _BioPartsAmount - 1, a game flag
	/// decides: no flag skips the part, a false flag adds " ???", and a true flag adds the
	/// localized text, each after a blank line. Example with 3 parts, flag 1 true and flag 2 false:
	/// text0, blank line, text1, blank line, " ???". With 0 or 1 parts only text0 is returned.
	/// </summary>
	public string GetBio()
    {
        string bio = Localization.Get(string.Format("{0}{1}_{2}", "CharacterBio_", name, 0));
		GameFlag flag;
		// Keys for the parts and flags are built from the GameObject name, not the display name,
		// so hiding the name does not change them.
		for (int i = 1; i < _BioPartsAmount; i++)
		{
			flag = GameFlags.Get().GetFlag("CharacterBio_" + name + "_" + i);
			if (flag != null)
			{
				bio += "\n\n";
				if (!flag.value)
				{
					bio += " ???";
				}
				else if (flag.value)
				{
					bio += Localization.Get(string.Format("{0}{1}_{2}", "CharacterBio_", name, i));
				}
			}
		}
		
		return bio;
    }

	/// <summary>
	/// Localized by a key built from the GameObject name.
	/// </summary>
	public string _Title
    {
        get
        {
            return Localization.Get("CharacterTitle_" + name);
        }
    }

	/// <summary>
	/// Replaces the base display name with "???" while the name is unknown. The title and
	/// localization keys still use the GameObject name.
	/// </summary>
	public override string _Name
    {
        get
        {
            return _isNameUnknown ? "???" : base._Name;
        }
    }

	/// <summary>
	/// The setter writes through to the save, so it needs _SavedData, which exists from Awake on.
	/// </summary>
	public bool IsNameUnknown
    {
        get
        {
            return _isNameUnknown;
        }
        set
        {
            _isNameUnknown = value;
            _SavedData.IsNameUnknown = _isNameUnknown;
        }
    }

	// for backstories display only
	public string _ContaminatedCharacter { get; protected set; }

	/// <summary>
	/// Stops at once if the camera is already scrolling, any popup is visible, the character is
	/// dead or it has no slot. Otherwise it yields to the slot owner's AutoScrollTo with the same
	/// duration.
	/// </summary>
	public IEnumerator AutoScrollCamTo(float duration = -1)
	{
		if (TPSingleton<ParallaxScrollingCam>.Get()._IsScrolling || TPSingleton<Logic>.Get().IsAnyPopupVisible || _IsDead || CurrentSlot == null)
		{
			yield break;
		}

		yield return CurrentSlot._OwnerEntity.AutoScrollTo(duration);
	}

	#endregion
	#region Flags Accessors

	public bool _MainCharacter
	{
		get
		{
			return _mainCharacter;
		}
	}

	public bool _IsMale
    {
        get
        {
            return _isMale;
        }
    }

	public int KickDialogueId
	{
		get
		{
			return _kickDialogueId;
		}
	}

	#endregion
	#region Death

	/// <summary>
	/// Records the death cause and day count in the save statistics, then only queues the character
	/// with CharactersManager. The popup, slot release and removal wait for FinalizeDeath, so
	/// _DeathCause must already be set when this runs.
	/// </summary>
	protected override void OnDeath()
    {
		// update save data
		_SavedData.Statistics.DeathCause = _DeathCause; // don't forget to do it !!
		_SavedData.Statistics.DaysSurvived = DayManager.Get()._DayNumber;

		CharactersManager.Get().AddToUnfinalizedDeadCharacters(this);
    }

	/// <summary>
	/// Runs once per death. It returns unless the character is dead and not yet finalized, and sets
	/// the finalized flag before releasing the slot, raising _OnDeathFinalized, unlocking a
	/// cause-based achievement, sending analytics and finally removing the character from
	/// CharactersManager.
	/// </summary>
	public void FinalizeDeath()
	{
		if (!_IsDead || _IsDeathFinalized)
		{
			return;
		}

		Logic.Get().PopupsRef.CharacterDeathPopup.PrepareContent(this);
		Logic.Get().PopupsRef.CharacterDeathPopup.Display();
		SoundManager.Get().PlayCharacterDeadSound();
		// Set right after showing the popup, so any re-entry through the listeners below hits the
		// guard at the top.
		_IsDeathFinalized = true;

		// camp priority
		if (CurrentSlot != null)
		{
			// Going through the setter frees the slot for others, deactivates the GameObject and
			// raises _OnCurrentSlotChanged.
			CurrentSlot = null;
		}

		_OnDeathFinalized.Invoke();

		// Steam Achievements
		if (SteamStatsAndAchievements.Get(true) != null)
        {
            // Kicked, murdered or assassinated characters each unlock a dedicated achievement. Any
            // other cause unlocks the general one.
            if (_DeathCause == "Kicked")
            {
                SteamStatsAndAchievements.Get().UnlockAchievement("Recruitment_02");
            }
            else if (_DeathCause == "Murdered" || _DeathCause == "EirikAssassinated")
            {
                SteamStatsAndAchievements.Get().UnlockAchievement("Story_08");
            }
            else
            {
                SteamStatsAndAchievements.Get().UnlockAchievement("Fails_04");
            }
        }

		// analytics
		if (UnityAnalyticsIntegration.Get(true) != null)
		{
			UnityAnalyticsIntegration.Get().SendCharacterDeadEvent(this);
		}

		CharactersManager.Get().RemoveCharacter(this);
	}

	public UnityEvent _OnDeathFinalized
	{
		get
		{
			if (_onDeathFinalized == null)
			{
				_onDeathFinalized = new UnityEvent();
			}

			return _onDeathFinalized;
		}
	}

	/// <summary>
	/// When another death popup is already showing, waits for it to close and then for the
	/// transition time, so several deaths are shown one after another. During the day all popups
	/// are hidden first, then FinalizeDeath shows this character's popup and the coroutine waits
	/// for that popup to close.
	/// </summary>
	public IEnumerator OnDeathCoroutine()
	{
		if (Logic.Get().PopupsRef.CharacterDeathPopup._Visible)
        {
			yield return Logic.Get().PopupsRef.CharacterDeathPopup.WaitForClosure();
			yield return new WaitForSeconds(Logic.Get().PopupsRef.CharacterDeathPopup._TransitionTimeBetweenPopups);
        }

		if (!DayManager.Get()._IsNight)
        {
			Logic.Get().HideAllPopups();
        }

		FinalizeDeath();
		yield return Logic.Get().PopupsRef.CharacterDeathPopup.WaitForClosure();
	}

	#endregion
	#region Camp

	/// <summary>
	/// Assigning the slot already held does nothing. Leaving a slot clears that slot's link back to
	/// this character. Entering a slot links both ways, saves its id, reparents and places the
	/// character, and applies the slot's pose, layer, direction, scale and tint. Null clears the
	/// saved id, unparents, resets the tint and deactivates the GameObject. _OnCurrentSlotChanged
	/// fires after either change.
	/// </summary>
	public CampEntitySlot CurrentSlot
    {
        get
        {
            return _currentSlot;
        }
        set
        {
            if (_currentSlot == value)
            {
                return;
            }

            if (_currentSlot != null)
            {
                _currentSlot.AssignedCharacter = null;

				// The return target is only updated outside time advancing and when the owner
				// entity is active in the hierarchy.
				if (SendToLastEntityAction != null && !DayManager.Get()._AdvancingTime && _currentSlot._OwnerEntity.gameObject.activeInHierarchy)
				{
					if (_currentSlot._OwnerEntity._Action != null)
					{
						SendToLastEntityAction.TargetEntityId = _currentSlot._OwnerEntity.gameObject.name;
					}
					else
					{
						SendToLastEntityAction.TargetEntityId = "Shelter";
					}
				}                
            }

            // Set before the new slot is configured, so listeners and the pose code below already
            // see the new slot.
            _currentSlot = value;

            if (_currentSlot != null)
            {
                _currentSlot.AssignedCharacter = this;
                _SavedData.SlotId = _currentSlot._Id;

                transform.parent = _currentSlot._OwnerEntity.transform;
                transform.position = _currentSlot._CharacterPos;

				// Must be stored before CurrentPose is set, because that setter applies
				// _sortingOrderForNextPose to the newly shown pose.
				_sortingOrderForNextPose = _currentSlot._ContentDisplayLayer;
				CurrentPose = _currentSlot._CharacterPose;
                CurrentDirection = _currentSlot._CharacterDirection;
                // _CharacterVisual reads the pose set just above, so scale and tint land on the
                // new pose's visual and not the old one.
                _CharacterVisual.transform.localScale = _currentSlot._CharacterScale;
                _CharacterVisual.Color = _currentSlot._CharacterTint;

                if (!gameObject.activeSelf)
                {
                    gameObject.SetActive(true);
                }
            }
            else
            {
                // An empty slot id in the save marks an unplaced character.
                _SavedData.SlotId = string.Empty;
                transform.parent = null;
                transform.localPosition = Vector3.zero;
                _CharacterVisual.Color = Color.white;
                gameObject.SetActive(false);
            }

            _OnCurrentSlotChanged.Invoke();
        }
    }

	public UnityEvent _OnCurrentSlotChanged
	{
		get
		{
			if (_onCurrentSlotChanged == null)
			{
				_onCurrentSlotChanged = new UnityEvent();
			}

			return _onCurrentSlotChanged;
		}
	}

	/// <summary>
	/// false remembers the current slot; true moves back to it and forgets it. Dead characters are
	/// ignored both ways. Restoring with no backup taken sets CurrentSlot to null, which hides the
	/// character.
	/// </summary>
	public void BackupCampEntitySlot(bool restore)
    {
		if (_IsDead)
		{
			return;
		}

		if (restore)
        {
            CurrentSlot = _slotBackup;
            _slotBackup = null;
        }
        else
        {
            _slotBackup = CurrentSlot;
        }
    }

    /// <summary>
    /// Save the character current pose and use a draged pose
    /// </summary>
    public void StartDrag()
    {
        // Refused while any slot pick is already running, while time advances, or while a popup is
        // visible. In those cases no ghost is made and slot picking stays off.
        if (TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingMode || DayManager.Get()._AdvancingTime || Logic.Get().IsAnyPopupVisible)
        {
            return;
        }

		if (_extendedDebug.Logs)
		{
			TPDebug.Log("StartDrag", this);
		}

		SoundManager.Get().PlayDragSound();
        // Turns on slot picking for this character. UpdateDrag and EndDrag do nothing unless this
        // mode is on.
        CampEntitiesSlotsManager.Get().EnableCharacterSlotPickingMode(this);

        if (CurrentSlot != null)
        {
            CurrentSlot._OwnerEntity.ForceHUDSlotsActivation(true);
        }

        // The ghost is a fresh copy of the standing pose at unit scale, 70% opaque and drawn on
        // the camp slots layer. It is only created when that pose entry exists.
        int standingPoseIdx = TPHelpers.EnumAsIndex(E_CharacterPose.Standing);
        if (PosesGOs.Length > standingPoseIdx && PosesGOs[standingPoseIdx] != null)
        {
            _dragNDropGhostGO = Instantiate(PosesGOs[standingPoseIdx]);
            _dragNDropGhostGO.transform.localScale = new Vector3(1f, 1f, 1f);

            // With the ghost's collider off, the object under the pointer at release can be a
            // slot, which EndDrag reads from the last touched object.
            _dragNDropGhostGO.GetComponent<Collider2D>().enabled = false;
            SpriterDotNetUnity.SpriterDotNetBehaviour spriterBehaviour = _dragNDropGhostGO.GetComponent<SpriterDotNetUnity.SpriterDotNetBehaviour>();
            spriterBehaviour.Color = new Color(1f, 1f, 1f, 0.7f);
            spriterBehaviour.SortingLayer = "Camp_Slots";
            spriterBehaviour.SortingOrder = 1;

            _dragNDropGhostGO.SetActive(true);
        }

		// The HUD stays hidden for the whole drag. EndDrag turns it back on.
		HudDisplayManager.Get().EnableHUD(false, true);
	}


    /// <summary>
    /// Does nothing unless slot picking is on and time is still. It uses the mouse position for
    /// every input kind.
    /// </summary>
    public void UpdateDrag()
    {
        if (!CampEntitiesSlotsManager.Get()._SlotPickingMode || DayManager.Get()._AdvancingTime)
        {
            return;
        }

        // The depth passed is minus the camera's z, which puts the point on the world z = 0 plane
        // for a camera facing +z. The ghost then keeps the visual's own z.
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
        if (_dragNDropGhostGO != null)
        {
            _dragNDropGhostGO.transform.position = new Vector3(mousePos.x, mousePos.y, _CharacterVisual.transform.position.z);
        }
    }

    /// <summary>
    /// Restore the character last pose
    /// </summary>
    public void EndDrag()
    {
        // Guarded by slot-picking mode, so a second EndDrag after the first has turned picking off
        // returns at once.
        if (!CampEntitiesSlotsManager.Get()._SlotPickingMode || DayManager.Get()._AdvancingTime)
        {
            return;
        }

		if (_extendedDebug.Logs)
		{
			TPDebug.Log("EndDrag", this);
		}

		// The drop target is the last object the current touch was over, if that object has a
		// CampEntitySlot.
		CampEntitySlot assignedSlot = null;
        if (UICamera.currentTouch != null &&
			UICamera.currentTouch.last != null)
        {
            assignedSlot = UICamera.currentTouch.last.GetComponent<CampEntitySlot>();
        }

        // The ghost is destroyed and slot picking ended whether or not the drop hit a slot.
        Destroy(_dragNDropGhostGO);
        _dragNDropGhostGO = null;

        CampEntitiesSlotsManager.Get().EnableCharacterSlotPickingMode(null);

        if (assignedSlot != null)
        {

            SoundManager.Get().PlayDropSound();

            // Dropping on a slot held by someone else swaps them. This character leaves first so
            // the other can take its old slot; when this character had no slot, the other one
            // receives null and is hidden.
            if (assignedSlot.AssignedCharacter != null && assignedSlot.AssignedCharacter != this)
            {
                CampEntitySlot oldSlot = CurrentSlot; // must backup current slot as we call first self CurrentSlot = null;

                CurrentSlot = null;

                assignedSlot.AssignedCharacter.CurrentSlot = oldSlot;
            }

            // Dropping back on its own slot reaches the setter's equality check and changes
            // nothing.
            CurrentSlot = assignedSlot;
        }
        else
        {
            SoundManager.Get().PlayDropFailSound();
        }

        OnHoverOut();

		HudDisplayManager.Get().EnableHUD(true, true);
	}

	/// <summary>
	/// Writes equal to the current value, and any write while a popup is visible, are ignored. The
	/// field is changed before StartDrag or EndDrag is called.
	/// </summary>
	public bool SimulateDrag
	{
		get
		{
			return _simulateDrag;
		}
		set
		{
			if (_simulateDrag == value || Logic.Get().IsAnyPopupVisible)
			{
				return;
			}

			// Set before the drag methods run, so code that reads SimulateDrag during them sees
			// the new state.
			_simulateDrag = value; // NOW we set the new value

			if (_simulateDrag)
			{
				StartDrag();
			}
			else
			{
				EndDrag();
			}
		}
	}

	/// <summary>
	/// Acts only when this character owns the current slot pick. A simulated drag is ended through
	/// the property so its flag is cleared too; a pointer drag goes straight to EndDrag.
	/// </summary>
	public void StopDraggingNoMatterHow()
	{
		if (CampEntitiesSlotsManager.Get()._SlotPickingCharacter != this)
		{
			return;
		}

		if (SimulateDrag)
		{
			SimulateDrag = false;
		}
		else
		{
			EndDrag();
		}
	}

    /// <summary>
    /// Unknown or inactive target entities are ignored. Otherwise the entity chooses the slot.
    /// </summary>
    public void SendToCampEntity(string targetEntityId)
    {
		CampEntity entity = Logic.Get().CampRoom.GetCampEntity(targetEntityId);
		if (entity == null || !entity.gameObject.activeInHierarchy)
		{
			return;
		}

		entity.PlaceCharacterInFirstSlotAvailable(this);
	}

	#endregion
	#region Visuals

	/// <summary>
	/// Replaces each prefab entry of PosesGOs with its own instance under VisualsContainerTR, at
	/// unit scale and zero local position. It hooks input to each instance and hides it, leaving
	/// CurrentPose to show one. Null entries stay null.
	/// </summary>
	protected override void InitGraphs()
    {
		if (VisualsContainerTR == null)
		{
			TPDebug.LogError("InitGraphs() problem => VisualsContainerTR is null. Aborting..", this);
			return;
		}

		// visuals 
		for (int i = 0; i < PosesGOs.Length; i++)
        {
            if (PosesGOs[i] != null)
            {
                // From here on PosesGOs holds the scene instance, which is what StartDrag later
                // copies for the ghost.
                PosesGOs[i] = Instantiate(PosesGOs[i]);
                PosesGOs[i].transform.parent = VisualsContainerTR;
				PosesGOs[i].transform.localScale = new Vector3(1f, 1f, 1f);
				PosesGOs[i].transform.localPosition = Vector3.zero;

				SetupEventsTriggers(PosesGOs[i].transform);
                PosesGOs[i].SetActive(false);
            }
        }
    }

	/// <summary>
	/// Both small portrait sprite names combine a fixed prefix, the size word, the GameObject name
	/// and a Back or Front layer suffix.
	/// </summary>
	public string _PortraitBgSmallSpriteName
    {
        get
        {
            return string.Format("UI_CharacterPortrait_{0}_{1}_{2}", "Small", name, "Back");
        }
    }

    public string _PortraitFgSmallSpriteName
    {
        get
        {
            return string.Format("UI_CharacterPortrait_{0}_{1}_{2}", "Small", name, "Front");
        }
    }

    /// <summary>
    /// Calls Resources.Load on every read and returns null when no sprite exists at the path built
    /// from the GameObject name.
    /// </summary>
    public Sprite _PortraitBig
    {
        get
        {
            return Resources.Load<Sprite>(string.Format("Textures/Characters/Portraits/Big/UI_CharacterPortrait_Big_{0}",
                                                        this.name));
        }
    }

	/// <summary>
	/// Same loading pattern as _PortraitBig, under the bio portraits folder.
	/// </summary>
	public Sprite _BioPortrait
	{
		get
		{
			return Resources.Load<Sprite>(string.Format("Textures/Characters/BioPortraits/UI_Bios_Portrait_{0}", name));
		}
	}

	public Color _PersonalizedColor
    {
        get
        {
            return _personalizedColor;
        }
    }

	/// <summary>
	/// The Error pose is rejected. The old pose instance is hidden, _currentPose changes, sorting
	/// order and top marker are refreshed against the new visual, and then the new instance is
	/// shown.
	/// </summary>
	public E_CharacterPose CurrentPose
    {
        get
        {
			return _currentPose;
        }
        set
        {
			if (value == E_CharacterPose.Error)
            {
                return;
            }

			// The -1 check guards against a pose that EnumAsIndex cannot map when hiding the old
			// instance.
			int poseIdx = TPHelpers.EnumAsIndex(_currentPose);
			if (poseIdx != -1 && PosesGOs.Length > poseIdx && PosesGOs[poseIdx] != null)
            {
				PosesGOs[poseIdx].SetActive(false);
            }

            _currentPose = value;

			RefreshSortingOrder();
			RefreshVisualTop();

			// Sorting order and top marker were refreshed before this instance is activated, so it
			// appears already configured.
			poseIdx = TPHelpers.EnumAsIndex(_currentPose);
			if (PosesGOs.Length > poseIdx && PosesGOs[poseIdx] != null)
            {
				PosesGOs[poseIdx].SetActive(true);
            }
		}
    }

    /// <summary>
    /// Stored as the sign of the transform's x scale, negative meaning Left. Setting keeps the
    /// magnitude: an x scale of 0.8 becomes -0.8 for Left and stays 0.8 for Right.
    /// </summary>
    public E_CharacterDirection CurrentDirection
    {
        get
        {
			return transform.localScale.x < 0f ? E_CharacterDirection.Left : E_CharacterDirection.Right;
        }
        set
        {
            if (value == E_CharacterDirection.Left)
            {
                transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
            }
            else
            {
				transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
			}
        }
    }

	/// <summary>
	/// Reads and writes the sorting order of the current pose's visual only. Hidden poses keep
	/// their own values.
	/// </summary>
	public int _SortingOrder
    {
        get
        {
            return _CharacterVisual.SortingOrder;
        }
        set
        {
            _CharacterVisual.SortingOrder = value;
        }
    }

    public void RefreshSortingOrder()
    {
        _SortingOrder = _sortingOrderForNextPose;
    }

	public void RefreshVisualTop()
    {
        _currentVisualTopTR = GetVisualTop(_CharacterVisual.transform);
	}

	/// <summary>
	/// Searches again when the cache is empty, and returns the visual's own transform when the pose
	/// has no marker child, instead of null.
	/// </summary>
	public Transform _CurrentVisualTopTR
	{
		get
		{
			if (_currentVisualTopTR == null)
			{
				_currentVisualTopTR = GetVisualTop(_CharacterVisual.transform);
			}

			return _currentVisualTopTR != null ? _currentVisualTopTR : _CharacterVisual.transform;
		}
	}

	public static Transform GetVisualTop(Transform root)
    {
		return TPHelpers.RecursiveFind(root, __VISUAL_TOP_TRANSFORM_NAME);
	}

	/// <summary>
	/// Fetches the Spriter component of the current pose instance on every read. PosesGOs needs a
	/// non-null entry at that pose's index.
	/// </summary>
	public SpriterDotNetUnity.SpriterDotNetBehaviour _CharacterVisual
    {
        get
        {
			return PosesGOs[TPHelpers.EnumAsIndex(CurrentPose)].GetComponent<SpriterDotNetUnity.SpriterDotNetBehaviour>();
        }
    }

	/// <summary>
	/// Returns the top marker in viewport coordinates (0 to 1 across the screen), converted to NGUI
	/// space on request. NameDisplayOffset is added last, so it is expressed in whichever space was
	/// chosen.
	/// </summary>
	public override Vector2 GetTop(bool nguiSpace = false, bool addDisplayOffset = false)
	{
		Vector2 top = Camera.main.WorldToViewportPoint(_CurrentVisualTopTR.position);
		if (nguiSpace)
		{
			top = WorldToUiSpaceConverter.Get().ViewportToNGUISpace(top);
		}
		if (addDisplayOffset)
		{
			top += NameDisplayOffset;
		}
		return top;
	}

	#endregion 
	#region Skills

	/// <summary>
	/// Builds one runtime skill per template entry, keyed by the skill asset's name. A saved (base
	/// value, xp) pair wins. Otherwise the skill is built from the template, randomized by
	/// InitSkill and saved at once, so the random roll is kept on later loads.
	/// </summary>
	private void InitSkillsDict()
    {
        DataCharacterSkill skill;
		Vector2 savedSkillData;
        for (int i = 0; i < _dataCharacterSkills.Skills.Count; i++)
        {
            string skillKey = _dataCharacterSkills.Skills[i].Skill.name;

			// The saved Vector2 holds the base value in x and the skill XP in y, the same order
			// UpdateSkill receives.
			if (_SavedData.Skills.TryGetValue(skillKey, out savedSkillData))
			{
				skill = new DataCharacterSkill(_dataCharacterSkills.Skills[i].Skill, savedSkillData.x, savedSkillData.y);
			}
			else
			{
				// regular init
				skill = new DataCharacterSkill(_dataCharacterSkills.Skills[i]);
				InitSkill(skill);

				// then update save data
				_SavedData.UpdateSkill(skillKey, skill.GetBaseValue(), skill.GetXp());
			}

			_skills[skillKey] = skill;
		}

        // Cleared after use, so a second call here would fail on the null template.
        _dataCharacterSkills = null;
    }

	/// <summary>
	/// Only Learnable skills are randomized. They get an offset drawn by Random.Range between minus
	/// __MAX_SKILL_RANDOM_VARIATION and that constant plus one.
	/// </summary>
	private void InitSkill(DataCharacterSkill skill)
    {
		// It can only affect non-default skills
		if (skill.Skill._Type == E_SkillType.Learnable)
		{
			skill.AddToValue(Random.Range(-DataLookup.__MAX_SKILL_RANDOM_VARIATION, DataLookup.__MAX_SKILL_RANDOM_VARIATION + 1));
		}
    }

    /// <summary>
    /// This getter and the three after it return -1 for an unknown skill id. SkillCheck and
    /// CommonSkillCheck treat that -1 as "not found".
    /// </summary>
    public float GetSkillBaseValue(string skillId, bool roundValue = false)
    {
        DataCharacterSkill skill;
        if (!_skills.TryGetValue(skillId, out skill))
        {
            return -1f;
        }

        return skill.GetBaseValue(roundValue);
    }

    public float GetSkillOriginalValue(string skillId, bool roundValue = false, bool clamped = true)
    {
        DataCharacterSkill skill;
        if (!_skills.TryGetValue(skillId, out skill))
        {
            return -1f;
        }

        return skill.GetOriginalValue(this, roundValue, clamped);
    }

    public float GetSkillModifiedValue(string skillId, bool roundValue = false, bool clamped = true)
    {
        DataCharacterSkill skill;
        if (!_skills.TryGetValue(skillId, out skill))
        {
            return -1f;
        }

        return skill.GetModifiedValue(this, roundValue, clamped);
    }

    public float GetSkillActionModifier(string skillId)
    {
        DataCharacterSkill skill;
        if (!_skills.TryGetValue(skillId, out skill))
        {
            return -1f;
        }

        return skill.GetActionModifier(this);
    }

    public float GetSkillDisplayActionModifier(string skillId)
    {
        DataCharacterSkill skill;
        if (!_skills.TryGetValue(skillId, out skill))
        {
            return -1f;
        }

        return skill.GetDisplayActionModifier(this);
    }

	/// <summary>
	/// An unknown id gives 0 here, not -1.
	/// </summary>
	public float GetSkillXpAsPercentage01(string skillId)
    {
		DataCharacterSkill skill;
		if (!_skills.TryGetValue(skillId, out skill))
		{
			return 0f;
		}

		return skill.GetXpAsPercentage01();
    }

	/// <summary>
	/// Unknown ids give the literal "Error" instead of a name.
	/// </summary>
	public string GetSkillName(string skillId)
	{
		DataCharacterSkill skill;
		if (!_skills.TryGetValue(skillId, out skill))
		{
			return "Error";
		}

		return skill.Skill._Name;
	}

	/// <summary>
	/// Unknown ids are ignored. The offset is rounded to a whole number before it is applied;
	/// Mathf.Round rounds halves to even, so 2.6 adds 3 and 2.5 adds 2. The method then raises
	/// _OnSkillValueChanged, saves the new base value and XP, and logs the unclamped rounded value
	/// before and after unless dontLog is set.
	/// </summary>
	public void AddToSkillValue(string skillId, float offset, bool dontLog = false)
    {
        DataCharacterSkill skill;
        if (!_skills.TryGetValue(skillId, out skill))
        {

            return;
        }

			// Read before the change so the log entry can show the before and after pair.
			float oldVal = skill.GetOriginalValue(this, true, false);

			// not gonna accept floatting-point skill values. Must have the same skill value as in the infirmary behind char name
			offset = Mathf.Round(offset);

        // Listeners fire before the save is refreshed, so at that moment they can read the new
        // value while the save still holds the old one.
        skill.AddToValue(offset);

        _OnSkillValueChanged.Invoke(skill.Skill);

        // then update save data
        _SavedData.UpdateSkill(skillId, skill.GetBaseValue(), skill.GetXp());

        // then log
        if (!dontLog)
        {
            EffectsLog.Get().AddDynamicLogEntry(new DLE_SkillOffset(this, skill.Skill.name, oldVal, skill.GetOriginalValue(this, true, false)));
        }
    }

    /// <summary>
    /// Rolls 0 to 100 once and succeeds when the roll is at or below the modified skill value. A
    /// value of 40 succeeds on rolls up to 40, about 40% of the time, and values at 100 or more
    /// always pass. Every check counts in the save statistics; an unknown skill logs an error and
    /// returns false without counting.
    /// </summary>
    public bool SkillCheck(string skillId)
    {
        float val = GetSkillModifiedValue(skillId);
        if (val == -1f)
        {
            TPDebug.LogError("Can't SkillCheck() for skillId \"" + skillId + "\" because this id doesn't exist! Aborting..", this);
            return false;
        }

        UnityEngine.Debug.Log("skillVal " + val);
        float rdm = 100f * UnityEngine.Random.value;
        UnityEngine.Debug.Log("rdm " + rdm);

        bool success = rdm <= val;

        _SavedData.Statistics.SkillCheckCount++;
        if (success)
        {
            _SavedData.Statistics.SkillCheckSucceededCount++;
        }

        return success;
    }

    /// <summary>
    /// Each callback receives a new list holding only this character.
    /// </summary>
    public void SkillCheckWithEffects(string skillId, Constants.CharacterTargetsDelegate onSuccess, Constants.CharacterTargetsDelegate onFail)
    {
        if (SkillCheck(skillId))
        {
            onSuccess(new List<CharacterEntity> { this });
        }
        else
        {
            onFail(new List<CharacterEntity> { this});
        }
    }

	/// <summary>
	/// Returns the common skill check for a group of character
	/// </summary>
	/// <param name="skillId"></param>
	/// <returns></returns>
	public static bool CommonSkillCheck(List<CharacterEntity> targets, string skillId)
    {
		// get common value
		float val = 0;
		// Averages the modified skill over the non-null targets and rolls once for the whole
		// group. Example: values 60 and 30 plus a null entry give (60 + 30) / 2 = 45, so a roll of
		// 45 or less succeeds for everyone. If any target lacks the skill, the whole check returns
		// false.
		float charVal;
		int nonDeadCharCount = 0;
		for (int i = 0; i < targets.Count; i++)
        {
			if (targets[i] == null)
            {
				continue;
            }

			charVal = targets[i].GetSkillModifiedValue(skillId);
			if (charVal == -1f)
			{
				TPDebug.LogError(string.Format("Can't CommonSkillCheck() for skillId \"{0}\" on character \"{1}\" because this id doesn't exist! Aborting..", skillId, targets[i]._Name), targets[i]); // curent character CANNOT be dead at this point
				return false;
			}

			val += charVal;
			nonDeadCharCount++;
		}

		// An empty or all-null list returns false without rolling and without touching any
		// statistics.
		if (nonDeadCharCount == 0)
        {
			return false;
        }
		val /= (float)nonDeadCharCount;

		// vars
		float rdm = 100f * UnityEngine.Random.value;
		bool success = rdm <= val;

		// log
		for (int i = 0; i < targets.Count; i++)
		{
			if (targets[i] == null)
			{
				continue;
			}

			// Every non-null target records the same shared result in its statistics.
			targets[i]._SavedData.Statistics.SkillCheckCount++;
			if (success)
			{
				targets[i]._SavedData.Statistics.SkillCheckSucceededCount++;
			}
		}

		return success;
	}

	/// <summary>
	/// Interface for multiple target CSkillCheck()
	/// </summary>
	/// <param name="targets"></param>
	/// <param name="skillId"></param>
	/// <param name="onSuccess"></param>
	/// <param name="onFail"></param>
	public static void CommonSkillCheckWithEffects(List<CharacterEntity> targets, string skillId, Constants.CharacterTargetsDelegate onSuccess, Constants.CharacterTargetsDelegate onFail)
    {
		if (CommonSkillCheck(targets, skillId))
        {
			onSuccess(targets);
        }
		else
        {
			onFail(targets);
        }
    }

    /// <summary>
    /// The skill's AddToXp returns a count. When it is positive, that count raises the skill value
    /// and also feeds character XP through GainStandardXp, with one standard amount per point. The
    /// save is refreshed afterwards in every case.
    /// </summary>
    protected void AddToSkillXp(string skillId, float offset)
    {
        DataCharacterSkill skill;
        if (!_skills.TryGetValue(skillId, out skill))
        {
            return;
        }

        int xpVal = skill.AddToXp(this, offset);
        if (xpVal > 0)
        {
            AddToSkillValue(skillId, xpVal, false);
            GainStandardXp(xpVal);
        }

		// then update save data
		_SavedData.UpdateSkill(skillId, skill.GetBaseValue(), skill.GetXp());
    }

    /// <summary>
    /// Same flow as AddToSkillXp, but the skill itself decides how much XP one use is worth.
    /// </summary>
    public void SkillGainStandardXp(string skillId)
    {
        DataCharacterSkill skill;
        if (!_skills.TryGetValue(skillId, out skill))
        {
            return;
        }

		if (_extendedDebug.Logs)
		{
			TPDebug.Log(string.Format("{0}'s {1} skill gained standard Xp for being used.", _Name, skill.Skill._Name), null);
		}

		int xpVal = skill.GainStandardXp(this);
        if (xpVal > 0)
        {
            AddToSkillValue(skillId, xpVal, false);
            GainStandardXp(xpVal);
        }

		// then update save data
		_SavedData.UpdateSkill(skillId, skill.GetBaseValue(), skill.GetXp());
	}

    /// <summary>
    /// Builds an NGUI-markup tooltip. It starts with a title holding the clamped modified value,
    /// then base value, trait and state modifier lines, then camp-effect lines that depend on the
    /// skill id, then the trait XP-gain line. Returns null and logs an error for an unknown id.
    /// </summary>
    public string GetSkillTooltipText(string skillID)
    {
        DataCharacterSkill skill;
        if (!_skills.TryGetValue(skillID, out skill))
        {
            TPDebug.LogError(string.Format("GetSkillTooltipText() => id \"{0}\" not found! Aborting..", skillID), this);
            return null;
        }

        // FIRST LINE
        /*
			SKILL NAME: VALUE
				◦ Base Value: xx
                ◦ Trait Modifier: +xx % traitName1, traitName2
                ◦ Stat Modifier: +xx % stateId1, stateId2
            */
        int val = (int)GetSkillModifiedValue(skillID, true, false);
        // Only the title is clamped to 0..100. val stays unclamped for the state difference
        // computed below.
        int val100 = (int)Mathf.Clamp(val, 0f, 100f);
        string coloredVal = TPHelpers.NguiFormattedColoredStringDisplay(val100.ToString(), _tooltipsSkillValueToColor.GetColorForValue(val100));
        string titleStr = string.Format("[b]{0}[/b] [b]{1}[/b]", skill.Skill._Name, coloredVal);
        if (val100 >= 100)
        {
            titleStr = string.Format("{0} [b]{1}[/b]", titleStr, Localization.Get("TOOLTIP_Skill_MaxReached"));
        }

        int baseVal = (int)skill.GetBaseValue(true);
        coloredVal = TPHelpers.NguiFormattedColoredStringDisplay(baseVal.ToString(), _tooltipsSkillValueToColor.GetColorForValue(baseVal));
        titleStr = string.Format("{0}\n{1}{2}", titleStr, "    ◦ ", Localization.Format("TOOLTIP_Skill_BaseValue", coloredVal));

        // Sum of trait modifiers for this skill. The traits that contributed come back through the
        // out list, and the line is shown only when that list is not empty.
        int totalVal = _traits.GetSkillModifier(skillID, out List<CharacterTrait> traitsGettingIntoAccount);
        if (traitsGettingIntoAccount.Count > 0)
        {
            string valStrWSign = TPHelpers.NguiFormattedSignedAndColoredIntDisplay(totalVal, false, false, false);
            titleStr = string.Format("{0}\n{1}{2}", titleStr, "    ◦ ", Localization.Format("TOOLTIP_Skill_TraitModifier", valStrWSign, PrintTraitList(traitsGettingIntoAccount, ", ", "[i]{0}[/i]")));
        }

        int skillValShouldBe = Mathf.Max(0, baseVal + totalVal); // here we don't want the Mathf.roundToInt because the skillVal which we will substract this value to for displaying purposes is rounded down (the floor).
        int difToCompleteVal = val - skillValShouldBe; // e.g. 18 - 13 = 5; val => °skill value; skillValShouldBe => skill value with only '° baseVal' and '° trait modifier'; difToCompleteVal => the difference not already explained by the modifiers above
        // Only categories that list at least two affecting states get a line, and only the first
        // two states are named in it. Other categories log a warning and show no state line.
        if (difToCompleteVal != 0) // if there is a diff then it is linked to states
        {
            string[] statesIdsAffecting = skill.Skill._Category._StatesAffectingCategory;
            if (statesIdsAffecting != null && statesIdsAffecting.Length >= 2)
            {
                if (statesIdsAffecting.Length > 2)
                {
                    Debug.LogWarningFormat(this, "the number of affecting states for skill {0} are bigger than 2 ({1}), cannot display them all", skillID, statesIdsAffecting.Length);
                }

                string valStrWSign = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(difToCompleteVal, false, true, false);
                titleStr = string.Format("{0}\n{1}{2}", titleStr, "    ◦ ", Localization.Format("TOOLTIP_Skill_StateModifier", valStrWSign, DataLookup.GetStateName(statesIdsAffecting[0]), DataLookup.GetStateName(statesIdsAffecting[1])));
            }
            else
            {
                Debug.LogWarningFormat(this, "the number of affecting states for skill {0} are lower than 2 or the list is null, display not managed", skillID, statesIdsAffecting != null ? statesIdsAffecting.Length : 0);
            }

        }

        {
            // Every skill gets the efficiency line. For skills that lower a state at camp
            // entities, the display modifier is shown negated, so +10 efficiency reads as -10
            // Fatigue or Depression. Resource and bonus lines show it unchanged.
            string formattedsignedStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(skill.GetDisplayActionModifier(this), false, false, true);
            string skillCategoryMessage = Localization.Format("TOOLTIP_Skill_SkillBasedEfficiency", formattedsignedStr, skill.Skill._Name);
            titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", skillCategoryMessage);

            string formattedskillStr;
            // The branches below form four separate if/else chains, so one skill id adds lines
            // from at most one branch in each chain. An id with no branch, or the empty
            // Intelligence branch, adds nothing.
            if (skillID == "Strength")
            {
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(-skill.GetDisplayActionModifier(this), true, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_StateBonus", formattedskillStr, DataLookup.GetStateName("Fatigue"), Format("Workshop", "Forge", "WaterSupplies", "Sawmill", "Quarry"));
                titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", skillCategoryMessage);
            }
            else if (skillID == "Agility")
            {
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(-skill.GetDisplayActionModifier(this), true, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_StateBonus", formattedskillStr, DataLookup.GetStateName("Fatigue"), Format("Herbalist", "Hunting", "Exploration"));
                titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", skillCategoryMessage);
            }
            else if (skillID == "Constitution")
            {
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(-skill.GetDisplayActionModifier(this), true, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_StateBonus", formattedskillStr, DataLookup.GetStateName("Fatigue"), Format("ShipWreck", "FruitsHarvesting", "Crops", "Pens"));
                titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", skillCategoryMessage);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_StateBonus", formattedskillStr, DataLookup.GetStateName("Depression"), Format("Sawmill", "Quarry"));
                titleStr = string.Format("{0}\n{1}{2}", titleStr, "• ", skillCategoryMessage);
            }
            else if (skillID == "Stealth")
            {
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(-skill.GetDisplayActionModifier(this), true, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_StateBonus", formattedskillStr, DataLookup.GetStateName("Injury"), Format("Hunting"));
                titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", skillCategoryMessage);
                // Shows 50 minus the clamped, rounded modified Stealth. A value of 70 displays -20
                // and a value of 30 displays +20.
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(50f - skill.GetModifiedValue(this, true, true), true, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_EncounterChanceBonus", formattedskillStr, Format("Exploration"));
                titleStr = string.Format("{0}\n{1}{2}", titleStr, "• ", skillCategoryMessage);
            }

            if (skillID == "Intelligence")
            {
            }
            else if (skillID == "Courage")
            {
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(-skill.GetDisplayActionModifier(this), true, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_StateBonus", formattedskillStr, DataLookup.GetStateName("Depression"), Format("ShipWreck", "MedicalTent_Medic"));
                titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", skillCategoryMessage);
            }
            else if (skillID == "Charisma")
            {
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(skill.GetDisplayActionModifier(this), false, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_DepressionHealBonus", formattedskillStr, Format("Tavern"));
                titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", skillCategoryMessage);
            }
            else if (skillID == "Wisdom")
            {
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(-skill.GetDisplayActionModifier(this), true, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_StateBonus", formattedskillStr, DataLookup.GetStateName("Fatigue"), Format("MedicalTent"));
                titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", skillCategoryMessage);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_StateBonus", formattedskillStr, DataLookup.GetStateName("Depression"), Format("Fishing"));
                titleStr = string.Format("{0}\n{1}{2}", titleStr, "• ", skillCategoryMessage);
            }

            if (skillID == "Medecine")
            {
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(skill.GetDisplayActionModifier(this), false, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_HealBonus", formattedskillStr, Format("MedicalTent"));
                titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", skillCategoryMessage);

                // A temporary disease-healing effect scaled by Medecine, evaluated for this
                // character alone, only to get the number to display.
                DataUsableItemEffect healTraitEffect = new DataUIE_HealTrait(E_TraitType.Diseases).SetSkillMultiplier("Medecine");
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay((float)healTraitEffect.GetActionPower(new List<CharacterEntity> { this }), false, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_TraitHealBonus", formattedskillStr, Format("MedicalTent"));
                titleStr = string.Format("{0}\n{1}{2}", titleStr, "• ", skillCategoryMessage);
            }
            else if (skillID == "Crafting")
            {
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(skill.GetDisplayActionModifier(this), false, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_CraftingBonus", formattedskillStr, Format("Workshop", "Forge"));
                titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", skillCategoryMessage);
            }
            else if (skillID == "Cooking")
            {
                Cooking cooking = Cooking.Get();
                // Cooking's modifier comes from the Cooking singleton for a one-character list,
                // not from the skill object.
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(cooking.GetCharacterSkillDisplayActionModifier(new List<CharacterEntity> { this }), false, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_CookingBonus", formattedskillStr, Format("CookingPot"));
                titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", skillCategoryMessage);
            }
            else if (skillID == "Fishing")
            {
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(skill.GetDisplayActionModifier(this), false, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_ResourcesBonus", formattedskillStr, Format("Fishing"));
                titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", skillCategoryMessage);
            }
            else if (skillID == "Hunting")
            {
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(skill.GetDisplayActionModifier(this), false, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_ResourcesBonus", formattedskillStr, Format("Hunting"));
                titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", skillCategoryMessage);
            }
            else if (skillID == "Beast Handling")
            {
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(skill.GetDisplayActionModifier(this), false, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_BeastHealBonus", formattedskillStr, Format("Pens"));
                titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", skillCategoryMessage);
                // The same display modifier fills both Pens lines, once for beast healing and once
                // for resources.
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(skill.GetDisplayActionModifier(this), false, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_ResourcesBonus", formattedskillStr, Format("Pens"));
                titleStr = string.Format("{0}\n{1}{2}", titleStr, "• ", skillCategoryMessage);
            }

            if (skillID == "Exploration")
            {
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(skill.GetDisplayActionModifier(this), false, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_ExplorationBonus", formattedskillStr, Format("Exploration"));
                titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", skillCategoryMessage);
            }
            else if (skillID == "Scavenging")
            {
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(skill.GetDisplayActionModifier(this), false, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_ResourcesBonus", formattedskillStr, Format("ShipWreck", "WaterSupplies"));
                titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", skillCategoryMessage);
            }
            else if (skillID == "Mining")
            {
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(skill.GetDisplayActionModifier(this), false, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_ResourcesBonus", formattedskillStr, Format("Quarry"));
                titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", skillCategoryMessage);
            }
            else if (skillID == "Harvesting")
            {
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(skill.GetDisplayActionModifier(this), false, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_ResourcesBonus", formattedskillStr, Format("FruitsHarvesting", "Herbalist"));
                titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", skillCategoryMessage);
            }
            else if (skillID == "Forestry")
            {
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(skill.GetDisplayActionModifier(this), false, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_ResourcesBonus", formattedskillStr, Format("Sawmill"));
                titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", skillCategoryMessage);
            }
            else if (skillID == "Gardening")
            {
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(skill.GetDisplayActionModifier(this), false, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_PlowingBonus", formattedskillStr, Format("Crops"));
                titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", skillCategoryMessage);
                formattedskillStr = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(skill.GetDisplayActionModifier(this), false, false, true);
                skillCategoryMessage = Localization.Format("TOOLTIP_Skill_Camp_ResourcesBonus", formattedskillStr, Format("Crops"));
                titleStr = string.Format("{0}\n{1}{2}", titleStr, "• ", skillCategoryMessage);
            }
        }

        // XP GAINS
        /*
			XP Gains:
				•	+z Trait Modifier (TraitName1, traitName2)
            */
        totalVal = (int)Mathf.Round(100f * (_traits.GetXPGainMultiplier(out traitsGettingIntoAccount, skillID) - 1));
        // The trait XP multiplier for this skill is shown as a percent change: 1.25 shows +25 and
        // 0.9 shows -10. Nothing is shown when no trait contributes.
        if (traitsGettingIntoAccount.Count > 0)
        {
            // modifier line
            string valStrWSign = TPHelpers.NguiFormattedSignedAndColoredIntDisplay(totalVal, false, false, true);
            titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", Localization.Format("TOOLTIP_Skill_XPGainMultiplier", valStrWSign, PrintTraitList(traitsGettingIntoAccount, ", ", "[i]{0}[/i]")));
        }

        return titleStr;
    }

    /// <summary>
    /// Joins the localized names of the given camp entity ids as bold items separated by "/": two
    /// ids give "[b]A[/b]/[b]B[/b]". Returns null when no ids are given.
    /// </summary>
    protected string Format(params string[] campEntities)
    {
        if (campEntities != null && campEntities.Length > 0)
        {
            string value = string.Format("[b]{0}[/b]", Localization.Get("Entity_Name_" + campEntities[0]));
            for (int i = 1; i < campEntities.Length; i++)
            {
                value = string.Format("{0}/[b]{1}[/b]", value, Localization.Get("Entity_Name_" + campEntities[i]));
            }

            return value;
        }

        return null;
    }

    /// <summary>
    /// Builds the category tooltip: the total state effect for this character, one line per
    /// affecting state from GetStateMultiplier, and, when traits change category XP gains, the
    /// percent change with the traits behind it.
    /// </summary>
    public string GetSkillCategoryTooltipText(DataSkillCategory category)
    {
        /*
			SkillCategoryName:
				• Effect on Total per Level
                    ◦ +x% State1
                    ◦ -y% State2
                • +z% Xp gains /trait
        */

        string tooltipStr = Localization.Format("TOOLTIP_SkillCategory_Title", category._Name);

        // The total comes from the category's own calculation for this character and is rounded
        // before display.
        string totalPerLvl = TPHelpers.NguiFormattedSignedAndColoredIntDisplay((int)Mathf.Round(category.GetStatesMultiplier(this)), false, true, true);
        tooltipStr = string.Format("{0}\n\n• {1}", tooltipStr, Localization.Format("TOOLTIP_SkillCategory_EffectTotal", totalPerLvl));
        foreach(string stateId in category._StatesAffectingCategory)
        {
            float stateMultiplier = GetStateMultiplier(stateId);
            totalPerLvl = TPHelpers.NguiFormattedSignedAndColoredIntDisplay((int)Mathf.Round(stateMultiplier), false, true, true);
            tooltipStr = string.Format("{0}\n    ◦ {1}", tooltipStr, Localization.Format("TOOLTIP_SkillCategory_EffectState", DataLookup.GetStateName(stateId), totalPerLvl));
        }

        // Multiplier turned into a rounded percent change: 1.1 gives 10. A result of 0 hides both
        // XP lines.
        int val = (int)Mathf.Round(100f * (_traits.GetSkillCategoryXPGainMultiplier(out List<CharacterTrait> traitsGettingIntoAccount, category.name) - 1));
        if (val != 0)
        {
            string coloredVal = TPHelpers.NguiFormattedSignedAndColoredIntDisplay(val, false, false, true);
            tooltipStr = string.Format("{0}\n\n• {1}", tooltipStr, Localization.Format("TOOLTIP_SkillCategory_XPGainMultiplier", coloredVal));
            tooltipStr = string.Format("{0}\n    ◦ {1}", tooltipStr, Localization.Format("TOOLTIP_TraitsList", PrintTraitList(traitsGettingIntoAccount, ", ", "[i]{0}[/i]")));
        }

        return tooltipStr;
    }

	/// <summary>
	/// Returns null both for an unknown id and for a stored null entry.
	/// </summary>
	public DataSkill GetDataSkill(string skillId)
    {
		DataCharacterSkill skill;
		if (!_skills.TryGetValue(skillId, out skill))
		{
			return null;
		}
		else if (skill == null)
        {
			return null;
        }

		return skill.Skill;
	}

	public DataSkillEvent _OnSkillValueChanged
    {
        get
        {
            if (_onSkillValueChanged == null)
            {
				_onSkillValueChanged = new DataSkillEvent();
            }

            return _onSkillValueChanged;
        }
    }

	#endregion
	#region Level

	/// <summary>
	/// Writes through the properties, so the values are saved back unchanged, _OnXpGained and
	/// _OnLevelUpCountChange fire, and the _Level setter may unlock level achievements for a loaded
	/// character.
	/// </summary>
	public void InitLevels()
	{
		_Xp = _SavedData.XP;
		_Level = _SavedData.Level;
		_LevelUpCount = _SavedData.LevelUpCount;
	}

	/// <summary>
	/// AddToXp only reports how many levels were earned. LevelUp is what applies them.
	/// </summary>
	public void AddToXpAndLevelUp(float offset)
    {
		int levelUpCount = AddToXp(offset);
		if (levelUpCount > 0)
        {
			LevelUp(levelUpCount);
		}
    }

	/// <summary>
	/// Adds XP and returns the number of levels earned without changing _Level. levelOffset counts
	/// levels already earned in this recursive chain. Example with base threshold T at level 2 and
	/// 0 XP: adding T + 5 passes the threshold T + 2, so 3 carries into a recursive call against T
	/// + 3, which returns 1 and leaves XP at 3.
	/// </summary>
	protected int AddToXp(float offset, int levelOffset = 0)
    {
		if (_Level == DataLookup.__CHARACTER_MAX_LEVEL)
        {
			return 0; // already max level
        }
		// When the chain reaches the maximum level, XP is pinned to that level's threshold and
		// nothing carries further.
		if (_Level + levelOffset == DataLookup.__CHARACTER_MAX_LEVEL)
        {
			_Xp = GetXpThresholdForLevel(_Level + levelOffset);
			return levelOffset;
        }

		// The trait XP multiplier applies only to the first call, not to the carried excess.
		if (levelOffset == 0)
        {
			offset *= _traits.GetXPGainMultiplier(string.Empty);
        }

		// Negative offsets can lower XP, but never below zero.
		_Xp = Mathf.Max(0, _Xp + offset);

		// The threshold checked is the one for the level being reached, which includes levels
		// already earned in this chain.
		float xpThresholdForNextLevel = GetXpThresholdForLevel(_Level + levelOffset);
		if (_Xp >= xpThresholdForNextLevel)
        {
			offset = _Xp - xpThresholdForNextLevel;
			_Xp = 0;
			levelOffset = AddToXp(offset, levelOffset + 1); // call recursively if char jumps more than one level at once (can happen)
        }

		_OnXpGained.Invoke();
		return levelOffset;
    }

	/// <summary>
	/// Grows by one XP per level: the base threshold plus the level number.
	/// </summary>
	public float GetXpThresholdForLevel(int level)
    {
		return DataLookup.__CHARACTER_XP_BASE_THRESHOLD + level;
    }

	/// <summary>
	/// Fraction of the current level's threshold. At maximum level XP is pinned to that threshold,
	/// so this reads 1.
	/// </summary>
	public float GetXpAsPercentage01()
    {
		return _Xp / GetXpThresholdForLevel(_Level);
    }

	/// <summary>
	/// Grants the standard XP amount once per skill point gained, before the trait multiplier
	/// inside AddToXp. Two skill points give twice the standard amount.
	/// </summary>
	public void GainStandardXp(int skillLevelUpCount)
    {
		int levelUpCount = AddToXp(DataLookup.__CHARACTER_XP_STANDARD * skillLevelUpCount);
		if (levelUpCount > 0)
        {
			LevelUp(levelUpCount);
		}
    }

    // only called for a single character
    public void LevelUp(int nbLevels)
    {
		// Caps the new level at the maximum and credits only the levels actually gained. A
		// character two levels below the cap who is given 3 levels gains 2, and so 2 trait
		// choices.
		int previousLevel = _Level;
		_Level = Mathf.Min(_Level + nbLevels, DataLookup.__CHARACTER_MAX_LEVEL);
		_LevelUpCount += _Level - previousLevel; // ensures that the trait amount gained is always the same no matter what (this method being called by _OnLevelUpEnds, and _OnLevelUpEnds being called multiple times possibly in a short period of time)
		EffectsLog.Get().AddDynamicLogEntry(new DLE_CharacterLevelOffset(this, _Level - previousLevel));

		// At the maximum level XP is pinned to the threshold so the gauge reads full, and
		// listeners are told.
		if (_Level == DataLookup.__CHARACTER_MAX_LEVEL)
		{
			_Xp = GetXpThresholdForLevel(DataLookup.__CHARACTER_MAX_LEVEL);
			_OnXpGained.Invoke();
		}

		// analytics
		if (UnityAnalyticsIntegration.Get(true) != null)
		{
			UnityAnalyticsIntegration.Get().SendLevelUpEvent(this);
		}
	}

	/// <summary>
	/// Every write is copied into the save.
	/// </summary>
	public float _Xp
    {
        get
        {
            return _xp;
        }
		protected set
        {
            _xp = value;
            _SavedData.XP = _xp;
        }
    }

	/// <summary>
	/// Every write is saved and raises _OnXpGained. The level achievements unlock only when the
	/// achievement service exists, time is not advancing and no dialogue popup is visible; reaching
	/// 15 in one write unlocks all three.
	/// </summary>
	public int _Level
    {
        get
        {
            return _level;
        }
		protected set
        {
            _level = value;
            _SavedData.Level = _level;
			if (SteamStatsAndAchievements.Get(true) != null && !TPSingleton<DayManager>.Get()._AdvancingTime && !Logic.Get().PopupsRef.DialoguePopup._Visible)
			{
				if (_level >= 5)
				{
					SteamStatsAndAchievements.Get().UnlockAchievement("Levels_02");
				}
				if (_level >= 10)
				{
					SteamStatsAndAchievements.Get().UnlockAchievement("Levels_03");
				}
				if (_level >= 15)
				{
					SteamStatsAndAchievements.Get().UnlockAchievement("Levels_04");
				}
			}
			_OnXpGained.Invoke();
        }
    }

	/// <summary>
	/// Every write is saved and raises _OnLevelUpCountChange.
	/// </summary>
	public int _LevelUpCount
    {
        get
        {
            return _levelUpCount;
        }
        protected set
        {
            _levelUpCount = value;
			_SavedData.LevelUpCount = _levelUpCount;
            _OnLevelUpCountChange.Invoke();
        }
    }

	/// <summary>
	/// Shows the level with current and needed XP, the skill level-up XP gain, its base amount, and
	/// the trait modifier when traits contribute.
	/// </summary>
	public string GetLevelTooltip()
    {
        StringBuilder sb = new StringBuilder();

        // LEVEL + NextLevelThreshold
        sb.AppendFormat("[b]{0} {1}[/b]", Localization.Get("Level_gauge"), _Level);
        sb.AppendLine();

        // XP is rounded to two decimals for display.
        sb.Append(Localization.Format("TOOLTIP_Level_XP", Mathf.Round(_Xp * 100f) / 100f, GetXpThresholdForLevel(_Level)));

        // XP GAINS
        /*
			XP Gains:
				•	-y Level Up
					◦	xx skill base value
				•	+z Trait Modifier (TraitName1, traitName2)
            */
        float xpGainMultiplier = _traits.GetXPGainMultiplier(out List<CharacterTrait> traitsGettingIntoAccount, string.Empty);

        // HEADER
        sb.AppendLine();
        sb.AppendLine();
        // Shows 75 scaled by the trait XP multiplier, rounded, then divided by 100. A multiplier
        // of 1.2 displays 0.9.
        sb.Append(Localization.Format("TOOLTIP_Level_XPGains_SkillLevelUp", Mathf.Round(75f * xpGainMultiplier) / 100f));

        // first line for the level's levelUp Xp gains + detail of data lookup
        sb.AppendLine();
        sb.Append(" • " + Localization.Format("TOOLTIP_Skill_BaseValue", DataLookup.__CHARACTER_XP_STANDARD));

        // trait modifier line
        if (traitsGettingIntoAccount.Count > 0)
        {
            sb.AppendLine();
            string valStrWSign = TPHelpers.NguiFormattedSignedAndColoredIntDisplay(Mathf.RoundToInt(100f * (xpGainMultiplier - 1f)), false, false, true);
            sb.Append(" • " + Localization.Format("TOOLTIP_Skill_TraitModifier", valStrWSign, PrintTraitList(traitsGettingIntoAccount, ", ", "[i]{0}[/i]")));
        }

        return sb.ToString();
    }

    public UnityEvent _OnLevelUpCountChange
    {
        get
        {
            if (_onLevelUpCountChange == null)
            {
				_onLevelUpCountChange = new UnityEvent();
            }

            return _onLevelUpCountChange;
        }
    }

	public UnityEvent _OnXpGained
	{
		get
		{
			if (_onXpGained == null)
			{
				_onXpGained = new UnityEvent();
			}

			return _onXpGained;
		}
	}

	#endregion
	#region States

	/// <summary>
	/// Creates the five state objects at zero and zeroes the post-night offsets. It must run before
	/// LoadStates, which writes into these objects.
	/// </summary>
	public void InitStates()
	{
		_hungerState = new KillingState(0f, this, "Hunger");
		_fatigueState = new KillingState(0f, this, "Fatigue");
		_sicknessState = new KillingState(0f, this, "Sickness");
		_injuryState = new KillingState(0f, this, "Injury");
		_depressionState = new KillingState(0f, this, "Depression");

		_HungerPostNightOffset = 0f;
		_SicknessPostNightOffset = 0f;
		_FatiguePostNightOffset = 0f;
		_InjuryPostNightOffset = 0f;
		_DepressionPostNightOffset = 0f;
	}

	/// <summary>
	/// Copies saved values 0 to 4 straight into the state objects, without the clamp and statistics
	/// of the setters, and announces each state.
	/// </summary>
	public void LoadStates()
    {
		_hungerState.Value = _SavedData.StatesValues[0];
		_OnStateValueChanged.Invoke("Hunger");
		_fatigueState.Value = _SavedData.StatesValues[1];
		_OnStateValueChanged.Invoke("Fatigue");
		_sicknessState.Value = _SavedData.StatesValues[2];
		_OnStateValueChanged.Invoke("Sickness");
		_injuryState.Value = _SavedData.StatesValues[3];
		_OnStateValueChanged.Invoke("Injury");
		_depressionState.Value = _SavedData.StatesValues[4];
		_OnStateValueChanged.Invoke("Depression");

		// stats (backward compat)
		if (_SavedData.Statistics.TotalStateIncrease == null)
        {
			// Saves that lack these two dictionaries get them seeded from the loaded values. The
			// setters below index both by state name, so they need every key present.
			_SavedData.Statistics.TotalStateIncrease = new Dictionary<string, float>
			{
				{ "Hunger", _hungerState.Value },
			{ "Fatigue", _fatigueState.Value },
			{ "Sickness", _sicknessState.Value },
			{ "Injury", _injuryState.Value },
			{ "Depression", _depressionState.Value }
			};
		}
		if (_SavedData.Statistics.MaxStateValue == null)
		{
			_SavedData.Statistics.MaxStateValue = new Dictionary<string, float>
			{
				{ "Hunger", _hungerState.Value },
			{ "Fatigue", _fatigueState.Value },
			{ "Sickness", _sicknessState.Value },
			{ "Injury", _injuryState.Value },
			{ "Depression", _depressionState.Value }
			};
		}
	}

	public float _HungerStateValue
    {
        get
        {
			return _hungerState.Value;
        }
    }

	public float _FatigueStateValue
    {
        get
        {
			return _fatigueState.Value;
        }
	}

	public float _SicknessStateValue
    {
        get
        {
			return _sicknessState.Value;
        }
	}

	public float _InjuryStateValue
    {
        get
        {
			return _injuryState.Value;
        }
	}

	public float _DepressionStateValue
    {
        get
        {
			return _depressionState.Value;
        }
	}

	/// <summary>
	/// Returns early under the debug cheat or when the requested value already equals the current
	/// one; that comparison uses the value before clamping. It clamps to 0..100, adds any rise to
	/// TotalStateIncrease, raises MaxStateValue if exceeded, saves index 0, updates the state and
	/// notifies. Example: 40 to 55 adds 15 to the total; 55 to 40 adds nothing.
	/// </summary>
	protected void SetHungerStateValue(float val)
    {
		if (CustomDebug.Cheat_StatesCantChange || _hungerState.Value == val)
        {
			return;
        }

		val = Mathf.Clamp(val, 0f, 100f);
		_SavedData.Statistics.TotalStateIncrease["Hunger"] += Mathf.Max(0f, val - _hungerState.Value);
		_SavedData.Statistics.MaxStateValue["Hunger"] = Mathf.Max(_SavedData.Statistics.MaxStateValue["Hunger"], val);
		_SavedData.StatesValues[0] = val;
        _hungerState.Value = val;
		_OnStateValueChanged.Invoke("Hunger");
	}

	/// <summary>
	/// Same steps as the hunger setter, using save index 1 and the "Fatigue" statistics keys.
	/// </summary>
	protected void SetFatigueStateValue(float val)
    {
		if (CustomDebug.Cheat_StatesCantChange || _fatigueState.Value == val)
		{
			return;
		}

		val = Mathf.Clamp(val, 0f, 100f);
		_SavedData.Statistics.TotalStateIncrease["Fatigue"] += Mathf.Max(0f, val - _fatigueState.Value);
		_SavedData.Statistics.MaxStateValue["Fatigue"] = Mathf.Max(_SavedData.Statistics.MaxStateValue["Fatigue"], val);
		_SavedData.StatesValues[1] = val;
		_fatigueState.Value = val;
		_OnStateValueChanged.Invoke("Fatigue");
	}

	/// <summary>
	/// Same steps as the hunger setter, using save index 2 and the "Sickness" keys.
	/// </summary>
	protected void SetSicknessStateValue(float val)
    {
		if (CustomDebug.Cheat_StatesCantChange || _sicknessState.Value == val)
		{
			return;
		}

		val = Mathf.Clamp(val, 0f, 100f);
		_SavedData.Statistics.TotalStateIncrease["Sickness"] += Mathf.Max(0f, val - _sicknessState.Value);
		_SavedData.Statistics.MaxStateValue["Sickness"] = Mathf.Max(_SavedData.Statistics.MaxStateValue["Sickness"], val);
		_SavedData.StatesValues[2] = val;
		_sicknessState.Value = val;
		_OnStateValueChanged.Invoke("Sickness");
	}

	/// <summary>
	/// Same steps as the hunger setter, using save index 3 and the "Injury" keys.
	/// </summary>
	protected void SetInjuryStateValue(float val)
    {
		if (CustomDebug.Cheat_StatesCantChange || _injuryState.Value == val)
		{
			return;
		}

		val = Mathf.Clamp(val, 0f, 100f);
		_SavedData.Statistics.TotalStateIncrease["Injury"] += Mathf.Max(0f, val - _injuryState.Value);
		_SavedData.Statistics.MaxStateValue["Injury"] = Mathf.Max(_SavedData.Statistics.MaxStateValue["Injury"], val);
		_SavedData.StatesValues[3] = val;
		_injuryState.Value = val;
		_OnStateValueChanged.Invoke("Injury");
	}

	/// <summary>
	/// Same steps as the hunger setter, using save index 4 and the "Depression" keys.
	/// </summary>
	protected void SetDepressionStateValue(float val)
    {
		if (CustomDebug.Cheat_StatesCantChange || _depressionState.Value == val)
		{
			return;
		}

		val = Mathf.Clamp(val, 0f, 100f);
		_SavedData.Statistics.TotalStateIncrease["Depression"] += Mathf.Max(0f, val - _depressionState.Value);
		_SavedData.Statistics.MaxStateValue["Depression"] = Mathf.Max(_SavedData.Statistics.MaxStateValue["Depression"], val);
		_SavedData.StatesValues[4] = val;
		_depressionState.Value = val;
		_OnStateValueChanged.Invoke("Depression");
	}

	/// <summary>
	/// Rounds current + offset to a whole number. With doNotAddNow the result is only returned as a
	/// preview; otherwise it goes through the setter, which also clamps it, and 0 is returned.
	/// Example: 37 + 4.6 gives 42.
	/// </summary>
	protected float AddToHungerStateValue(float offset, bool doNotAddNow = false)
    {
		if (_extendedDebug.Logs)
		{
			TPDebug.Log(string.Format("Hunger: {0} => {1}", _HungerStateValue, _HungerStateValue + offset), this);
		}

		float val = Mathf.Round(_HungerStateValue + offset);

		if (doNotAddNow)
        {
			return val;
        }

		SetHungerStateValue(val);

		return 0f;
	}

    /// <summary>
    /// Only gains are scaled by the weather's fatigue multiplier, and the scaling happens before
    /// rounding. Losses pass through unchanged.
    /// </summary>
    protected float AddToFatigueStateValue(float offset, bool doNotAddNow = false)
    {
		if (offset > 0f)
        {
			offset *= DayManager.Get()._WeatherManager.GetFatigueGainMultiplier();
        }

		if (_extendedDebug.Logs)
		{
			TPDebug.Log(string.Format("Fatigue: {0} => {1}", _FatigueStateValue, _FatigueStateValue + offset), this);
		}

		float val = Mathf.Round(_FatigueStateValue + offset);

        if (doNotAddNow)
        {
            return val;
        }

        SetFatigueStateValue(val);

        return 0f;
    }

    /// <summary>
    /// Gains shrink by a third of Constitution taken as a percent. With Constitution 60, a gain of
    /// 10 becomes 10 × (1 − 0.198) = 8.02 before the total is rounded. Max keeps a very high
    /// Constitution from turning a gain into a loss.
    /// </summary>
    protected float AddToSicknessStateValue(float offset, bool doNotAddNow = false)
    {
        if (offset > 0f)
        {
            offset = Mathf.Max(0f, offset * (1f - (GetSkillModifiedValue("Constitution") * 0.33f / 100f)));
		}

		if (_extendedDebug.Logs)
		{
			TPDebug.Log(string.Format("Sickness: {0} => {1}", _SicknessStateValue, _SicknessStateValue + offset), this);
		}

		float val = Mathf.Round(_SicknessStateValue + offset);

        if (doNotAddNow)
        {
            return val;
        }

        SetSicknessStateValue(val);

        return 0f;
    }

    /// <summary>
    /// Same Constitution reduction of gains as Sickness.
    /// </summary>
    protected float AddToInjuryStateValue(float offset, bool doNotAddNow = false)
    {
        if (offset > 0f)
        {
            offset = Mathf.Max(0f, offset * (1f - (GetSkillModifiedValue("Constitution") * 0.33f / 100f)));
        }

		if (_extendedDebug.Logs)
		{
			TPDebug.Log(string.Format("Injury: {0} => {1}", _InjuryStateValue, _InjuryStateValue + offset), this);
		}

		float val = Mathf.Round(_InjuryStateValue + offset);

        if (doNotAddNow)
        {
            return val;
        }

        SetInjuryStateValue(val);

        return 0f;
    }

    /// <summary>
    /// Only gains are scaled, here by the weather's depression multiplier.
    /// </summary>
    protected float AddToDepressionStateValue(float offset, bool doNotAddNow = false)
    {
		if (offset > 0f)
		{
			offset *= DayManager.Get()._WeatherManager.GetDepressionGainMultiplier();
		}

		if (_extendedDebug.Logs)
		{
			TPDebug.Log(string.Format("Depression: {0} => {1}", _DepressionStateValue, _DepressionStateValue + offset), this);
		}

		float val = Mathf.Round(_DepressionStateValue + offset);

        if (doNotAddNow)
        {
            return val;
        }

        SetDepressionStateValue(val);

        return 0f;
    }

    /// <summary>
    /// Unknown ids log an error and return -1.
    /// </summary>
    public float GetStateValueFromId(string stateID)
    {
        if (stateID == "Hunger")
        {
            return _HungerStateValue;
        }
		if (stateID == "Fatigue")
		{
			return _FatigueStateValue;
		}
		if (stateID == "Sickness")
		{
			return _SicknessStateValue;
		}
		if (stateID == "Injury")
		{
			return _InjuryStateValue;
		}
		if (stateID == "Depression")
		{
			return _DepressionStateValue;
		}

		TPDebug.LogError(string.Format("GetStateValueFromId() => id \"{0}\" not found!", stateID), this);
        return -1f;
    }

	/// <summary>
	/// Applies an absolute value through the matching setter. The log entry gets only the old value
	/// and is written only when the value actually changed and dontLog is false.
	/// </summary>
	public void SetStateValueFromId(string stateID, float val, bool dontLog = false)
	{
		float oldVal, newVal;

		if (stateID == "Hunger")
		{
			oldVal = _HungerStateValue;
			SetHungerStateValue(val);
			newVal = _HungerStateValue;
		}
		else if (stateID == "Fatigue")
		{
			oldVal = _FatigueStateValue;
			SetFatigueStateValue(val);
			newVal = _FatigueStateValue;
		}
		else if (stateID == "Sickness")
		{
			oldVal = _SicknessStateValue;
			SetSicknessStateValue(val);
			newVal = _SicknessStateValue;
		}
		else if (stateID == "Injury")
		{
			oldVal = _InjuryStateValue;
			SetInjuryStateValue(val);
			newVal = _InjuryStateValue;
		}
		else if (stateID == "Depression")
		{
			oldVal = _DepressionStateValue;
			SetDepressionStateValue(val);
			newVal = _DepressionStateValue;
		}
		else
		{
			TPDebug.LogError(string.Format("SetStateValueFromId() => id \"{0}\" not found! Aborting..", stateID), this);
			return;
		}

		// When the value is unchanged, including under the debug cheat, nothing is logged.
		if (oldVal != newVal && !dontLog)
		{
			EffectsLog.Get().AddDynamicLogEntry(new DLE_StateChange(this, stateID, oldVal));
		}
	}

	/// <summary>
	/// Method to call for all state gains/losses (even when the offset equals 0) managing the increase/decrease rate randomization
	/// </summary>
	public void AddToStateValueFromId(string stateID, float offset, bool dontLog = false)
	{
		// The -1 starting values are overwritten on every known id. An unknown id returns before
		// they are used.
		float oldVal = -1;
		float newVal = -1;
		
		// Trait multipliers apply first. The per-state Add method then layers its weather or
		// Constitution factor on top, so a Sickness gain is scaled by both.
		if (offset > 0f)
        {
			offset *= _traits.GetStateGainMultiplier(stateID);
        }
		else if (offset < 0)
        {
			offset *= _traits.GetStateLossMultiplier(stateID);
		}

		if (stateID == "Hunger")
		{
			oldVal = _HungerStateValue;
			AddToHungerStateValue(offset, false);
			newVal = _HungerStateValue;
		}
		else if (stateID == "Fatigue")
		{
			oldVal = _FatigueStateValue;
			AddToFatigueStateValue(offset, false);
			newVal = _FatigueStateValue;
		}
		else if (stateID == "Sickness")
		{
			oldVal = _SicknessStateValue;
			AddToSicknessStateValue(offset, false);
			newVal = _SicknessStateValue;
		}
		else if (stateID == "Injury")
		{
			oldVal = _InjuryStateValue;
			AddToInjuryStateValue(offset, false);
			newVal = _InjuryStateValue;
		}
		else if (stateID == "Depression")
		{
			oldVal = _DepressionStateValue;
			AddToDepressionStateValue(offset, false);
			newVal = _DepressionStateValue;
		}
		else
		{
			TPDebug.LogError(string.Format("AddToStateValueFromId() => id \"{0}\" not found! Aborting..", stateID), this);
			return;
		}

		// Unlike SetStateValueFromId, an entry is logged even when the old and new values match.
		if (!dontLog)
		{
			EffectsLog.Get().AddDynamicLogEntry(new DLE_StateChange(this, stateID, oldVal, newVal));
		}
	}

    /// <summary>
    /// Returns the negated state value times a malus constant, rounded; Fatigue uses its own
    /// constant. A state of 0 gives 0 and higher states give larger negative numbers. Unknown ids
    /// log an error and return 0.
    /// </summary>
    public float GetStateMultiplier(string stateID)
    {
		if (stateID == "Hunger")
		{
			return Mathf.Round(-_HungerStateValue * DataLookup.__SKILL_STATE_MALUS_MODIFIER);
		}
		if (stateID == "Fatigue")
		{
			return Mathf.Round(-_FatigueStateValue * DataLookup.__SKILL_FATIGUE_MALUS_MODIFIER);
		}
		if (stateID == "Sickness")
		{
			return Mathf.Round(-_SicknessStateValue * DataLookup.__SKILL_STATE_MALUS_MODIFIER);
		}
		if (stateID == "Injury")
		{
			return Mathf.Round(-_InjuryStateValue * DataLookup.__SKILL_STATE_MALUS_MODIFIER);
		}
		if (stateID == "Depression")
		{
			return Mathf.Round(-_DepressionStateValue * DataLookup.__SKILL_STATE_MALUS_MODIFIER);
		}

		TPDebug.LogError(string.Format("GetStateModifier() => id \"{0}\" not found! Aborting..", stateID), this);
        return 0;
    }

    /// <summary>
    /// Builds the title with the colored percent, the effect on skills, the night increase ranges
    /// and the gain and loss multipliers. Each range is put in min-max order by
    /// EnsureVectorIsMinMax before it is shown.
    /// </summary>
    public string GetStateTooltipText(string stateID)
    {
        /*SATTE NAME: VALUE
			• Effect on all skills: -xx%
            • Night usual increase: +xx% / +yy%
            • Night weather increase: +xx% / +yy% (WeatherName)
            • Increase multiplier : xx %
			(• Decrease multiplier : xx %)
		*/

        float val = GetStateValueFromId(stateID);
        string coloredVal = NGUIText.EncodeColor(_tooltipsStateValueToColor.GetColorForValue(val));
        string titleStr = string.Format("[b]{0}[/b] [b][{1}]{2}%[-][/b]", DataLookup.GetStateName(stateID), coloredVal, val);

        #region Effect on skill category
        string totalPerLvl = TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetStateMultiplier(stateID), false, true, true);
        string cat = string.Empty;
        // Each state other than Fatigue names one skill category: Hunger Concentration, Sickness
        // Endurance, Injury Physical, Depression Mental.
        if (stateID == "Hunger")
        {
            cat = DataLookup.GetSkillCategory("Concentration")._Name;
        }
        else if (stateID == "Sickness")
        {
            cat = DataLookup.GetSkillCategory("Endurance")._Name;
        }
        else if (stateID == "Injury")
        {
            cat = DataLookup.GetSkillCategory("Physical")._Name;
        }
        else if (stateID == "Depression")
        {
            cat = DataLookup.GetSkillCategory("Mental")._Name;
        }

		// Fatigue reads as an effect on all skills, so it needs no category name.
		if (stateID == "Fatigue")
		{
			titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", Localization.Format("TOOLTIP_State_EffectOnAllSkills", totalPerLvl));
		}
		else
		{
			titleStr = string.Format("{0}\n\n{1}{2}", titleStr, "• ", Localization.Format("TOOLTIP_State_EffectOnSkillCategory", totalPerLvl, cat));
		}
        #endregion

        #region Night increase max ranges (couln't find better name)
        // The regular increase rate of hunger and depression is a roll between 2 values contained in 2 different EffectLists.
        // But there is also a bonus to this rate for the current weather, or because the character has traits like Sluggish. So the main reason for doing everything like this is that we're showing it as a '2 numbers max range'.

        string str = string.Empty;

        UnityEngine.Vector2 regularIncreaseValues = Vector2.zero;
        Dictionary<string, DataUsableItemEffectList> dicIt = DayManager.Get()._NightStateEffectLists; // There's no point loading the SavedData anf there because it can't have changed since the start of the scene so no need
        if (dicIt.ContainsKey(stateID) && dicIt[stateID] != null)
        {
            DataUsableItemEffectList normalEffectList = dicIt[stateID];
            regularIncreaseValues = TPHelpers.EnsureVectorIsMinMax(normalEffectList.GetEstimatedResults(new List<CharacterEntity> { this }));
        }

        if (regularIncreaseValues != Vector2.zero)
        {
            string strUp = Localization.Format("TOOLTIP_State_NightIncreaseRangeDefault", TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(Mathf.Round(regularIncreaseValues.x), true, false, false), TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(Mathf.Round(regularIncreaseValues.y), true, false, false));
            str = string.Format("{0}\n{1}{2}", str, "    ◦ ", strUp);
        }

        UnityEngine.Vector2 weatheredIncreaseValues = Vector2.zero;
        // Only Fatigue and Depression have a weather range. The other states keep a zero vector
        // here.
        if (stateID == "Fatigue")
        {
            DataUsableItemEffectList fatigueBonusList = DayManager.Get()._WeatherManager.GetFatigueEffectList();
            if (fatigueBonusList != null)
            {
                weatheredIncreaseValues = TPHelpers.EnsureVectorIsMinMax(fatigueBonusList.GetEstimatedResults(new List<CharacterEntity> { this }));
            }
        }
        else if (stateID == "Depression")
        {
            DataUsableItemEffectList depressionBonusList = DayManager.Get()._WeatherManager.GetDepressionEffectList();
            if (depressionBonusList != null)
            {
                weatheredIncreaseValues = TPHelpers.EnsureVectorIsMinMax(depressionBonusList.GetEstimatedResults(new List<CharacterEntity> { this }));
            }
        }

        if (weatheredIncreaseValues != Vector2.zero)
        {
            string strUp = Localization.Format("TOOLTIP_State_NightIncreaseRangeWeather", TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(Mathf.Round(weatheredIncreaseValues.x), true, false, false), TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(Mathf.Round(weatheredIncreaseValues.y), true, false, false), DayManager.Get()._WeatherManager._WeatherName);
            str = string.Format("{0}\n{1}{2}", str, "    ◦ ", strUp);
        }

        // The trait line depends on whether any trait contributes, not on the range being
        // non-zero.
        UnityEngine.Vector2 traitIncreaseValues = TPHelpers.EnsureVectorIsMinMax(_traits.GetNightStateChange(stateID, out List<CharacterTrait> traitsGettingIntoAccount));
        if (traitsGettingIntoAccount.Count > 0)
        {
            string strUp = Localization.Format("TOOLTIP_State_NightIncreaseRangeTraits", TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(Mathf.Round(traitIncreaseValues.x), true, false, false), TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(Mathf.Round(traitIncreaseValues.y), true, false, false), PrintTraitList(traitsGettingIntoAccount, ", ", "[i]{0}[/i]"));
            str = string.Format("{0}\n{1}{2}", str, "    ◦ ", strUp);
        }

        // total increase
        UnityEngine.Vector2 increaseValues = regularIncreaseValues + weatheredIncreaseValues + traitIncreaseValues;
        // The total is the sum of the three ranges. The detail lines gathered above are printed
        // under it, so they appear only when the total line does.
        if (increaseValues != Vector2.zero || traitsGettingIntoAccount.Count > 0)
        {
            string strUp = Localization.Format("TOOLTIP_State_NightIncreaseRangeTotal", TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(Mathf.Round(increaseValues.x), true, false, false), TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(Mathf.Round(increaseValues.y), true, false, false));
            titleStr = string.Format("{0}\n\n{1}{2}{3}", titleStr, "• ", strUp, str);
        }
        #endregion

        #region Increase and decrease multipliers
        str = string.Empty;

        // Trait gain multiplier times the weather multiplier for Fatigue or Depression, shown as a
        // percent change: 1.1 × 1.2 = 1.32 displays +32.
        float multI = 1f;
        float meteoIncreaseRateMult = 1f;
        multI = _traits.GetStateGainMultiplier(stateID, out traitsGettingIntoAccount);
        if (stateID == "Fatigue")
        {
            meteoIncreaseRateMult = DayManager.Get()._WeatherManager.GetFatigueGainMultiplier();
        }
        else if (stateID == "Depression")
        {
            meteoIncreaseRateMult = DayManager.Get()._WeatherManager.GetDepressionGainMultiplier();
        }
        multI *= meteoIncreaseRateMult;

        if (Mathf.Round(100f * (multI - 1f)) != 0 || traitsGettingIntoAccount.Count > 0)
        {
            string strUp = Localization.Format("TOOLTIP_State_IncreaseMultiplier", TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(Mathf.Round(100f * (multI - 1f)), true, false, true));
            str = string.Format("{0}\n{1}{2}", str, "• ", strUp);
            if (meteoIncreaseRateMult != 1)
            {
                str = string.Format("{0}\n{1}{2}", str, "    ◦ ", Localization.Format("TOOLTIP_State_MultiplierCauseWeather", DayManager.Get()._WeatherManager._WeatherName));
            }
            if (traitsGettingIntoAccount.Count > 0)
            {
                str = string.Format("{0}\n{1}{2}", str, "    ◦ ", Localization.Format("TOOLTIP_TraitsList", PrintTraitList(traitsGettingIntoAccount, ", ", "[i]{0}[/i]")));
            }
        }

		// The decrease line depends only on traits, since weather does not scale losses.
		float multD = _traits.GetStateLossMultiplier(stateID, out traitsGettingIntoAccount);
		if (traitsGettingIntoAccount.Count > 0)
		{
			string strUp = Localization.Format("TOOLTIP_State_DecreaseMultiplier", TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(Mathf.Round(100f * (multD - 1)), false, false, true));
			str = string.Format("{0}\n{1}{2}", str, "• ", strUp);
			if (multD != 1)
			{
				str = string.Format("{0}\n{1}{2}", str, "    ◦ ", Localization.Format("TOOLTIP_TraitsList", PrintTraitList(traitsGettingIntoAccount, ", ", "[i]{0}[/i]")));
			}
		}

		if (str != string.Empty)
        {
            titleStr = string.Format("{0}\n{1}", titleStr, str);
        }
        #endregion

        return titleStr;
    }

	/// <summary>
	/// Wraps the value in an NGUI color tag [rrggbb]…[-], optionally in bold.
	/// </summary>
	public string GetColoredStateValue(string stateId, bool bold = true)
    {
		float val = GetStateValueFromId(stateId);
		return string.Format("{0}[{1}]{2}[-]{3}", bold ? "[b]" : string.Empty, NGUIText.EncodeColor(_tooltipsStateValueToColor.GetColorForValue(val)), val, bold ? "[/b]" : string.Empty);
	}

    /// <summary>
    /// Sprite name built from the size word and the state id.
    /// </summary>
    public static string GetStateIconSpritename(string stateID, bool useBigIcon = false)
    {
        return string.Format("UI_CharacterCondition_{0}_Icon_{1}", useBigIcon ? "Big" : "Small", stateID);
    }

    public StringEvent _OnStateValueChanged
    {
        get
        {
            if (_onStateValueChanged == null)
            {
                _onStateValueChanged = new StringEvent();
            }

            return _onStateValueChanged;
        }
    }

	#endregion
	#region Opinions

	/// <summary>
	/// Saved opinions load first. Template defaults are added only for targets missing from the
	/// save and written to the save at once, so later loads keep them. The template reference is
	/// cleared afterwards.
	/// </summary>
	private void InitOpinionsDict()
    {
		// first, load previsouly-saved relationships (in a previous game, or we loaded)
		foreach (var kvPair in _SavedData.Opinions)
        {
			_opinions[kvPair.Key] = new DataCharacterOpinion(kvPair.Key, kvPair.Value);
		}

		// then create new one with default values based on external dat file info
		for (int i = 0; i < _dataCharacterOpinions.Opinions.Count; i++)
        {
            string charName = _dataCharacterOpinions.Opinions[i]._TargetCharacterName;
			// This check keeps template defaults from overwriting opinions that were saved
			// earlier.
			if (!_opinions.ContainsKey(charName))
            {
				// here you will NOT encounter a null value for the default relationship since the constructor of 'SavedOpinions' initializes a value for each character (which might be replaced later by this method)
				_opinions[charName] = new DataCharacterOpinion(_dataCharacterOpinions.Opinions[i]);
				_SavedData.UpdateOpinion(charName, _dataCharacterOpinions.Opinions[i].Value);
			}
        }

        _dataCharacterOpinions = null;
    }

	/// <summary>
	/// Gets this character's opinion towards another one
	/// </summary>
	public float GetOpinionValue(string characterId)
    {
        // Unknown targets, and this character's own name, return the default value.
        DataCharacterOpinion opinion;
        if (!_opinions.TryGetValue(characterId, out opinion) || characterId == name)
        {
            return DataCharacterOpinion.__DefaultValue;
        }

        return opinion.Value;
    }

    /// <summary>
    /// Ignored for self, for unknown or dead targets, and for targets with no opinion entry. Unless
    /// pureValue is set, gains are scaled by the trait gain multiplier and losses by the loss
    /// multiplier; a zero offset uses the gain side. The log receives the unscaled offset.
    /// </summary>
    public void AddToOpinionValue(string characterId, float offset, bool pureValue = false, bool dontLog = false)
    {
        // if we are trying to change this character's opinion towards himself, nothing happens
        if (characterId != name)
        {
            // get the target character
            CharacterEntity charEntityTarget = CharactersManager.Get().GetCharacter(characterId, false);

            // get our relationship with the target character
			DataCharacterOpinion op;
            if (charEntityTarget == null || charEntityTarget._IsDead || !_opinions.TryGetValue(characterId, out op))
            {
                return;
            }

            if (pureValue)
            {
                op.Value += offset;
            }
            else
            {
                op.Value += offset * (offset >= 0f ? _traits.GetOpinionGainMultiplier() : _traits.GetOpinionLossMultiplier());
            }

			// then update with new value
			_SavedData.UpdateOpinion(characterId, op.Value);

            if (!dontLog)
            {
                EffectsLog.Get().AddDynamicLogEntry(new DLE_OpinionChange(this, charEntityTarget, offset));
            }
        }
    }

    /// The total relationship score is deduced from all the relationship scores of all the characters (here, only the selected ones if we include the alpha selection condition)
    public static float GetTotalRelationshipScore(List<CharacterEntity> characters)
    {
        // Averages both directions of every pair of living, non-null characters. For A and B it is
        // (A→B + B→A) / 2, and a third character adds four more values to the average. With fewer
        // than two living characters the result is 0.
        float total = 0f;
        if (characters != null && characters.Count > 1)
        {
            int iterations = 0;
            for (int i = 0; i < characters.Count; i++)
            {
                if (characters[i] != null && !characters[i]._IsDead)
                {
                    for (int j = i + 1; j < characters.Count; j++)
                    {
                        if (characters[j] != null && !characters[j]._IsDead)
                        {
                            total += characters[i].GetOpinionValue(characters[j].name);
                            total += characters[j].GetOpinionValue(characters[i].name);
                            iterations += 2; // because 2 values are added
                        }
                    }
                }
            }
            if (iterations > 0)
            {
                total /= (float)iterations; // is an average of all the relationships
            }
        }

        return total;
    }

    /// the relationship multiplier is based on relationship scores. The income is calculated from the scores (inbetween [0-100]) and giving scores from [-50% to +50%] as result (with 0 score being no changes)
    /// return a value from -0.5 to +0.5
    /// From -350 or 0 => -0.5 (-50%)
    /// From 0 to 350 => 0.5 (50%)
    public static float GetDefaultOpinionMultiplier(List<CharacterEntity> characters)
    {
        /// 100% * (opinionVal / 100%) * (-50% / 100% || +50% / 100%)
        return GetTotalRelationshipScore(characters) * 0.01f * DataLookup.__ACTIONBONUS_OPINIONS_FACTOR;
    }

    #endregion
    #region Traits

    /// <summary>
    /// Acts only when this character sits in a slot owned by the medical tent entity.
    /// </summary>
    public void RefreshEventualARHDueToTraitChange()
    {
        // every camp action which depends on characters' stats/levels are eventually registered to events fired when said stats are modified, meaning that we are 100% sure they will reload, even those being currently displayed. In short, they all have handling of this by and large
        // the only problem if for this specific camp entity, Medical Tent. It affects others' stats, so used to eventually not update its displayed camp action info, leading to discrepencies. This call to refresh only the modified datas is to handle that
        InfirmaryCampEntity medicalTent = Logic.Get().GetCampEntity("MedicalTent") as InfirmaryCampEntity;
        if (CurrentSlot != null && CurrentSlot._OwnerEntity == medicalTent)
        {
            medicalTent.InvokeTraitsChangeEvents();
        }
    }

	/// <summary>
	/// Returns the number of the character's traits matching the given type (e.g. Disease).
	/// <para/> Typically used for healing purpose.
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	public int GetTraitsCountByType(E_TraitType type)
    {
        return _TraitsManager.GetNumberOfTraitsByType(type);
    }

	/// <summary>
	/// Return a list containing all the characters' traits instances matching the given type (e.g. Disease).
	/// <para/> Typically used for healing purpose.
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	public List<CharacterTrait> GetTraitsByType(E_TraitType type)
    {
        return _TraitsManager.GetTraitsByType(type);
    }

	/// <summary>
	/// The first time, grants the template's starting traits, records them as used level-up traits,
	/// and adds the difficulty trait if there is one; otherwise every saved trait instance is
	/// replayed. Used traits are then removed from the level-up pool, and any saved selection is
	/// restored so a reload offers the same choice.
	/// </summary>
	protected void InitTraits()
	{
		// First init or Loading is incoming
		_traits.Init(this);

		// if this is the first time we're loading the save, we must init trait in raw way, then save loaded data
		if (_SavedData.Traits == null)
		{
			// The starting traits go into UsedLevelUpTraits, so the removal below keeps them out
			// of later level-up offers.
			_SavedData.UsedLevelUpTraits = _traitsData.GetStartingTraits();
			foreach (string traitId in _SavedData.UsedLevelUpTraits)
			{
				_traits.AddTrait(traitId);
			}

			// The difficulty trait is added only on the first initialization. On later loads it
			// comes back with the saved traits.
			string diffTraitId = Logic.Get()._DifficultySettings.GetTrait(-1);
			if (!string.IsNullOrEmpty(diffTraitId))
			{
				_traits.AddTrait(diffTraitId);
			}
		}
		else // otherwise, proceed normally
		{
			foreach (var kvPair in _SavedData.Traits)
			{
				for (int i = 0; i < kvPair.Value.List.Count; i++)
				{
					_traits.LoadTrait(kvPair.Key, kvPair.Value.List[i]);
				}
			}
		}

		// FINALLY init data about level up traits proposition (post loading to ensure original traits won't be part of it) 
		_traitsData.RemoveLevelUpTraits(_SavedData.UsedLevelUpTraits.ToArray());
		// A selection saved by GetLevelUpTraitsSelection is restored, and not redrawn, when one is
		// pending.
		if (_SavedData.LevelUpTraitsSelection != null && _SavedData.LevelUpTraitsSelection.Length > 0)
		{
			_traitsData.LoadLevelUpTraitsSelection(_SavedData.LevelUpTraitsSelection);
		}
	}

	/// <summary>
	/// Raised by AddTrait. The direct _traits.AddTrait calls in this class (starting traits,
	/// level-up choices, thirst) do not raise it.
	/// </summary>
	public event UnityAction<CharacterTrait> TraitAdded;

	/// <summary>
	/// Adds a new trait and return it, or null if the beahviour failed in some way.
	/// </summary>
	/// <param name="traitID"></param>
	/// <returns></returns>
	public CharacterTrait AddTrait(string traitID)
    {
        // When the manager accepts the trait, refreshes the medical tent display, reports the
        // trait to the open inventory popup or else to the effects log, and then raises
        // TraitAdded.
        CharacterTrait added = _traits.AddTrait(traitID);
        if (added != null)
        {
			RefreshEventualARHDueToTraitChange();

			if (Logic.Get().PopupsRef.InventoryPopup._Displayed)
			{
				Logic.Get().PopupsRef.InventoryPopup.OnTraitAdded(added);
			}
			else
			{
				EffectsLog.Get().AddDynamicLogEntry(new DLE_AddTrait(added, true));
			}

			if (TraitAdded != null)
			{
				TraitAdded(added);
			}
        }

        return added;
    }

	/// <summary>
	/// Raised by RemoveTrait and RemoveRandomTrait after an actual removal, not after a failed heal
	/// roll.
	/// </summary>
	public event UnityAction<CharacterTrait> TraitRemoved;

	/// <summary>
	/// Remove the trait having its associated id <paramref name="traitId"/>.
	/// If <paramref name="useHealProbability"/> is true, the trait attribute to determine whether the trait 
	/// is going to be removed or not will be used. Otherwise, we just remove it 100% for sure.
	/// The <paramref name="additionalOffset"/> will be added to the base chance to remove a trait.
	/// </summary>
	/// <param name="traitID"></param>
	public void RemoveTrait(string traitID, bool useHealProbability = true, float additionalOffset = 0f)
    {
        // Unknown traits return before any feedback. With the heal roll, a roll of 0 to 99 must be
        // at or below the heal probability in percent plus additionalOffset, clamped to the
        // configured bounds. A probability of 0.3 with offset 10 gives 40, so rolls of 0 to 40
        // succeed.
        if (_extendedDebug.Logs)
        {
            TPDebug.Log("Trying to remove trait " + traitID, null);
        }

        CharacterTrait trait = _traits.GetTrait(traitID);
        if (trait == null)
        {
            return;
        }

        // With useHealProbability false the removal is certain and is reported as a plain removal,
        // not a heal.
        if (useHealProbability)
        {
            float rdm = UnityEngine.Random.Range(0, 100);
            float val = Mathf.Clamp(trait._Data._HealProbability * 100 + additionalOffset, DataLookup.__HEALTRAIT_REMOVE_CHANCES_BOUNDARIES.x, DataLookup.__HEALTRAIT_REMOVE_CHANCES_BOUNDARIES.y);

			TPDebug.Log(string.Format("Trait heal proba: {0}. Random val is: {1}", val, rdm), this);
            if (rdm <= val)
            {
                _TraitsManager.RemoveTrait(trait._Data._ID);
				if (TraitRemoved != null)
				{
					TraitRemoved(trait);
				}
			}
            else
            {
                // Set to null so the feedback below reports a failed heal and skips the medical
                // tent refresh.
                trait = null;
            }
        }
        else
        {
            _TraitsManager.RemoveTrait(trait._Data._ID, false);
			if (TraitRemoved != null)
			{
				TraitRemoved(trait);
			}
		}

		RemoveTraitFeedbackHandling(trait, useHealProbability);
	}

	/// <summary>
	/// Similar to RemoveTrait method but here we pick a random trait in the list of traits matching the given type.
	/// </summary>
	public void RemoveRandomTrait(E_TraitType traitType, float additionalOffset = 0f)
    {
        if (_extendedDebug.Logs)
        {
	        TPDebug.Log(string.Format("Trying to remove random trait of type {0}.", traitType), this);
        }

        // Returns quietly when the character has no trait of this type. In that case no heal
        // feedback is produced at all.
        List<CharacterTrait> traitsOfType = _traits.GetTraitsByType(traitType);
        if (traitsOfType == null || traitsOfType.Count == 0)
        {
			if (_extendedDebug.Logs)
			{
				TPDebug.Log("No trait  found. Aborting...", this);
			}

			return;
        }

        // The offset lowers the roll, which widens the set of traits it can heal. The result is
        // clamped to the configured bounds.
        float rdm = UnityEngine.Random.Range(0, 100) - additionalOffset;
        rdm = Mathf.Clamp(rdm, DataLookup.__HEALTRAIT_REMOVE_CHANCES_BOUNDARIES.x, DataLookup.__HEALTRAIT_REMOVE_CHANCES_BOUNDARIES.y);

		if (_extendedDebug.Logs)
		{
			TPDebug.Log(string.Format("Random val (including the additionalOffset) is: {0}", rdm), this);
		}

        // first we determine the lowest trait that this value could heal.
        CharacterTrait trait = null;
        // Among traits whose heal probability in percent is at least the roll, the lowest one is
        // chosen, and a tie with the current pick is settled by a coin flip. A roll of 35 against
        // traits at 30%, 50% and 80% removes the 50% trait; if none qualifies, a failed heal is
        // reported.
        foreach (CharacterTrait t in traitsOfType)
        {
            if ((t._Data._HealProbability * 100) >= rdm)
            {
                if (trait == null)
                {
                    trait = t;
                    continue;
                }

                if ((t._Data._HealProbability < trait._Data._HealProbability) || ((t._Data._HealProbability == trait._Data._HealProbability) && UnityEngine.Random.value >= 0.5f))
                {
                    trait = t;
                }
            }
        }

        // now we remove this trait.
        if (trait != null)
        {
            _TraitsManager.RemoveTrait(trait._Data._ID);
			if (TraitRemoved != null)
			{
				TraitRemoved(trait);
			}
		}

		RemoveTraitFeedbackHandling(trait, true);
	}

	/// <summary>
	/// With the inventory popup open it is told directly. Otherwise a forced removal logs a removed
	/// trait, and a heal attempt logs success, or failure when trait is null.
	/// </summary>
	protected void RemoveTraitFeedbackHandling(CharacterTrait trait, bool isRemoveDueToHeal)
    {
		if (Logic.Get().PopupsRef.InventoryPopup._Displayed)
		{
			Logic.Get().PopupsRef.InventoryPopup.OnTraitRemoved(trait, isRemoveDueToHeal);
		}
		else if (!isRemoveDueToHeal)
		{
			EffectsLog.Get().AddDynamicLogEntry(new DLE_AddTrait(trait, false));
		}
		else
		{
			EffectsLog.Get().AddDynamicLogEntry(new DLE_HealTrait(this, trait != null ? true : false, trait));
		}

		// The medical tent refresh and the debug log follow an actual removal only.
		if (trait != null)
        {
			RefreshEventualARHDueToTraitChange();

			if (_extendedDebug.Logs)
			{
				TPDebug.Log("Trait " + trait._Data._ID + " removed succesfully", null);
			}
        }
    }

    /// <summary>
    /// Get the character traits manager
    /// </summary>
    /// <returns></returns>
    public CharacterTraitsManager _TraitsManager
    {
        // Direct access to the manager. Calls made through it skip the logging and events of
        // AddTrait and RemoveTrait.
        get
        {
            return _traits;
        }
    }

    /// <summary>
    /// returns a Trait selection of traits
    /// </summary>
    /// <returns></returns>
    public DataTrait[] GetLevelUpTraitsSelection()
    {
        // Only with a pending level-up: gets a selection from the pool, stores its ids in the save
        // so a reload offers the same choice, and resolves each id to its data. Returns null
        // otherwise.
        if (_LevelUpCount > 0)
        {
            string[] ids = _traitsData.GetLevelUpTraitsSelection(DataLookup.__CHARACTER_LEVELUP_TRAITS_SELECTION_NUMBER);
            _SavedData.LevelUpTraitsSelection = ids;
            DataTrait[] traits = new DataTrait[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
				traits[i] = DataLookup.GetTrait(ids[i]);
            }
            return traits;
        }
        return null;
    }

    /// <summary>
    /// Select a trait from the previous selection. After selection the method discards the other choices.
    /// </summary>
    /// <param name="traitID"></param>
    public void SelectTrait(string traitID)
    {
        // Does nothing without a pending level-up. The chosen trait is added, removed from the
        // pool and recorded as used, and the offered selection is discarded in both the data and
        // the save.
        if (_LevelUpCount > 0)
        {
            _traits.AddTrait(traitID);
            _traitsData.RemoveLevelUpTraits(new string[] { traitID });
            _SavedData.UsedLevelUpTraits.Add(traitID);
            _traitsData.ResetSelection();
            _SavedData.LevelUpTraitsSelection = null;

            _LevelUpCount--; // must come after the event mechanism that its linked to to work properly
        }
    }

	#endregion
	#region Food Sharing

	/// <summary>
	/// A slot may override where log entries point. Otherwise the base target is used.
	/// </summary>
	public override Transform _DleTarget
    {
        get
        {
			return _currentSlot != null && _currentSlot._DleTargetOverride != null ? _currentSlot._DleTargetOverride : base._DleTarget;
        }
    }

	/// <summary>
	/// Called at start and end of the food sharing behaviour to properly set up the 'CanEat' boolean of this character, which is not to be changed at any other times. The two booleans this method handles must have matching values.
	/// </summary>
	public void PrepareForFoodSharing(bool start)
    {
		if (_IsDead)
		{
			return;
		}

		// Only the start call changes anything: a character with any hunger above zero may eat.
		// The end call leaves _CanEat as it is.
		if (start)
		{
			///	- _CanEat must be true when _hungerState is not headed toward max capacity by the eatables available (no need to do thorough analyze, though, as bigger eatables would just go beyond full hunger,
			///	// and distribution of food will be the same)
			_CanEat = _HungerStateValue > 0;
		}
    }

    /// <summary>
    /// Applies the item's effects. If hunger then floors to 0, the character counts as full for the
    /// rest of the sharing round.
    /// </summary>
    public void Feed(string itemId)
    {
        // feed this character
        CActionEffect.UseItem(this, itemId);

        // update 'canEat' boolean state in case of Character would be considered full
        if (Mathf.FloorToInt(_HungerStateValue) == 0 /*diet is done here so it needs not to be done and tested again after the values*/)
        {
            _CanEat = false;
        }

        // display updated log
        TPSingleton<EffectsLog>.Get().StartCoroutine(TPSingleton<EffectsLog>.Get().DisplayCurrentDynamicLog(false));
    }

	/// <summary>
	/// Method that must be called when change the 'can eat' status of this character, otherwise UI won't handle it properly.
	/// </summary>
	public void DisplayCanEatUi(bool display)
    {
		if (OnDisplayCanEatUi != null)
		{
			OnDisplayCanEatUi(display);
		}
	}

	#endregion

	#region Thirst
	/// <summary>
	/// Raised by the _Thirst setter whenever the stored value actually changes.
	/// </summary>
	public event UnityAction ThirstChanged;

	/// <summary>
	/// Writes the field directly, not through _Thirst, so no thirst trait is added or removed here.
	/// </summary>
	public void InitThirst() //_thirst is stored in SavedData
    {
        _thirst = _SavedData.Thirst;
    }

	/// <summary>
	/// Starts from a chance of 1, lets the difficulty settings override it, and then raises thirst
	/// by one with that probability. A chance of 0.25 raises it about one night in four.
	/// </summary>
	public void ApplyNightThirstEffects()
	{
		float dehydrationChance = 1f;
		Logic.Get()._DifficultySettings.GetSettingValue(E_DifficultyModifierID.DehydrationChance, ref dehydrationChance, -1);
		if (Random.value < dehydrationChance)
		{
			_Thirst++;
		}
	}

	/// <summary>
	/// Negative values become 0. On a change, the trait for the old level (when it was 1 to max) is
	/// removed, the new value saved, the trait for the new level added, and ThirstChanged raised.
	/// Going from 2 to 3 swaps the level-2 trait for the level-3 one; going above max removes the
	/// old trait and adds none.
	/// </summary>
	public int _Thirst
    {
		get
        {
			return _thirst;
        }
		protected set
        {
			int valLimited = Mathf.Max(0, value);

			if (_thirst != valLimited)
            {
				if (_thirst > 0 && _thirst <= DataLookup.__CHARACTER_MAX_THIRST) // it means that the character current thirst is caracterized by a trait
                {
					_traits.RemoveTrait(DataLookup.GetTraitIDForThirst(_thirst), false);
                }

				_thirst = valLimited;
				_SavedData.Thirst = _thirst;

				if (_thirst > 0 && _thirst <= DataLookup.__CHARACTER_MAX_THIRST) // it means that the character's new thirst is caracterized by a trait
				{
					_traits.AddTrait(DataLookup.GetTraitIDForThirst(_thirst));
				}

				if (ThirstChanged != null) // to allow hydration packs healing in inventory to display automatically the new hydration state of the character
				{
					ThirstChanged();
				}
			}

			
        }
    }

	/// <summary>
	/// Only potable and non-potable water change thirst. Other water types do nothing. The setter
	/// keeps thirst from going below 0.
	/// </summary>
	public void Drink(E_WaterType waterType, float waterQuantity)
	{
		if (waterType == E_WaterType.PotableWater || waterType == E_WaterType.NonPotableWater)
		{
			float hydration = WaterSupplies.Get().GetHydration(waterQuantity);
			_Thirst -= (int)hydration + (UnityEngine.Random.Range(0f, 1f) < hydration - (int)hydration ? 1 : 0); // Using a random to round the decimal part of the hydration, Example: hydration = 7.3 --> 7 - 30% chance to be 8 
			UnityEngine.Debug.Log(String.Format("Drinking! Character : {0} - Thirst : {1}", _Name, _Thirst), this);
		}
	}
	#endregion

	#region Battle
	public DataBattleCharacterInfos _BattleInfosRaw
	{
		get
		{
			return _battleInfos;
		}
	}

	/// <summary>
	/// Builds a new battle infos object named after the GameObject, masks it with the inspector
	/// infos, and attaches the traits that carry battle buffs.
	/// </summary>
	public DataBattleCharacterInfos GetDataBattleCharacterInfos()
	{
		return new DataBattleCharacterInfos(this.name).Mask(_battleInfos).SetTraits(_traits.GetTraitsWithBattleBuffsData());
	}
	
	// debug
	[ContextMenu("DisplayBattleStats")]
	protected void DisplayBattleStatsDbg()
	{
		Debug.Log("HP : " + GetBattleStat(E_BuffEffectStat.Hp));
		Debug.Log("AP : " + GetBattleStat(E_BuffEffectStat.Ap));
		Debug.Log("Init : " + GetBattleStat(E_BuffEffectStat.Init));
		Debug.Log("EffectsResist : " + GetBattleStat(E_BuffEffectStat.EffectsResist));
	}

	/// <summary>
	/// Each stat uses base skill values, without traits or states, and truncates to an integer.
	/// Constitution 45 gives 10 + 4 = 14 HP; Courage 59 gives 3 + 2 = 5 AP; Agility 37 gives 3
	/// Init; Strength 40 and Wisdom 30 give 70 × 1.5 / 10 = 10.5, so 10 resist. A missing skill
	/// reads as -1.
	/// </summary>
	public int GetBattleStat(E_BuffEffectStat stat)
	{
		switch (stat)
		{
			case E_BuffEffectStat.Hp:
				// HP is based on Constitution (%10)
				return 10 + (int)(GetSkillBaseValue("Constitution") / 10);
			case E_BuffEffectStat.Ap:
				// AP is based on Courage (%20)
				return 3 + (int)(GetSkillBaseValue("Courage") / 20);
			case E_BuffEffectStat.Init:
				// Init is based on Agility
				return (int)(GetSkillBaseValue("Agility") / 10);
			case E_BuffEffectStat.EffectsResist:
				// EffectsResist is based on Strength and Wisdom
				return (int)((GetSkillBaseValue("Strength") + GetSkillBaseValue("Wisdom")) * 1.5f / 10);
			default:
				Debug.LogErrorFormat(this, "key {0} not managed", stat);
				return 0;
		}
	}
	#endregion

	/// <summary>
	/// Applies format to each trait's display name and joins the results with separator. Two traits
	/// with "[i]{0}[/i]" give "[i]A[/i], [i]B[/i]". A null or empty list gives an empty string.
	/// </summary>
	protected string PrintTraitList(List<CharacterTrait> traits, string separator = ", ", string format = "{0}")
    {
        string str = string.Empty;
        if (traits != null && traits.Count > 0)
        {
            str = string.Format(format, traits[0]._Data._Name);
            for (int i = 1; i < traits.Count; i++)
            {
                str = string.Format("{0}{1}{2}", str, separator, string.Format(format, traits[i]._Data._Name));
            }
        }
        return str;
    }

    /// <summary>
    /// Looks up the localized name by character id, so it works without an entity instance.
    /// </summary>
    public static string GetLocalizedName(string characterID)
    {
        return Localization.Get("Entity_Name_" + characterID);
    }

	/// <summary>
	/// Ignored while time advances. A click during a simulated drag ends it and drops the character
	/// through EndDrag. Otherwise a pointer with ID -2 starts a simulated drag, and any other
	/// pointer opens the actions popup for this character.
	/// </summary>
	public override void OnClick()
	{
		if (DayManager.Get()._AdvancingTime)
		{
			return;
		}

		if (_extendedDebug.Logs)
		{
			TPDebug.Log("Clicked", this);
		}

		if (_simulateDrag)
		{
			SimulateDrag = false;
		}
		else if (UICamera.currentTouchID != -2)
		{
			Logic.Get().PopupsRef.CActionsPopup.Display(this);
		}
		else if (UICamera.currentTouchID == -2)
		{
			SimulateDrag = true;
		}
	}

	/// <summary>
	/// Forwards the hover state to Hovered listeners after the base handling, whether or not the
	/// camera is scrolling.
	/// </summary>
	public override void OnHover(bool isOver)
	{
		base.OnHover(isOver);

		// this event is ALSO registered in AgentCampCharacter !!!
		if (Hovered != null)
		{
			Hovered(this, isOver);
		}

		if (ParallaxScrollingCam.Get()._IsScrolling)
		{
			return;
        }
	}

	/// <summary>
	/// A pointer with ID -2 makes the drag a simulated one, which LateUpdate then moves. OnDrag and
	/// OnDragEnd ignore that pointer, so the simulated drag lasts until the next click.
	/// </summary>
	public void OnDragStart()
	{
		if (UICamera.currentTouchID != -2)
		{
			StartDrag();
		}
		else
		{
			SimulateDrag = true;
		}
	}

	/// <summary>
	/// Simulated drags are moved by LateUpdate instead, so this skips them.
	/// </summary>
	public void OnDrag()
	{
		if (UICamera.currentTouchID != -2)
		{
			UpdateDrag();
		}
	}

	public void OnDragEnd()
	{
		if (UICamera.currentTouchID != -2)
		{
			EndDrag();
		}
	}

	/// <summary>
	/// Keypad 0 logs the current animation's name, id and progress. Keypad 1 plays the standing
	/// camp animation named after the GameObject.
	/// </summary>
	protected override void DebugInputs()
	{
		base.DebugInputs();
		if (Input.GetKeyDown(KeyCode.Keypad0))
		{
			Debug.Log(_CharacterVisual.Animator.CurrentAnimation.Name + " " +  _CharacterVisual.Animator.CurrentAnimation.Id + " " + _CharacterVisual.Animator.Progress, this);
		}
		if (Input.GetKeyDown(KeyCode.Keypad1))
		{
			_CharacterVisual.Animator.Play(name + "_Camp_Standing");
		}
	}

	/// <summary>
	/// Goes through AddToSkillValue for every skill, so each offset is rounded, saved and
	/// announced, but not logged.
	/// </summary>
	public void DBG_AddToAllSkillsValues(float offset)
	{
		TPDebug.Log(string.Format("--Debug Command-- AddToAllSkillsValues {0}", offset), this);

		foreach (string key in _skills.Keys)
		{
			AddToSkillValue(key, offset, true);
		}
	}

	#endregion
}
