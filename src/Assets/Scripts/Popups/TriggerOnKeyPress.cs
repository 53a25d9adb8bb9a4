/*
 * Runs the OnTrigger event delegates on the frame Key goes down, which is Return by default.
 * OnlyOnce latches after the first press, even if the delegate list is invalid. Without OnlyOnce,
 * every press fires again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Launch "OnTrigger" callback when the player presses the touch specified by "Key"
/// </summary>
public class TriggerOnKeyPress : TPBehavior
{
	#region Attributes
	public List<EventDelegate> OnTrigger = null;
	private bool _alreadyTriggered = false;


	public KeyCode Key = KeyCode.Return;
	public bool OnlyOnce = true;


	public TriggerOnClickDebug CustomDebug = null;

	[Serializable]
	public class TriggerOnClickDebug
	{
	}
	#endregion

	#region MonoBehaviour Callbacks
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Update()
	{
		base.Update();

		if (OnlyOnce
		    && _alreadyTriggered)
			return;

		// GetKeyDown is true only on the press frame, so holding the key fires once per press.
		if (Input.GetKeyDown(Key))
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
