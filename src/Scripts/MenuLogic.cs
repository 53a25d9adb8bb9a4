using UnityEngine;
using CydaRex;
using System.Collections.Generic;
using System.Collections;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine.SceneManagement;

/// <summary>
/// Access point for all the main menu scene.
/// </summary>
public class MenuLogic : TPSingleton<MenuLogic>
{
    //============================================================================================================================
    [SerializeField, Header("Title Screen")]
    ///<summary> Animation display of the whole Title Screen overlay </summary> 
    TPAnimatedDisplay _mainPanelAnim = default;
    [SerializeField]
    protected UIPlaySound _goToMainPageSfx = null;

    [SerializeField, Header("Pages")]
    MainMenuMainPage _mainPage;
    [SerializeField]
    MainMenuProfilesPage _profilesPage;
    [SerializeField]
    MainMenuDifficultyPage _difficultyPage;
    [SerializeField]
    MainMenuSaveFilesPage _saveFilesPage;

    [SerializeField, Header("Popups")]
    OptionsPopup _optionsPopup = default;
    [SerializeField]
    OverwriteProfilePopup _overwriteProfilePopup = default;
    [SerializeField]
    NameYourProfilePopup _nameYourProfilePopup = default;
    [SerializeField]
    DeleteSubsequentSavesPopup _deleteSubsequentSavesPopup = default;
    [SerializeField]
    QuitPopup _quitPopup = default;

    [SerializeField, Space]
    protected GameObject _buyGameHolder = null;

    [SerializeField, Header("Cam Shake")]
    protected ProCamera2DShake _camShake = null;
    [SerializeField]
    protected ConstantShakePreset _handheldShakePreset = null;

    [SerializeField, Header("Refs")]
    protected DifficultySettings _difficultySettings = null;

    /// <summary>
    /// These hold the player's menu choices until StartGame writes them to PlayerPrefs. Awake
    /// resets them to the __*_DEFAULT constants below.
    /// </summary>
    private int _selectedProfile;
    private int _selectedSaveFile;
    private int _selectedDifficulty;
    private bool _ironMan;
    private bool _skipTuto;
    private bool _skipIntro;
    private string _profileDesiredName;

    // game state to restore
    public Dictionary<int, SavedData_PlayerProfile> ProfilesSavedData { get; set; }

    /// <summary>
    /// This is set only for demo builds whose BuildSettings supplies store infos. While it is null,
    /// the buy button stays hidden and OnBuyGameBtnClicked does nothing.
    /// </summary>
    protected StoreInfos _storeInfos = null;

    /// <summary>
    /// This is the raw flag. KeyboardInputsAllowed also requires that no registered popup is
    /// visible.
    /// </summary>
    protected bool _keyboardInputsAllowed = false;
    /// <summary>
    /// Filled once in Awake. Until then it is null, which IsAnyPopupVisible reads as no popup
    /// visible.
    /// </summary>
    protected List<FadingPopup> _popups = null;

    /// <summary>
    /// -1 means no existing profile is chosen. GoToProfilesPage also falls back to it when the
    /// remembered profile folder no longer exists.
    /// </summary>
    public const int __PROFILE_DEFAULT = -1; // player creates a new profile
    /// <summary>
    /// MenuSaveManager shares these sentinels. DeleteCheckpointsSuperiorTo wipes the whole profile
    /// for -2 and does nothing for -1, the current save. StartGame treats -2 as a new game and
    /// routes it through the intro scene.
    /// </summary>
    public const int __SAVEFILE_DEFAULT = -2; // player starts from new game or resets
    public const int __DIFFICULTY_DEFAULT = 1;
    public const bool __IRONMAN_DEFAULT = false;
    public const bool __SKIPTUTO_DEFAULT = false;
    public const bool __SKIPINTRO_DEFAULT = false;

    //============================================================================================================================
    protected override void Awake()
    {
        base.Awake();

        TPDebug._OnDebugModeEnabled.AddListener(OnDebugModeEnabled);

        // Init default values 
        SelectedProfile = __PROFILE_DEFAULT;
        // Assigning through the properties fires the changed events. The events are created
        // lazily, so this works this early, before any listener subscribes.
        SelectedSaveFile = __SAVEFILE_DEFAULT;
        SelectedDifficulty = __DIFFICULTY_DEFAULT;
        IronMan = __IRONMAN_DEFAULT;
        SkipTuto = __SKIPTUTO_DEFAULT;
        SkipIntro = __SKIPINTRO_DEFAULT;

        // Tells what scene Game should load : the menu or the intro (can be changed in the scene options)
        PlayerPrefs.SetInt("ComingFromMenu", 1);

        // Start the handheld camera shake
        if (_camShake && _handheldShakePreset)
        {
            _camShake.ConstantShake(_handheldShakePreset);
        }

        // Hidden by default. It is shown only for demo builds that return store infos.
        _buyGameHolder.SetActive(false);
        if (TPSingleton<BuildSettings>.Get(true) && TPSingleton<BuildSettings>.Get()._Demo)
        {
            _storeInfos = TPSingleton<BuildSettings>.Get().GetStoreInfos();
            if (_storeInfos != null)
            {
                _buyGameHolder.SetActive(true);
            }
        }

        // This runs last in Awake. FindObjectsOfType returns only active objects, so a popup
        // inactive at this moment is never tracked and never blocks keyboard input.
        RegisterPopups();
    }

    //============================================================================================================================
    // Use this for initialization
    protected void Start()
    {
        // A dictionary assigned before Start is kept; only a missing one is replaced.
        if (ProfilesSavedData == null)
        {
            ProfilesSavedData = new Dictionary<int, SavedData_PlayerProfile>();
        }

        // start fading from white
        ScreenFade(Color.white, true, 1f, 0, OnScreenFadeInFinish);
    }

    //============================================================================================================================
    protected override void Update()
    {
        base.Update();

        // __DEBUG : toggle all inputs (useful to put some music when demoing in game)
        if (Input.GetKeyDown(KeyCode.Pause))
            TPDebug.ToggleAllInputs();

        // leave "Press Any Key" screen
        if (_mainPanelAnim && _mainPanelAnim._IsHidden && (Input.anyKeyDown || Input.GetMouseButtonDown(0)))
        {
            // Fires when any key or the left mouse button goes down while the title overlay
            // reports itself hidden.
            GoToMainPanel();
        }
    }

    //============================================================================================================================
    #region Debug

    /// <summary>
    /// Logic menu debug settings.
    /// </summary>
    [System.Serializable]
    public class MenuLogicDebug
    {
        /// <summary> GameObject holding all the debug menu. </summary>
        public GameObject DebugPanelGo = null;

        /// <summary>
        /// __COLOR_ERROR marks that no backup has been captured yet. OnDebugModeEnabled replaces it
        /// with the label's real color on first use.
        /// </summary>
        protected Color _gameVersionLblColorBckp = TPHelpers.__COLOR_ERROR;
        public Color GameVersionLblColorBckp { get { return _gameVersionLblColorBckp; } set { _gameVersionLblColorBckp = value; } }
    }   // Nested class MenuLogicDebug


    /// <summary> Toggle debug settings. </summary>
    public MenuLogicDebug CustomDebug;


    protected override void DebugInputs()
    {
        base.DebugInputs();

        if (Input.GetKeyDown(KeyCode.L))
        {
            // Toggles between the two languages. Any other current language switches to English.
            Localization.language = Localization.language == "English" ? "Français" : "English";
        }

        if (Input.GetKeyDown(KeyCode.F2) && TPSingleton<DebugConsole>.Get(true))
        {
            TPSingleton<DebugConsole>.Get().Display = !TPSingleton<DebugConsole>.Get().Display;
        }
    }

    //============================================================================================================================
    private void OnDebugModeEnabled(bool enabled)
    {
        // toggle debug menu panel
        if (CustomDebug.DebugPanelGo != null)
        {
            CustomDebug.DebugPanelGo.SetActive(enabled);
        }

        // change game version display color
        TPGameVersion gameVersionComp = FindObjectOfType<TPGameVersion>();
        if (gameVersionComp != null)
        {
            // On the first call, capture the label's color so that disabling can restore it even
            // if debug mode was never enabled.
            if (CustomDebug.GameVersionLblColorBckp == TPHelpers.__COLOR_ERROR)
            {
                CustomDebug.GameVersionLblColorBckp = gameVersionComp.Color;
            }

            if (enabled)
            {
                // Re-captured before painting red, so the backup holds the color shown just before
                // enabling.
                CustomDebug.GameVersionLblColorBckp = gameVersionComp.Color;
                gameVersionComp.Color = Color.red;
            }
            else
            {
                gameVersionComp.Color = CustomDebug.GameVersionLblColorBckp;
            }
        }
    }

    #endregion
    //============================================================================================================================
    // Selected profile index
    public int SelectedProfile
    {
        get { return _selectedProfile; }
        set
        {
            _selectedProfile = value;
            // Fires on every assignment, including one that leaves the value unchanged.
            _OnSelectedProfileChanged.Invoke(_selectedProfile);
        }
    }

    private IntEvent _onSelectedProfileChanged;
    /// <summary>
    /// Created on first access, so the setter can fire it from Awake before any listener exists.
    /// </summary>
    public IntEvent _OnSelectedProfileChanged { get { if (_onSelectedProfileChanged == null) { _onSelectedProfileChanged = new IntEvent(); } return _onSelectedProfileChanged; } }

    // Selected slot index
    public int SelectedSaveFile
    {
        get { return _selectedSaveFile; }
        set
        {
            _selectedSaveFile = value;
            _OnSelectedSaveFileChanged.Invoke(_selectedSaveFile);
        }
    }

    private IntEvent _onSelectedSaveFileChanged;
    public IntEvent _OnSelectedSaveFileChanged { get { if (_onSelectedSaveFileChanged == null) { _onSelectedSaveFileChanged = new IntEvent(); } return _onSelectedSaveFileChanged; } }

    // Selected difficulty
    public int SelectedDifficulty { get { return _selectedDifficulty; } set { _selectedDifficulty = value; } }

    // Iron man challenge
    public bool IronMan { get { return _ironMan; } set { _ironMan = value; } }

    // Skip tuto
    public bool SkipTuto { get { return _skipTuto; } set { _skipTuto = value; } }

    // Skip intro
    public bool SkipIntro { get { return _skipIntro; } set { _skipIntro = value; } }

    // Newly created profile desired name
    public string ProfileDesiredName { get { return _profileDesiredName; } set { _profileDesiredName = value; } }

    // Toggle overwrite save behavior for profile creation
    public bool ProfilePageIsInLoadGameMode
    {
        // Needs _profilesPage assigned; there is no null check here.
        get { return _profilesPage.IsInLoadGameMode; }
        set { _profilesPage.IsInLoadGameMode = value; }
    }

    // difficulty settings ref
    public DifficultySettings _DifficultySettings { get { return _difficultySettings; } }


    //============================================================================================================================
    /// <summary> 
    /// Find all fading popups in scene.
    /// Similar work to what is done in InGameLogic.RestorePopupsStates().
    /// </summary>
    protected void RegisterPopups()
    {
        _popups = new List<FadingPopup>();

        // find info boxes (not using GetInstance as there may be multiple instances of the same popup in the scene (e.g loc language))
        FadingPopup[] _popupsInScene = FindObjectsOfType<FadingPopup>();
        for (int p = 0; p < _popupsInScene.Length; ++p)
        {
            _popups.Add(_popupsInScene[p]);
        }
    }

    public bool IsAnyPopupVisible
    {
        get
        {
            if (_popups != null)
            {
                for (int p = 0; p < _popups.Count; ++p)
                {
                    if (_popups[p]._Visible)
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }
    }

    //============================================================================================================================
    /// <summary> Whether to allow player's keyboard inputs or disable them (in loading screen, or no info box currently visible) </summary>
    public bool KeyboardInputsAllowed
    {
        // Reads true only when the raw flag is set and no registered popup is visible. The setter
        // stores only the flag, so setting true can still read false while a popup is open.
        get { return _keyboardInputsAllowed && !IsAnyPopupVisible; }
        set { _keyboardInputsAllowed = value; }
    }

    #region Game starting

    //============================================================================================================================
    /// <summary> Launch a game either from a new game on a created profile, or from an existing save file </summary>
    public void StartGame()
    {
        // This must run before SavePlayerProfile. For a new game (-2) it deletes the whole profile
        // folder, so the profile written next survives; running it afterwards would erase that
        // profile. For an older checkpoint it removes every later save, and for -1 it does
        // nothing.
        TPSingleton<MenuSaveManager>.Get().DeleteCheckpointsSuperiorTo(SelectedProfile, SelectedSaveFile);

        // Only a new game writes a profile. Loading an existing save keeps the stored name,
        // difficulty and iron man setting.
        if (SelectedSaveFile == __SAVEFILE_DEFAULT)
        {
            SavePlayerProfile();
        }

        // These are read after the scene change. LoadProfileIndex is also what GoToProfilesPage
        // restores in load mode.
        PlayerPrefs.SetInt("LoadProfileIndex", SelectedProfile);
        PlayerPrefs.SetInt("LoadCheckpointIndex", SelectedSaveFile);
        PlayerPrefs.SetInt("SkipTuto", SkipTuto ? 1 : 0);
        PlayerPrefs.SetInt("SkipIntro", SkipIntro ? 1 : 0);
        // A new game goes through the Intro scene, while a loaded save goes straight to Game.
        PlayerPrefs.SetString("SceneToLoad", SelectedSaveFile == __SAVEFILE_DEFAULT ? "Intro" : "Game");
        // The scene switch happens in OnFadeOutToChangeSceneFinished once the fade to black ends.
        ScreenFade(Color.black, false, 1.0f, 0, OnFadeOutToChangeSceneFinished, true);
    }
    #endregion

    //============================================================================================================================
    private void GoToMainPanel()
    {
        // Hide fullscreen
        if (_mainPanelAnim != null)
            StartCoroutine(_mainPanelAnim.Display(true));

        if (_goToMainPageSfx != null)
        {
            _goToMainPageSfx.Play();
        }

        // Starts alongside the overlay animation above rather than after it.
        StartCoroutine(GoToMainPage(true));
    }

    //============================================================================================================================
    public void Quit()
    {
        Application.Quit();
    }

    //============================================================================================================================
    private void SavePlayerProfile()
    {
        // first save ever, we need to save player's profile
        MenuSaveManager.Get().SavePlayerProfileData(SelectedProfile, new SavedData_PlayerProfile()
        {
            Name = ProfileDesiredName,
            Difficulty = SelectedDifficulty,
            IronMan = IronMan
        });
    }

    //============================================================================================================================
    #region Info box

    /// <summary>
    /// Change the current fullscreen color alpha and displays it or hide it.
    /// </summary>
    public void ScreenFade(Color color, bool isFadeIn, float fadeDuration, float fadeDelay = 0, System.Action OnFadeFinish = null, bool dontKillOnFinish = false)
    {
        // Blocks input and enables the overlay for the whole fade. OnScreenFadeInFinish undoes
        // both. The fade from StartGame ends in a scene load instead.
        TPSingleton<MenuLogic>.Get().KeyboardInputsAllowed = false;
        TPSingleton<TPOverlay>.Get().Enable(true, this);
        CameraFade.StartAlphaFade(color, isFadeIn, fadeDuration, fadeDelay, OnFadeFinish, dontKillOnFinish);
    }

    #endregion
    //============================================================================================================================
    #region Subpages management

    //============================================================================================================================
    /// <summary> Shows the first menu page with big beautiful title</summary>
    public IEnumerator GoToMainPage(bool fromTitleScreen = false)
    {
        if (_mainPage != null)
        {
            yield return StartCoroutine(_mainPage.Show(fromTitleScreen));
        }
    }

    //============================================================================================================================
    /// <summary> Shows the profile selection page </summary>
    public IEnumerator GoToProfilesPage()
    {
        // set current fake previous save file index
        if (ProfilePageIsInLoadGameMode)
        {
            // Restores the profile last launched by StartGame, or 0 if none was recorded. Falls
            // back to "new profile" when that folder no longer exists.
            SelectedProfile = PlayerPrefs.GetInt("LoadProfileIndex", 0);
            if (!MenuSaveManager.Get().ProfileExist(SelectedProfile))
            {
                SelectedProfile = __PROFILE_DEFAULT;
            }
        }

        if (_profilesPage != null)
        {
            yield return StartCoroutine(_profilesPage.Show());
        }
    }

    //============================================================================================================================
    /// <summary> Shows the difficulty page </summary>
    public IEnumerator GoToDifficultyPage()
    {
        if (_difficultyPage != null)
        {
            yield return StartCoroutine(_difficultyPage.Show());
        }
    }

    //============================================================================================================================
    /// <summary> Shows the save files page </summary>
    public IEnumerator GoToSaveFilesPage()
    {
        if (_saveFilesPage != null)
        {
            yield return _saveFilesPage.Show();
        }
    }

    //============================================================================================================================
    /// <summary> Shows the options subpage </summary>
    public IEnumerator GoToOptionsPopup()
    {
        if (_optionsPopup != null)
        {
            _optionsPopup.Display();
            yield return StartCoroutine(_optionsPopup.WaitForDisplayed());
        }
    }

    //============================================================================================================================
    /// <summary> Shows the overwrite profile popup </summary>
    public IEnumerator GoToOverwriteProfilePopup(UnityEngine.Events.UnityAction actionOnValidation)
    {
        if (_overwriteProfilePopup != null)
        {
            _overwriteProfilePopup._OnValidated.AddListener(actionOnValidation);
            _overwriteProfilePopup.Display();
            yield return StartCoroutine(_overwriteProfilePopup.WaitForDisplayed());
        }
    }

    //============================================================================================================================
    /// <summary> Shows the name your new profile popup </summary>
    public IEnumerator GoToNameYourProfilePopup(UnityEngine.Events.UnityAction<string> actionOnValidation)
    {
        if (_nameYourProfilePopup != null)
        {
            _nameYourProfilePopup._OnValidated.AddListener(actionOnValidation);
            _nameYourProfilePopup.Display();
            yield return StartCoroutine(_nameYourProfilePopup.WaitForDisplayed());
        }
    }

    //============================================================================================================================
    /// <summary> Shows the delete subsequent saves popup </summary>
    public IEnumerator GoToDeleteSubsequentSavesPopup(UnityEngine.Events.UnityAction actionOnValidation)
    {
        if (_deleteSubsequentSavesPopup != null)
        {
            _deleteSubsequentSavesPopup._OnValidated.AddListener(actionOnValidation);
            _deleteSubsequentSavesPopup.Display();
            yield return StartCoroutine(_deleteSubsequentSavesPopup.WaitForDisplayed());
        }
    }

    //============================================================================================================================
    /// <summary> Shows the quit popup </summary>
    public IEnumerator GoToQuitPopup(UnityEngine.Events.UnityAction actionOnValidation)
    {
        if (_quitPopup != null)
        {
            _quitPopup._OnValidated.AddListener(actionOnValidation);
            _quitPopup.Display();
            yield return StartCoroutine(_quitPopup.WaitForDisplayed());
        }
    }

    #endregion
    //============================================================================================================================
    #region Beginning/ending management

    //============================================================================================================================
    /// <summary> Called when the fullscreen fade is over (from white to tranparent </summary>
    public void OnScreenFadeInFinish()
    {
        // Sets only the raw flag, so input stays blocked while a popup is visible.
        KeyboardInputsAllowed = true;
        TPSingleton<TPOverlay>.Get().Enable(false, this);
    }

    //============================================================================================================================
    /// <summary> Called when the fullscreen fade is over (from transparent to black) </summary>
    public void OnFadeOutToChangeSceneFinished()
    {
        // then switch to loading screen scene
        SceneManager.LoadScene("LoadingScreen");
    }

    #endregion
    //============================================================================================================================
    #region UI Button callbacks

    //============================================================================================================================
    // the UI btn displaying the lorvizo logo
    public void OnLorvizoBtnClicked() { Application.OpenURL("https://studio.example/"); }

    //============================================================================================================================
    // the UI btn displaying the obnotra logo
    public void OnObnotraBtnClicked() { Application.OpenURL("http://publisher.example/"); }

    //============================================================================================================================
    // the UI btn displaying the facebook logo
    public void OnFacebookBtnClicked() { Application.OpenURL("https://www.facebook.com/examplestudio/"); }
    public void OnDiscordBtnClicked() { Application.OpenURL("https://discord.gg/INVITE_CODE"); }
    public void OnTwitterBtnClicked() { Application.OpenURL("https://twitter.com/examplestudio/"); }
    public void OnInstagramBtnClicked() { Application.OpenURL("https://www.instagram.com/examplegame/"); }

    //============================================================================================================================
    // the UI btn displaying the website logo
    public void OnWebsiteBtnClicked() { Application.OpenURL("http://game.example/"); }

    //============================================================================================================================
    // the UI btn to buy the game
    public void OnBuyGameBtnClicked()
    {
        // Null outside demo builds with store infos, so the button does nothing there.
        if (_storeInfos != null)
        {
            Application.OpenURL(_storeInfos.Link);
        }
    }

    #endregion
}
