/*
 * Sets up convention-mode UI for a demo build as a singleton. On Awake, if build settings enable
 * convention mode, it wires the restart and newsletter buttons and spawns the screen saver prefab
 * from build settings under the UI root. The video button is enabled only if that screen saver
 * came up, and the pause popup is shown whenever the screen saver's movie starts. Callers can also
 * queue the newsletter popup, which waits until no other popup is visible.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CydaRex;
using System.Collections ;

public class DemoManager : TPSingleton<DemoManager>
{
	#region MEMBERS

	// EDITOR
	[SerializeField] [Header("Convention Mode")]
	protected	float				_inactivityTimer ;
	[SerializeField]
	protected	string				_sceneForReload ;
	[SerializeField]
	protected	UIButton			_restartButton 		= null ;
	[SerializeField]
	protected	UIButton			_playVideoButton 	= null ;
	[SerializeField]
	protected	UIButton			_newsletterButton 	= null ;
	[SerializeField]
	protected	FadingPopup			_newsletterPopup 	= null ;

	// COMPONENTS
	protected	ScreenSaver			_screenSaver		= null ;

	// DEBUG
	[System.Serializable]
	public class DemoManagerDebug
	{
	}
	public	DemoManagerDebug	CustomDebug = null ;

	#endregion
	#region PROPERTIES

	// STATIC
	public	bool	_Convention {
 		// False whenever BuildSettings.Get(true) returns false; the flag is read only after that
 		// check succeeds.
 		get { return	BuildSettings.Get(true) && BuildSettings.Get().	_Convention ; }
	}
	public	bool	_Demo {
		get { return	BuildSettings.Get(true) && BuildSettings.Get().	_Demo ; }
	}

	// EDITOR
	[SerializeField] [Header("Demo Mode")] [Tooltip("0 = Morning, 1 = Afternoon, 2 = Evening, 3 = Night")]
	protected	int				_demoEndDay = 5 ;
	[SerializeField] [Tooltip("0 = Morning, 1 = Afternoon, 2 = Evening, 3 = Night")]
	protected	int				_demoEndTimeOfDay = 1 ;
	public	int				_DemoEndDay {
		get { return	_demoEndDay ; }
	}
	public	int				_DemoEndTimeOfDay {
		get { return	_demoEndTimeOfDay ; }
	}

	#endregion
	#region METHODS

	// API
	public Coroutine	DisplayNewsletterPopup()
	{
		// Runs on this component. Callers can yield on the returned Coroutine until the newsletter
		// popup has been shown and closed; with no popup assigned it ends at once.
		return	StartCoroutine( DisplayNewsletterPopup_Coroutine() );
	}
	protected IEnumerator	DisplayNewsletterPopup_Coroutine()
	{
		if ( _newsletterPopup != null )
		{
			// Waits while any popup is visible, so the newsletter never opens on top of another
			// popup.
			WaitWhile	wait = new WaitWhile( () => Logic.Get().IsAnyPopupVisible ) ;
			yield return	wait ;

			_newsletterPopup.Display() ;
			yield return	_newsletterPopup.WaitForClosure() ;
		}
	}

	// TPSINGLETON
	protected override void	Awake()
	{
		base.Awake() ;

		// UI
		if ( _restartButton != null )
			_restartButton.gameObject.SetActive( _Convention ) ;
		// Button listeners are added only in convention mode; outside it the buttons stay
		// unhooked.
		if ( _Convention )
		{
			if ( _restartButton != null )
				EventDelegate.Add( _restartButton.onClick, OnRestartButtonClicked ) ;
			if ( _newsletterButton != null )
				EventDelegate.Add( _newsletterButton.onClick, OnNewsletterButtonClicked ) ;

			if ( BuildSettings.Get(true) && BuildSettings.Get().	_ConventionScreenSaver != null )
			{
				// The screen saver is instantiated as a child of the UI root. If the prefab has no
				// ScreenSaver component, the video button stays hidden and unhooked.
				_screenSaver = NGUITools.AddChild( Logic.Get().UIRoot.gameObject, BuildSettings.Get().	_ConventionScreenSaver.gameObject ).GetComponent<ScreenSaver>();
				if ( _screenSaver != null )
				{
					// TWEAK
					_screenSaver.InactivityTimer = _inactivityTimer ;

					// EVENTS
					_screenSaver.MovieStarted += OnScreenSaverMovieStarted ;

					if ( _playVideoButton != null )
						EventDelegate.Add( _playVideoButton.onClick, OnVideoButtonClicked ) ;
				}
			}
		}
		// Runs after the block above, so the button is visible only when a screen saver was
		// actually created.
		if ( _playVideoButton != null )
			_playVideoButton.gameObject.SetActive( _Convention && _screenSaver != null ) ;
	}

	public void	RestartGame()
	{
		// Loads only if SceneManager reports a valid scene by that name; otherwise the call does
		// nothing.
		if ( SceneManager.GetSceneByName( _sceneForReload ).IsValid() )
			SceneManager.LoadScene( _sceneForReload ) ;
	}
	protected void	OnRestartButtonClicked()
	{
		RestartGame() ;
	}

	protected void	OnVideoButtonClicked ()
	{
		if ( _screenSaver != null )
			_screenSaver.Play() ;
	}
	protected void	OnScreenSaverMovieStarted ()
	{
		// Shows the pause popup when the movie starts; the newsletter button hides it again before
		// opening its own popup.
		if ( Logic.Get().PopupsRef.PausePopup_GC != null )
			Logic.Get().PopupsRef.PausePopup_GC.Display() ;
	}

	/// <summary>
	/// Hides the pause popup first so the newsletter popup is the only one displayed.
	/// </summary>
	protected void	OnNewsletterButtonClicked ()
	{
		if ( Logic.Get().PopupsRef.PausePopup_GC != null )
			Logic.Get().PopupsRef.PausePopup_GC.Hide() ;
		if ( _newsletterPopup != null )
			_newsletterPopup.Display() ;
	}

	protected override void	DebugInputs()
	{
		base.DebugInputs() ;

		// Debug shortcut: V shows the pause popup, in convention mode only.
		if ( Input.GetKeyDown( KeyCode.V ) && _Convention )
		{
			if ( Logic.Get().PopupsRef.PausePopup_GC != null )
				Logic.Get().PopupsRef.PausePopup_GC.Display() ;
		}
	}

	#endregion
}
