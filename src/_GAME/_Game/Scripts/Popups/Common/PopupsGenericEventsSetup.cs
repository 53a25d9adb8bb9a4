/*
 * Attaches shared listeners to the popup component on the same object. In Awake it finds a
 * ScalingPopup, FadingPopup or TranslatingPopup. When the camp entities slots manager exists, it
 * makes that popup's display event turn off character slot picking mode.
 */
using System;
using CydaRex;
using UnityEngine;

public class PopupsGenericEventsSetup : TPBehavior
{
    #region Scene reference.
    #endregion
    #region Redirection.
    #endregion
    #region Variables.
    #endregion
    #region Debug
    [Serializable]
    public class PopupsGenericEventsSetupDebug
    {
    }
    public PopupsGenericEventsSetupDebug CustomDebug;
    #endregion

    #region TP Behaviour API
    protected override void Awake()
    {
        base.Awake();

        // Checked in this order and the first match wins; an object with none of the three gets no
        // listeners.
        ScalingPopup l_scalingPopup = GetComponent<ScalingPopup>();
        if (l_scalingPopup != null)
        {
            SetupEvents(l_scalingPopup.Events);
            return;
        }
        FadingPopup l_fadingPopup = GetComponent<FadingPopup>();
        if (l_fadingPopup != null)
        {
            SetupEvents(l_fadingPopup.Events);
            return;
        }
        TranslatingPopup l_translatingPopup = GetComponent<TranslatingPopup>();
        if (l_translatingPopup != null)
        {
            SetupEvents(l_translatingPopup.Events);
            return;
        }
    }
    #endregion

    #region Public API.
    #endregion
    #region Main behaviour.
    private void SetupEvents(TPPopupEventsHolder eventsHolder)
    {
        // Without the manager, nothing is added.
        if (TPSingleton<CampEntitiesSlotsManager>.Get(true))
        { 
            // Common calls from popups
            eventsHolder.OnDisplay.AddListener(TPSingleton<CampEntitiesSlotsManager>.Get(false).DisableCharacterSlotPickingMode);
        }
    }
    #endregion

    #region Protected and Private
    #endregion

    #region Tooling
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
}
