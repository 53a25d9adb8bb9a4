using System;
using System.Collections;
using System.Collections.Generic;
using CydaRex;
using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// Wraps several actions and lets the player pick one. Almost every member forwards to
/// CurrentAction, so those members throw while no current action is set, for example when _actions
/// is null or empty.
/// </summary>
public class CampEntityChangingAction : CampEntityAction
{
	#region Exposed
	/// <summary>
	/// <para>Actions that can be displayed and prompted in the Logic interface when on this action's associated camp entity.</para>
	/// </summary>
	[SerializeField]
	protected CampEntityAction[] _actions;

	/// <summary>
	/// <para>Index of the preselected action.</para>
	/// </summary>
	[SerializeField]
	protected int _startingActionIndex;

	/// <summary>
	/// Use CurrentAction or CurrentActionIndex instead.
	/// </summary>
	protected CampEntityAction _currentAction;

	#endregion


	public override IEnumerator Execute(List<CharacterEntity> actors)
	{
		// Started on the Logic singleton, so the run is hosted there rather than on this
		// component. The chosen action decrements and saves its own uses.
		yield return TPSingleton<Logic>.Get().StartCoroutine(
			CurrentAction.Execute(actors)
			);
	}

	protected override void Awake()
	{
		// base.Awake runs first so _OwnerEntity is set before the index setter below saves into
		// its data.
		base.Awake();

		// With no actions, _currentAction stays null.
		if(_actions == null || _actions.Length == 0)
		{
			return;
		}
		// Keeps the inspector value in range. With 3 actions, 5 becomes 2 and -1 becomes 0.
		_startingActionIndex = Mathf.Clamp(_startingActionIndex, 0, _actions.Length - 1);
		CurrentActionIndex = _startingActionIndex;

		// The array slot at the starting index may be null.
		if(_currentAction == null)
		{
			TPDebug.LogError("Awake() => No action for this CampEntityChangingAction. Give me something to work with! Aborting...", this);
			return;
		}

		//Inits each CampEntityAction of this CampEntityChangingAction to be of type CampEntityChangingAction, in order to make subscribtions only to their "container CampEntityChangingAction" and not to them all, as this may lead to errors.
		foreach(CampEntityAction eachCampEntityAction in _actions)
		{
			// Null slots are skipped.
			if(eachCampEntityAction != null)
			{
				eachCampEntityAction.InitWithChangingAction(this);
			}
		}
	}



	#region CurrentAction

	/// <summary>
	/// Member action set by the player to execute when conditions are met.
	/// </summary>
	public CampEntityAction CurrentAction
	{
		get
		{
			return _currentAction;
		}
		set
		{
			// The order is: store, notify listeners of the new action, notify that the name may
			// have changed, then save. The events fire even when the same action is set again.
			_currentAction = value;

			//Lets subscribers know that the member action has changed.
			_OnActionChanged.Invoke(_currentAction);

			//Lets any class interested to know know that this action's name may have been changed following the current action being changed.
			_OnImportantThingsChanged.Invoke();

			if(_OwnerEntity != null)
			{
				// The saved index is looked up in _actions, so an action that is not in the array
				// is saved as -1.
				_OwnerEntity._SavedData.UpdateCurrentActionIndex(CurrentActionIndex);
			}
		}
	}

	/// <summary>
	/// The index of the current action within	the array of CampEntityActions of this instance.
	/// </summary>
	/// <value>The index at which the current action is located in the array of CampEntityActions of this instance.</value>
	public int CurrentActionIndex
	{
		get
		{
			// Compares by reference. Returns -1 when the current action is not in the array.
			return Array.FindIndex(_actions, (CampEntityAction a) => {
				return a == _currentAction;
			});
		}
		set
		{
			// Out-of-range values are ignored, leaving the current action unchanged and firing no
			// events.
			if(_actions == null || value < 0 || value >= _actions.Length)
			{
				return;
			}
			CurrentAction = _actions[value];
		}
	}

	/// <summary>
	/// Event triggered when the member action has changed i.e. the current/chosen action.
	/// </summary>
	public CampEntityActionEvent _OnActionChanged
	{
		get
		{
			// Created lazily so that subscribers, including those added by InitWithChangingAction
			// during Awake, always get an instance.
			if(_onActionChanged == null)
			{
				_onActionChanged = new CampEntityActionEvent();
			}
			return _onActionChanged;
		}
	}

	/// <summary>
	/// Event called when a player changes the current action associated to this CampEntity.
	/// </summary>
	private CampEntityActionEvent _onActionChanged;

	#endregion


	#region Debug

	[Serializable]
	public class CampEntityChangingActionDebug
	{
		public int NewActionIndex = 1;
	}

	public CampEntityChangingActionDebug CustomDebug;

	#endregion



	/// <summary>
	/// <para>Gets the index of the effect used to get the expected item of this action (in the effect list).</para>
	/// </summary>
	public override int _ExpectedItemIndexInEffectList
	{
		get
		{
			// Like the members below, this forwards to the chosen action and reads that action's
			// serialized values, not this object's.
			return CurrentAction._ExpectedItemIndexInEffectList;
		}
	}

	/// <summary>
	/// <para>Gets the indexes of the effects used to get the expected item of this action (in the effect list).</para>
	/// </summary>
	public override int[] _ExpectedItemIndices
	{
		get
		{
			return CurrentAction._ExpectedItemIndices;
		}
	}

	/// <summary>
	/// Gets the index of the effect used to get the ammo of this action (in the effect list).
	/// </summary>
	/// <value>The index of the effect used to get the ammo of this action (in the effect list).</value>
	public override int _AmmoIndex
	{
		get
		{
			return CurrentAction._AmmoIndex;
		}
	}

	/// <summary>
	/// <para>Gets the name of the target actors expected item, if there is one.</para>
	/// </summary>
	public override string _ExpectedItemName
	{
		get
		{
			return CurrentAction._ExpectedItemName;
		}
	}

	/// <summary>
	/// <para>Gets the IR/WSC Id of the target actors expected item, if there is one.</para>
	/// </summary>
	public override string _ExpectedItemId
	{
		get
		{
			return CurrentAction._ExpectedItemId;
		}
	}

	/// <summary>
	/// Gets the name of the ammo, if there is one.
	/// </summary>
	/// <value>The name of the ammo.</value>
	public override string _AmmoName
	{
		get
		{
			return CurrentAction._AmmoName;
		}
	}

	/// <summary>
	/// Gets the IR/WSC Id of the ammo, if there is one.
	/// </summary>
	/// <value>The ammo Id.</value>
	public override string _AmmoId
	{
		get
		{
			return CurrentAction._AmmoId;
		}
	}

	/// <summary>
	/// Gets the amount of ammo required to execute this action.
	/// </summary>
	/// <value>The amount of ammo required to execute this action.</value>
	public override float _AmmoNeededQuantity
	{
		get
		{
			return CurrentAction._AmmoNeededQuantity;
		}
	}

	/// <summary>
	/// Checks if there is enough ammo for this actions or not.
	/// </summary>
	/// <value><c>true</c> if has enough ammo; otherwise, <c>false</c>.</value>
	public override bool _HasEnoughAmmo
	{
		get
		{
			return CurrentAction._HasEnoughAmmo;
		}
	}

	public override int NbUses
	{
		get
		{
			return CurrentAction.NbUses;
		}
		set
		{
			// Writes the chosen action's count, which is saved through that action's own owner.
			CurrentAction.NbUses = value;
		}
	}

	/// <summary>
	/// Gets the _titleOnActionRemoved member variable.
	/// </summary>
	public override string _TitleOnActionRemoved
	{
		get
		{
			return CurrentAction._TitleOnActionRemoved;
		}
	}

	/// <summary>
	/// Gets the _descriptionOnActionRemoved member variable.
	/// </summary>
	public override string _DescriptionOnActionRemoved
	{
		get
		{
			return CurrentAction._DescriptionOnActionRemoved;
		}
	}

	/// <summary>
	/// Gets the _effectOnActionRemoved member variable.
	/// </summary>
	public override string _EffectOnActionRemoved
	{
		get
		{
			return CurrentAction._EffectOnActionRemoved;
		}
	}

	/// <summary>
	/// <para>Gets the _effectsListId member variable.</para>
	/// </summary>
	public override string _EffectsListId
	{
		get
		{
			return CurrentAction._EffectsListId;
		}
	}
	/// <summary>
	/// Gets the CampEntityAction's name localized.
	/// </summary>
	/// <value>The name localized.</value>
	public override string _Name
	{
		get
		{
			return CurrentAction._Name;
		}
	}

	public override string _ActionPowerText
	{
		get
		{
			return CurrentAction._ActionPowerText;
		}
	}

	/// <summary>
	/// Gets localized text for the estimated result of this action.
	/// </summary>
	/// <value>The estimated result formatted text.</value>
	public override string _EstimatedResultCustomText
	{
		get
		{
			return CurrentAction._EstimatedResultCustomText;
		}
	}
	/// <summary>
	/// <para>Gets the skill used to display the prevalent skill of this action.</para>
	/// </summary>
	public override DataSkill _AssociatedSkill
	{
		get
		{
			return CurrentAction._AssociatedSkill;
		}
	}

	/// <summary>
	/// <para>Gets the states used to display the prevalent skill of this action.</para>
	/// </summary>
	public override StateImpact[] _ImpactOnStates
	{
		get
		{
			return CurrentAction._ImpactOnStates;
		}
	}

	/// <summary>
	/// Returns the impact of this action on a given state.
	/// </summary>
	/// <returns>The impact on state.</returns>
	/// <param name="stateId">State identifier.</param>
	public override E_StateImpact GetImpactOnState(string stateId)
	{
		return CurrentAction.GetImpactOnState(stateId);
	}

	/// <summary>
	/// <para>Gets a reference to the audio source responsible for playing the sfx associated to the execution of this action.</para>
	/// </summary>
	public override AudioSource _ActionSfxSource
	{
		get
		{
			return CurrentAction._ActionSfxSource;
		}
	}

	/// <summary>
	/// <para>Gets the sprite used on the ARH page for this action.</para>
	/// </summary>
	public override string _ActionARHSprite
	{
		get
		{
			return CurrentAction._ActionARHSprite;
		}
	}

	/// <summary>
	/// <para>Gets the tooltip text used on the ARH page for this action.</para>
	/// </summary>
	public override string _ActionArhTooltipId
	{
		get
		{
			return CurrentAction._ActionArhTooltipId;
		}
	}


	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
