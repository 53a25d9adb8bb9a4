using UnityEngine;

// Handles individual lightning with sfx

public class Lightning : TPBehavior
{
	//--------------------
	// Data
	//--------------------
	[System.Serializable] public class LightningDebug
	{}
	
	//--------------------
	// Members
	//--------------------
	#region Members
	// Visuals
	[Header("Visuals")]
	[Tooltip("Will randomize its horizontal flip every time")]
	[SerializeField] protected	bool		_randomFlipX	= true;
	
	// Rest
	[Tooltip("Will randomize its x position within this range every time")]
	[SerializeField] protected	Vector2		_xPosRange		= new Vector2(-20f, +20f);
	
	// Audio
	[Tooltip("Strength of the spacialization (lerp). 0 => no spacialization (always centered) ; 1 => lightning pos (horizontal) according to audio listener = sound pos in speakers")]
	[Range(0f, 1f)] [SerializeField] protected	float	_spatializationStrength	= 1f;
	#endregion // Members
	
	/// <summary>
	/// Half-width in x before the pan saturates. distMax = 5 + local z, e.g. z = 5 gives 10; a
	/// source 5 units right of the listener gives InverseLerp 0.75, then pan 0.5 times strength.
	/// </summary>
	const int	__SPATIALIZATION_BASE_DISTANCE_TO_SCREENBORDER	= 5;	// determines when the sound would be spatialized left or right (from 0 to 1) [x-axis dist from barycenter] -- use 0 distance for barycenter
	
	[Header("Positioning")]
	[Tooltip("If not null, will spawn at this position.\n")]
	[SerializeField] protected	Transform		_spawnPos		= null;
	
	[Header("Audio")]
	[Tooltip("Will randomize the sound clip played every time")]
	[SerializeField] protected	DataAudioClipTable	_audioClips	= null;
	
	//--------------------
	// Debug
	//--------------------
	#region Debug
	[Space(10)] public	LightningDebug	DbgDataLightning;
	#endregion // Debug

	// ==========================================================================
	
	// Privates
	SpriteRenderer	_sprtRenderer;
	
	AudioSource		_thunderSfx	= null;
	AudioListener	_audioListener;
	
	// Functions
	protected override void Awake()
	{
		base.Awake();
		
		_thunderSfx	= GetComponent<AudioSource>();	// we can have multiple lightnings therefore each one should have their own sfx gameobject
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		#region Custom spawn pos
		// Without a spawn point, local x is randomized and y/z kept; with one, world x is the
		// spawn x plus a random offset.
		if (_spawnPos == null)
			_transform.localPosition	=	new Vector3(TPHelpers.RandomFloatInRange(_xPosRange), _transform.localPosition.y, _transform.localPosition.z);
		else
			_transform.position			=	new Vector3(_spawnPos.position.x + TPHelpers.RandomFloatInRange(_xPosRange), _transform.position.y, _transform.position.z);
		#endregion // Custom spawn pos
		
		#region Randomize LR flip
		if (_randomFlipX)
		{
			// Fetched lazily, and only when flipping is used.
			if (_sprtRenderer == null)
				_sprtRenderer	= GetComponent<SpriteRenderer>();
			
			_sprtRenderer.flipX	= TPHelpers.RandomBool();
		}
		#endregion // Randomize LR flip
		
		#region Audio
		// Without an AudioSource the lightning is visual only.
		if (_thunderSfx != null)
		{
			#region Customize sound
			if (_audioClips != null)
				_thunderSfx.clip	= _audioClips._RandomClip;	// modify base prefab's clip
			
			if(_spatializationStrength > 0f)
			{
				if (_audioListener == null || !_audioListener.gameObject.activeInHierarchy)	// if we don't have the Listener or it has been set to false during a potential "hard" prefab reorg at runtime, just get the current one when possible
					_audioListener	= Camera.main.GetComponent<AudioListener>();
				
				if(_audioListener != null)
				{
					float	distMax	= __SPATIALIZATION_BASE_DISTANCE_TO_SCREENBORDER + transform.localPosition.z;	// max absolute (x distance between listener and sfx) left or right x pos (for lerping)
					
					_thunderSfx.panStereo	= TPHelpers.Remap(
						Mathf.InverseLerp(
							-distMax,
							+distMax,	//	x pos of audio source, between listener's x pos and barycenter (at Zero - as scene viewport is centralized) [lerp]
							_thunderSfx.transform.position.x - _audioListener.transform.position.x		// current x position
						),
						0f, 1f,
						-1f, 1f	// {0..1} to {-1..1})
					) * _spatializationStrength ;
				}
			}
			#endregion // Customize sound

			if (_thunderSfx.clip != null)	// protection against brute force start at Awake() instead of OnEnable()
			_thunderSfx.Play();
		}
		#endregion // Audio
	}
	
	// Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
