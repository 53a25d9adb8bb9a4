/*
 * Places characters into child slots and runs a night-time sequence for them. GoToAndExecuteAction
 * scrolls the camera, blurs onto the entity, applies a Charisma-scaled opinion effect and runs the
 * attached action's coroutine. It then lowers condition and raises attrition, and applies storm
 * damage when TargetedByStorm is set. Awake creates a default SavedData and finds the action, and
 * Start builds the night and storm condition effects. Init replaces SavedData with any loaded
 * entry stored under the GameObject's name, then restores slots, condition, attrition and use
 * counts, and hooks the HUD and ammo listeners. Call PrepareForFadeIn before Appear so that an
 * entity enabled by a flag can fade in.
 */
using UnityEngine;
using CydaRex;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Linq;

/// <summary>
/// Entity with multiple slots for characters to be placed in.
/// The entity makes the characters do a specific action when the day ends.
/// An additional action might occur when night falls.
/// </summary>
public class CampEntity : Entity
{
	[Header("Visuals")]
	[SerializeField] protected SpriteRenderer[] _fadeTheseOutOnFadeIn;
	/// <summary>
	/// When assigned, this transform replaces the base _DleTarget.
	/// </summary>
	[SerializeField] protected Transform _dleTargetOverride;
	/// <summary>
	/// Added in NGUI space to the sprite-top position computed in GetHudInfoPosition.
	/// </summary>
	[SerializeField] protected Vector2 _hudInfoDisplayOffset = new Vector2(0f, 10f);

	[Header("Condition")]
	public bool UsesConditionSystem = true;

	public string ConditionAssociatedResourceId = "Wood";
	public Vector2 ConvertResourceIntoConditionRange = new Vector2(5f, 10f);

	/// <summary>
	/// Kept within [__MIN_CONDITION, __MAX_CONDITION] by the Condition setter, which also mirrors
	/// it into _SavedData.
	/// </summary>
	protected float _condition;
	public const float __MIN_CONDITION = 0;
	public const float __MAX_CONDITION = 100;

	public bool _IsBuilt
	{
		// Follows activeSelf, so an entity whose GameObject is inactive counts as not built.
		get { return gameObject.activeSelf; }
	}

	public bool TargetedByStorm
	{
		// Stored in the saved data so it persists, and cleared by ExecuteSpecialAction once the
		// storm effect has been applied.
		get { return _SavedData.TargetedByStorm; }
		set { _SavedData.TargetedByStorm = value; }
	}

	[Header("Attrition")]
	public bool UsesAttritionSystem;
	/// <summary>
	/// The use range gets one random draw per execution, multiplied by the number of assigned
	/// characters; the night range gets one draw per ApplyNightAttritionChange.
	/// </summary>
	[SerializeField] protected Vector2 _attritionUseChangeRange;
	[SerializeField] protected Vector2 _attritionNightChangeRange;

	protected float _attrition;
	public const float __MIN_ATTRITION = 0;
	public const float __MAX_ATTRITION = 100;

	[Header("Relationships")]
	[SerializeField] protected Vector2 _cooperationOpinionOffset;

	/// <summary>
	/// The night and storm effects are built in Start only when UsesConditionSystem is on, while
	/// the per-use effect is rebuilt on every execution because it depends on how many characters
	/// are assigned.
	/// </summary>
	protected DataUsableItemEffect _decreaseEffectPerUse;
	protected DataUsableItemEffect _decreaseEffectPerNight;
	protected DataUsableItemEffect _brokenByStormEffect;

	/// <summary>
	/// Found by name in InitHud; every HUD method here does nothing when it is null.
	/// </summary>
	protected AutoRefreshingHud_CampEntity _hudInfo;

	protected ParticleSystem[] _particles;
	protected Animator[] _animators;

	protected Tweener _fadeInTweener;
	protected float _fadeInPercentage01;
	/// <summary>
	/// Original alpha per registered SpriteRenderer, indexed by the sub-component iteration index;
	/// it exists only between PrepareForFadeIn and CleanAfterFadeIn.
	/// </summary>
	protected float[] _alphaBckup;
	/// <summary>
	/// Original alphas of the external renderers, which fade out while the entity fades in.
	/// </summary>
	protected float[] _fadeTheseOutOnFadeInAlphaBckup;

	public SavedData_CampEntity _SavedData { get; protected set; }

	/// <summary>
	/// Set once the normal action has shown its log; ExecuteSpecialAction reads it to decide
	/// whether the dynamic log mode must be reset.
	/// </summary>
	protected bool _hasDisplayedDleDuringExecuteAction;

	protected override void Awake()
	{
		base.Awake();
		if (_Action == null)
		{
			_Action = GetComponent<CampEntityAction>();
			if (_Action != null)
				_Action._OnImportantThingsChanged.AddListener(RefreshMyHudCompletely);
		}
		_SavedData = new SavedData_CampEntity();
	}

	protected override void Start()
	{
		base.Start();

		// The HUD is hidden while the actions popup is open, shown again when it closes, and
		// hidden whenever time advances.
		TPSingleton<Logic>.Get().PopupsRef.CActionsPopup.Events.OnDisplay.AddListener(HideArh);
		TPSingleton<Logic>.Get().PopupsRef.CActionsPopup.Events.OnHide.AddListener(DisplayArh);
		TPSingleton<DayManager>.Get()._OnAdvanceTime.AddListener(this.HideHudInfo);

		if (UsesConditionSystem)
		{
			// Both ends of the range equal the same negative constant, so the night loss has no
			// randomness; each flagged multiplier is tied to a flag name.
			_decreaseEffectPerNight = DataUIE.AddToConditionCampEntity(new Vector2(-DataLookup.__CAMPENTITY_CONDITION_DECREASE_OVERNIGHT, -DataLookup.__CAMPENTITY_CONDITION_DECREASE_OVERNIGHT), name)
				.AddFlaggedMultiplier("CAMP_ENTITY_Workshop_Materials1", DataLookup.__CAMPENTITY_CONDITION_DECREASE_MULT_UPGRADE1, true)
				.AddFlaggedMultiplier("CAMP_ENTITY_Workshop_Materials2", DataLookup.__CAMPENTITY_CONDITION_DECREASE_MULT_UPGRADE2, true);
			// Storm damage uses the weather manager's range, with the same flagged multipliers as
			// the night loss.
			_brokenByStormEffect = DataUIE.AddToConditionCampEntity(TPSingleton<DayManager>.Get()._WeatherManager._CampEntityDamageDueToStormRange, name)
				.AddFlaggedMultiplier("CAMP_ENTITY_Workshop_Materials1", DataLookup.__CAMPENTITY_CONDITION_DECREASE_MULT_UPGRADE1, true)
				.AddFlaggedMultiplier("CAMP_ENTITY_Workshop_Materials2", DataLookup.__CAMPENTITY_CONDITION_DECREASE_MULT_UPGRADE2, true);
		}
	}

	public override void Init()
	{
		base.Init();

		// Saved entries are keyed by GameObject name; without one, the default created in Awake is
		// kept.
		if (Logic.Get().LoadedCampEntities != null && Logic.Get().LoadedCampEntities.ContainsKey(name))
		{
			_SavedData = Logic.Get().LoadedCampEntities[name];
		}

		InitSlots();

		if (UsesConditionSystem)
		{
			// A negative saved value counts as no value, so the entity starts at the maximum; for
			// example -1 gives Condition 100, while 40 is restored as 40.
			if (_SavedData.Condition >= 0)
				Condition = _SavedData.Condition;
			else
				Condition = __MAX_CONDITION;
		}

		if (UsesAttritionSystem)
		{
			if (_SavedData.Attrition >= 0)
				Attrition = _SavedData.Attrition;
			else
				Attrition = __MAX_ATTRITION;
		}

		// For a changing action, ActionsNbUse holds one entry per action index, and the loop
		// selects each index so it can write that action's uses. Entries below -1 are skipped. For
		// [3, -2, 0], index 0 gets 3 uses and index 2 gets 0, and CurrentActionIndex ends at 2
		// unless the saved index below overrides it.
		CampEntityChangingAction actionCastToChanging = _Action as CampEntityChangingAction;

		if (_SavedData.ActionsNbUse != null && _SavedData.ActionsNbUse.Count > 0)
		{
			if (actionCastToChanging != null)
			{
				for (int i = 0; i < _SavedData.ActionsNbUse.Count; ++i)
				{
					if (_SavedData.ActionsNbUse[i] >= -1)
					{
						actionCastToChanging.CurrentActionIndex = i;
						actionCastToChanging.NbUses = _SavedData.ActionsNbUse[i];
					}
				}
			}
			else
			{
				// A non-changing action only reads the first entry.
				if (_SavedData.ActionsNbUse[0] >= -1)
					_Action.NbUses = _SavedData.ActionsNbUse[0];
			}
		}

		if (_SavedData.CurrentActionIndex >= 0 && actionCastToChanging != null)
		{
			actionCastToChanging.CurrentActionIndex = _SavedData.CurrentActionIndex;
		}

		InitHud();

		// Cleaning
		if (_Action != null && _Action.NbUses == 0)
			RemoveCampAction();

		// Update according to ammo/inventory changes
		if (_Action != null && !string.IsNullOrEmpty(_Action._EffectsListId))
		{
			// Water ammo is tracked by the matching water supply and any other ammo by the
			// inventory. RefreshMyHudCompletely repeats this choice after the action changes.
			if (_ActionAmmoId != null)
			{
				if (_ActionAmmoId == "PotableWater")
				{
					TPSingleton<WaterSupplies>.Get().GetSupplies(E_WaterType.PotableWater)._OnWaterSuppliesChanged.AddListener(OnAmmoQuantityChanged);
				}
				else if (_ActionAmmoId == "NonPotableWater")
				{
					TPSingleton<WaterSupplies>.Get().GetSupplies(E_WaterType.NonPotableWater)._OnWaterSuppliesChanged.AddListener(OnAmmoQuantityChanged);
				}
				else
				{
					Inventory.Get()._OnInventoryChanged.AddListener(OnInventoryEntryChanged);
				}
			}
		}

		// Refreshes the HUD at the start of every day.
		TPSingleton<DayManager>.Get()._OnDayStarted.AddListener(RefreshOnChange);
	}

	/// <summary>
	/// Set by PrepareForFadeIn and cleared by Appear or DebugAppearInstantly, so the appear
	/// sequence runs at most once per preparation.
	/// </summary>
	public bool _WaitingToAppear { get; protected set; }

	public void PrepareForFadeIn()
	{
		// Renderers are registered and alpha buffers allocated only while no registration exists;
		// CleanAfterFadeIn clears the registration so that the next preparation backs up the
		// alphas again.
		if (!this.AreSubComponentsRegistered<SpriteRenderer>())
		{
			this.RegisterSubComponents<SpriteRenderer>();
			_alphaBckup = new float[AllMySubComponents["spriterenderer"].SubComponents.Length];
			if (_fadeTheseOutOnFadeIn != null && _fadeTheseOutOnFadeIn.Length > 0)
			{
				_fadeTheseOutOnFadeInAlphaBckup = new float[_fadeTheseOutOnFadeIn.Length];
				for (int i = 0; i < _fadeTheseOutOnFadeIn.Length; ++i)
					PrepareExternalRendererForFadeOut(i);
			}
		}

		// Every non-DontFade renderer is made transparent, and particles and animators are
		// switched off until Appear ends.
		this.DoToAllSubComponents<SpriteRenderer>(PrepareRendererForFadeIn);
		ShowParticleSystems(false);
		PlayAnimations(false);
		_WaitingToAppear = true;
	}

	public void PrepareRendererForFadeIn(SpriteRenderer r)
	{
		// DontFade renderers keep their alpha, and their backup entry is never written.
		if (r.tag == "DontFade")
			return;
		// The iteration index set by DoToAllSubComponents places each alpha in the slot that
		// SetAlphaToCurrentPercentage later reads.
		_alphaBckup[AllMySubComponents["spriterenderer"].__IterationIndex] = r.color.a;
		r.color = new Color(r.color.r, r.color.g, r.color.b, 0);
	}

	public void PrepareExternalRendererForFadeOut(int index)
	{
		var renderer = _fadeTheseOutOnFadeIn[index];
		if (renderer == null || renderer.tag == "DontFade")
			return;
		// Only records the alpha; external renderers stay visible until the fade-in setter lowers
		// them.
		_fadeTheseOutOnFadeInAlphaBckup[index] = renderer.color.a;
	}

	protected void ShowParticleSystems(bool show)
	{
		if (_particles == null)
			_particles = GetComponentsInChildren<ParticleSystem>(true);
		if (_particles != null)
		{
			for (int i = 0; i < _particles.Length; ++i)
				_particles[i].gameObject.SetActive(show);
		}
	}

	protected void PlayAnimations(bool play)
	{
		if (_animators == null)
			_animators = GetComponentsInChildren<Animator>(true);
		if (_animators != null)
		{
			for (int i = 0; i < _animators.Length; ++i)
				_animators[i].enabled = play;
		}
	}

	/// <summary>
	/// When preparation is pending, scrolls to the entity, fades in if appear is true, pauses 0.5 s
	/// and scrolls back. Particles and animators are switched on in every case, even when nothing
	/// was pending.
	/// </summary>
	public IEnumerator Appear(bool appear)
	{
		if (_WaitingToAppear)
		{
			_WaitingToAppear = false;

			// The camera x is stored first so the camera can return to where the player was.
			float xPosBackup = TPSingleton<ParallaxScrollingCam>.Get()._transform.position.x;
			yield return AutoScrollTo(TPSingleton<DayManager>.Get()._SequenceScrollDuration);

			if (appear)
				yield return FadeIn();

			yield return new WaitForSeconds(.5f);

			TPSingleton<SoundManager>.Get().PlayCamSwipeOutSound();
			yield return TPSingleton<ParallaxScrollingCam>.Get().AutoScrollTo(xPosBackup, TPSingleton<DayManager>.Get()._SequenceScrollDuration);
		}

		ShowParticleSystems(true);
		PlayAnimations(true);
	}

	protected IEnumerator FadeIn()
	{
		// Waits for any running fade tween, so two tweens never drive the same property.
		if (_fadeInTweener != null)
			yield return _fadeInTweener.WaitForCompletion();

		FadeInPercentage01 = 0f;
		TPSingleton<SoundManager>.Get().PlayCraftedEntityAppearSfxSound();
		// Tweens from 0 to 1 over 2 s, linearly, through the setter. At 1 s the value is 0.5, so a
		// renderer whose backup alpha is 0.8 shows 0.4 and an external renderer whose backup is 1
		// shows 0.5.
		_fadeInTweener = DOTween.To(() => FadeInPercentage01, v => FadeInPercentage01 = v, 1, 2f).SetId(_Name + " FadeIn").SetEase(Ease.Linear);
		yield return _fadeInTweener.WaitForCompletion();

		// Forces the exact end value in case the tween stopped short of 1.
		if (FadeInPercentage01 != 1f)
			FadeInPercentage01 = 1f;
		CleanAfterFadeIn();
	}

	protected void SetAlphaToCurrentPercentage(SpriteRenderer r)
	{
		if (r.tag == "DontFade")
			return;
		r.color = new Color(r.color.r, r.color.g, r.color.b, _alphaBckup[AllMySubComponents["spriterenderer"].__IterationIndex] * FadeInPercentage01);
	}

	public float FadeInPercentage01
	{
		get
		{
			return _fadeInPercentage01;
		}

		set
		{
			// Clamped to [0, 1], then every registered renderer's alpha is rewritten as its backup
			// times this value.
			_fadeInPercentage01 = Mathf.Clamp01(value);
			this.DoToAllSubComponents<SpriteRenderer>(SetAlphaToCurrentPercentage);

			// Additionnally we need to set the external renderers
			if (_fadeTheseOutOnFadeIn != null && _fadeTheseOutOnFadeIn.Length > 0)
			{
				for (int i = 0; i < _fadeTheseOutOnFadeIn.Length; ++i)
				{
					SpriteRenderer r = _fadeTheseOutOnFadeIn[i];
					if (r == null || r.tag == "DontFade")
						continue;
					// External renderers use the complement, so they reach alpha 0 exactly when
					// the entity is fully shown.
					r.color = new Color(r.color.r, r.color.g, r.color.b, _fadeTheseOutOnFadeInAlphaBckup[i] * (1f - FadeInPercentage01));
				}
			}
		}
	}

	public void CleanAfterFadeIn()
	{
		_fadeInTweener = null;
		// Dropping the registration and backups lets a later PrepareForFadeIn start fresh;
		// faded-out external renderers are then deactivated for good.
		this.ClearSubComponents<SpriteRenderer>();
		_alphaBckup = null;

		if (_fadeTheseOutOnFadeIn != null && _fadeTheseOutOnFadeIn.Length > 0)
		{
			for (int i = 0; i < _fadeTheseOutOnFadeIn.Length; ++i)
			{
				SpriteRenderer r = _fadeTheseOutOnFadeIn[i];
				if (r == null || r.tag == "DontFade")
					continue;
				r.gameObject.SetActive(false);
			}
			_fadeTheseOutOnFadeInAlphaBckup = null;
		}
	}

	public IEnumerator AutoScrollTo(float duration = -1)
	{
		// Converts the entity's x position into a camp screen and scrolls there; a duration of -1
		// is passed through unchanged.
		yield return Logic.Get().CampRoom.AutoScrollCamToScreenCoroutine(Logic.Get().CampRoom.ComputeScreenFromPos(_transform.position.x), duration);
	}

	public string _PortraitBigPath
	{
		// For an entity named Tent, this gives UI_EntityPortrait_Tent here and
		// UI_EntityPortrait_Small_Tent for the small portrait.
		get { return string.Format("UI_EntityPortrait{0}_{1}", string.Empty, name); }
	}

	public string _PortraitSmall
	{
		get { return string.Format("UI_EntityPortrait{0}_{1}", "_Small", name); }
	}

	public override Transform _DleTarget
	{
		get { return _dleTargetOverride != null ? _dleTargetOverride : base._DleTarget; }
	}

	#region Hud info
	public virtual void InitHud()
	{
		// The HUD widget is the child of the shared camp HUD container that has this entity's
		// name; a missing widget only logs a warning, and only when the entity has an action.
		Transform arhTransform = TPSingleton<Logic>.Get().CampHudMiscRef.CampEntitiesOnlyArh.transform.FindChild(name);
		if (arhTransform != null)
		{
			_hudInfo = arhTransform.gameObject.GetComponent<AutoRefreshingHud_CampEntity>();
			_hudInfo.Target = this;
		}
		else if (_Action != null && _extendedDebug.Logs)
		{
			TPDebug.LogWarning(string.Format("CampEntity {0} couldn't find its hud_info despite having a CampAction. Maybe it's not a problem, but don't expect some UI for it.", name));
		}
	}

	public void DisplayHudInfo(bool display = true)
	{
		if (_hudInfo == null)
			return;

		// The HUD is shown only when display is requested and at least one character is assigned;
		// every other case hides it.
		if (display && _HasAssignedCharacters)
			_hudInfo.gameObject.SetActive(true);
		else
			_hudInfo.gameObject.SetActive(false);
	}

	public void HideHudInfo(bool hide = true)
	{
		DisplayHudInfo(!hide);
	}

	public void HideArh()
	{
		DisplayHudInfo(false);
	}

	public void DisplayArh()
	{
		DisplayHudInfo(true);
	}

	public void ForceHUDSlotsActivation(bool active)
	{
		if (_hudInfo == null)
			return;

		_hudInfo.ForceHUDSlotsActivation(active);
	}

	public virtual void RefreshHudInfoOnDraggedChar(CampEntitySlot slot)
	{
		// Shows the HUD first, then skips the slot highlight when the dragged character already
		// sits in one of this entity's slots and is hovering it.
		DisplayHudInfo(true);

		if (_hudInfo == null)
			return;

		// Don't highlight slot if character already in desired slot.
		for (int i = 0; i < _Slots.Count; ++i)
		{
			if (_Slots[i]._RealAssignedCharacter == slot.AssignedCharacter && slot._IsCharacterOver)
				return;
		}

		_hudInfo.RefreshHudInfoOnDraggedChar(slot);
	}

	public Vector2 GetHudInfoPosition()
	{
		if (_hudInfo == null)
			return Vector2.zero;

		// Here we take the ref sprite renderer for our HUD pos, because it's expected to be the main one (back wall or walkable area).
		Vector2 spritePos = Camera.main.WorldToViewportPoint(OptionalRefSpriteRenderer.transform.position + new Vector3(0f, OptionalRefSpriteRenderer.bounds.size.y * (1f - TPHelpers.GetSpritePivot(OptionalRefSpriteRenderer.sprite).y), 0f));
		return TPSingleton<WorldToUiSpaceConverter>.Get().ViewportToNGUISpace(spritePos) + _hudInfoDisplayOffset;
	}

	UnityEvent _onShouldRefreshMyHudCompletely;
	public UnityEvent _OnShouldRefreshMyHudCompletely
	{
		get
		{
			if (_onShouldRefreshMyHudCompletely == null)
				_onShouldRefreshMyHudCompletely = new UnityEvent();

			return _onShouldRefreshMyHudCompletely;
		}
	}

	public void RefreshMyHudCompletely()
	{
		// All three ammo listeners are removed before one is re-added, so the ammo type can change
		// with the action without listeners being duplicated.
		Inventory.Get()._OnInventoryChanged.RemoveListener(OnInventoryEntryChanged);
		TPSingleton<WaterSupplies>.Get().GetSupplies(E_WaterType.PotableWater)._OnWaterSuppliesChanged.RemoveListener(OnAmmoQuantityChanged);
		TPSingleton<WaterSupplies>.Get().GetSupplies(E_WaterType.NonPotableWater)._OnWaterSuppliesChanged.RemoveListener(OnAmmoQuantityChanged);

		if (_Action != null && !string.IsNullOrEmpty(_Action._EffectsListId))
		{
			if (_ActionAmmoId != null)
			{
				if (_ActionAmmoId == "PotableWater")
				{
					TPSingleton<WaterSupplies>.Get().GetSupplies(E_WaterType.PotableWater)._OnWaterSuppliesChanged.AddListener(OnAmmoQuantityChanged);
				}
				else if (_ActionAmmoId == "NonPotableWater")
				{
					TPSingleton<WaterSupplies>.Get().GetSupplies(E_WaterType.NonPotableWater)._OnWaterSuppliesChanged.AddListener(OnAmmoQuantityChanged);
				}
				else
				{
					Inventory.Get()._OnInventoryChanged.AddListener(OnInventoryEntryChanged);
				}
			}
		}

		// Lets listeners rebuild the HUD after the action has changed.
		_OnShouldRefreshMyHudCompletely.Invoke();
	}
	#endregion

	#region Slots
	public List<CampEntitySlot> _Slots { get; protected set; }

	public virtual List<CharacterEntity> _AssignedCharacters
	{
		get
		{
			if (_Slots == null)
				return null;

			List<CharacterEntity> characters = new List<CharacterEntity>();

			// Characters are listed in slot order, and empty slots are skipped.
			for (int i = 0; i < _Slots.Count; ++i)
			{
				if (_Slots[i].AssignedCharacter != null)
					characters.Add(_Slots[i].AssignedCharacter);
			}
			return characters;
		}
	}

	public virtual int _NbAssignedCharacters
	{
		get
		{
			if (_Slots == null)
				return 0;

			return _Slots.FindAll(s => s != null && s.AssignedCharacter != null).Count;
		}
	}

	protected CampSlotEvent _onCharacterIn;
	public CampSlotEvent _OnCharacterIn
	{
		get
		{
			if (_onCharacterIn == null)
				_onCharacterIn = new CampSlotEvent();
			return _onCharacterIn;
		}
	}

	protected CampSlotEvent _onCharacterOut;
	public CampSlotEvent _OnCharacterOut
	{
		get
		{
			if (_onCharacterOut == null)
				_onCharacterOut = new CampSlotEvent();
			return _onCharacterOut;
		}
	}

	UnityEvent _onAssignedCharacterSkillChange;
	public UnityEvent _OnAssignedCharacterSkillChange
	{
		get
		{
			if (_onAssignedCharacterSkillChange == null)
				_onAssignedCharacterSkillChange = new UnityEvent();
			return _onAssignedCharacterSkillChange;
		}
	}

	UnityEvent _onAssignedCharacterStateChange;
	public UnityEvent _OnAssignedCharacterStateChange
	{
		get
		{
			if (_onAssignedCharacterStateChange == null)
				_onAssignedCharacterStateChange = new UnityEvent();
			return _onAssignedCharacterStateChange;
		}
	}

	/// <summary>
	/// Returns true if it has at least one character assigned
	/// </summary>
	public virtual bool _HasAssignedCharacters
	{
		get
		{
			if (_Slots == null)
				return false;

			return _Slots.Find(s => s.AssignedCharacter != null) != null;
		}
	}

	public virtual List<CampEntitySlot> _AvailableSlots
	{
		get
		{
			if (_Slots == null)
				return null;

			// A slot is available when it is empty and its parent either has no FlaggedElement or
			// has one whose GameObject is active.
			return _Slots.FindAll(s => {
				if (s != null && s.AssignedCharacter == null)
				{
					var flagged_element = s.transform.parent.GetComponent<FlaggedElement>();
					if (flagged_element == null || flagged_element.gameObject.activeSelf)
						return true;
				}
				return false;
			});
		}
	}

	public void InitSlots()
	{
		_Slots = new List<CampEntitySlot>();
		// Collects slots from every child, including inactive ones, and replaces any earlier list.
		GetComponentsInChildren(true, _Slots);

		// Init the slots once refreshed.
		for (int i = 0; i < _Slots.Count; ++i)
		{
			if (_Slots[i] == null)
				continue;

			// Each slot is bound to this entity and forwards its in and out events to
			// OnCharacterAdd and OnCharacterRemove.
			_Slots[i].Init(this);
			_Slots[i]._OnCharacterIn.AddListener(OnCharacterAdd);
			_Slots[i]._OnCharacterOut.AddListener(OnCharacterRemove);
		}
	}

	public void EnableSlots(bool enable)
	{
		for (int i = 0; i < _Slots.Count; ++i)
		{
			if (_Slots[i] == null)
				continue;

			_Slots[i].Enable(enable);

			// Removing all slots = removing all characters.
			if (!enable && _Slots[i].AssignedCharacter != null)
				TPSingleton<Logic>.Get().CampRoom.PlaceCharacterInFirstDefaultSlotAvailable(_Slots[i].AssignedCharacter);
		}

	}

	public void PlaceCharacterInFirstSlotAvailable(CharacterEntity character)
	{
		if (_Slots == null)
		{
			TPDebug.LogError("PlaceCharacterInFirstSlotAvailable() => Slots is null. Aborting..", this);
			return;
		}

		if (character == null)
		{
			TPDebug.LogError("PlaceCharacterInFirstSlotAvailable() => character is null. Aborting..", this);
			return;
		}

		// Does nothing when the character is already assigned here; otherwise takes the first
		// available slot by setting the character's CurrentSlot.
		if (_AssignedCharacters.Contains(character))
			return;
		
		List<CampEntitySlot> slots = _AvailableSlots;

		if (slots.Count > 0)
		{
			character.CurrentSlot = slots[0];
		}
		else
		{
			TPDebug.LogWarning("PlaceCharacterInFirstSlotAvailable() => no empty slot found in Slots.. Aborting..", this);
		}
	}
	#endregion

	#region Action
	public CampEntityAction _Action { get; protected set; }
	public bool NeedToRemoveCampAction { get; set; }

	public IEnumerator GoToAndExecuteAction()
	{
		// Reset each run so that ExecuteSpecialAction sees only this run's log display.
		_hasDisplayedDleDuringExecuteAction = false;

		// Returns early only when there is neither a special action nor an attached action.
		if (!_NeedsToExecuteSpecialAction && _Action == null)
		{
			if (_extendedDebug.Logs)
				TPDebug.LogError("No action for this CampEntity. Aborting...", this);
			yield break;
		}

		if (_extendedDebug.Logs)
			TPDebug.Log("Waiting for camera travelling.", this);
		// Scroll, wait, then blur onto this entity; the blur is removed at the end of the
		// sequence.
		yield return AutoScrollTo(TPSingleton<DayManager>.Get()._SequenceScrollDuration);

		yield return new WaitForSeconds(TPSingleton<DayManager>.Get()._SequenceWaitDuration);

		yield return TPSingleton<EntityHighligther>.Get().AnimatedBlur(this, TPSingleton<DayManager>.Get()._SequenceBlurDuration);

		if (_NeedsToExecuteAction)
		{
			// NEEDS TO BE DONE BEFORE THE ACTION CAN AFFECT OPINIONS
			DataUsableItemEffect opinionEffect = DataUIE.AddToOpinion(_cooperationOpinionOffset) .SetSkillMultiplier( "Charisma");
			opinionEffect.Execute(_AssignedCharacters);


            // Started on Logic's component, and this sequence waits for it to finish.
            yield return Logic.Get().StartCoroutine(ExecuteAction());

			if (UsesConditionSystem)
			{
				// The loss per character is multiplied by the character count. With 2 per
				// character and 3 characters the range is (-6, -6) before the flagged multipliers.
				float decrease = -TPSingleton<DayManager>.Get()._CampEntityConditionDecreasePerActor * _AssignedCharacters.Count;
				_decreaseEffectPerUse = DataUIE.AddToConditionCampEntity(new Vector2(decrease, decrease), name)
					.AddFlaggedMultiplier("CAMP_ENTITY_Workshop_Materials1", DataLookup.__CAMPENTITY_CONDITION_DECREASE_MULT_UPGRADE1, true)
					.AddFlaggedMultiplier("CAMP_ENTITY_Workshop_Materials2", DataLookup.__CAMPENTITY_CONDITION_DECREASE_MULT_UPGRADE2, true);

				_decreaseEffectPerUse.Execute();
			}

			if(UsesAttritionSystem)
			{
				// One random draw is multiplied by the character count. A draw of 2 with 3
				// characters adds 6 attrition.
				AddToAttrition(_attritionUseChangeRange.RandomFloatInRange() * _AssignedCharacters.Count);
			}

			_hasDisplayedDleDuringExecuteAction = true;
		}

		if (_NeedsToExecuteSpecialAction)
		{
			yield return ExecuteSpecialAction();
		}

		yield return TPSingleton<EntityHighligther>.Get().AnimatedBlur(null, TPSingleton<DayManager>.Get()._SequenceBlurDuration);
	}

	public virtual IEnumerator ExecuteAction()
	{
		if (_extendedDebug.Logs)
			TPDebug.Log("Executing action", this);

		// Runs the action on the assigned characters, then counts usage statistics, and refreshes
		// the HUD only when the uses counter is not negative.
		yield return Logic.Get().StartCoroutine(_Action.Execute(_AssignedCharacters));

		AddToStatsUsages();

		if (_ActionNbUses >= 0 && _hudInfo != null)
			_hudInfo.RefreshContent();
	}

	protected virtual void AddToStatsUsages()
	{
		foreach (CharacterEntity c in _AssignedCharacters)
		{
            // Activity counts are keyed by entity name and start at 0 on first use; NightFireCamp
            // is never counted.
            if (name != "NightFireCamp")
			{ 
			    if (!c._SavedData.Statistics.ActivitiesCount.ContainsKey(name))
				    c._SavedData.Statistics.ActivitiesCount[name] = 0;

			    c._SavedData.Statistics.ActivitiesCount[name]++;
            }
		}
	}

	public virtual IEnumerator ExecuteSpecialAction()
	{
		if (_extendedDebug.Logs)
			TPDebug.Log("Executing SPECIAL action", this);

		// Flushing first means _HasLogs reflects only entries added by the storm effect.
		TPSingleton<EffectsLog>.Get().FlushDynamicLog();

		if (TargetedByStorm)
		{
			_brokenByStormEffect.Execute();
			if (TPSingleton<EffectsLog>.Get()._HasLogs)
			{
				yield return TPSingleton<DayManager>.Get().DisplayNightTimeStepTitle("Night_WeatherEffects");
				if (!_hasDisplayedDleDuringExecuteAction) // Yes no need to display it but we need to set back the mode, so that the images are not messed up for other executions.
					TPSingleton<EffectsLog>.Get().SetDynamicLogToNormalMode(true);
				yield return TPSingleton<EffectsLog>.Get().DisplayCurrentDynamicLog();
				yield return TPSingleton<DayManager>.Get().DisplayNightTimeStepTitle(null);
				_hasDisplayedDleDuringExecuteAction = true;
			}
			// Cleared whether or not a log was shown, so each storm flag causes damage only once.
			TargetedByStorm = false;
		}
	}

	public void RemoveCampAction()
	{
		if (_Action == null)
			return;

		if (_extendedDebug.Logs)
			TPDebug.Log(string.Format("Removing CampAction \"{0}\" (type {1})", _Action._Name, _Action.GetType()), this);

		// Characters are moved out through EnableSlots before the action component is destroyed.
		EnableSlots(false);

		Destroy(_Action);
		_Action = null;

		// Removing action = also removing the possibility to execute an action or decrease its condition
		if(UsesConditionSystem)
			UsesConditionSystem = false;

		NeedToRemoveCampAction = false;
	}

	public virtual Vector2 GetActionEstimatedResults(int listElemIndex = 0, List<CharacterEntity> overrideTargets = null)
	{
		if (_Action == null)
			return TPHelpers.__VECTOR2_ERROR;

		// Estimates use the override targets when given, otherwise the assigned characters;
		// without an action the error vector is returned.
		return _Action.GetEstimatedResults(overrideTargets == null ? _AssignedCharacters : overrideTargets, listElemIndex);
	}

	public virtual string _ActionName
	{
		get { return _Action._Name; }
	}

	public int _ActionNbUses
	{
		get { return _Action.NbUses; }
	}

	public virtual float GetActionPower(int listElemIndex = 0)
	{
		// float.MaxValue stands for "no action" here.
		if (_Action == null)
			return float.MaxValue;

		return _Action.GetActionPower(_AssignedCharacters, listElemIndex);
	}

	public virtual string _ActionPowerAsString
	{
		get { return _Action._ActionPowerFormattedText; }
	}

	public float _AverageOpinion
	{
		get { return CharacterEntity.GetTotalRelationshipScore(_AssignedCharacters); }
	}

	public virtual bool _NeedsToExecuteAction
	{
		get
		{
			if (!gameObject.activeSelf)
				return false;

			// Requires an active GameObject, at least one assigned character, enough ammo, and at
			// least one state that the action would still change.
			return _HasAssignedCharacters && _ActionHasEnoughAmmo && !_ActionPositivelyImpactedStatesWontChange;
		}
	}

	public virtual bool _NeedsToExecuteSpecialAction
	{
		get
		{
			if (!gameObject.activeSelf)
				return false;

			return TargetedByStorm;
		}
	}

	#region Action ammo
	public virtual string _ActionAmmoId
	{
		get { return _Action._AmmoId; }
	}

	public virtual string _ActionAmmoName
	{
		get { return _Action._AmmoName; }
	}

	public virtual float _ActionAmmoNeededQuantity
	{
		get { return _Action._AmmoNeededQuantity; }
	}

	public virtual bool _ActionHasEnoughAmmo
	{
		get { return _Action._HasEnoughAmmo; }
	}

	public virtual bool _ActionPositivelyImpactedStatesWontChange
	{
		get { return _Action._PositivelyImpactedStatesWontChange; }
	}
	#endregion
	#endregion

	#region Condition
	public void ApplyNightConditionChange()
	{
		if (UsesConditionSystem)
		{
			_decreaseEffectPerNight.Execute();
		}
	}

	public virtual float Condition
	{
		get
		{
			return _condition;
		}

		set
		{
			// The previous value is kept to detect threshold crossings.
			float previousCond = _condition;

			_condition = Mathf.Clamp(value, __MIN_CONDITION, __MAX_CONDITION);
			_SavedData.Condition = _condition;
			_OnConditionChanged.Invoke(_condition);

			// Only decreases are checked: if a fall from 55 to 45 lands in a different threshold
			// index, _OnConditionThresholdReached fires, while increases never fire it.
			if (previousCond > _condition)
			{
				int previousIndex = Logic.Get()._DataCampEntityCondition.GetMultThresholdIndexForConditionValue(previousCond);

				int newIndex = Logic.Get()._DataCampEntityCondition.GetMultThresholdIndexForConditionValue(_condition);

				if (newIndex != previousIndex)
					_OnConditionThresholdReached.Invoke();
			}

			RefreshOnChange();
		}
	}

	public virtual float _Condition01
	{
		get
		{
			// Divides by the maximum of 100, so a condition of 75 gives 0.75.
			return Condition / 100f;
		}
	}

	public float _ConditionDecreaseThisNight
	{
		get
		{
			return _decreaseEffectPerNight.GetEstimatedResults().x;
		}
	}

	FloatEvent _onConditionChanged;
	public FloatEvent _OnConditionChanged
	{
		get
		{
			if (_onConditionChanged == null)
				_onConditionChanged = new FloatEvent();
			return _onConditionChanged;
		}
	}

	UnityEvent _onConditionThresholdReached;
	public UnityEvent _OnConditionThresholdReached
	{
		get
		{
			if (_onConditionThresholdReached == null)
				_onConditionThresholdReached = new UnityEvent();
			return _onConditionThresholdReached;
		}
	}

	public virtual void AddToCondition(float offset)
	{
		// Apply penalty on loss
		if (offset < 0)
		{
			// Starts at 1 and is passed by ref to the difficulty settings; only losses are scaled,
			// while gains are applied unchanged.
			float difficultyMultiplier = 1;
			Logic.Get()._DifficultySettings.GetSettingValue(E_DifficultyModifierID.EntityConditionLossMultiplier, ref difficultyMultiplier);
			offset *= difficultyMultiplier;
		}

		// The log entry records the old value and the unclamped target. Condition 10 with offset
		// -20 and multiplier 1.5 logs 10 to -20, while the setter stores 0.
		TPSingleton<EffectsLog>.Get().AddDynamicLogEntry(new DLE_CampEntityConditionChange(this, Condition, Condition + offset));

		Condition += offset;

		if (_extendedDebug.Logs)
			TPDebug.Log(string.Format("Condition {0}{1} ({2}%)", offset < 0 ? string.Empty : "+", offset, Condition), this);
	}
	#endregion

	#region Attrition
	public void ApplyNightAttritionChange()
	{
		if (UsesAttritionSystem)
		{
			// A single draw from the night range is applied per call.
			AddToAttrition(_attritionNightChangeRange.RandomFloatInRange());
		}
	}

	public virtual float Attrition
	{
		get
		{
			return _attrition;
		}

		set
		{		
			// Clamped and saved like condition, but without any threshold event.
			_attrition = Mathf.Clamp(value, __MIN_ATTRITION, __MAX_ATTRITION);
			_SavedData.Attrition = _attrition;

			_OnAttritionChanged.Invoke(_attrition);
		}
	}

	public virtual float _Attrition01
	{
		get
		{
			return Attrition / 100f;
		}
	}

	FloatEvent _onAttritionChanged;
	public FloatEvent _OnAttritionChanged
	{
		get
		{
			if (_onAttritionChanged == null)
				_onAttritionChanged = new FloatEvent();
			return _onAttritionChanged;
		}
	}

	public Vector2 _AttritionUseChangeRange
	{
		get { return _attritionUseChangeRange; }
	}

	public Vector2 _AttritionNightChangeRange
	{
		get { return _attritionNightChangeRange; }
	}

	public void AddToAttrition(float offset)
	{
		// Goes through the clamping setter, so 98 plus 5 stores 100.
		Attrition += offset;

		if (_extendedDebug.Logs)
			TPDebug.Log(string.Format("Attrition {0}{1} ({2}%)", offset < 0 ? string.Empty : "+", offset, Attrition), this);
	}
	#endregion

	public void RefreshOnChange()
	{
		if (_hudInfo != null)
			_hudInfo.RefreshOnChange();
	}

	#region Mouse events
	public override void OnHover(bool isOver)
	{
		base.OnHover(isOver);

		if (TPSingleton<ParallaxScrollingCam>.Get()._IsScrolling)
			return;
	}

	public override void OnEntityFlagValueChanged(bool flagVal)
	{
		base.OnEntityFlagValueChanged(flagVal);

		// We don't do this at start as all entities would play the appear sequence immediatly.
		if (!Logic.Get()._IsInited)
			return;

		// Only the flag turning true prepares the fade; the visible appearance happens later, in
		// Appear.
		if (flagVal)
			PrepareForFadeIn();
	}
	#endregion

	#region Events
	protected virtual void OnCharacterRemove(CampEntitySlot slot)
	{
		// Relays the slot event to this entity's listeners, then updates HUD visibility for the
		// new occupancy.
		_OnCharacterOut.Invoke(slot);
		DisplayHudInfo(true);
	}

	protected virtual void OnCharacterAdd(CampEntitySlot slot)
	{
		_OnCharacterIn.Invoke(slot);
		DisplayHudInfo(true);
	}

	public virtual void OnAssignedCharacterSkillChange(DataSkill skill)
	{
		// Only a change to the action's associated skill is relayed.
		if (skill == _Action._AssociatedSkill)
			_OnAssignedCharacterSkillChange.Invoke();
	}

	public virtual void OnAssignedCharacterTraitsChange(CharacterTrait trait)
	{
		// A trait or state change can affect both states and skills, so both events are raised.
		_OnAssignedCharacterStateChange.Invoke();
		_OnAssignedCharacterSkillChange.Invoke();
	}

	public virtual void OnAssignedCharacterStateChange(string state)
	{
		_OnAssignedCharacterStateChange.Invoke();
		_OnAssignedCharacterSkillChange.Invoke();
	}

	public void OnInventoryEntryChanged(DataInventoryEntry ammo, int value)
	{
		// Ignores inventory changes to any item other than this action's ammo.
		if (_Action != null && ammo.ItemId == _ActionAmmoId)
			OnAmmoQuantityChanged();
	}

	public void OnAmmoQuantityChanged()
	{
		if (_hudInfo == null)
			return;

		// Refreshes only the ammo and name parts of the HUD.
		_hudInfo.RefreshContentAmmo();
		_hudInfo.RefreshContentName();
	}
	#endregion

	#region Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

	public void DebugAppearInstantly()
	{
		if (!_WaitingToAppear)
			return;

		_WaitingToAppear = false;
		// Skips the tween: sets full alpha, enables particles and animators, then cleans up as a
		// finished fade does.
		FadeInPercentage01 = 1f;
		ShowParticleSystems(true);
		PlayAnimations(true);
		CleanAfterFadeIn();
	}
	#endregion


	#region Custom Debug 
	[System.Serializable]
	public class CampEntityDebug
	{
		public float Condition = 100;
		public float Attrition = 50;
	}

	public CampEntityDebug CustomDebug2;
	#endregion
}
