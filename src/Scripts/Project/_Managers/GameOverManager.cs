/*
 * Runs the end-of-game scene. On Start it loads the saved game-over infos, falls back to the main
 * menu when none load, sets up the Iron Man and store panels, and starts PlayGameOverSequence.
 * That coroutine fades in, then either shows the bad-end popup or plays the ending video and the
 * character epilogue. A neutral end adds a second video and a good end adds achievement unlocks,
 * and then Quit loads the next scene through the loading screen. ScreenFade makes the
 * callback-based CameraFade waitable through the _isScreenFading flag, and Update pages the
 * character popup with held arrow keys.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using CydaRex;
using System;
using System.Linq;
using System.Collections.Generic;

public class GameOverManager : TPSingleton<GameOverManager>
{
    /// <summary>
    /// Minimum number of seconds between page turns while an arrow key is held.
    /// </summary>
    [Header("Inputs")]
    [SerializeField]
    private float _arrowsInputTimeout = 0.2f;

    [Header("Resources")]
    [SerializeField]
    protected Sprite _badEndBgSprite;

	[SerializeField]
	protected Sprite _goodEndBgSprite;

    [SerializeField]
    protected MovieTexturePlayer _goodEndVideoPlayerPrefab;

    [SerializeField]
    protected MovieTexturePlayer _neutralEndSecondVideoPlayerPrefab;

    [Header("Refs")]
    [SerializeField]
    private GameObject _videoPlayerHolder;

	[SerializeField]
	protected UI2DSprite _background;

    [SerializeField]
    protected BadEndPopup _badEndPopup;
    
	[SerializeField]
	protected CharactersEndingPopup _charactersEndingPopup;

    [Space]
    [SerializeField]
    protected UIGrid _infosHolder;

    [SerializeField]
    protected GameObject _ironManBadEndInfos;

    [SerializeField]
    protected GameObject _buyGameHolderHolder;

    [SerializeField]
    protected GameObject _buyGameHolder;

	[Header("Data")]
	[Tooltip("The asset here should be the same than the one linked to Logic in Game. It is to access the Difficulty + Ironman (only reset when loading a session, so it still contains the values of the session that triggered the GameOver)")]
	[SerializeField]
	protected DifficultySettings _difficultySettings;

    protected MovieTexturePlayer _currentMoviePlayer;

    protected DataGameOverInfos _gameOverInfos;

    private StoreInfos _storeInfos;

	/// <summary>
	/// Set by ScreenFade and cleared by OnScreenFadeFinish, which is the CameraFade completion
	/// callback.
	/// </summary>
	protected bool _isScreenFading;

    /// <summary>
    /// The Time.time at which the next arrow input is accepted.
    /// </summary>
    private float _arrowsInputNextAllowed;

    [Space(10)]
    public GameOverManagerDebug DbgDataGameOverManager;

    //INIT PART
    protected override void Awake()
    {
        base.Awake();

        // Starting at minus the timeout lets the very first arrow press act immediately.
        _arrowsInputNextAllowed = -_arrowsInputTimeout;

        StartCoroutine(ScreenFade(false, 0f));
    }

    protected void Start()
    {
        // The infos stay null if the save is too old or loading throws, which sends the player
        // back to the main menu below.
        LoadGameOverInfos();

        if (_gameOverInfos == null)
        {
            // Quit uses the same PlayerPrefs key and the same loading scene.
            PlayerPrefs.SetString("SceneToLoad", "MainMenu");
            SceneManager.LoadScene("LoadingScreen");
            return;
        }

        // Enabled if playing Iron Man on good difficulty, info for the player
        _ironManBadEndInfos.SetActive(_difficultySettings._IronMan && _gameOverInfos.GameOverType == E_GameOverType.BadEnd && _gameOverInfos.BadEndingCause != DataGameOverInfos.__BADENDINGCAUSE_DEMO);

        _buyGameHolderHolder.SetActive(false);
        _buyGameHolder.SetActive(false);

        // The buy panel is enabled only for a demo build that has store info. Its inner holder
        // stays hidden until the first fade finishes.
        if (TPSingleton<BuildSettings>.Get(true) && TPSingleton<BuildSettings>.Get(false)._Demo)
        {
            _storeInfos = TPSingleton<BuildSettings>.Get(false).GetStoreInfos();
            if (_storeInfos != null)
            {
                _buyGameHolderHolder.SetActive(true);
            }
        }

        // Re-lays out the grid after the panels above have been toggled.
        _infosHolder.Reposition();

        StartCoroutine(PlayGameOverSequence());
    }

    protected override void Update()
    {
        base.Update();

        // The Pause key toggles all debug inputs.
        if (Input.GetKeyDown(KeyCode.Pause))
        {
            TPDebug.ToggleAllInputs();
        }

        // Holding an arrow pages once per timeout; holding both arrows in the same frame pages
        // both ways.
        if (Time.time >= _arrowsInputNextAllowed)
        {
            if (Input.GetKey(KeyCode.LeftArrow))
            {
                _arrowsInputNextAllowed = Time.time + _arrowsInputTimeout;
                if (_charactersEndingPopup._Visible)
				{
					_charactersEndingPopup.PreviousCharacter();
				}	
            }

            if (Input.GetKey(KeyCode.RightArrow))
            {
                _arrowsInputNextAllowed = Time.time + _arrowsInputTimeout;
                if (_charactersEndingPopup._Visible)
				{
					_charactersEndingPopup.NextCharacter();
				}
            }
        }
        else if (Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.RightArrow))
        {
            // Releasing an arrow before the timeout ends clears the wait, so a new tap acts
            // immediately.
            _arrowsInputNextAllowed = Time.time;
        }
    }

    //INTERACTION PART
    protected IEnumerator PlayGameOverSequence()
    {
        // Any ending other than BadEnd uses the good-end background.
        _background.sprite2D = _gameOverInfos.GameOverType == E_GameOverType.BadEnd ? _badEndBgSprite : _goodEndBgSprite;

        // Not awaited: the sequence continues while the fade runs, and the buy holder appears when
        // the fade ends.
        StartCoroutine(ScreenFade(true, 1f, () =>
        {
            _buyGameHolder.SetActive(true);
        }));

        if (_gameOverInfos.GameOverType == E_GameOverType.BadEnd)
        {
            // One frame passes before the bad-end popup is displayed.
            yield return null;

            _badEndPopup.Display(_gameOverInfos);
            yield return _badEndPopup.WaitForClosure();
        }
        else
        {
            _badEndPopup.gameObject.SetActive(false);

            // The video player is instantiated under the holder, played, and destroyed once
            // _WaitWhileVideoPlaying completes.
            _currentMoviePlayer = NGUITools.AddChild(_videoPlayerHolder, _goodEndVideoPlayerPrefab.gameObject).GetComponent<MovieTexturePlayer>();
            _currentMoviePlayer.PlayMovie();
            yield return _currentMoviePlayer._WaitWhileVideoPlaying;
            GameObject.Destroy(_currentMoviePlayer.gameObject);
            _currentMoviePlayer = null;

			// Good and neutral ends both show the character epilogue after the first video.
			_charactersEndingPopup.Display(_gameOverInfos, true);
			yield return _charactersEndingPopup.WaitForClosure();

            // Neutral End special case (show 2 movies, but not credits)
            if (_gameOverInfos.GameOverType == E_GameOverType.NeutralEnd)
            {
                if (TPSingleton<SteamStatsAndAchievements>.Get(true))
                {
                    TPSingleton<SteamStatsAndAchievements>.Get(false).UnlockAchievement("Fails_05");
                }

                // This second player is not destroyed here; the scene load in Quit removes it
                // along with the rest of the scene.
                _currentMoviePlayer = NGUITools.AddChild(_videoPlayerHolder, _neutralEndSecondVideoPlayerPrefab.gameObject).GetComponent<MovieTexturePlayer>();
                _currentMoviePlayer.PlayMovie();
                yield return _currentMoviePlayer._WaitWhileVideoPlaying;

                // Started without waiting, so Quit runs as soon as the video ends.
                StartCoroutine(ScreenFade(false, 0f));
            }
            // Good End from here
            else
            {
                // A good end waits for the full 1.5-second fade before unlocking achievements.
                yield return ScreenFade(false, 1.5f);

                if (TPSingleton<SteamStatsAndAchievements>.Get(true))
                {
                    // Stays true only when none of the saved characters is dead.
                    bool isSquadOfOne = true;
                    foreach (var item in _gameOverInfos.CharactersSavedData)
                    {
                       if (!item.Value.Alive)
                        {
                            isSquadOfOne = false;
                            break;
                        }
                    }

                    // The thresholds are cumulative. Difficulty 2 unlocks all three difficulty
                    // achievements, plus both Iron Man ones when Iron Man is on. The squad
                    // achievement needs difficulty 1 or higher.
                    if (_difficultySettings._Difficulty >= 0)
                    {
                        TPSingleton<SteamStatsAndAchievements>.Get(false).UnlockAchievement("Difficulty_01");
                    }

                    if (_difficultySettings._Difficulty >= 1)
                    {
                        TPSingleton<SteamStatsAndAchievements>.Get(false).UnlockAchievement("Difficulty_02");
                        if (isSquadOfOne) TPSingleton<SteamStatsAndAchievements>.Get(false).UnlockAchievement("Recruitment_04");

                        if (_difficultySettings._IronMan)
                        {
                            TPSingleton<SteamStatsAndAchievements>.Get(false).UnlockAchievement("Difficulty_04");
                        }
                    }

                    if (_difficultySettings._Difficulty >= 2)
                    {
                        TPSingleton<SteamStatsAndAchievements>.Get(false).UnlockAchievement("Difficulty_03");

                        if (_difficultySettings._IronMan)
                        {
                            TPSingleton<SteamStatsAndAchievements>.Get(false).UnlockAchievement("Difficulty_05");
                        }
                    }
                }
            }
        }

        // Every path, including the neutral one, ends here.
        Quit();
    }

	//UTILITY PART
    public void LoadGameOverInfos()
    {
        // Any exception is logged and leaves _gameOverInfos unchanged, which is null on the first
        // load.
        try
        {
            string prefix = SaveManager.GetGameOverSavePrefix();

			// The loaded version is published on SaveHelper while the infos load and is set back
			// to -1 afterwards.
			SaveHelper.CurrentlyLoadedFileVersion = ES2.Load<float>(prefix + "SaveVersion");

			// Saves older than version 0.4 are refused and leave _gameOverInfos null.
			if (SaveHelper.CurrentlyLoadedFileVersion < 0.4f)
			{
				TPDebug.LogError("Obsolete savefile (version " + SaveHelper.CurrentlyLoadedFileVersion + " | last supported " + 0.4f + "), cannot load", this);
			}
			else
			{
				_gameOverInfos = ES2.Load<DataGameOverInfos>(prefix + "GameOverInfos");

				// On by default, so the game-over save is read once and then deleted under its
				// prefix.
				if (DbgDataGameOverManager.RemoveGameOverSaveAfterLoading)
				{
					ES2.Delete(prefix);
				}
			}

			SaveHelper.CurrentlyLoadedFileVersion = -1f;
        }
        catch (Exception e)
        {
            TPDebug.Log("Error while loading GameOverInfos :\n" + e, this);
        }
    }

	/// <summary>
	/// Makes CameraFade's callback waitable. OnScreenFadeFinish clears the flag, the loop polls it
	/// every frame, and OnFadeFinish then runs if one was given.
	/// </summary>
	public IEnumerator ScreenFade(bool fadeIn, float duration = 1.5f, Action OnFadeFinish = null)
	{
		_isScreenFading = true;

		CameraFade.StartAlphaFade(Color.black, fadeIn, duration, 0, OnScreenFadeFinish, true);

		while (_isScreenFading) yield return null;

		if (OnFadeFinish != null)
			OnFadeFinish();

        yield break;
	}

	public void Quit()
    {
        // Only a bad end returns to the main menu; neutral and good ends both go to the credits.
        PlayerPrefs.SetString("SceneToLoad", _gameOverInfos.GameOverType == E_GameOverType.BadEnd ? "MainMenu" : "Credits");
        SceneManager.LoadScene("LoadingScreen");
    }

	/// <summary>
	/// Passes false as the popup's second argument, whereas the sequence passes true.
	/// </summary>
	public void DisplayCharactersEndingPopup_DontManageMusic()
	{
		_charactersEndingPopup.Display(_gameOverInfos, false);
	}

	//EVENTS PART
	public void OnScreenFadeFinish()
	{
		_isScreenFading = false;
	}

    public void OnBuyGameBtnClicked()
    {
        // Does nothing unless Start found store info for a demo build.
        if (_storeInfos != null)
        {
            Application.OpenURL(_storeInfos.Link);
        }
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    /// <summary>
    /// Serializable so the flag appears in the inspector.
    /// </summary>
    [Serializable]
    public class GameOverManagerDebug
    {
        public bool RemoveGameOverSaveAfterLoading = true;
    }
}
