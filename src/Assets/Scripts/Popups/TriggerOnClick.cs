/*
 * Runs the OnTrigger event delegates on the frame the left mouse button goes down. With OnlyOnce
 * set, the first click latches _alreadyTriggered and later clicks are ignored. The latch is set
 * even when the delegate list is invalid, so that click still uses up the trigger.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Launch "OnTrigger" callback when the player clicks
/// </summary>
public class TriggerOnClick : TPBehavior
{
	#region Attributes
	public List<EventDelegate> OnTrigger = null;
	private bool _alreadyTriggered = false;


	public bool OnlyOnce = true;


	public TriggerOnClickDebug CustomDebug = null;

	[Serializable]
	public class TriggerOnClickDebug
	{
	}
	#endregion

	#region MonoBehaviour Callbacks
	protected override void Update()
	{
		base.Update();

		if (OnlyOnce
		    && _alreadyTriggered)
			return;

		if (Input.GetMouseButtonDown(0))
		{
			_alreadyTriggered = true;

			if (EventDelegate.IsValid(OnTrigger))
				EventDelegate.Execute(OnTrigger);
		}
	}
	#endregion

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
