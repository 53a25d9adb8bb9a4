/*
 * Confirmation popup shown before an existing profile is overwritten. On display it fills the slot
 * button with MenuLogic's selected profile. Validation invokes the listeners registered through
 * _OnValidated and then hides. Hiding removes all listeners, so the caller must register again
 * each time the popup opens.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class OverwriteProfilePopup : FadingPopup
{
	#region Attributes

	#region Editor
	[SerializeField] private ProfileSlotBtn _slotBtn = null;
	#endregion


	private UnityEvent _onValidated = null;


	public OverwriteProfilePopupDebug DbgDataOverwriteProfilePopup = null;

	[Serializable]
	public class OverwriteProfilePopupDebug
	{
	}
	#endregion

	#region MonoBehaviour Callbacks
	protected override void Awake()
	{
		base.Awake();
	}

	public override void OnPopupDisplay()
	{
		base.OnPopupDisplay();

		SetContent();
	}

	public override void OnPopupHide()
	{
		base.OnPopupHide();

		_OnValidated.RemoveAllListeners();
	}
	#endregion

	#region Methods
	private void SetContent()
	{
		if (_slotBtn != null)
			_slotBtn.SetContent(TPSingleton<MenuLogic>.Get().SelectedProfile);
	}
	#endregion

	#region Accessors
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

	#region Localization
	private void OnLocalize()
	{
		// Unlike the subsequent-saves popup, this refreshes on localization even while hidden.
		SetContent();
	}
	#endregion

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
