/*
 * Manages the game's window mode, resolution and letterboxing as a singleton bound to a camera.
 * Awake loads the saved resolution and mode from PlayerPrefs and pushes them through the
 * DisplayMode and resolution setters. Those setters call Screen.SetResolution, persist the choice,
 * and schedule follow-up work a few frames later through coroutines. Letterboxing shrinks each
 * listed camera's viewport rect so the picture keeps a fixed aspect ratio, measured against this
 * object's own camera. After each change a broadcast asks the UI to rebuild its draw calls.
 */
using UnityEngine;
using System;
using System.Collections;
using CydaRex;

[RequireComponent( typeof( Camera ) )]
public class DisplayManager : TPSingleton<DisplayManager> 
{
	#region MEMBERS

	// EDITOR
	[ SerializeField ] private Camera[] _camerasToLetterbox;
	/// <summary>
	/// Target width/height ratio that letterboxed cameras are fitted to.
	/// </summary>
	[ SerializeField ] protected 	float 	_letterboxAspectRatio 	= 16F / 9F ;

	// DEBUG
	[Serializable]
	public class TestLetterBoxingDebug
	{
		public E_DisplayMode DisplayMode;
	}
	public TestLetterBoxingDebug CustomDebug = null ;

	/// <summary>
	/// When set, entering letterboxed mode leaves the rects untouched until SetLetterBoxing() is
	/// called, which also clears this flag.
	/// </summary>
	public bool DontLetterboxUntilToldTo;

	/// <summary>
	/// Highest index NextDisplayMode steps to before wrapping back to Windowed.
	/// </summary>
	protected const int 	__MAX_DISPLAY_MODE = 1;

	protected Resolution 	_chosenResolution;
	protected Resolution 	_nativeResolution;

	/// <summary>
	/// Starts at Error so the first assignment in Awake passes the unchanged-value check in the
	/// DisplayMode setter unless the saved value is also Error.
	/// </summary>
	protected E_DisplayMode _displayMode 		= E_DisplayMode.Error;
	protected int			_currentResolutionIndexField;
	protected Resolution[]	_supportedResolutions;

	private Camera 			_letterboxingCam;
	private Camera[] 		_additionalCameras;

	#endregion
	#region PROPERTIES

	public enum E_DisplayMode
	{
		Error 					= -1,
		Windowed 				= 0,
		FullscreenLetterboxed 	= 1,
		FullscreenStretched 	= 2,
	}
	public E_DisplayMode DisplayMode
	{
		get
		{
			return _displayMode ;
		}
		set
		{
			// The branches below compare against the old _displayMode, which is overwritten only
			// after them. An Error value matches no branch but is still stored and saved.
			if (_displayMode == value)
				return ;

			if (value == E_DisplayMode.Windowed)
			{
				if (_displayMode == E_DisplayMode.FullscreenLetterboxed)
					SetLetterBoxing(false) ;

				Screen.SetResolution(_chosenResolution.width, _chosenResolution.height, false );
			}
			else if (value == E_DisplayMode.FullscreenLetterboxed)
			{
				// Letterboxing waits one frame because Screen.SetResolution takes effect later,
				// and SetLetterBoxing reads the camera aspect.
				Screen.SetResolution( _chosenResolution.width, _chosenResolution.height, true ) ;

				if ( DontLetterboxUntilToldTo )
					Debug.Log("Letterboxing is delayed!");
				else
					ExecuteAfterSomeFrames(SetLetterBoxing, 1);
			}
			else if (value == E_DisplayMode.FullscreenStretched)
			{
				if (_displayMode == E_DisplayMode.FullscreenLetterboxed)
					SetLetterBoxing( false ) ;

				Screen.SetResolution( _chosenResolution.width, _chosenResolution.height, true ) ;
			}

			if ( _extendedDebug.Logs )
				PrintResolutionAndAspect();

			_displayMode = value ;
			PlayerPrefs.SetInt( "DisplayMode", ( int )_displayMode ) ;

			if ( _extendedDebug.Logs )
				TPDebug.Log( "Setting display to " + _displayMode.ToString(), this ) ;
			// Two frames later, after the one-frame letterboxing pass, the UI is asked to rebuild.
			ExecuteAfterSomeFrames( OnDisplaySettingsChanged , 2);
		}
	}

	public void NextDisplayMode()
	{
		// At __MAX_DISPLAY_MODE the cycle wraps to Windowed; PreviousDisplayMode wraps the other
		// way, from index 0 to FullscreenLetterboxed.
		if (_displayMode.EnumAsIndex() == __MAX_DISPLAY_MODE)
		{
			DisplayMode = E_DisplayMode.Windowed;
		}
		else
		{
			DisplayMode = (E_DisplayMode)( _displayMode.EnumAsIndex() + 1 );
		}
	}
	public void PreviousDisplayMode()
	{
		if (_displayMode.EnumAsIndex() == 0)
		{
			DisplayMode = E_DisplayMode.FullscreenLetterboxed;
		}
		else
		{
			DisplayMode = (E_DisplayMode)( _displayMode.EnumAsIndex() - 1 );
		}
	}
		
	/// <summary>
	/// Applies letterboxing to the default cameras and then to any additional cameras, and ends a
	/// delay requested through DontLetterboxUntilToldTo.
	/// </summary>
	public void SetLetterBoxing()
	{
		SetLetterBoxing(true, null);
		if ( _additionalCameras != null )
			SetLetterBoxing( true, _additionalCameras ) ;
		DontLetterboxUntilToldTo = false;
	}
	public void SetLetterBoxing(bool enable, Camera[] overrideTargetCameras = null)
	{
		if(_extendedDebug.Logs)
			TPDebug.Log("Setting up the letterboxing to " + enable, this);
		if (enable)
		{
			// Ratio of target aspect to camera aspect. For 16:9 on a 4:3 screen, 1.778 / 1.333 =
			// 1.333, so rects get height 1 / 1.333 = 0.75 and y = 0.125, leaving bars top and
			// bottom. On a 21:9 screen, 1.778 / 2.333 = 0.762, giving width 0.762 and x = 0.119,
			// leaving bars at the sides.
			float variance = _letterboxAspectRatio / _letterboxingCam.aspect;

			if (variance < 1.0F)
				SetCamerasRects( variance, true, overrideTargetCameras );
			else
				SetCamerasRects( 1.0F / variance, false, overrideTargetCameras );
		}
		else
		{
			// Disabling ignores overrideTargetCameras and resets both the default and the
			// additional cameras to the full screen.
			ResetCamerasRects();
			if ( _additionalCameras != null )
				ResetCamerasRects( _additionalCameras );
		}
	}
		
	public void SetupAdditionalCameras(Camera[] cameras)
	{
		// Cameras passed while not letterboxed are neither stored nor changed.
		if ( DisplayMode == E_DisplayMode.FullscreenLetterboxed )
		{
			_additionalCameras = cameras;
			SetLetterBoxing( true, cameras );
		}
	}

	private void SetCamerasRects( float variance, bool varianceWasSmaller, Camera[] overrideTargetCameras = null )
	{
		// A null array falls back to the inspector list, and null entries in it are skipped.
		if ( overrideTargetCameras == null )
			overrideTargetCameras = _camerasToLetterbox ;
		if ( overrideTargetCameras == null )
			return;

		for ( int i = 0 ; i < overrideTargetCameras.Length ; ++i )
		{
			if ( overrideTargetCameras[ i ] == null )
				continue ;

			if ( varianceWasSmaller )
				overrideTargetCameras[ i ].rect = new Rect( ( 1.0F - variance ) / 2.0F, 0.0F, variance, 1.0F );
			else
				overrideTargetCameras[ i ].rect = new Rect( 0.0F, ( 1.0F - variance ) / 2.0F, 1.0F, variance );
		}
	}

	private void ResetCamerasRects( Camera[] overrideTargetCameras = null )
	{
		if ( overrideTargetCameras == null )
			overrideTargetCameras = _camerasToLetterbox ;
		if ( overrideTargetCameras == null )
			return ;

		for ( int i = 0 ; i < overrideTargetCameras.Length ; ++i )
		{
			if ( overrideTargetCameras[ i ] == null )
				continue ;

			overrideTargetCameras[ i ].rect = new Rect( 0.0F, 0.0F, 1.0F, 1.0F ) ;
		}
	}
		
	public Resolution _ChosenResolution 
	{
		get { return _chosenResolution ; }
		protected set 
		{
			// Only width and height are compared, so a resolution that differs just in refresh
			// rate is ignored.
			if ( _chosenResolution.width == value.width && _chosenResolution.height == value.height)
				return ;
			_chosenResolution = value ;

			PlayerPrefs.SetInt("Resolution Width", _chosenResolution.width );
			PlayerPrefs.SetInt("Resolution Height", _chosenResolution.height );

			// Fullscreen for any mode above zero, meaning both fullscreen modes; Windowed and
			// Error stay windowed.
			Screen.SetResolution( _chosenResolution.width, _chosenResolution.height, ( int )DisplayMode > 0);
			if ( DisplayMode == E_DisplayMode.FullscreenLetterboxed )
				ExecuteAfterSomeFrames(SetLetterBoxing, 1) ;

			if ( _extendedDebug.Logs )
			{
				TPDebug.Log( "__Setting new resolution__" , this);
				PrintResolutionAndAspect();
			}

			ExecuteAfterSomeFrames( OnDisplaySettingsChanged , 2);
		}
	}
	protected int _currentResolutionIndex 
	{
		get { return _currentResolutionIndexField ; }
		set
		{
			_currentResolutionIndexField = value ;
			// Wraps both ways: with 5 supported resolutions, 5 becomes 0 and -1 becomes 4.
			if (_currentResolutionIndexField >= _supportedResolutions.Length)
			{
				_currentResolutionIndexField = 0 ;
			}
			else if (_currentResolutionIndexField < 0)
			{
				_currentResolutionIndexField = _supportedResolutions.Length - 1 ;
			}

			// Every assignment goes through _ChosenResolution, which persists and applies it
			// unless the size is unchanged.
			_ChosenResolution = _supportedResolutions[_currentResolutionIndexField] ;
		}
	}

	public void PreviousResolution()
	{
		_currentResolutionIndex-- ;
	}
	public void NextResolution()
	{
		_currentResolutionIndex++ ;
	}

	#endregion
	#region METHODS

	// TPSINGLETON

	protected override void Awake() 
	{
		base.Awake();
		// Fetched before DisplayMode is assigned below, since letterboxing reads this camera's
		// aspect.
		_letterboxingCam = GetComponent<Camera>();
		_nativeResolution = Screen.currentResolution ;

		// Defaults to 1920x1080 when nothing is saved.
		_chosenResolution.width = PlayerPrefs.GetInt("Resolution Width", 1920);
		_chosenResolution.height = PlayerPrefs.GetInt("Resolution Height", 1080);

		_supportedResolutions = Screen.resolutions ;
		// If the saved size is in Screen.resolutions, the setter finds it unchanged and does
		// nothing. If not, FindIndex returns -1 and the index wraps to the last supported
		// resolution, which is then applied.
		_currentResolutionIndex = Array.FindIndex( _supportedResolutions, res => res.width == _chosenResolution.width && res.height == _chosenResolution.height ) ;

		// Defaults to letterboxed fullscreen on first run.
		DisplayMode = ( E_DisplayMode )PlayerPrefs.GetInt( "DisplayMode", ( int )E_DisplayMode.FullscreenLetterboxed ) ;
	}

	protected override void Update() 
	{
		base.Update();
	}

	private IEnumerator ExecuteAfterSomeFramesCoroutine(Action action, int nbFrames)
	{
		// Runs on this component, so pending actions are dropped if its GameObject is deactivated
		// or destroyed; a null action is skipped.
		yield return new CydaRex.WaitForFrames( nbFrames );
		if(action != null)
			action();
		yield break;
	}

	private void ExecuteAfterSomeFrames(Action action, int nbFrames)
	{
		StartCoroutine(ExecuteAfterSomeFramesCoroutine(action, nbFrames));
	}

	private void PrintResolutionAndAspect()
	{
		// Screen.currentResolution is the display's current mode, logged next to the camera aspect
		// used for letterboxing.
		TPDebug.Log(string.Format( "Current resolution is {0}x{1}, cam aspect is {2}", Screen.currentResolution.width, Screen.currentResolution.height, _letterboxingCam != null ? _letterboxingCam.aspect.ToString() : "(_letterboxingCam is null)"), this);
	}
	private void PrintAllResolutions()
	{
		TPDebug.Log( "__Supported resolutions__", this);
		foreach( Resolution res in _supportedResolutions )
		{
			TPDebug.Log( res.ToString() , this);
		}
		TPDebug.Log( "____", this);
	}

	protected override void OnApplicationQuit() 
	{
		// Overwrites the keys the Unity standalone player reads at startup, so the next launch
		// opens windowed at 1280x720. Awake then applies the choices saved under this class's own
		// keys.
		PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", 0 );
		PlayerPrefs.SetInt("Screenmanager Resolution Width", 1280 );
		PlayerPrefs.SetInt("Screenmanager Resolution Height", 720 );
	}

	protected void OnDisplaySettingsChanged()
	{
		// NGUI sends RebuildAllDrawCalls to the UI roots so widgets are redrawn for the new screen
		// size.
		UIRoot.Broadcast( "RebuildAllDrawCalls" );
	}

	protected override void	DebugInputs()
	{
		base.DebugInputs() ;

		// Debug shortcut: Home logs every supported resolution.
		if ( Input.GetKeyDown( KeyCode.Home ) )
			PrintAllResolutions() ;
	}

	#endregion
}
