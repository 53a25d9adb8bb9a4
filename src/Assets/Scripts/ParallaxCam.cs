/*
 * Moves and tilts a camera from the mouse position, on top of a scroll position, and toggles a
 * drunk animation for a set time. Each frame, Update recomputes the parallax offset or rotation
 * from the mouse, writes scroll offset plus parallax offset to the local position, then checks
 * whether the drunk period is over. Scrolling runs as a coroutine tagged by a counter, so a new
 * scroll, a jump or StopScrolling makes any running scroll quit at its next check. Parallax
 * follows a SettingsManager setting: disabling it stores the motion type in a backup and sets it
 * to None, and enabling restores it.
 */
using UnityEngine;
using System.Collections;

public class ParallaxScrollingCam : TPSingleton<ParallaxScrollingCam> {
	//---------------------------------------------------------------
	// ENUMS /////////////////////////////////////////////////////////
	//---------------------------------------------------------------

	/// <summary>
	/// Type of move the camera should apply when moving.
	/// </summary>
	public enum E_ParallaxMotionType {
		None, // mouse pos has no effect
		Move, // camera is moved depending on mouse pos
		Rotate, // camera is rotated depending on mouse pos
		MoveRotate, // camera is both moved and rotated depending on mouse pos
	}

	//---------------------------------------------------------------
	// CLASSES ///////////////////////////////////////////////////////
	//---------------------------------------------------------------
	//--------------------------------------------------
	// Data

	[SerializeField] protected ParallaxDataHolder						_parallaxData;

	/// <summary>
	/// Animator whose "IsDrunk" bool the drunk methods set and clear.
	/// </summary>
	[SerializeField] protected Animator									_animator;

	[SerializeField] protected float									_defaultScrollDuration = .5f;

	//--------------------------------------------------

	[System.Serializable]
	public class ParallaxDataHolder {
		public E_ParallaxMotionType ParallaxMotionType;
		[Tooltip( "Max distance (units) the camera can translate in Move/MoveRotate modes, resp. horizontally and vertically." )]
		public Vector2 MoveMaxValue = new Vector2( .25f, .25f );
		[Tooltip( "Max angle (degrees) the camera can rotate in Rotate/MoveRotate modes.\nRemember that the final value is x2 because range is [-value;value]" )]
		public float RotateMaxValue = 1f;
		[Tooltip( "Defines at what % of the screen (starting from the center) the max move and max rotate are reached.\ni.e. 0.01 = always at max (quite ugly!), 1 = max is reached at the borders of the screen.")]
		[Range( .01f, 1f )]
		public float MaxValueMousePos = 1f;
	}

	[System.Serializable]
	public class LimitedCamDebug {
	}

	//---------------------------------------------------------------
	// VARS //////////////////////////////////////////////////////////
	//---------------------------------------------------------------
	//--------------------------------------------------
	// Runtime vars

	// Move lim
	protected E_ParallaxMotionType										_parallaxMotionTypeBckup;

	// Drunk
	protected float														_drunkStartTime;
	protected float														_drunkDuration;

	// Scroll
	protected Vector2													_parallaxOffset;
	/// <summary>
	/// Incremented by each scroll start and by StopScrolling; a running scroll compares its own
	/// number to this one and stops on a mismatch.
	/// </summary>
	protected int														_scrollId;

	//--------------------------------------------------
	// Accessors

	public bool															_WaitingToBeDrunk { get; protected set; }

	/// <summary>
	/// Position the camera scrolled to (the parallax move is added on top of it).
	/// </summary>
	public Vector2														_posScrollOffset { get; protected set; }
	public bool															_IsScrolling { get; protected set; }

	//--------------------------------------------------
	// Debug vars

	public LimitedCamDebug												CustomDebug;
	
	//---------------------------------------------------------------
	// UNITY METHODS /////////////////////////////////////////////////
	//---------------------------------------------------------------
	#region Unity methods
	#endregion
	//---------------------------------------------------------------
	// PUBLIC METHODS ////////////////////////////////////////////////
	//---------------------------------------------------------------

	protected override void Awake() {
		base.Awake();

		// -1 marks that no drunk effect is running; UpdateDrunkness tests for it.
		_drunkStartTime = -1f;
		_WaitingToBeDrunk = false;

		// Clamped to 0..1 at runtime, since the Range attribute only limits inspector editing.
		_parallaxData.MaxValueMousePos = Mathf.Clamp01( _parallaxData.MaxValueMousePos );
	}

	protected void Start() {
		SettingsManager.Get()._OnCamParallaxSettingChanged.AddListener( EnableParallax );
		// Applies the current setting once, because the listener only fires on later changes.
		EnableParallax( TPSingleton<SettingsManager>.Get()._CamParallax ); // Apply the current setting at launch
		
		Reinit();
	}

	protected override void Update() {
		base.Update();

		// The parallax offset is computed before the position is written, so the camera reflects
		// this frame's mouse.
		UpdateParallax();
		ApplyPosition();

		UpdateDrunkness();
	}

	protected void OnDestroy() {
		if( (bool)SettingsManager.Get( true ) ) {
			SettingsManager.Get()._OnCamParallaxSettingChanged.RemoveListener( EnableParallax );
		}
	}

	/// <summary>
	/// Resets cam by putting x and y to 0
	/// </summary>
	public void Reinit() {
		StopScrolling();
		_posScrollOffset = Vector2.zero;
		// Sets x and y to 0 directly; the parallax offset is added back at the next ApplyPosition
		// in Update.
		transform.position = new Vector3( 0, 0, transform.position.z );

		if( _extendedDebug.Logs ) {
			TPDebug.Log( "Cam reinit done", this );
		}
	}

	//--------------------------------------------------
	// Scrolling

	/// <summary>
	/// Scrolls the camera horizontally to posX in duration seconds (-1 = default duration). A new scroll cancels the running one.
	/// </summary>
	public IEnumerator AutoScrollTo( float posX, float duration = -1f ) {
		// Claims a new id, so any older scroll sees a mismatch after its next yield and ends.
		int scrollId = ++_scrollId;
		if( duration < 0f ) {
			duration = _defaultScrollDuration;
		}

		_IsScrolling = true;
		Vector2 startPos = _posScrollOffset;
		float t = 0f;
		while( t < duration ) {
			t += Time.deltaTime;
			// SmoothStep eases both ends of the move and y is held at its start value; e.g. from x
			// 0 to 10 over 0.5 s, at t = 0.25 the offset is x 5.
			_posScrollOffset = new Vector2( Mathf.Lerp( startPos.x, posX, Mathf.SmoothStep( 0f, 1f, t / duration ) ), startPos.y );
			ApplyPosition();
			yield return null;

			// A superseded scroll leaves without touching the offset or _IsScrolling, which now
			// belong to the newer call.
			if( scrollId != _scrollId ) {	// another scroll took over
				yield break;
			}
		}

		// Lands exactly on the target; with a zero duration the loop never runs and this is the
		// only move.
		_posScrollOffset = new Vector2( posX, startPos.y );
		ApplyPosition();
		_IsScrolling = false;

		if( _extendedDebug.Logs ) {
			TPDebug.Log( "Cam scrolled to " + posX, this );
		}
	}

	/// <summary>
	/// Moves the camera instantly to the given position (x and y, z is kept).
	/// </summary>
	public void GoToPosition( Vector3 position ) {
		StopScrolling();
		_posScrollOffset = new Vector2( position.x, position.y );
		ApplyPosition();
	}

	public void StopScrolling() {
		// Bumping the counter is what cancels running scrolls; each one ends at its next check.
		_scrollId++;
		_IsScrolling = false;
	}

	protected void ApplyPosition() {
		// z is kept; the parallax offset is added on top of the scroll offset.
		_transform.localPosition = new Vector3( _posScrollOffset.x + _parallaxOffset.x, _posScrollOffset.y + _parallaxOffset.y, _transform.localPosition.z );
	}

	//--------------------------------------------------

	public void EnableParallax( bool enable ) {
		// The choice is saved to PlayerPrefs even when the state does not change.
		PlayerPrefs.SetInt( "ParallaxEnabled", ( enable ? 1 : 0 ) );
		if( _IsParallaxEnabled == enable ) {
			return;
		}

		// Disable
		if( !enable ) {
			// A zero mouse position resets the offset and rotation to centre first, since
			// UpdateParallax does nothing once the type is None.
			UpdateParallax( Vector2.zero );

			// The backup is only filled when it is empty.
			if( _parallaxMotionTypeBckup == E_ParallaxMotionType.None ) {
				_parallaxMotionTypeBckup = _parallaxData.ParallaxMotionType;
			}
			_parallaxData.ParallaxMotionType = E_ParallaxMotionType.None;
		// Restore backup -> enable
		} else {
			// With no backup, for example when the type was None from the start, enabling leaves
			// parallax off.
			if( _parallaxMotionTypeBckup != E_ParallaxMotionType.None ) {
				_parallaxData.ParallaxMotionType = _parallaxMotionTypeBckup;
			}
			_parallaxMotionTypeBckup = E_ParallaxMotionType.None;
		}
	}

	//--------------------------------------------------

	public bool _IsParallaxEnabled => _parallaxData.ParallaxMotionType != E_ParallaxMotionType.None;

	public void UpdateParallax() {
		// The error vector tells the overload to read the real mouse position.
		UpdateParallax( TPHelpers.__VECTOR2_ERROR );
	}

	public void UpdateParallax( Vector2 forceMousePos ) {
		if( _parallaxData.ParallaxMotionType != E_ParallaxMotionType.None ) {
			Vector2 mousePos;
			// Use mouse pos
			if( forceMousePos == TPHelpers.__VECTOR2_ERROR ) {
				// The mouse is mapped to -1..1 around the screen centre and divided by
				// MaxValueMousePos, so the maximum is reached sooner; e.g. with 0.5 and the mouse
				// at 75% of the width, (0.75 - 0.5) * 2 / 0.5 = 1.
				mousePos = new Vector2( 
					Mathf.Clamp( 
						( Mathf.Clamp01( Input.mousePosition.x / Screen.width ) - 0.5f ) * 2f / _parallaxData.MaxValueMousePos
						, -1f, 1f )
					, Mathf.Clamp( 
						( Mathf.Clamp01( Input.mousePosition.y / Screen.height ) - 0.5f ) * 2f / _parallaxData.MaxValueMousePos
						, -1f, 1f )
				);
			// Use forced value for outside use
			} else {
				mousePos = forceMousePos;
			}

			// Move shifts the camera with the mouse, up to MoveMaxValue units on each axis.
			if( _parallaxData.ParallaxMotionType == E_ParallaxMotionType.Move ) {
				_parallaxOffset = new Vector2( 
					mousePos.x * _parallaxData.MoveMaxValue.x
					, mousePos.y * _parallaxData.MoveMaxValue.y
				);
			} else if( _parallaxData.ParallaxMotionType == E_ParallaxMotionType.Rotate ) {
				// Pitch comes from the vertical mouse value and yaw from the horizontal, each up
				// to RotateMaxValue degrees either way.
				_transform.localRotation = Quaternion.Euler( new Vector3( 
					-mousePos.y * _parallaxData.RotateMaxValue
					, mousePos.x * _parallaxData.RotateMaxValue
					, _transform.localRotation.z
				) );
			} else if( _parallaxData.ParallaxMotionType == E_ParallaxMotionType.MoveRotate ) {
				// Here the offset has the opposite sign to Move mode, so the camera shifts away
				// from the mouse while it rotates.
				_parallaxOffset = new Vector2( 
					-mousePos.x * _parallaxData.MoveMaxValue.x
					, -mousePos.y * _parallaxData.MoveMaxValue.y
				);
				_transform.localRotation = Quaternion.Euler( new Vector3( 
					-mousePos.y * _parallaxData.RotateMaxValue
					, mousePos.x * _parallaxData.RotateMaxValue
					, _transform.localRotation.z
				) );
			}
		}
	}

	//--------------------------------------------------
	// Special effects

	public void BeDrunk( float duration, bool dontWait = false ) {
		_drunkDuration = duration;
		// With dontWait false only the waiting flag is set, and the effect begins when
		// StartBeingDrunk is called.
		if( dontWait ) {
			StartBeingDrunk();
		} else {
			_WaitingToBeDrunk = true;
		}
	}

	public void StartBeingDrunk() {
		_WaitingToBeDrunk = false;
		// The start time, together with the duration stored by BeDrunk, decides when
		// UpdateDrunkness ends the effect.
		_drunkStartTime = Time.time;
		_animator.SetBool( "IsDrunk", true );
	}

	public void StopBeingDrunk() {
		_drunkStartTime = -1f;
		_animator.SetBool( "IsDrunk", false );
	}

	//--------------------------------------------------
	// PRIVATE METHODS
	//--------------------------------------------------

	private void UpdateDrunkness() {
		// Stops on the first frame at or past start + duration, e.g. started at 10 s with a
		// duration of 3, it stops at the first frame from 13 s.
		if( _drunkStartTime != -1f && Time.time >= ( _drunkStartTime + _drunkDuration ) ) {
			StopBeingDrunk();
		}
	}

	//================================================================================
	#region Inputs

	protected override void DebugInputs() {
		base.DebugInputs();
	}

	#endregion
	//-- Inputs
	//================================================================================
	#region Debug
	#endregion
	//-- Debug
	//================================================================================
	//================================================================================
}
