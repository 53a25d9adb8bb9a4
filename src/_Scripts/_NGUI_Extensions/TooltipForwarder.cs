/*
 * Relays the tooltip show or hide flag that this object receives to _target, calling the method
 * named in _targetMethodName, only while this component is enabled. A missing handler on the
 * target is ignored.
 */
using UnityEngine;

public class TooltipForwarder : TPBehavior
{
    #region Inspector data
    public TooltipForwarderDebug CustomDebug;
    [System.Serializable]
    public class TooltipForwarderDebug
    {
    }
    #endregion

    #region Serialized private data
    [SerializeField] protected MonoBehaviour _target;
    /// <summary>
    /// Defaults to the same message name, so the target's own OnTooltip handler receives the call
    /// unless another name is set.
    /// </summary>
    [SerializeField] protected string _targetMethodName = "OnTooltip";
    #endregion

    #region Setup and update (Awake, Start, OnEnable, OnDisable, Update, OnDestroy)
    #endregion

    #region Public event methods
    void OnTooltip(bool show)
    {
        if (enabled) { _target.SendMessage(_targetMethodName, show, SendMessageOptions.DontRequireReceiver); }
    }
    #endregion

    #region Public getters/setters
    #endregion

    #region Public methods
    #endregion

    #region Others
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion

    #region Misc
    #endregion
}
