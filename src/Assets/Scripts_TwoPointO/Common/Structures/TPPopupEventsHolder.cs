using UnityEngine;
using System;
using UnityEngine.Events;

/// <summary>
/// Used to watch popup related events and use anywhere.
/// </summary>
[Serializable]
public class TPPopupEventsHolder
{
    #region UnityEvents
    /// <summary>
    /// Triggered when the popup starts scaling its size up or a visual effect can be played.
    /// NEVER assume that the popup is fully displayed on this method;
    /// it's highly recommended to use OnDisplayed UnityEvent for any enabling or important enabling.
    /// </summary>
    public UnityEvent OnDisplay;
    /// <summary>
    /// Triggered when the popup is finished being scaled to its absolute size. Can be used to enable scripts and popups.
    /// </summary>
    public UnityEvent OnDisplayed;
    /// <summary>
    /// Triggered when the popup starts scaling its size down or a visual effect can be played.
    /// NEVER assume the popup is hidden on this method; it's highly recommended to use OnHidden UnityEvent for any disabling or important disabling.
    /// </summary>
    public UnityEvent OnHide;
    /// <summary>
    /// Triggered when the popup is finished being scaled to its closed scale and is successfully hidden.
    /// </summary>
    public UnityEvent OnHidden;
    #endregion
}
