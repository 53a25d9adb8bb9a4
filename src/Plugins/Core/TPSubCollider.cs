/*
 * Forwards collision and input events from a collider to a TPBehavior found by type name. Awake
 * looks for the target on TargetObject, or else by walking up the parents. Notify then calls the
 * named method on it by reflection, and events are dropped while no target is found.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class TPSubCollider : TPBehavior 
{
	public GameObject TargetObject;
	public string ComponentToTriggerType = "TPBehavior";
	public TPBehavior _ComponentToTrigger { get; private set; }

	[SerializeField]
	private string _OnCollisionEnterMethod = "OnCollisionEnter";

	protected override void Awake()
	{
		base.Awake();
		if (ComponentToTriggerType != null && !string.IsNullOrEmpty(ComponentToTriggerType))
		{
            if (TargetObject != null)
            {
                _ComponentToTrigger = TargetObject.GetComponent(ComponentToTriggerType) as TPBehavior;
            }
            else
            {
                Transform parent = transform.parent;
                // Starts at the direct parent and stops at the first ancestor holding the named
                // component, so the object itself is never searched.
                do
                {
                    if (parent != null)
                    {
                        if ((_ComponentToTrigger = parent.GetComponent(ComponentToTriggerType) as TPBehavior) == null)
                        {
                            parent = parent.parent;
                        }
                    }
                }
                while (_ComponentToTrigger == null && parent != null);
            }

            if (_ComponentToTrigger == null)
            {
                if (_extendedDebug.Logs)
                {
                    TPDebug.LogError("No componentToTrigger set even after auto search! This SubCollider won't notify anything until set correctly.", this);
                }
            }
            else
            {
                // After a parent search, TargetObject records where the component was found.
                TargetObject = _ComponentToTrigger.gameObject;
            }
        }
		else
		{
			if (_extendedDebug.Logs)
			{
                TPDebug.LogError("ComponentToTriggerType needs to be set", this);
			}
		}
    }

    // -----------------
    public override void Init()
    {
        base.Init();

        // Re-running Awake resolves the target again, so later changes to TargetObject or
        // ComponentToTriggerType take effect.
        Awake();
    }

    public void Notify(string methodName, params object[] parameters)
    {
        if (_ComponentToTrigger != null)
        {
            if (_ComponentToTrigger._extendedDebug.Logs)
            {
                TPDebug.Log(methodName, this);
            }
            // GetMethod finds a public method by name on the runtime type, so the parameters
            // passed must match that method's signature.
            _ComponentToTrigger.GetType().GetMethod(methodName).Invoke(_ComponentToTrigger, parameters);
        }
    }

	// -----------------
	void OnCollisionEnter(Collision other)
	{
        Debug.Log("test");
		// The receiving method name is serialized, so the target's handler can have a name other
		// than OnCollisionEnter.
		Notify(_OnCollisionEnterMethod, other);
	}

	// -----------------
	void OnClick()
	{
		Notify("OnClick");
	}

	// -----------------
	void OnDrag(Vector2 delta)
	{
		Notify("OnDrag", delta);
    }

	// -----------------
	void OnPress(bool isPressed)
	{
		Notify("OnPress", isPressed);
    }
}
