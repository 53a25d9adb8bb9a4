/*
 * A fading pause popup whose only behaviour of its own is hiding itself when the continue button
 * is clicked; the other overrides defer to the base class.
 */
using System;
using CydaRex;
using UnityEngine;

public class PausePopup_GC : FadingPopup
{
    #region Inspector Fields
    #endregion
    #region Debug
    [Serializable]
    public class PausePopup_GCDebug
    {
    }
    [Space(10)]
    public PausePopup_GCDebug DbgDataPausePopup_GC;
    #endregion

    #region TP Behaviour API
    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();
    }
    #endregion
    public void OnContinueButtonClicked()
    {
        Hide();
    }
    #region Private
    #endregion

    #region Tooling
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
}
