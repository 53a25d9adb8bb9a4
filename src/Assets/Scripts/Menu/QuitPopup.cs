/*
 * Quit confirmation popup with no content to fill. Validation invokes the listeners added to
 * _OnValidated, then hides. Every hide clears those listeners, so each display needs a fresh
 * registration.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

public class QuitPopup : FadingPopup
{
	#region Attributes

	private UnityEvent _onValidated = null;


	public QuitPopupDebug DbgDataQuitPopup = null;

	[Serializable]
	public class QuitPopupDebug
	{
	}
	#endregion

	#region MonoBehaviour Callbacks
	protected override void Awake()
	{
		base.Awake();
	}

	public override void OnPopupHide()
	{
		base.OnPopupHide();

		_OnValidated.RemoveAllListeners();
	}
	#endregion

	#region Accessors
	/// <summary>
	/// Created on first access, so listeners can be added before the popup has ever been shown.
	/// </summary>
	public UnityEvent _OnValidated
	{
		get
		{
			if (_onValidated == null)
				_onValidated = new UnityEvent();
			return _onValidated;
		}
	}
	#endregion

	#region Callbacks
	public void OnValidateButtonClicked()
	{
		_OnValidated.Invoke();
		Hide();
	}
	#endregion

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
