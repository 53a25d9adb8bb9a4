/*
 * Runs the OnTrigger event delegates once Delay seconds of game time have passed since Start. If
 * OnlyOnce is cleared, the condition stays true after the delay expires, so the delegates run on
 * every frame from then on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Launch "OnTrigger" callback after "Delay"
/// </summary>
public class TriggerOnDelayExpired : TPBehavior
{
	#region Attributes
	public List<EventDelegate> OnTrigger = null;
	private bool _alreadyTriggered = false;
	private float _startTime = 0;


	public float Delay = 3f;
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

	protected void Start()
	{
		_startTime = Time.time;
	}

	protected override void Update()
	{
		base.Update();

		if (OnlyOnce
		    && _alreadyTriggered)
			return;

		// For example, with Start at Time.time 10 and Delay 3, this fires on the first frame at or
		// after time 13.
		if (Time.time >= _startTime + Delay)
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
