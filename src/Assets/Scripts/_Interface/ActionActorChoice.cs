/*
 * Shows one character as a selectable row for an action. SetContent fills a portrait, a name, and
 * as many skill and state slots as the action lists, and hides the rest. A click only raises the
 * Clicked event. The listener decides what happens and writes the result back through Selected,
 * which also moves the toggle.
 */
using UnityEngine;

/// <summary>
/// One character of the ActionActorsChoicePopup: portrait, name, and the skills and states the action relates to.
/// Clicking it selects/unselects the character.
/// </summary>
public class ActionActorChoice : TPBehavior
{
	[Header("Character infos")]
	[SerializeField]
	protected CharacterPortrait _portrait;
	[SerializeField]
	protected UILabel _nameLbl;
	[SerializeField, Tooltip("Filled with CAction.RelatedDataSkills, the extra ones are hidden")]
	protected CharacterSkillDisplay[] _skillDisplays;
	[SerializeField, Tooltip("Filled with CAction.RelatedStates, the extra ones are hidden")]
	protected CharacterStateGauge[] _stateGauges;

	[Header("Select")]
	[SerializeField]
	protected UIToggle _selectToggle;

	/// <summary>
	/// Backing value of Selected; the toggle only mirrors it and is never read back here.
	/// </summary>
	protected bool _selected;

	public event UnityEngine.Events.UnityAction<ActionActorChoice> Clicked;

	public CharacterEntity _Character { get; protected set; }

	/// <summary>
	/// The action must not be null whenever skill or state slots exist, since its lists are read
	/// for each slot. For example, three skill slots and an action with two skills show slots 0 and
	/// 1 and hide slot 2.
	/// </summary>
	public void SetContent(CharacterEntity character, CAction action)
	{
		_Character = character;

		if (_portrait != null)
			_portrait.SetContent(character);

		if (_nameLbl != null)
			_nameLbl.text = character._Name;

		if (_skillDisplays != null)
		{
			for (int i = 0; i < _skillDisplays.Length; i++)
			{
				if (_skillDisplays[i] == null)
					continue;

				// A slot is used only when its index falls inside RelatedDataSkills and that entry
				// isn't null, so a null array or a null entry just hides the slot.
				bool used = action.RelatedDataSkills != null && i < action.RelatedDataSkills.Length && action.RelatedDataSkills[i] != null;
				_skillDisplays[i].gameObject.SetActive(used);
				if (used)
				{
					_skillDisplays[i].AssociatedSkill = action.RelatedDataSkills[i];
					_skillDisplays[i].TargetCharacter = character;
				}
			}
		}

		if (_stateGauges != null)
		{
			for (int i = 0; i < _stateGauges.Length; i++)
			{
				if (_stateGauges[i] == null)
					continue;

				bool used = action.RelatedStates != null && i < action.RelatedStates.Length && !string.IsNullOrEmpty(action.RelatedStates[i]);
				_stateGauges[i].gameObject.SetActive(used);
				if (used)
				{
					_stateGauges[i].StateId = action.RelatedStates[i];
					_stateGauges[i].TargetCharacter = character;
					// Gauges are refreshed right after their state id and character are set; the
					// skill displays get no such call here.
					_stateGauges[i].Refresh();
				}
			}
		}
	}

	public bool Selected
	{
		get { return _selected; }
		set
		{
			_selected = value;
			// Passes false as NGUI's notify argument, so setting the toggle from code doesn't run
			// its change callbacks.
			if (_selectToggle != null)
				_selectToggle.Set(_selected, false);
		}
	}

	public void OnClicked()
	{
		// Raises Clicked with this row and leaves Selected unchanged; with no subscriber, a click
		// does nothing.
		if (Clicked != null)
			Clicked(this);
	}
}
