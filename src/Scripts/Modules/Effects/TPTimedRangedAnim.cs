/*
 * Base class for back-and-forth animations. Update turns elapsed time into a progress from 0 to 1
 * and calls OnUpdate; when progress reaches 1, the animation restarts with its direction flipped.
 */
using UnityEngine;

public abstract class TPTimedRangedAnim : TPBehavior
{
	public bool IsInitiallyPlaying = true;
	public float Duration = 1f;

	public bool IsSmooth;

	public float TimeOffset;

	protected bool _isGoingToB { get; private set; }

	protected float _startTime { get; private set; }
	protected float _elapsedTime01 { get; private set; }

	private bool _isPlaying;

	protected override void Awake()
	{
		base.Awake();

		// A TimeOffset of -1 picks a random start phase. Any other value is clamped to the range 0
		// to 1.
		if (TimeOffset == -1)
		{
			 TimeOffset = UnityEngine.Random.value;
		}
		TimeOffset = Mathf.Clamp01(TimeOffset);

		if (IsInitiallyPlaying)
		{
			StartAnim(true);
		}
	}

	protected override void Update()
	{
		base.Update();

		if (!_isPlaying)
		{
			return;
		}

		_elapsedTime01 = Mathf.Clamp01(((Time.time - _startTime)/Duration) + TimeOffset);

		OnUpdate();

		if (_elapsedTime01 == 1f)
		{
			StartAnim();
		}
	}

	public void StartAnim(bool init = false)
	{
		_startTime = Time.time;
		_isPlaying = true;

		if (init)
		{
			_isGoingToB = true;
		}
		else
		{
			_isGoingToB = !_isGoingToB;

			// The offset applies only to the first leg. For example, an offset of 0.5 with a
			// Duration of 2 ends the first leg after 1 second.
			if (TimeOffset != 0f)
			{
				TimeOffset = 0f;
			}
		}

		OnStart(init);
	}

	protected abstract void OnUpdate();
	protected abstract void OnStart(bool init);
}
