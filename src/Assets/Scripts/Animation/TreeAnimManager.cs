using UnityEngine;

/// <summary>
/// Hands every AnimatedTree under the root container random angles and cycle durations, and owns
/// the per-axis curves those trees sample each frame.
/// </summary>
public class TreeAnimManager : TPBehavior
{
	//--------------------
	// Data
	//--------------------
	[System.Serializable] public class TreeAnimDebug
	{}
	
	//--------------------
	// Members
	//--------------------
	#region Members
	[SerializeField] bool		_stopMyTreesOnDisable	= true;	
	[SerializeField] GameObject	_rootContainer;
	
	// Coordinates
	[SerializeField] bool		_xIsAnimated	= false;
	[SerializeField] Vector2	_xAngleRange	= new Vector2(0.5f, 3);			// {0..30} Pitch range to lerp. Default bounce height is between half a degree and 3 degrees
	[SerializeField] Vector2	_xCycleDurationRange	= new Vector2(1, 10);			// {0..60} Cycle duration range to lerp, in seconds (peak up + down to rest).
	/// <summary>
	/// Default curve goes 0 → 1 → 0, so each cycle peaks halfway and ends back at rest, with no
	/// jump between cycles.
	/// </summary>
	[SerializeField] AnimationCurve	_xAnimationCurve	= new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
	[SerializeField] bool		_xPhaseIsSync	= false;
	
	[SerializeField] bool		_yIsAnimated	= false;
	[SerializeField] Vector2	_yAngleRange	= new Vector2(0.5f, 3);			// {0..30} Yaw range to lerp. Default bounce height is between half a degree and 3 degrees
	[SerializeField] Vector2	_yCycleDurationRange	= new Vector2(1, 10);			// {0..60} Cycle duration range to lerp, in seconds (peak up + down to rest).
	[SerializeField] AnimationCurve	_yAnimationCurve	= new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
	[SerializeField] bool		_yPhaseIsSync	= false;
	
	[SerializeField] bool		_zIsAnimated	= true;
	[SerializeField] Vector2	_zAngleRange	= new Vector2(0.5f, 3);			// {0..30} Roll range to lerp. Default bounce height is between half a degree and 3 degrees
	[SerializeField] Vector2	_zCycleDurationRange	= new Vector2(1, 10);			// {0..60} Cycle duration range to lerp, in seconds (peak up + down to rest).
	[SerializeField] AnimationCurve	_zAnimationCurve	= new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
	[SerializeField] bool		_zPhaseIsSync	= false;
	
	AnimatedTree[]	_trees;
	#endregion // Members
	
	//--------------------
	// Debug
	//--------------------
	#region Debug
	public	TreeAnimDebug	CustomDebug;
	#endregion // Debug
	
	// ==========================================================================
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	/// <summary>
	/// Start runs after OnEnable; on the first enable _trees is still null, so Init does the first
	/// setup. Later re-enables re-randomize in OnEnable.
	/// </summary>
	protected void Start()
	{
		Init();
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		EnsureDataIntegrity();
		
		SetupRandomAnimForTrees();
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		
		// When the flag is off, trees keep animating after this manager is disabled, since they
		// run their own Update.
		if (_stopMyTreesOnDisable)
			StopAllAnim();
	}
	
	protected void	EnsureDataIntegrity()
	{
		TPHelpers.EnsureVectorIsMinMax(_xCycleDurationRange);
		TPHelpers.EnsureVectorIsMinMax(_yCycleDurationRange);
		TPHelpers.EnsureVectorIsMinMax(_zCycleDurationRange);
		
		TPHelpers.EnsureVectorIsMinMax(_xAngleRange);
		TPHelpers.EnsureVectorIsMinMax(_yAngleRange);
		TPHelpers.EnsureVectorIsMinMax(_zAngleRange);
	}

	[ContextMenu("Reinit targets")]
	public	override void Init()
	{
		// Use us as the root container if it was not set
		base.Init();
		if (_rootContainer == null)
			_rootContainer	= gameObject;
		
		// Includes inactive objects and this object's own AnimatedTree, if it has one.
		_trees	= _rootContainer.GetComponentsInChildren<AnimatedTree>(true);
		
		// Auto-start animations
		SetupRandomAnimForTrees();
	}
	
	// Public Functions
	public void SetupRandomAnimForTrees()
	{
		if (_trees == null)
			return;
		
		// Randomize
		Vector2	xCycleDurationRange	= _xIsAnimated ? _xCycleDurationRange : Vector2.zero;
		Vector2 yCycleDurationRange	= _yIsAnimated ? _yCycleDurationRange : Vector2.zero;
		Vector2 zCycleDurationRange	= _zIsAnimated ? _zCycleDurationRange : Vector2.zero;
		
		foreach (AnimatedTree tree in _trees)	// GetComponentsInChildren will grab our children's components and our own
			tree.SetupAnim(
				new Vector3(
					TPHelpers.RandomFloatInRange(_xAngleRange),
					TPHelpers.RandomFloatInRange(_yAngleRange),
					TPHelpers.RandomFloatInRange(_zAngleRange)
				),
				new Vector3(
					TPHelpers.RandomFloatInRange(xCycleDurationRange),
					TPHelpers.RandomFloatInRange(yCycleDurationRange),
					TPHelpers.RandomFloatInRange(zCycleDurationRange)
				),
				_xPhaseIsSync,
				_yPhaseIsSync,
				_zPhaseIsSync,
				this
			);
	}
	
	public	void StopAllAnim()
	{
		foreach (AnimatedTree tree in _trees)
			tree.Stop();
	}
	
	public	void ToggleAllTrees()
	{
		// The first tree's state stands for all of them; trees in mixed states are all toggled the
		// same way.
		bool areAnimated	= _trees[0]._IsPlaying;
		
		if (areAnimated)
			StopAllAnim();
		else
			SetupRandomAnimForTrees();
	}
	
	// Protected Functions
	public	float GetCurveMult(float t, int index = 0)
	{
		index	= Mathf.Clamp(index, 0, 2);	// Clamp to avoid out of range
		
		switch (index)
		{
			case 0:
				return _xAnimationCurve.Evaluate(t);
			case 1:
				return _yAnimationCurve.Evaluate(t);
			case 2:
				return _zAnimationCurve.Evaluate(t);
		}
		
		return _xAnimationCurve.Evaluate(t);
	}
	
	// Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
