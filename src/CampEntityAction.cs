using System.Collections;
using System.Collections.Generic;
using CydaRex;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Component for one action of a camp entity. Its owner is the nearest CampEntity found in the
/// parents at Awake. Most members below use that owner without a null check, so the object must sit
/// under a CampEntity.
/// </summary>
public class CampEntityAction : TPBehavior
{
	#region Exposed

	/// <summary>
	/// <para>Amount of remaining uses for this action.</para>
	/// <para>-1 for infinite uses.</para>
	/// </summary>
	[SerializeField] [Tooltip("Amount of remaining uses for this action.\n-1 for infinite uses.")]
	protected int _nbUses = -1;

	/// <summary>
	/// Text used to display the text when this action's associated entity is removed from the camp.
	/// </summary>
	[SerializeField]
	protected string _titleOnActionRemoved;

	/// <summary>
	/// Text used to display the description when this action's associated entity is removed from the camp.
	/// </summary>
	[SerializeField]
	protected string _descriptionOnActionRemoved;

	/// <summary>
	/// Text used to display the effect when this action's associated entity is removed from the camp.
	/// </summary>
	[SerializeField]
	protected string _effectOnActionRemoved;

	/// <summary>
	/// <para>Id of the effect list that will be executed when some characters are assigned to this action.</para>
	/// </summary>
	[SerializeField] [Tooltip("Id of the effect list that will be executed when some characters are assigned to this action.")]
	protected string _effectsListId;

	/// <summary>
	/// <para>Used to display the skill that is prevalent in the execution of this action.</para>
	/// </summary>
	[SerializeField] [Tooltip("Used to display the skill that is prevalent in the execution of this action.")]
	protected DataSkill _associatedSkill;

	/// <summary>
	/// <para>Used to display the states that are prevalent in the execution of this action.</para>
	/// </summary>
	[SerializeField] [Tooltip("Used to display the states that are prevalent in the execution of this action.")]
	protected StateImpact[] _impactOnStates = new StateImpact[] {
	new StateImpact("Hunger", E_StateImpact.None),
	new StateImpact("Fatigue", E_StateImpact.None),
	new StateImpact("Sickness", E_StateImpact.None),
	new StateImpact("Injury", E_StateImpact.None),
	new StateImpact("Depression", E_StateImpact.None)
	};

	/// <summary>
	/// <para>Each entry in this array links to a given effect in this action's effect list that will potentially be used to display an expected result of this action.</para>
	/// <para>Each entry is hence the index of the wanted effect within the effect list.</para>
	/// </summary>
	[SerializeField] [Tooltip("Each entry in this array links to a given effect in this action's effect list that will potentially be used to display an expected result of this action.\nEach entry is hence the index of the wanted effect within the effect list.")]
	protected int[] _expectedItemIndices;

	/// <summary>
	/// <para>Links to a given effect in this action's effect list that will potentially be used to display the ammo needed to use this action.</para>
	/// <para>It is hence the index of the wanted effect within the effect list.</para>
	/// </summary>
	[SerializeField] [Tooltip("Links to a given effect in this action's effect list that will potentially be used to display the ammo needed to use this action.\nIt is hence the index of the wanted effect within the effect list.")]
	protected int _ammoIndex = -1;

	/// <summary>
	/// <para>Ref to the AudioSource responsible for playing the sfx associated to the execution of this action.</para>
	/// </summary>
	[SerializeField] [Tooltip("Ref to the AudioSource responsible for playing the sfx associated to the execution of this action.")]
	protected AudioSource _actionSfxSource;

	/// <summary>
	/// <para>Sprite used on the ARH page for this action.</para>
	/// </summary>
	[SerializeField]
	protected string _actionARHSprite;

	/// <summary>
	/// <para>Contains the key to find the matching text tooltip on the ARH page for this action.</para>
	/// </summary>
	[SerializeField]
	protected string _actionArhTooltipId;

	/// <summary>
	/// Gets the reference to CampEntityAction's owner, i.e. the CampEntity to which this CampEntityAction is attached.
	/// </summary>
	public CampEntity _OwnerEntity { get; protected set; }
	#endregion

	#region Not saved

	/// <summary>
	/// Gets/sets the amount of remaining uses for this action.\n-1 for infinite uses.
	/// </summary>
	public virtual int NbUses
	{
		get
		{
			return _nbUses;
		}
		set
		{
			// The field changes first. The owner's saved data is only updated once Awake has found
			// an owner, so values set before then are not saved.
			_nbUses = value;
			if(_OwnerEntity != null)
			{
				_OwnerEntity._SavedData.UpdateCurrentActionNbUse(value);
			}
		}
	}

	/// <summary>
	/// Gets the _titleOnActionRemoved member variable.
	/// </summary>
	public virtual string _TitleOnActionRemoved
	{
		get
		{
			return _titleOnActionRemoved;
		}
	}

	/// <summary>
	/// Gets the _descriptionOnActionRemoved member variable.
	/// </summary>
	public virtual string _DescriptionOnActionRemoved
	{
		get
		{
			return _descriptionOnActionRemoved;
		}
	}

	/// <summary>
	/// Gets the _effectOnActionRemoved member variable.
	/// </summary>
	public virtual string _EffectOnActionRemoved
	{
		get
		{
			return _effectOnActionRemoved;
		}
	}

	/// <summary>
	/// Gets the _effectsListId member variable.
	/// </summary>
	public virtual string _EffectsListId
	{
		get
		{
			return _effectsListId;
		}
	}
	/// <summary>
	/// Gets the CampEntityAction's name localized.
	/// </summary>
	/// <value>The name localized.</value>
	public virtual string _Name
	{
		get
		{
			// The localization key is built from the GameObject name, so renaming the object
			// changes which text is looked up.
			return Localization.Get("CampEntity_Action_Name_" + name);
		}
	}

	/// <summary>
	/// Gets the localized name for the action power.
	/// </summary>
	/// <value>The action power text.</value>
	public virtual string _ActionPowerText
	{
		get
		{
			string eachActionEfficiencyId = "CampEntity_Action_Efficiency_" + name;
			// Falls back to the generic "Efficiency" text when no key exists for this action.
			if(Localization.Exists(eachActionEfficiencyId))
			{
				return Localization.Get(eachActionEfficiencyId);
			}
			return Localization.Get("Efficiency");
		}
	}

	/// <summary>
	/// Gets a formatted string containing the localized name for the action power along with the value of the owner entity's action power.
	/// </summary>
	/// <value>The action power formatted text.</value>
	public virtual string _ActionPowerFormattedText
	{
		get
		{
			// Uses the first effect of the list.
			return GetActionPowerFormattedText(0);
		}
	}

	/// <summary>
	/// A formatted string containing the localized name for the action power along with the value of the owner entity's action power.
	/// </summary>
	/// <returns>The action power formatted text.</returns>
	/// <param name="indexInEffectsList">Index in effects list.</param>
	public virtual string GetActionPowerFormattedText(int indexInEffectsList)
	{
		// -1 is the "no effect" index returned by GetExpectedItemIndexInEffectList, and it yields
		// null instead of querying the owner. Otherwise, with text "Efficiency" and a power of
		// 120, the result is "Efficiency x120%".
		if(indexInEffectsList == -1)
		{
			return null;
		}
		return string.Format("{0} x{1}%", _ActionPowerText, _OwnerEntity.GetActionPower(indexInEffectsList));
	}

	/// <summary>
	/// Gets localized text for the estimated result of this action.
	/// </summary>
	/// <value>The estimated result formatted text.</value>
	public virtual string _EstimatedResultCustomText
	{
		get
		{
			return Localization.Get("CampEntity_Action_EstimatedResult_" + name);
		}
	}
	/// <summary>
	/// <para>Gets the skill used to display the prevalent skill of this action.</para>
	/// </summary>
	public virtual DataSkill _AssociatedSkill
	{
		get
		{
			return _associatedSkill;
		}
	}

	/// <summary>
	/// <para>Gets the states used to display the prevalent skill of this action.</para>
	/// </summary>
	public virtual StateImpact[] _ImpactOnStates
	{
		get
		{
			return _impactOnStates;
		}
	}

	/// <summary>
	/// Returns the impact of this action on a given state.
	/// </summary>
	/// <returns>The impact on state.</returns>
	/// <param name="stateId">State identifier.</param>
	public virtual E_StateImpact GetImpactOnState(string stateId)
	{
		// A null array means no impact. The first entry whose name matches wins and later
		// duplicates are ignored. Unknown ids give None.
		if(_impactOnStates != null)
		{
			for(int i = 0; i < _impactOnStates.Length; i++)
			{
				if(_impactOnStates[i].Name == stateId)
				{
					return _impactOnStates[i].Impact;
				}
			}
		}
		return E_StateImpact.None;
	}

	/// <summary>
	/// Gets a reference to the AudioSource responsible for playing the sfx associated to the execution of this action.
	/// </summary>
	public virtual AudioSource _ActionSfxSource
	{
		get
		{
			return _actionSfxSource;
		}
	}

	/// <summary>
	/// <para>Gets the sprite used on the ARH page for this action.</para>
	/// </summary>
	public virtual string _ActionARHSprite
	{
		get
		{
			return _actionARHSprite;
		}
	}

	/// <summary>
	/// <para>Gets the tooltip text used on the ARH page for this action.</para>
	/// </summary>
	public virtual string _ActionArhTooltipId
	{
		get
		{
			// A null or empty id gives null rather than looking up an empty key.
			if(string.IsNullOrEmpty(_actionArhTooltipId))
			{
				return null;
			}
			return Localization.Get(_actionArhTooltipId);
		}
	}

	/// <summary>
	/// Event triggered when important things of this action (such as its name) may have changed.
	/// </summary>
	public UnityEvent _OnImportantThingsChanged
	{
		get
		{
			// Created lazily, so listeners can subscribe before or after Awake.
			if(_onImportantThingsChanged == null)
			{
				_onImportantThingsChanged = new UnityEvent();
			}
			return _onImportantThingsChanged;
		}
	}

	/// <summary>
	/// Stored value of OnImportantThingsChanged.
	/// Use OnImportantThingsChanged rather than this member variable.
	/// </summary>
	private UnityEvent _onImportantThingsChanged;

	#endregion

	protected override void Awake()
	{
		TPFlagsHelper.SetToZero(ref _cacheMask);

		base.Awake();

		// Stays null when no CampEntity is above this object.
		_OwnerEntity = TPHelpers.FindInParents<CampEntity>(gameObject);
		// An AudioSource assigned in the inspector takes priority. Otherwise the one on the same
		// GameObject is used, if there is one.
		if(_actionSfxSource == null)
		{
			_actionSfxSource = GetComponent<AudioSource>();
		}
	}

	protected virtual void Start()
	{
		// Actions without an effects list have nothing to bind to the owner.
		if(string.IsNullOrEmpty(_EffectsListId))
		{
			return;
		}

		DataUsableItemEffectList associatedEffectList = DataLookup.GetEffectsList(_EffectsListId);
		if(associatedEffectList == null)
		{
			TPDebug.LogError(string.Format("Init() => No effects found for effectsList with id \"{0}\". Aborting...", _EffectsListId), this);
			return;
		}

		//No need to unsubscribe from associatedEffectList's listener since this is a fixed list (not user-generated).
		associatedEffectList.AssociatedCampEntity = _OwnerEntity;
	}

	/// <summary>
	/// Inits this instance using a CampEntityChangingAction.
	/// </summary>
	/// <param name="changingAction">Reference to a CampEntityChangingAction.</param>
	public virtual void InitWithChangingAction(CampEntityChangingAction changingAction)
	{
		//Nothing to do, but leaving it here for easier overrides.
	}

	/// <summary>
	/// Executes this instance.
	/// </summary>
	/// <param name="actors">List of CharacterEntity used to execute the effects of this action.</param>
	public virtual IEnumerator Execute(List<CharacterEntity> actors)
	{
		// Flushed first so the log displayed below holds only the entries of this execution.
		TPSingleton<EffectsLog>.Get().FlushDynamicLog();

		if(_ActionSfxSource != null)
		{
			_ActionSfxSource.Play();
		}

		CActionEffect.ApplyEffectsList(actors, _EffectsListId);

		yield return StartCoroutine(TPSingleton<EffectsLog>.Get().DisplayCurrentDynamicLog(false));

		// -1 (infinite) and 0 are never decremented. Going through the NbUses property keeps the
		// owner's saved data and any override in step. Kill only runs on the step from 1 to 0.
		if(NbUses > 0 /*Remains uses after execution*/)
		{
			NbUses--;

			if(NbUses == 0)
			{
				// Execution does not end until the removal popup has been closed.
				yield return StartCoroutine(Kill());
			}
		}
	}

	/// <summary>
	/// Gets the estimated results of this action as a Vector2.
	/// </summary>
	/// <returns>The estimated results.</returns>
	/// <param name="targets">CharacterEntity targets of the effects of this action.</param>
	/// <param name="listElemIndex">Index of the effect in this action's effect list used to determine the expected result.</param>
	public Vector2 GetEstimatedResults(List<CharacterEntity> targets, int listElemIndex = 0)
	{
		DataUsableItemEffectList associatedEffectList = DataLookup.GetEffectsList(_EffectsListId);
		if(associatedEffectList == null)
		{
			// The error vector tells callers that the effects list could not be found.
			return TPHelpers.__VECTOR2_ERROR;
		}
		return associatedEffectList.GetEstimatedResults(targets, listElemIndex);
	}

	/// <summary>
	/// Gets the estimated results of this action as a Vector2.
	/// </summary>
	/// <returns>The estimated results.</returns>
	/// <param name="listElemIndex">Index of the effect in this action's effect list used to determine the expected result.</param>
	public Vector2 GetEstimatedResults(int listElemIndex = 0)
	{
		// Requires an owner, and uses whoever is currently assigned to it.
		return GetEstimatedResults(_OwnerEntity._AssignedCharacters, listElemIndex);
	}

	/// <summary>
	/// Gets the power of this action.
	/// </summary>
	/// <returns>The action power.</returns>
	/// <param name="targets">CharacterEntity targets of the effects of this action.</param>
	/// <param name="listElemIndex">Index of the effect in this action's effect list used to determine the power.</param>
	public float GetActionPower(List<CharacterEntity> targets, int listElemIndex = 0)
	{
		DataUsableItemEffectList associatedEffectList = DataLookup.GetEffectsList(_EffectsListId);
		if(associatedEffectList == null)
		{
			// float.MaxValue stands for a missing effects list.
			return float.MaxValue;
		}
		return associatedEffectList.GetActionPower(targets, listElemIndex);
	}

	/// <summary>
	/// Gets the power of this action.
	/// </summary>
	/// <returns>The action power.</returns>
	/// <param name="listElemIndex">Index of the effect in this action's effect list used to determine the power.</param>
	public float GetActionPower(int listElemIndex = 0)
	{
		return GetActionPower(_OwnerEntity._AssignedCharacters, listElemIndex);
	}

	/// <summary>
	/// <para>Generic method called whenever the condition associated with this action's owner entity's removal is triggered.</para>
	/// </summary>
	public virtual IEnumerator Kill()
	{
		// The action is not removed here. The owner is only flagged after the popup closes, and it
		// handles the removal.
		TPSingleton<Logic>.Get().PopupsRef.EntityRemovePopup.Display(_OwnerEntity);
		yield return TPSingleton<Logic>.Get().PopupsRef.EntityRemovePopup.WaitForClosure();
		_OwnerEntity.NeedToRemoveCampAction = true;
	}

	/// <summary>
	/// Gets the index of the effect used to get the expected item of this action (in the effec list).
	/// </summary>
	/// <value>The index to the target actors expected item effect in effect list.</value>
	public virtual int _ExpectedItemIndexInEffectList
	{
		get
		{
			// Uses the first entry of the expected item indices.
			return GetExpectedItemIndexInEffectList(0);
		}
	}

	/// <summary>
	/// Gets the indexes of the effects used to get the expected item of this action (in the effec list).
	/// </summary>
	/// <value>The index to the target actors expected item effect in effect list.</value>
	public virtual int[] _ExpectedItemIndices
	{
		get
		{
			return _expectedItemIndices;
		}
	}

	/// <summary>
	/// Gets the index of a specific effect used to get the expected item of this action (in the effec list).
	/// </summary>
	/// <returns>The index to the target actors expected item effect in effect list.</returns>
	/// <param name="indexInExpectedItemIndices">Index in the _expectedItemIndices member variable at which the desired expected item index is located.</param>
	public virtual int GetExpectedItemIndexInEffectList(int indexInExpectedItemIndices)
	{
		//Keeping the member variable expected item index based iso a direct expected item index for easier inspector tweaks.
		if(_ExpectedItemIndices == null || indexInExpectedItemIndices < 0 || indexInExpectedItemIndices >= _ExpectedItemIndices.Length)
		{
			// Returns -1 for a null array or an out-of-range position. This matches the "none"
			// value that GetActionPowerFormattedText checks for.
			return -1;
		}
		return _ExpectedItemIndices[indexInExpectedItemIndices];
	}

	/// <summary>
	/// Gets the index of the effect used to get the ammo of this action (in the effect list).
	/// </summary>
	/// <value>The index of the effect used to get the ammo of this action (in the effect list).</value>
	public virtual int _AmmoIndex
	{
		get
		{
			return _ammoIndex;
		}
	}

	/// <summary>
	/// Gets the IR/WSC Id of the target actors expected item, if there is one.
	/// </summary>
	/// <returns>The target actors' expected item Id.</returns>
	public virtual string GetEffectContentId(int listElemIndex = 0)
	{
		DataUsableItemEffectList associatedEffectList = DataLookup.GetEffectsList(_EffectsListId);
		if(associatedEffectList == null)
		{
			return null;
		}
		return associatedEffectList.GetEffectContentId(listElemIndex);
	}

	/// <summary>
	/// Gets the name of an effect contained within the effect list, if there is one.
	/// </summary>
	/// <returns>The effect content name.</returns>
	/// <param name="listElemIndex">Index of the effect in this action's effect list used to determine the content nam.e</param>
	public string GetEffectContentName(int listElemIndex = 0)
	{
		DataUsableItemEffectList associatedEffectList = DataLookup.GetEffectsList(_EffectsListId);
		if(associatedEffectList == null)
		{
			return null;
		}
		return associatedEffectList.GetEffectContentName(listElemIndex);
	}

	/// <summary>
	/// Gets the name of the target actors expected item, if there is one.
	/// </summary>
	/// <value>The name of the target actors' expected item.</value>
	public virtual string _ExpectedItemName
	{
		get
		{
			return GetEffectContentName(_ExpectedItemIndexInEffectList);
		}
	}

	/// <summary>
	/// Gets the IR/WSC Id of the target actors expected item, if there is one.
	/// </summary>
	/// <value>The target actors' expected item Id.</value>
	public virtual string _ExpectedItemId
	{
		get
		{
			return GetEffectContentId(_ExpectedItemIndexInEffectList);
		}
	}

	/// <summary>
	/// Gets the name of the ammo, if there is one.
	/// </summary>
	/// <value>The name of the ammo.</value>
	public virtual string _AmmoName
	{
		get
		{
			return GetEffectContentName(_AmmoIndex);
		}
	}

	/// <summary>
	/// Gets the IR/WSC Id of the ammo, if there is one.
	/// </summary>
	/// <value>The ammo Id.</value>
	public virtual string _AmmoId
	{
		get
		{
			return GetEffectContentId(_AmmoIndex);
		}
	}

	/// <summary>
	/// Gets the amount of ammo required to execute this action.
	/// </summary>
	/// <value>The amount of ammo required to execute this action.</value>
	public virtual float _AmmoNeededQuantity
	{
		get
		{
			// A negative index means this action needs no ammo.
			if(_AmmoIndex < 0)
			{
				return 0f;
			}
			// The estimate's x component may be negative for a consumed amount, so the absolute
			// value is taken. An x of -3 means 3 units are needed.
			return Mathf.Abs(GetEstimatedResults(_OwnerEntity._AssignedCharacters, _AmmoIndex).x);
		}
	}

	/// <summary>
	/// Checks if there is enough ammo for this actions or not.
	/// </summary>
	/// <value><c>true</c> if has enough ammo; otherwise, <c>false</c>.</value>
	public virtual bool _HasEnoughAmmo
	{
		get
		{
			float neededQuantity = _AmmoNeededQuantity;
			return HasEnoughAmmo(neededQuantity);
		}
	}

	/// <summary>
	/// Checks if there is enough ammo or not for this action.
	/// </summary>
	/// <returns><c>true</c>, if enough ammo was hased, <c>false</c> otherwise.</returns>
	/// <param name="neededQuantity">Needed quantity.</param>
	public virtual bool HasEnoughAmmo(float neededQuantity)
	{
		// Needing nothing counts as enough, without looking up the ammo id.
		if(neededQuantity == 0)
		{
			return true;
		}
		string ammoId = GetEffectContentId(_AmmoIndex);
		// An effect with no content id is treated as needing no stock.
		if(string.IsNullOrEmpty(ammoId))
		{
			return true;
		}
		// Water is held in WaterSupplies rather than the inventory, so these two ids are checked
		// there. The match is exact and case-sensitive.
		if(ammoId == "PotableWater")
		{
			return TPSingleton<WaterSupplies>.Get().GetSupplies(E_WaterType.PotableWater).Value >= neededQuantity;
		}
		else if(ammoId == "NonPotableWater")
		{
			return TPSingleton<WaterSupplies>.Get().GetSupplies(E_WaterType.NonPotableWater).Value >= neededQuantity;
		}
		// Every other id is counted in the inventory.
		return TPSingleton<Inventory>.Get().GetItemQuantity(ammoId) >= neededQuantity;
	}

	/// <summary>
	/// <para>Used to give some info (non-precise info) on the impact of this action on the population states.</para>
	/// </summary>
	public virtual bool _PositivelyImpactedStatesWontChange
	{
		get
		{
			// Returns false as soon as an assigned character has a value above 0 in a state this
			// action impacts positively. States that are not Positive are counted, and when none
			// is Positive the result is also false. With Hunger set to Positive and the rest to
			// None, the result is true only when every assigned character has Hunger at 0 or
			// below. It is also true when nobody is assigned.
			int impactFoundCount = 0;
			for(int i = 0; i < _ImpactOnStates.Length; i++)
			{
				if(_ImpactOnStates[i].Impact == E_StateImpact.Positive)
				{
					for(int c = 0; c < _OwnerEntity._AssignedCharacters.Count; c++)
					{
						float value = _OwnerEntity._AssignedCharacters[c].GetStateValueFromId(_ImpactOnStates[i].Name);
						if(value > 0)
						{
							return false;
						}
					}
				}
				else
				{
					impactFoundCount++;
				}
			}
			if(impactFoundCount == _ImpactOnStates.Length)
			{
				return false;
			}
			return true;
		}
	}
}
