/*
 * Stores a cook action and shows a warning first when fire intensity is at or below a critical
 * threshold; otherwise it runs the action at once.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CookWarningPopup : ScalingPopup
{
	#region Fields
	[SerializeField] protected UIPlaySound _warningSfx;
	CAction _actionToPerform;
	#endregion

	#region Unity API
	#region Tuto Validation
	public void DisplayIfNeeded(CAction action)
	{
		// Kept so that OnClickOK can run it later, when the player confirms.
		_actionToPerform = action;

		if(TPSingleton<FireIntensityManager>.Get(false).Value <= DataLookup.__FIRE_INTENSITY_CRITICAL_THRESHOLD)
		{
			Display();
		}
		else
		{
			// Above the threshold no warning is needed, so the confirm path runs directly and
			// calls Hide on the popup even though it was never shown.
			OnClickOK();
		}
}

	#endregion

	#region Popup Openings / Closings
	public override void OnPopupDisplay()
	{
		base.OnPopupDisplay();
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
	public void OnClickOK()
	{
		Hide();
		// The action runs with an empty character list.
		_actionToPerform.PrepareAndExecute(new List<CharacterEntity>());
	}
	#endregion
	#endregion
}
