/*
 * Base class for the actions an entity offers to the player. On Awake it resolves its condition
 * list and its owning Entity from the parent transform. GoToNextStep either opens the actor-choice
 * popup or runs PrepareAndExecute directly with an empty actor list, and PrepareAndExecute then
 * calls Execute. Subclasses override Execute for their effect and call base.Execute, which handles
 * the use count and removal from the owner. Display strings are looked up in Localization with
 * keys built from the owner's name and Index.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class CAction : TPBehavior
{
	/// <summary>
	/// Looked up once in Awake; an id that resolves to null makes the action always usable and
	/// gives no condition tooltip.
	/// </summary>
	[SerializeField][Tooltip("Id of the condition list required for the CAction to be usable")]
	protected string _conditionListID;

	[SerializeField][Tooltip("When the conditions are not met:\nIf false, the button will be visible but disabled.\nIf true, the button will be hidden")]
	protected bool _hideIfUnavailable;

	[Tooltip("This is NOT used anywhere! Think of it as a comment.")]
	public string Name;

	[Header("Display")]
	[Tooltip("Specify an icon spritename for this action.\nLeave empty to use the default one")]
	public string IconSpriteName;

	[SerializeField][Tooltip("Specify a spritename to overlay over the BG+Icon, to alter the visual look of this specific action's button .\nLeave empty to have none")]
	protected string _overlaySpriteName;
	[Tooltip("Specify a color to override the usual label color.\nLeave empty to use the default one")]
	[SerializeField] protected DataColor _labelColorOverride;

	protected DataConditionList _conditionList;

	[Header("Data displayed in ActorChoice popup")]
	[Tooltip("The list of skills related to this action")]
	public DataSkill[] RelatedDataSkills;
	[Tooltip("The list of states related to this action")]
	public string[] RelatedStates;

	[Tooltip("If true, the owner entity will be destroyed when this action is the last one remaining.\n\nThis is mainly used for the 'Inspect' action, which shouldn't prevent the Entity from being killed when no other action is left.")]
	public bool IfLastOneDestroyEntity;

	[Tooltip("Executing this action will remove any remaining ones (and most likely Kill the owner entity as well).\n\n Example: Cutting down a tree.")]
	public bool RemoveAllCActionsOnUse;

	[Header("Execution options")]
	[Tooltip("-1 = unlimited")]
	public int NbUses = -1;

	[SerializeField] [Tooltip("Player will have to choose WHO will execute the action")]
	protected bool _ShowActorChoicePopup = true;

	protected override void Awake()
	{
		// The cache mask is zeroed before base.Awake runs.
		_conditionList = DataLookup.GetConditionList(_conditionListID);

		TPFlagsHelper.SetToZero(ref _cacheMask);
		base.Awake();

		// Index stays -1 until the owner assigns it, and the localization keys are built from it.
		Index = -1; //Default
		// With no parent transform, _OwnerEntity stays null.
		if (transform.parent != null)
			_OwnerEntity = transform.parent.GetComponent<Entity>();
	}

	public virtual void PrepareAndExecute(List<CharacterEntity> actors)
	{
		// The dynamic effects log is flushed so that it only holds what this execution produces.
		EffectsLog.Get().FlushDynamicLog();
		Execute(actors);
	}
	public virtual void Execute(List<CharacterEntity> actors)
	{
		// Example: with NbUses = 2, the first use stores 1 in the owner room's saved data and the
		// second use reaches 0 and removes this action from its owner.
		if (NbUses > 0)
		{
			NbUses--;
			if (NbUses == 0)
				_OwnerEntity.RemoveCAction(this);
			else
				_OwnerEntity._OwnerRoom._SavedData.UpdateEntityCActionNbUses(this, NbUses);
		}

		// This runs after the use-count step, so it applies even on the use that already removed
		// this action.
		if (RemoveAllCActionsOnUse)
		{
			_OwnerEntity.RemoveAllCActions();
		}
	}

	public virtual bool AreConditionsMet()
	{
		return _conditionList != null ? _conditionList.AreConditionsMet() : true;
	}

	public virtual void GoToNextStep()
	{
		if (_ShowActorChoicePopup)
			Logic.Get().PopupsRef.ActionActorsChoicePopup.Display(this);
		else
			PrepareAndExecute(new List<CharacterEntity>());
	}

	/// <summary>
	/// Character owners share the "Character" key, so every character's action at a given Index has
	/// the same name, e.g. "Entity_Character_CAction_Name_0", while a non-character owner named
	/// "Tree" at Index 2 gives "Entity_Tree_CAction_Name_2".
	/// </summary>
	public virtual string _Name { get { return Localization.Get("Entity_" + ((_OwnerEntity as CharacterEntity) == null ? _OwnerEntity.name : "Character") + "_CAction_Name_" + Index); } }
	public string _Description
	{
		get
		{
			// Unlike _Name, this always uses the owner's GameObject name, and it yields an empty
			// string when the key is missing.
			string key = "Entity_" + _OwnerEntity.name + "_CAction_Desc_" + Index;
			return Localization.Exists(key) ? Localization.Get(key) : string.Empty;
		}
	}
	public string _Tooltip
	{
		get
		{
			string key = "Entity_" + _OwnerEntity.name + "_CAction_Tooltip_" + Index;
			return Localization.Exists(key) ? Localization.Get(key) : string.Empty;
		}
	}

	public Entity _OwnerEntity { get; protected set; }
	public int Index { get; set; }

	public bool _HideIfUnavailable { get { return _hideIfUnavailable; } }

	public virtual string _OverlaySpriteName { get { return _overlaySpriteName; } }
	public virtual DataColor _LabelColorOverride { get { return _labelColorOverride; } }

	public virtual string GetConditionTooltipText()
	{
		// Returns null instead of text when there is no list or the list has zero conditions.
		if (_HasConditions)
		{
			return _conditionList.GetTooltipText();
		}

		return null;
	}

	public virtual bool _HasConditions { get { return _conditionList != null && _conditionList._ConditionsCount > 0; } }
}
