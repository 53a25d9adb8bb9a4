/*
 * Collects an email address. The validate button is enabled only while the input matches
 * __EMAIL_REGEX, and submitting appends the value and a comma to a file under the streaming assets
 * folder. Game keyboard input is turned off while the popup shows and back on when it hides.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using CydaRex;
using UnityEngine;

public class NewsletterSignUpPopup : FadingPopup
{
    #region Inspector
    // Editor References
    [Space]
    [SerializeField] protected UIInput _inputField = null;
    [SerializeField] protected UIButton _validateButton = null;
    [SerializeField] protected string _saveFileName = null;
    #endregion
    #region Variables and constants
    protected const string __EMAIL_REGEX = "[^@]+@[^@]+\\..+";
    #endregion
    #region Debug
    #endregion

    #region Delegate callbacks

    #endregion
    #region TP Behaviour API
    protected override void Awake()
    {
        base.Awake();

        _validateButton.isEnabled = false;
        _inputField.onChange.Add(new EventDelegate(ValidateInputField));
        _inputField.onSubmit.Add(new EventDelegate(SubmitEmail));
    }

    protected override void Start()
    {
        base.Start();
        ValidateInputField();
    }

    public override void OnPopupDisplay()
    {
        TPSingleton<Logic>.Get(false).KeyboardInputsAllowed = false;
        TPDebug.EnableAllInputs(false);
        base.OnPopupDisplay();
    }

    public override void OnPopupHidden()
    {
        base.OnPopupHidden();
        TPSingleton<Logic>.Get(false).KeyboardInputsAllowed = true;
        _inputField.Set(null, true);
    }
    #endregion

    #region Public API
    #endregion

    #region Protected and private
    protected void ValidateInputField()
    {
        _validateButton.isEnabled = Regex.IsMatch(_inputField.value, __EMAIL_REGEX);
    }

    protected void SubmitEmail()
    {
        // Does nothing unless the value passes the regex and a file name is set; the field is
        // cleared only after the write.
        if(_validateButton.isEnabled && !string.IsNullOrEmpty(_saveFileName))
        {
            string path = string.Format("{0}/{1}", Application.streamingAssetsPath, _saveFileName);
            File.AppendAllText(path, string.Format("{0},", _inputField.value));
            _inputField.Set(null, true);
        }
    }
    #endregion

    #region Accessors
    #endregion

    #region Tooling
    [ContextMenu("Display")]
    protected void DisplayDbg()
    {
        Display();
    }
    #endregion
}
