/*
 * Shows a localized tooltip, whose key `_tooltipLocId` is set in the inspector, when the tooltip
 * event is true and hides it when false.
 */
using System;
using UnityEngine;

public class SicknessFoodFeedback : TPBehavior
{
    #region classes & enum

    [Serializable]
    public class SicknessFoodFeedbackDebug
    {

    }

    #endregion classes & enum

    #region fields & properties

    #region Serialized

    [SerializeField]
    private string _tooltipLocId = string.Empty;

    #endregion Serialized

    
    public SicknessFoodFeedbackDebug CustomDebug;

    #endregion fields & properties

    #region methods

    /// <summary>
    /// On true, the text from `Localization.Get` for the key goes to `UITooltip`; on false, the
    /// tooltip is hidden.
    /// </summary>
    private void OnTooltip(bool show)
    {
        if (show)
        {
            UITooltip.Show(Localization.Get(_tooltipLocId));
        }
        else
        {
            UITooltip.Hide();
        }
    }

    #region Dbg

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    #endregion Dbg

    #endregion methods
}
