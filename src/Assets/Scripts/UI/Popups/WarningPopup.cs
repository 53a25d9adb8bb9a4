/*
 * Scaling warning popup that resets its scroll view and plays an optional warning sound each time
 * it is shown. Its character-sheet button hides it and opens the character sheet for the character
 * held in _firstCharWithUndistributedSkillpoints.
 */
using DG.Tweening;
using UnityEngine;

public class WarningPopup : ScalingPopup
{
	#region Fields
	[SerializeField] protected string _noRecipeText;
	[SerializeField] protected string _recipeNotCraftableText;
	[SerializeField] protected string _noResourceText;
	[SerializeField] protected string _noCookingText;
	[SerializeField] protected string _noDryingText;
	[SerializeField] protected string _undistributedSkillpointsText;
	[SerializeField] protected string _fireIntensityText;
	[SerializeField] protected string _waterSuppliesText;
	[SerializeField] protected string _tutoNextText;
	[SerializeField] protected string _tutoNightText;
	[SerializeField] protected UILabel _textLbl;
	[SerializeField] protected UIScrollView _textScrollView;
	[SerializeField] protected UIButton _continueBtn;
	[SerializeField] protected UIButton _charSheetBtn;
	[SerializeField] protected UIPlaySound _warningSfx;
	/// <summary>
	/// Read by OnClickCharSheetBtn as the character whose sheet is opened.
	/// </summary>
	protected CharacterEntity _firstCharWithUndistributedSkillpoints;

	#region Debug
	public EndOfDayPopupDebug CustomDebug;
	[System.Serializable]
	public class EndOfDayPopupDebug
	{
	}
	#endregion
	#endregion

	#region Unity API
	#region Tuto Validation
	public void DisplayIfNeeded()
	{
	}
	#endregion

	#region Popup Openings / Closings
	public override void OnPopupDisplay()
	{
		base.OnPopupDisplay();
		// Called after the base display so that each opening starts the text at the top of the
		// scroll view, not where the last one was left.
		_textScrollView.ResetPosition();
		// The sound reference is optional; when unset, the popup opens silently.
		if(_warningSfx != null)
			_warningSfx.Play();
	}

	public override void OnPopupHide()
	{
		base.OnPopupHide();
	}

	public override void OnPopupHidden()
	{
		base.OnPopupHidden();
	}

	#endregion

	#region Buttons actions
	public void OnClickCharSheetBtn()
	{
		// The popup hides itself before the character sheet opens, so the two are not shown
		// together.
		Hide();
		TPSingleton<Logic>.Get(false).PopupsRef.CharacterSheetPopup.Display(_firstCharWithUndistributedSkillpoints, true);
	}
	#endregion

	#region Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion
	#endregion
}
