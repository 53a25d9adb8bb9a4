/*
 * Runs a step where the player picks the characters for an action. Display stores the action and
 * shows the popup. OnPopupDisplay fills one pooled row per living character, each row's Clicked
 * goes to OnActionActorChoiceClicked, and validating hands the picked characters to the action.
 * Rows are taken from the grid's children at Awake, and the first row is cloned when characters
 * outnumber rows. The selection is an ordered list, oldest first, capped by _maxActors, and it is
 * cleared whenever the popup is shown or hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opened by CAction.GoToNextStep: lists the living characters who can do the action, lets the player pick them,
/// then runs the action with them (CAction.PrepareAndExecute).
/// </summary>
public class ActionActorsChoicePopup : FadingPopup
{
	[Header("Action Actors Choice Popup")]
	[SerializeField]
	protected UILabel _title;
	[SerializeField]
	protected UILabel _description;
	[SerializeField, Tooltip("Holds the ActionActorChoice elements; the first one is copied when there are more characters than elements")]
	protected UIGrid _grid;
	[SerializeField]
	protected UIButton _validateButton;
	[SerializeField, Tooltip("Max number of characters doing the action (a new pick replaces the oldest one)")]
	protected int _maxActors = 1;

	#region Soft-related things
	public DebugData CustomDebug;

	[Serializable]
	public class DebugData { }
	#endregion

	protected CAction _action;
	protected List<ActionActorChoice> _choices = new List<ActionActorChoice>();
	/// <summary>
	/// Ordered oldest first; index 0 is the pick dropped when the cap is reached.
	/// </summary>
	protected List<ActionActorChoice> _selectedChoices = new List<ActionActorChoice>();

	public CAction _Action
	{
		get { return _action; }
	}

	public List<ActionActorChoice> _SelectedChoices
	{
		get { return _selectedChoices; }
	}

	/// <summary>
	/// Builds a new list in selection order on each call, so later changes to the selection don't
	/// alter a list already taken.
	/// </summary>
	public List<CharacterEntity> _SelectedActors
	{
		get { return _selectedChoices.ConvertAll(c => c._Character); }
	}

	protected override void Awake()
	{
		base.Awake();

		// The true argument also collects inactive rows, which matters because rows left over from
		// an earlier display are deactivated.
		ActionActorChoice[] choices = _grid.GetComponentsInChildren<ActionActorChoice>(true);
		for (int i = 0; i < choices.Length; i++)
		{
			AddChoice(choices[i]);
		}
	}

	public void Display(CAction action)
	{
		if (action == null)
			return;

		_action = action;
		Display();
	}

	public override void OnPopupDisplay()
	{
		base.OnPopupDisplay();

		// Cleared before the null check, so a popup shown without an action starts with no picks.
		_selectedChoices.Clear();
		if (_action == null)
			return;

		if (_title != null)
			_title.text = _action._Name;
		if (_description != null)
			_description.text = _action._Description;

		int i = 0;
		// i counts the living characters placed so far and doubles as the row index.
		foreach (CharacterEntity character in TPSingleton<CharactersManager>.Get()._Characters)
		{
			if (character == null || character._IsDead)
				continue;

			if (i >= _choices.Count)
			{
				if (_choices.Count == 0)
				{
					TPDebug.LogError("No ActionActorChoice to display the characters in! Aborting...", this);
					break;
				}
				// Clones the first row under the grid and registers the clone, so its Clicked is
				// heard too. For example, five living characters and three rows add two clones,
				// which stay in the pool for later displays.
				AddChoice(NGUITools.AddChild(_grid.gameObject, _choices[0].gameObject).GetComponent<ActionActorChoice>());
			}

			_choices[i].SetContent(character, _action);
			_choices[i].Selected = false;
			_choices[i].gameObject.SetActive(true);
			i++;
		}

		// Rows beyond the living characters are unselected and hidden, not destroyed.
		for (; i < _choices.Count; i++)
		{
			_choices[i].Selected = false;
			_choices[i].gameObject.SetActive(false);
		}

		_grid.Reposition();
		// Validation stays off until the first pick.
		_validateButton.isEnabled = false;
	}

	public override void OnPopupHide()
	{
		base.OnPopupHide();

		_selectedChoices.Clear();
	}

	protected void AddChoice(ActionActorChoice choice)
	{
		// Skipping a row already in the pool keeps its Clicked from being subscribed twice, which
		// would select and then unselect it on a single click.
		if (choice == null || _choices.Contains(choice))
			return;

		choice.Clicked += OnActionActorChoiceClicked;
		_choices.Add(choice);
	}

	public void OnActionActorChoiceClicked(ActionActorChoice sender)
	{
		if (sender.Selected)
		{
			sender.Selected = false;
			_selectedChoices.Remove(sender);
		}
		else
		{
			// A _maxActors of 0 or less means no cap. With a cap of 2, picking A, B and then C
			// unselects A and leaves B and C.
			if (_maxActors > 0 && _selectedChoices.Count >= _maxActors)
			{
				_selectedChoices[0].Selected = false;
				_selectedChoices.RemoveAt(0);
			}

			sender.Selected = true;
			_selectedChoices.Add(sender);
		}

		_validateButton.isEnabled = _selectedChoices.Count > 0;
	}

	/// <summary>
	/// Hides the popup and executes the action with the chosen characters.
	/// </summary>
	public void OnValidateBtnClicked()
	{
		if (_action == null || _selectedChoices.Count == 0)
			return;

		// The action and the actors are copied to locals first. The actors list is its own copy,
		// so emptying _selectedChoices in OnPopupHide doesn't affect it.
		CAction action = _action;
		List<CharacterEntity> actors = _SelectedActors;

		// Clearing _action makes a repeated validate click stop at the guard above instead of
		// running the action twice.
		_action = null;
		Hide();

		if (_extendedDebug.Logs)
			TPDebug.Log(string.Format("Executing \"{0}\" with {1} actor(s)", action._Name, actors.Count), this);

		// Runs last, after the popup is hidden and its state cleared.
		action.PrepareAndExecute(actors);
	}

	// DEBUG
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
