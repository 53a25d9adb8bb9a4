/*
 * Switches the current action of a CampEntityChangingAction, either to a referenced
 * CampEntityAction or, when that reference is null, to an index. It runs without the actor-choice
 * popup. When the target's current action is already this action's one, the button uses the
 * selected overlay sprite and label color instead of the base ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class CA_ChangeCurrentCampAction : CAction
{
	[Header("Changing camp action data")]
	[SerializeField] protected CampEntityChangingAction _targetChangingAction;
	[SerializeField] [Tooltip("New camp action to be made as current.\n\nCan be left to null and use an index instead if you can't link to an actual reference (see below).")]
	protected CampEntityAction _newAction;
	[Tooltip("Index of the camp action to be made as current.\nOnly used if _newAction is null.")]
	[SerializeField] protected int _newActionIndex;

	[SerializeField][Header("Display - Changing camp action")]
	[Tooltip("Specify a color to override the usual label color when the target action is the one currently selected by the entity's CampEntityChangingAction.")]
	protected DataColor _selectedLabelColorOverride;
	[Tooltip("Specify a spritename to overlay over the BG+Icon, to alter the visual look of this specific action's button .\nLeave empty to have none")]
	[SerializeField] protected string _selectedOverlaySpriteName;

	protected override void Awake()
	{
		base.Awake();
		// This runs after base.Awake and replaces the default of true, so GoToNextStep executes
		// directly with an empty actor list.
		_ShowActorChoicePopup = false;
	}

	[System.Serializable]
	public class CA_ChangeCurrentCampActionDebug { public CA_ChangeCurrentCampActionDebug() { } }
	[Header("DEBUG Data")] public CA_ChangeCurrentCampActionDebug DbgDataCA_ChangeCurrentCampAction;

	public override void Execute(List<CharacterEntity> actors)
	{
		// The reference takes priority, and _newActionIndex is used only when no reference is set.
		if (_newAction != null)
		{
			CActionEffect.ChangeCampEntityCurrentCampAction(_targetChangingAction, _newAction);
		}
		else
		{
			CActionEffect.ChangeCampEntityCurrentCampAction(_targetChangingAction, _newActionIndex);
		}
		base.Execute(actors);
	}

	public override string _OverlaySpriteName { get { return _IsMyActionTheOneCurrentlySelected ? _selectedOverlaySpriteName : base._OverlaySpriteName; } }
	public override DataColor _LabelColorOverride { get { return _IsMyActionTheOneCurrentlySelected ? _selectedLabelColorOverride : base._LabelColorOverride; } }

	public bool _IsMyActionTheOneCurrentlySelected
	{
		get
		{
			// A null target is never selected. Otherwise it matches by reference when one is set,
			// and the index comparison is evaluated whether or not _newAction is set.
			return _targetChangingAction != null
				&& ((_newAction != null && _targetChangingAction.CurrentAction == _newAction) || _targetChangingAction.CurrentActionIndex == _newActionIndex);
		}
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
