/*
 * Relays each OnLocalize message this object receives to every non-null object in Targets.
 */
using UnityEngine;

public class OnLocalizeForwarder : TPBehavior
{
	#region Classes
	[System.Serializable]
	public class OnLocalizeForwarderDebug
	{
	}
	#endregion


	#region Public Fields
	public GameObject[] Targets;


	#region Debug
	public OnLocalizeForwarderDebug CustomDebug;
	#endregion
	#endregion
	
	
	#region Private Methods
	private void OnLocalize()
	{
		if (Targets == null)
			return;

		for (int i = 0; i < Targets.Length; ++i)
		{
			if (Targets[i] == null)
				continue;

			// DontRequireReceiver skips a target without an OnLocalize handler instead of logging
			// an error.
			Targets[i].SendMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		}
	}
	#endregion


	#region Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion
}
