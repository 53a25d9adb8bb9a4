/*
 * Writes a Unity console message each time the component is enabled or disabled. It first runs the
 * base TPBehavior handlers that subscribe or unsubscribe the graph-debug callbacks.
 */
using UnityEngine;
using System;
using static TPHelpers;

public class TestEnable : TPBehavior
{
	[Serializable]
	public class TestEnableDebug
	{

	}
	public TestEnableDebug CustomDebug;




    protected override void OnEnable()
    {
        base.OnEnable();
        Debug.Log("Enabled", this);
    }


    protected override void OnDisable()
    {
        base.OnDisable();
        Debug.Log("Disabled", this);
    }

    protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
