/*
 * Main menu front page that shows and hides itself through the required TPAnimatedDisplay and
 * routes button clicks and keys to MenuLogic page transitions. The continue button is enabled only
 * if one of profiles 1 to 4 exists. Enter then picks load or new game from that state, and Escape
 * opens the quit popup. New game and load game differ only in the ProfilePageIsInLoadGameMode flag
 * they set on MenuLogic before this page hides and MenuLogic moves to the profiles page.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TPAnimatedDisplay))]
public class MainMenuMainPage : TPBehavior
{
	#region Attributes

	#region Editor
	[SerializeField] private UIButton _continueBtn = null;
	[SerializeField] protected UIPlaySound _playSoundSwipe = null;
    #endregion


	private TPAnimatedDisplay _animatedDisplay = null;
	#endregion

	#region MonoBehaviour Callbacks
	protected override void Awake()
	{
		base.Awake();

		_animatedDisplay = GetComponent<TPAnimatedDisplay>();
	}

	protected void Start()
	{
		SetContent();
	}

	protected override void Update()
	{
		base.Update();

		// Shortcuts are ignored while MenuLogic disallows keyboard input, as NameYourProfilePopup
		// does while it is displayed.
		if (!TPSingleton<MenuLogic>.Get().KeyboardInputsAllowed)
			return;

		if (Input.GetKeyDown(KeyCode.Escape)
		    && _IsVisible)
			OnQuitButtonClicked();

		if (TPHelpers.AnyEnterKeyPressed()
		    && _IsVisible)
		{
			if (_continueBtn.isEnabled)
				OnLoadGameButtonClicked();
			else
				OnNewGameButtonClicked();
		}
	}
	#endregion

	public IEnumerator Show(bool fromTitleScreen = false)
	{
		SetContent();
		// The swipe sound is skipped when the page appears from the title screen.
		if (!fromTitleScreen
		    && _playSoundSwipe != null)
			_playSoundSwipe.Play();
		yield return _animatedDisplay.Display(true);
	}

	public IEnumerator Hide()
	{
		if (_playSoundSwipe != null)
			_playSoundSwipe.Play();
		yield return _animatedDisplay.Display(false);
	}

	#region Accessors
	public bool _IsVisible
	{
		get { return _animatedDisplay._IsDisplayed; }
	}
	#endregion

	#region Methods
	public void SetContent()
	{
		bool profileExist = false;
		// Profiles are checked as indices 1 through 4 (i + 1), and the first existing one ends the
		// loop.
		for (int i = 0; i < 4; i++)
			if (TPSingleton<MenuSaveManager>.Get().ProfileExist(i + 1))
			{
				profileExist = true;
				break;
			}

		_continueBtn.isEnabled = profileExist;
    }

	public void OnNewGameButtonClicked()
	{
		TPSingleton<MenuLogic>.Get().ProfilePageIsInLoadGameMode = false;
		// This page's hide runs on its own coroutine while the profiles-page transition runs on
		// MenuLogic, so both start in the same frame.
		StartCoroutine(Hide());
        TPSingleton<MenuLogic>.Get().StartCoroutine(TPSingleton<MenuLogic>.Get().GoToProfilesPage());
	}

	public void OnLoadGameButtonClicked()
	{
		TPSingleton<MenuLogic>.Get().ProfilePageIsInLoadGameMode = true;
		StartCoroutine(Hide());
		TPSingleton<MenuLogic>.Get().StartCoroutine(TPSingleton<MenuLogic>.Get().GoToProfilesPage());
	}

	public void OnOptionsButtonClicked()
    {
		TPSingleton<MenuLogic>.Get().StartCoroutine(TPSingleton<MenuLogic>.Get().GoToOptionsPopup());
    }

	public void OnCreditsButtonClicked()
	{
		// The target scene name is stored in PlayerPrefs before the black fade-out starts, with
		// MenuLogic's fade-finished callback passed as its completion.
		PlayerPrefs.SetString("SceneToLoad", "Credits");
		TPSingleton<MenuLogic>.Get().ScreenFade(Color.black, false, 1.0f, 0.0f, TPSingleton<MenuLogic>.Get().OnFadeOutToChangeSceneFinished,
												true);
	}

	public void OnQuitButtonClicked()
	{
		TPSingleton<MenuLogic>.Get().StartCoroutine(TPSingleton<MenuLogic>.Get().GoToQuitPopup(TPSingleton<MenuLogic>.Get().Quit));
	}
	#endregion
}
