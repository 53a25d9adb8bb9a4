using UnityEngine;

/// <summary>
/// Sways its local rotation around the rotation captured in Awake, per axis, using the manager's
/// curves; does nothing until SetupAnim is called.
/// </summary>
public class AnimatedTree : TPBehavior
{
	//--------------------
	// Data
	//--------------------
	[System.Serializable] public class AnimatedTreeDebug
	{}
	
	//--------------------
	// Members
	//--------------------
	#region Members
	[SerializeField] Vector3	_localInfluence		= new Vector3(1f, 1f, 1f);	// {0..1} - How far away from initial position do we go (<0 to invert -- useful for trees rotating in opposite directions)
	
	Vector3	_maxAngles;			// {x,y,z} Max Pitch, Yaw and Roll angles, in degrees
	Vector3	_cyclesDurations;	// {x,y,z} in seconds
	Vector3	_cyclesPhases;		// {0..x,0..y,0..z}
	
	bool _isSetup;
	
	// rotations
	Vector3	_initialRotation;		// Reference: initial local roll, pitch and yaw, in degrees
	#endregion // Members
	
	//--------------------
	// Debug
	//--------------------
	#region Debug
	public	AnimatedTreeDebug	CustomDebug;
	#endregion // Debug
	
	
	// ==========================================================================
	
	protected override void Awake()
	{
		base.Awake();
		// Captured once; each frame sets rotation to this plus a fresh offset, so offsets never
		// accumulate.
		_initialRotation	= transform.localRotation.eulerAngles;
	}
	
	protected override void Update()
	{
		base.Update();
		
		// After Stop the rotation stays wherever the last frame left it; it is not reset to the
		// initial rotation.
		if (!_IsPlaying)
			return;
		
		// Bam, compute target angles from our curves, and apply them to our rotation
		transform.localRotation = Quaternion.Euler( _initialRotation + ComputeAnglesOffset() );
	}
	
	// Public Functions
	public void SetupAnim(Vector3 angles, Vector3 cyclesDurations, bool syncPhaseX, bool syncPhaseY, bool syncPhaseZ, TreeAnimManager manager)
	{
		_maxAngles			= angles;
		_cyclesDurations	= cyclesDurations;
		
		// Random start offset in [0, duration] so trees don't sway in unison; synced axes all
		// start at phase 0.
		float phaseX	= syncPhaseX ? 0f : Random.value * _cyclesDurations.x;
		float phaseY	= syncPhaseY ? 0f : Random.value * _cyclesDurations.y;
		float phaseZ	= syncPhaseZ ? 0f : Random.value * _cyclesDurations.z;
		
		_cyclesPhases = new Vector3(phaseX, phaseY, phaseZ);
		
		// Must be set before the next Update, since ComputeAngleOffset reads the manager's curves.
		_myAnimManager	= manager;
		_isSetup		= true;
	}
	
	public void Stop()
	{
		_isSetup	= false;
	}
	
	// Protected Functions
	public bool _IsPlaying
	{
		get{ return _isSetup; }
	}
	
	protected float	ComputeAngleOffset(int index = 0)
	{
		index	= Mathf.Clamp(index, 0, 2);
		
		// Pre-Compute to avoid div-by-0
		float cycleDuration	= _cyclesDurations[index];
		// A zero duration means the axis is not animated: the manager passes a zero range for
		// disabled axes.
		if (cycleDuration == 0f)
			return 0f;
		
		// Example: time 7.5s, phase 1s, duration 3s gives 8.5 % 3 = 2.5, then 2.5 / 3 ≈ 0.83
		// through the cycle.
		float anim_percent			= ( (Time.time + _cyclesPhases[index]) % cycleDuration ) / cycleDuration;	// returns a value in {0..1}
		float anim_percent_amplitude	= _myAnimManager.GetCurveMult(anim_percent, index);					// convert positions into the anim cycle to an amplitude  -  uses the TreeAnimManager's user-defined curve for this axis
		
		// Example: influence 1, max angle 3°, curve value 0.5 gives a 1.5° offset.
		float angleOffset			= _localInfluence[index] * _maxAngles[index] * anim_percent_amplitude;		// determine how much we actually want to move from this amplitude - offset from our current position
																												// we use local influence [{0..1}, can be negative to inverse] on the TARGET ANGLE (not the lerp itself) to avoid the negative-influence-but-still-lerping-towards-our-target side-effect
		return angleOffset;
	}
	
	protected Vector3	ComputeAnglesOffset()
	{
		return new Vector3(
			ComputeAngleOffset(0),
			ComputeAngleOffset(1),
			ComputeAngleOffset(2)
		);
	}
		
	// CoRoutines
	protected System.Collections.IEnumerator OnBecameInvisible()
	{
		// Runs as a coroutine: after 3 seconds off-screen the component disables itself and stops
		// updating.
		_countdownToDeactivate = new WaitForSeconds(3f);
		yield return _countdownToDeactivate;
		
		_countdownToDeactivate = null;
		enabled = false;
	}
	
	// Events
	protected void OnBecameVisible()
	{
		// Already disabled means the countdown finished, so re-enable; otherwise cancel the
		// pending countdown by name.
		if (!enabled)
			enabled = true;
		else if (_countdownToDeactivate != null)
		{
			StopCoroutine("OnBecameInvisible");
			_countdownToDeactivate = null;
		}
	}
	
	// Privates
	YieldInstruction	_countdownToDeactivate;
	TreeAnimManager		_myAnimManager;
	
	// Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
