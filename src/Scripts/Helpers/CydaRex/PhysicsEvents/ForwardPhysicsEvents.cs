/*
 * Relays this object's 2D and 3D collision and trigger enter and exit callbacks to another
 * GameObject, calling SendMessage with the same method name and argument. Each relay is skipped
 * while _target is unassigned. DontRequireReceiver means a target without a matching handler
 * raises no error.
 */
using UnityEngine;

public class ForwardPhysicsEvents : TPBehavior
{
    #region STRUCTS
    [System.Serializable]
    public class ForwardPhysicsEventsDebug {}
    #endregion

    #region VARIABLES (SERIALIZED)
    /// <summary>
    /// Receives every forwarded message; SendMessage reaches each script on this object that
    /// defines the matching method.
    /// </summary>
    [SerializeField] private GameObject _target;

    public ForwardPhysicsEventsDebug CustomDebug;
    #endregion

    #region METHODS
    #region METHODS (Builtin)
    /// <summary>
    /// Only enter and exit are relayed; Stay callbacks are not forwarded.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D other) { if(_target != null) _target.SendMessage("OnCollisionEnter2D", other, SendMessageOptions.DontRequireReceiver); }
    private void OnCollisionExit2D(Collision2D other) { if(_target != null) _target.SendMessage("OnCollisionExit2D", other, SendMessageOptions.DontRequireReceiver); }
    private void OnTriggerEnter2D(Collider2D other) {if(_target != null) _target.SendMessage("OnTriggerEnter2D", other, SendMessageOptions.DontRequireReceiver); }
    private void OnTriggerExit2D(Collider2D other){ if(_target != null) _target.SendMessage("OnTriggerExit2D", other, SendMessageOptions.DontRequireReceiver); }

    private void OnCollisionEnter(Collision other) { if(_target != null) _target.SendMessage("OnCollisionEnter", other, SendMessageOptions.DontRequireReceiver); }
    private void OnCollisionExit(Collision other) { if(_target != null) _target.SendMessage("OnCollisionExit", other, SendMessageOptions.DontRequireReceiver); }
    private void OnTriggerEnter(Collider other) { if(_target != null) _target.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver); }
    private void OnTriggerExit(Collider other) { if(_target != null) _target.SendMessage("OnTriggerExit", other, SendMessageOptions.DontRequireReceiver); }
    #endregion

    #region METHODS (Overrides)
	protected override void DebugInputs() {
		base.DebugInputs();
	}
    #endregion
    #endregion
}
