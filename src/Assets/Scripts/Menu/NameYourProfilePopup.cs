/*
 * Text-entry popup for naming a new profile. The validate button is enabled only when the input
 * holds text, and validation passes that text to the listeners of _OnValidated before hiding.
 * While displayed, it blocks MenuLogic keyboard shortcuts and the debug inputs. On hide it
 * restores both, including the debug-input state saved at display, and clears the listeners.
 */
using System;
using UnityEngine;

public class NameYourProfilePopup : FadingPopup
{
	#region Attributes

	#region Editor
	[SerializeField] private UIInput _inputField = null;
	[SerializeField] protected UIButton _validateButton = null;
	#endregion


	private bool _debugInputsEnabledBckp = false;
	private CydaRex.StringEvent _onValidated = null;


	public NameYourProfilePopupDebug DbgDataNameYourProfilePopup = null;

	[Serializable]
	public class NameYourProfilePopupDebug
	{
	}
	#endregion

	#region MonoBehaviour Callbacks
	protected override void Start()
	{
		base.Start();

		ValidateInputField();
	}

	public override void OnPopupDisplay()
	{
		base.OnPopupDisplay();

        TPSingleton<MenuLogic>.Get().KeyboardInputsAllowed = false;
		// The earlier global debug-input flag is saved so OnPopupHide restores it instead of
		// forcing it on.
		_debugInputsEnabledBckp = TPDebug.__GlobalInputs;
		TPDebug.EnableAllInputs(false);

		SetContent();
	}

	public override void OnPopupHide()
	{
		base.OnPopupHide();

		TPDebug.EnableAllInputs(_debugInputsEnabledBckp);

        TPSingleton<MenuLogic>.Get().KeyboardInputsAllowed = true;
		_OnValidated.RemoveAllListeners();
	}
	#endregion

	#region Methods
	private void SetContent()
	{
		// Clears any earlier name each time the popup opens or is relocalized.
		_inputField.Set(null);
	}
	#endregion

	#region Accessors

    public CydaRex.StringEvent _OnValidated
	{
		get
		{
			if (_onValidated == null)
				_onValidated = new CydaRex.StringEvent();
			return _onValidated;
		}
	}
	#endregion

	#region Callbacks
	public void ValidateInputField()
	{
		_validateButton.isEnabled = !string.IsNullOrEmpty(_inputField.value);
	}

	public void OnValidateButtonClicked()
	{
		// Repeats the button's enabled check so that a direct call cannot submit an empty name.
		if (!_validateButton.isEnabled)
			return;

		_OnValidated.Invoke(_inputField.value);
        Hide();
	}
	#endregion

	#region Localization
	private void OnLocalize()
	{
		SetContent();
	}
	#endregion

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
