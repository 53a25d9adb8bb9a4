/*
 * Fills one dialogue choice button from a Dialogue System response and forwards a click to the
 * scene's DialoguePopup. It sets a localized title, an optional skill-check skill with its success
 * odds, and availability from the choice's condition list. SetValue must run before any press or
 * tooltip, because both use the response and conditions it stores.
 */
using System;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class DialogueChoiceButton : TPBehavior
{
	[Serializable]
	public class DialogueChoiceButtonDebug
	{
	}

	[SerializeField]
	protected UILabel _titleLbl;

	[SerializeField]
	protected GameObject _successBadge;

	[SerializeField]
	protected UILabel _skillcheckSkillLbl;

	[SerializeField]
	protected UILabel _skillcheckChancesLbl;

	[SerializeField]
	protected GameObject _conditionsNotMetInfo;

	[SerializeField]
	protected DataFloatToColorTable _successLblColorTable;

	private Response _response;

	private UIButton _button;

	private DataConditionList _conditionList;

	public DialogueChoiceButtonDebug CustomDebug;

	protected override void Awake()
	{
		base.Awake();
		_button = GetComponent<UIButton>();
	}

	public void SetValue(Response response, Subtitle currentSubtitle, CharacterEntity actor)
	{
		string completeId = DialogueHelpers.GetCompleteId(response, currentSubtitle);
		if (_extendedDebug.Logs)
		{
			TPDebug.Log($"Preparing to display DialogueChoiceButton for Response {completeId}", this);
		}
		_response = response;
		string titleText;
		// The key combines the response with the current subtitle. If the key is missing, an error
		// is logged and the response's own formatted text is shown.
		if (Localization.Exists(completeId))
		{
			titleText = Localization.Get(completeId);
		}
		else
		{
			TPDebug.LogError($"MenuText entry not found in loc file! Missing ID is '{completeId}'", this);
			titleText = response.formattedText.text;
		}
		_titleLbl.text = titleText;
		DataSkillCheck skillCheck = DialogueHelpers.GetSkillCheck(response.destinationEntry);
		if (skillCheck != null)
		{
			// Without an actor no odds can be computed, so the skill check is dropped and the
			// success badge below stays hidden.
			if (actor == null)
			{
				TPDebug.LogError("Trying to display a skillcheck, but there is no actor to get skills from! Aborting the skillcheck data display", this);
				skillCheck = null;
			}
			else
			{
				if (_skillcheckSkillLbl != null)
				{
					_skillcheckSkillLbl.text = $"({actor.GetSkillName(skillCheck._SkillId)})";
				}
				if (_skillcheckChancesLbl != null)
				{
					float successOdds = skillCheck.GetSuccessOdds(actor);
					// Odds are shown as given, so 45 becomes "45%", and the label is tinted with
					// the table's color for that value.
					_skillcheckChancesLbl.text = $"{successOdds}%";
					if (_successLblColorTable != null)
					{
						_skillcheckChancesLbl.color = _successLblColorTable.GetColorForValue(successOdds);
					}
				}
			}
		}
		_successBadge.SetActive(skillCheck != null);
		DataDialogueChoiceConditionInfo choiceConditionInfo = DialogueHelpers.GetChoiceConditionInfo(response.destinationEntry);
		_conditionList = choiceConditionInfo?.conditionList;
		// Unmet conditions either hide the button or leave it visible but unclickable, depending
		// on hideIfUnavailable. Met or absent conditions show it enabled.
		if (_conditionList != null && !_conditionList.AreConditionsMet())
		{
			if (choiceConditionInfo.hideIfUnavailable)
			{
				base.gameObject.SetActive(value: false);
			}
			else
			{
				base.gameObject.SetActive(value: true);
				_button.isEnabled = false;
			}
		}
		else
		{
			base.gameObject.SetActive(value: true);
			_button.isEnabled = true;
		}
		// The info marker appears whenever the choice has any conditions, met or not, so the
		// tooltip can explain them.
		_conditionsNotMetInfo.SetActive(_conditionList != null && _conditionList._ConditionsCount > 0);
	}

	public void OnPress(bool isPressed)
	{
		// The choice fires on release only if the pointer is still over this button, so dragging
		// off cancels it.
		if (!isPressed && UICamera.hoveredObject == base.gameObject)
		{
			UnityEngine.Object.FindObjectOfType<DialoguePopup>().OnReponseSelected(_response);
		}
	}

	protected void OnConditionTooltip(bool show)
	{
		if (show && _conditionList != null && _conditionList._ConditionsCount > 0)
		{
			UITooltip.Show(_conditionList.GetTooltipText());
		}
		else
		{
			UITooltip.Hide();
		}
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
