/*
 * Deactivates its own GameObject 0.5 seconds after Start. _startTime stays -1 until Start runs, so
 * Update does nothing before then.
 */
using UnityEngine;

public class AnimatorCullingInitCam : TPBehavior
{
	[System.Serializable]
	public class AnimatorCullingInitCamDebug
	{
	}

	public AnimatorCullingInitCamDebug CustomDebug;

	private float _startTime = -1;
	private const float _delayBeforeDeactivation = 0.5f;

	protected void Start()
	{
		_startTime = Time.time;
	}

	protected override void Update()
	{
		base.Update();

		if (_startTime == -1)
		{
			return;
		}

		if (Time.time >= _startTime + _delayBeforeDeactivation)
		{
			gameObject.SetActive(false);
		}
	}


	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
