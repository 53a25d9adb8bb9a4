/*
 * Runs the game scene: it boots the per-session systems, drives loading, routes keyboard
 * shortcuts, changes rooms and ends the game. Awake wires listeners. Start then launches the
 * LoadGame coroutine, or shows a fatal error popup if the save failed to load. LoadGame
 * initialises the managers in a fixed order, yielding a frame between steps, and keeps saving
 * blocked until it is almost done. It then sets _IsInited, allows keyboard input and fires
 * _OnGameReady, which sets _IsStarted. Later room changes go through the CurrentRoom setter, which
 * starts a faded RoomTransition. GameOver saves, preloads the GameOver scene, fades out, and only
 * then lets that scene activate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Scene-wide singleton reached everywhere through TPSingleton&lt;Logic&gt;.Get; most of its state
/// is read by other managers and popups rather than owned privately.
/// </summary>
public class Logic : TPSingleton<Logic>
{
    /// <summary>
    /// Length in seconds of each half of a non-instant room transition: one fade to black and one
    /// fade back in.
    /// </summary>
    [SerializeField, Space(15)] protected float _roomTransitionDuration;
    [SerializeField, Space(15)] protected DataSkillCategory[] _skillCategories;

    /// <summary>
    /// Parsed by LevelData.LoadLevelData during LoadGame, before any room is opened.
    /// </summary>
    [Header("Init"), Tooltip("Level generation file")]
    public TextAsset LevelFile;
    /// <summary>
    /// Forced to be explored and generated during LoadGame, then made the first current room;
    /// OnClickBackToCampBtn also returns to it.
    /// </summary>
    public Room StartRoom;
    /// <summary>
    /// Converted to a conversation title in FirstDialogue; if no title is found, the dialogue is
    /// skipped but the save and tutorial start still happen.
    /// </summary>
    [SerializeField, Tooltip("ID of the intro dialogue")] private int _StartDialogue;
    /// <summary>
    /// Read in order by DisplayNextNewGameLoadingMessage; null entries are skipped and each entry
    /// is used as a localization key.
    /// </summary>
    [SerializeField, Tooltip("Messages to be displayed (in order) while the game is loading (only when it's a new game, not loading a save file)")] 
    protected string[] _newGameLoadingMessages;

    public UIRoot UIRoot;
    public Camera UICam;
    public UICamera WorldCamAsUICam;
    public Transform DLEPanelTR; //DLE = DynamicLogEntry;

    public Notification MapButtonNotif;
    /// <summary>
    /// Counts camp entities that reached a condition threshold since the condition popup was last
    /// shown; Awake resets it to 0 whenever that popup displays.
    /// </summary>
    public Notification CampConditionBtnNotif;

    [SerializeField] private Animator _changingHudPartsAnimator;

    /// <summary>
    /// Inspector-filled references to every popup; the ones parented under _popupsContainer are
    /// also collected into _popups by InitPopups.
    /// </summary>
    [System.Serializable]
    public class PopupsRefs
    {
        public Map Map;
        public ActionActorsChoicePopup ActionActorsChoicePopup;
        public ObdeVo.BattleCharactersChoicePopup BattleCharactersChoicePopup;
        public CActionsPopup CActionsPopup;
        public CraftingPopup CraftingPopup;
        public CraftingFinishedPopup CraftingFinishedPopup;
        public CharacterSheetPopup CharacterSheetPopup;
        public InventoryPopup InventoryPopup;
        public CampEntityBasicPopup WaterSuppliesPopup;
        public DialoguePopup DialoguePopup;
        public ShareTheWaterPopup ShareTheWaterPopup;
        public ShareTheFoodPopup ShareTheFoodPopup;
        public RottenFoodPopup RottenFoodPopup;
        public TutoPopup TutoPopup;
        public OptionsPopup OptionsPopup;
        public PausePopup_GC PausePopup_GC;
        public CampEntitiesConditionPopup CampEntitiesConditionPopup;
        public CampEntitiesAttritionPopup CampEntitiesAttritionPopup;
        public CookWarningPopup CookWarningPopup;
        public CampEntityBasicPopup FruitsHarvestingPopup;
        public CampEntityBasicPopup TavernPopup;
        public CampEntityBasicPopup MedicalTentPopup;
        public CampEntityBasicPopup FishingPopup;
        public HuntingPopup HuntingPopup;
        public DryerPopup DryerPopup;
        public CampEntityBasicPopup MakeSaltPopup;
        public CookingPopup CookingPopup;
        public ShelterPopup ShelterPopup;
        public DeathPopup CharacterDeathPopup;
        public RemoveEntityPopup EntityRemovePopup;

        public WeatherPopup WeatherPopup;

        public ForgingPopup ForgePopup;
        
        public GardenPopup GardenPopup;

        public PensPopup PensPopup;

        public CharactersRecrutedPopup CharactersRecrutedPopup;
    }
    public PopupsRefs PopupsRef;

    /// <summary>
    /// The isEnabled state of MapBtn, InventoryBtn and OptionsBtn gates the matching keyboard
    /// shortcuts in Update, so disabling a button also disables its key.
    /// </summary>
    [System.Serializable]
    public class ButtonsRefs
    {
        public UIButton AdvanceTimeBtn;
        public UIButton BackToCampBtn;
        public UIButton EndDayBtn;
        public UIButton MapBtn;
        public UIButton OptionsBtn;
        public UIButton InventoryBtn;
        public UIButton OverviewBtn;
        public UIButton QuestsLogBtn;
        public UIButton RepairsBtn;
        public UIButton AttritionPopupBtn;
        public UIButton WaterFireBtn;

        public CampScreenScrollBtn[] CampScreenBtns;
    }
    public ButtonsRefs ButtonsRef;

    /// <summary>
    /// AllArh is switched by EnableAllARH and the sidebar is driven by Ctrl and by character
    /// add/death events.
    /// </summary>
    [System.Serializable]
    public class CampHudMiscRefs
    {
        public TweenPosition CampScreenBtnsArrowsTweenPos;
        public CharactersSideBar CharactersSideBar;
        public CampEntitiesCantExecuteNotification CampEntitiesCantExecuteNotif;
        public GameObject AllArh;
        public GameObject CampEntitiesOnlyArh;
        public GameObject CampEntitiesSlotsOnlyArh;
        public GameObject NightTimeArhContainer;
    }
    public CampHudMiscRefs CampHudMiscRef;

    [SerializeField] protected DataCampEntityCondition _dataCampEntityCondition;

    public EntityHighligther EntityHoverHighlighter;

    /// <summary>
    /// Covers the screen while loading and is hidden at the end of LoadGame, either directly or at
    /// the black point of a fade.
    /// </summary>
    [SerializeField] protected GameObject _initOverlayGO;
    /// <summary>
    /// Faded by its TweenAlpha in WaitForNewGameTransition on new games; it is simply deactivated
    /// when a save is loaded.
    /// </summary>
    [SerializeField] protected GameObject _newGameTransitionOverlayGO;
    /// <summary>
    /// Active for the whole of RoomTransition.
    /// </summary>
    [SerializeField] protected GameObject _absoluteOverlayGO;
    [SerializeField] protected GameObject _newGameLoadingMessageHolder;
    [SerializeField] protected UILabel _newGameLoadingMessageLbl;
    [SerializeField] protected TPAnimatedDisplay _saveGameFeedbackAnim;
    [SerializeField] protected QuestHudDisplay _questHudDisplay;
    protected ObdeVo.Tutorial _tutorial = new ObdeVo.Tutorial();
    public Transform RoomsContainerTR;

    [SerializeField]
    protected GameObject _popupsContainer;

    [SerializeField] protected DifficultySettings _difficultySettings;

    /// <summary>
    /// Written only through the CurrentRoom setter, which RoomTransition reads back when it updates
    /// the camp flag.
    /// </summary>
    protected Room _currentRoom;
    private Room _currentlyExploredRoom;
    protected DataGameOverInfos _gameOverInfos;
    /// <summary>
    /// Set by ScreenFade and cleared by the CameraFade completion callback OnScreenFadeFinish;
    /// ScreenFade polls it every frame, so any fades that overlap share this one flag.
    /// </summary>
    protected bool _isScreenFading;
    protected bool _isInited;
    /// <summary>
    /// Null until InitPopups runs; IsAnyPopupVisible, HideAllPopups and GetPopupById iterate it.
    /// </summary>
    protected List<FadingPopup> _popups;
    /// <summary>
    /// Time after which a held left/right key is accepted again by Update.
    /// </summary>
    private float _arrowsInputNextAllowed;
    /// <summary>
    /// Repeat interval for held left/right keys: with 0.1, a key held for one second steps about
    /// ten screens or characters.
    /// </summary>
    [SerializeField] private float _arrowsInputTimeout = 0.1f;
    /// <summary>
    /// Starts at -1 because DisplayNextNewGameLoadingMessage pre-increments, so the first call
    /// reads element 0.
    /// </summary>
    private int _newGameLoadingMessageIndex = -1;
    protected Animosity _animosity = new Animosity();
    /// <summary>
    /// Non-null while PlayAnim is running a routine; other PlayAnim calls wait on it, so feedback
    /// animations play one after another.
    /// </summary>
    protected Coroutine _currentlyDisplayingAnim;

    private UnityEngine.Events.UnityEvent _onGameReady;
    /// <summary>
    /// Reused by UnloadUnusedAssetsAfterOneFrame so that no new wait object is created per call.
    /// </summary>
    private CydaRex.WaitForFrames _waitForOneFrame = new CydaRex.WaitForFrames(1);
    private RoomEvent _onRoomChanged;
    private UnityEngine.Events.UnityEvent _onCurrentlyExploredRoomChanged;
    /// <summary>
    /// False from the start of RoomTransition until the new room reports it is open.
    /// </summary>
    public bool RoomIsLoaded;

    public ObdeVo.Tutorial _Tutorial { get { return _tutorial; } }
    public CampRoom CampRoom { get; set; }
    /// <summary>
    /// Holds TPHelpers.__VECTOR2_ERROR, as set in Awake, when no explored room is to be restored;
    /// LoadGame turns any other value into a room with Room.GetRoomAtPos.
    /// </summary>
    public Vector2 CurrentlyExploredRoomAtStartupPos { get; set; }
    /// <summary>
    /// Setting this from null to a value blocks saving, and clearing it back to null unblocks it;
    /// replacing one value with another leaves the block untouched, so blocks and unblocks stay
    /// paired.
    /// </summary>
    public DataGameOverInfos GameOverInfos
    {
        get
        {
            return _gameOverInfos;
        }
        set
        {
            if( _gameOverInfos == null && value != null )
            {
                TPSingleton<SaveManager>.Get( false ).BlockSave();
            }
            if( _gameOverInfos != null && value == null )
            {
                TPSingleton<SaveManager>.Get( false ).UnblockSave();
            }
            _gameOverInfos = value;
        }
    }
    public bool _GameIsOver { get { return GameOverInfos != null; } }
    public bool _IsStarted { get; protected set; }
    /// <summary>
    /// Passed to DataNightDialogues.ResetDialogues during LoadGame.
    /// </summary>
    public HashSet<int> LoadedDialoguesStates { get; set; }
    public Dictionary<string, SavedData_CampEntity> LoadedCampEntities { get; set; }
    /// <summary>
    /// Cleared while a room transition runs and set once loading ends; while false, Update ignores
    /// every shortcut except the Pause debug toggle.
    /// </summary>
    public bool KeyboardInputsAllowed { get; set; }

    protected override void Awake()
    {
        _IsStarted = false;
        // _IsStarted only becomes true when loading finishes; until then the CurrentRoom setter
        // stores rooms without starting an animated transition.
        _OnGameReady.AddListener( () => _IsStarted = true );
        TPSingleton<SaveManager>.Get( false )._OnGameSaved.AddListener( this.PlaySaveGameAnim );
        PopupsRef.CampEntitiesConditionPopup.Events.OnDisplayed.AddListener( () => CampConditionBtnNotif.Value = 0 );
        TPDebug.LogWarning( string.Format( "GAME SCENE BOOTING ({0})", Constants.__GAME_VERSION ), this );
        TPDebug._OnDebugModeEnabled.AddListener( OnDebugModeEnabled );
        // Negative start so the very first left/right press passes the throttle: with a 0.1
        // timeout, Time.time 0 is already at or above -0.1.
        _arrowsInputNextAllowed = -_arrowsInputTimeout;
        // Sentinel meaning no explored room to restore, unless something sets a real position
        // before LoadGame reads it.
        CurrentlyExploredRoomAtStartupPos = TPHelpers.__VECTOR2_ERROR;
        TPFlagsHelper.SetToZero( ref this._cacheMask );
        if( this.PopupsRef.OptionsPopup != null )
        {
            // Pauses the debug timer while the options popup is open and resumes it when the popup
            // hides.
            this.PopupsRef.OptionsPopup.Events.OnDisplay.AddListener( () => _Timer.Started = false );
            this.PopupsRef.OptionsPopup.Events.OnHide.AddListener( () => _Timer.Started = true );
        }
        base.Awake();
        DOTween.Init( false );
        // Session stats and achievements are set up only when the checker singleton is present;
        // CleanPersistantData does the matching cleanup.
        if( TPSingleton<SteamChecker>.Get( true ) )
        {
            TPSingleton<SteamStatsAndAchievements>.Get( false ).InitStatsAndAchievementsForGameSession();
        }
        TPDebug.EnableFPS( CustomDebug.FPSOnStart );
        // Debug inputs start disabled; the Pause key in Update toggles them.
        TPDebug.EnableAllInputs( false );
    }

    protected void Start()
    {
        // A failed save load skips the whole load sequence and shows a popup whose hide action
        // goes to the main menu.
        if( !TPSingleton<SaveManager>.Get( false )._LoadFailed )
        {
            // StartCoroutine runs LoadGame only up to its first yield, which comes before
            // InitCharacters, so the two listeners below are in place when characters are created
            // and can add sidebar entries.
            StartCoroutine( LoadGame() );
            TPSingleton<CharactersManager>.Get( false )._OnCharacterDeath.AddListener( OnCharacterDeath );
            TPSingleton<CharactersManager>.Get( false )._OnCharacterAdd.AddListener( OnCharacterAdd );
        }
        else
        {
            string errorStr = string.Format( "Loading - Fatal Error\n{0}", TPSingleton<SaveManager>.Get( false )._LoadFailedInfos );
            DisplayFatalErrorPopup( errorStr, ObdeVo.FatalErrorPopup.E_ActionOnHide.GotoMainMenu );
        }
    }

    protected override void Update()
    {
        base.Update();

        // Checked before the readiness guard, so the debug-input toggle works even while loading.
        if( Input.GetKeyDown( KeyCode.Pause ) )
        {
            TPDebug.ToggleAllInputs();
        }

        if( !this._IsInited || !_IsStarted || !KeyboardInputsAllowed )
            return;

        // Escape first cancels character slot picking; only when that mode is off does it open
        // options, and only if the button is enabled and no popup is up.
        if( Input.GetKeyDown( KeyCode.Escape ) )
        {
            if( TPSingleton<CampEntitiesSlotsManager>.Get( false )._SlotPickingMode )
                TPSingleton<CampEntitiesSlotsManager>.Get( false ).DisableCharacterSlotPickingMode();
            else if( ButtonsRef.OptionsBtn.isEnabled && !IsAnyPopupVisible )
                OnOptionsBtnClicked();
        }

        // Number keys focus characters by index: 1 through 9 map to 0 through 8 and 0 maps to 9.
        if( !TPSingleton<DayManager>.Get( false )._AdvancingTime )
        {
            // Select character
            if( Input.GetKeyDown( KeyCode.Alpha1 ) )
                TPSingleton<CharactersManager>.Get( false ).FocusCharacter( 0 );
            if( Input.GetKeyDown( KeyCode.Alpha2 ) )
                TPSingleton<CharactersManager>.Get( false ).FocusCharacter( 1 );
            if( Input.GetKeyDown( KeyCode.Alpha3 ) )
                TPSingleton<CharactersManager>.Get( false ).FocusCharacter( 2 );
            if( Input.GetKeyDown( KeyCode.Alpha4 ) )
                TPSingleton<CharactersManager>.Get( false ).FocusCharacter( 3 );
            if( Input.GetKeyDown( KeyCode.Alpha5 ) )
                TPSingleton<CharactersManager>.Get( false ).FocusCharacter( 4 );
            if( Input.GetKeyDown( KeyCode.Alpha6 ) )
                TPSingleton<CharactersManager>.Get( false ).FocusCharacter( 5 );
            if( Input.GetKeyDown( KeyCode.Alpha7 ) )
                TPSingleton<CharactersManager>.Get( false ).FocusCharacter( 6 );
            if( Input.GetKeyDown( KeyCode.Alpha8 ) )
                TPSingleton<CharactersManager>.Get( false ).FocusCharacter( 7 );
            if( Input.GetKeyDown( KeyCode.Alpha9 ) )
                TPSingleton<CharactersManager>.Get( false ).FocusCharacter( 8 );
            if( Input.GetKeyDown( KeyCode.Alpha0 ) )
                TPSingleton<CharactersManager>.Get( false ).FocusCharacter( 9 );

            // Screen scrolling
            if( TPHelpers.IsLocalizedUpKeyDown( !_extendedDebug.Inputs ) || TPHelpers.IsLocalizedDownKeyDown( !_extendedDebug.Inputs ) )
            {
                if( !IsAnyPopupVisible )
                {
                    if( CurrentRoom != null )
                        CurrentRoom.AutoScrollCamToScreen( CurrentRoom._MiddleScreenIndex );
                    _arrowsInputNextAllowed = Time.time;
                }
            }

            // Left and right use "pressed" rather than "down", so holding a key repeats; each
            // accepted step pushes the next allowed time forward by _arrowsInputTimeout.
            if( Time.time >= _arrowsInputNextAllowed )
            {
                if( TPHelpers.IsLocalizedLeftKeyPressed( !_extendedDebug.Inputs ) )
                {
                    _arrowsInputNextAllowed = Time.time + _arrowsInputTimeout;

                    // With no popup open the arrows scroll room screens; otherwise they page
                    // through characters in the character sheet or the inventory, in that
                    // priority.
                    if( !IsAnyPopupVisible )
                    {
                        if( CurrentRoom != null )
                            CurrentRoom.AutoScrollCamToScreenOffset( -1 );
                    }
                    else if( PopupsRef.CharacterSheetPopup._Visible )
                    {
                        PopupsRef.CharacterSheetPopup.OnPreviousCharacterButtonClicked();
                    }
                    else if( PopupsRef.InventoryPopup._Visible )
                    {
                        PopupsRef.InventoryPopup.OnPreviousCharacterButtonClicked();
                    }
                }
                if( TPHelpers.IsLocalizedRightKeyPressed( !_extendedDebug.Inputs ) )
                {
                    _arrowsInputNextAllowed = Time.time + _arrowsInputTimeout;

                    if( !IsAnyPopupVisible )
                    {
                        if( CurrentRoom != null )
                            CurrentRoom.AutoScrollCamToScreenOffset( 1 );
                    }
                    else if( PopupsRef.CharacterSheetPopup._Visible )
                    {
                        PopupsRef.CharacterSheetPopup.OnNextCharacterButtonClicked();
                    }
                    else if( PopupsRef.InventoryPopup._Visible )
                    {
                        PopupsRef.InventoryPopup.OnNextCharacterButtonClicked();
                    }                    
                }
            }
            else if( TPHelpers.IsLocalizedLeftKeyUp( !_extendedDebug.Inputs ) || TPHelpers.IsLocalizedRightKeyUp( !_extendedDebug.Inputs ) )
            {
                _arrowsInputNextAllowed = Time.time;
            }
        }

        // Character sidebar opening/closure
        if( Input.GetKeyDown( KeyCode.RightControl ) || Input.GetKeyDown( KeyCode.LeftControl ) )
        {
            if( !IsAnyPopupVisible )
                CampHudMiscRef.CharactersSideBar.OnToggleBtnClicked();
        }

        // Map open/closure
        if( Input.GetKeyDown( KeyCode.M ) )
        {
            if( PopupsRef.Map._Visible )
                PopupsRef.Map.Hide();
            else if( !_GameIsOver && !IsAnyPopupVisible && ButtonsRef.MapBtn.isEnabled )
                PopupsRef.Map.Display();
        }

        // Inventory open/closure
        if( Input.GetKeyDown( KeyCode.I ) )
        {
            if( PopupsRef.InventoryPopup._Visible )
                PopupsRef.InventoryPopup.Hide();
            else if( !_GameIsOver && !IsAnyPopupVisible && ButtonsRef.InventoryBtn.isEnabled )
                PopupsRef.InventoryPopup.DisplayInInventoryMode();
        }

        // DLE skip
        if( TPHelpers.AnyEnterKeyPressed() && !_GameIsOver && !IsAnyPopupVisible && TPSingleton<EffectsLog>.Get( false )._IsPlayingDLE )
            TPSingleton<EffectsLog>.Get( false ).SetDynamicLogToSkipMode();

        // Auto-fill camp entities
        if( Input.GetKeyDown( KeyCode.Backspace ) || Input.GetKeyDown( KeyCode.Delete ) )
        {
            // Backspace or Delete places each living character into its first free default slot,
            // only in the camp room and while time is not advancing.
            if( !_GameIsOver && !IsAnyPopupVisible && !TPSingleton<DayManager>.Get( false )._AdvancingTime && CurrentRoom == this.CampRoom )
            {
                for( int i = 0; i < TPSingleton<CharactersManager>.Get( false )._Characters.Count; i++ )
                {
                    if( !TPSingleton<CharactersManager>.Get( false )._Characters[i]._IsDead )
                        this.CampRoom.PlaceCharacterInFirstDefaultSlotAvailable( TPSingleton<CharactersManager>.Get( false )._Characters[i] );
                }
            }
        }
    }

    protected IEnumerator LoadGame()
    {
        if( _extendedDebug.Logs )
            TPDebug.LogWarning( "Game loading start", this );

        // A demo at or past its end day and at the configured time of day ends at once with a bad
        // ending whose cause is "Demo"; GameOver_Coroutine then keeps the checkpoint for that
        // cause.
        if( TPSingleton<DemoManager>.Get( false )._Demo &&
            TPSingleton<DayManager>.Get( false )._DayNumber >= TPSingleton<DemoManager>.Get( false )._DemoEndDay &&
            TPSingleton<DayManager>.Get( false )._TimeOfDay == TPSingleton<DemoManager>.Get( false )._DemoEndTimeOfDay )
        {
            TPSingleton<Logic>.Get( false ).GameOverInfos = DataGameOverInfos.CreateBadGameOverInfos( TPSingleton<DayManager>.Get( false )._DayNumber, "Demo" );
            yield return TPSingleton<Logic>.Get( false ).GameOver();
            yield break;
        }

        // Saving stays blocked for the whole load and is unblocked near the end, so no partial
        // state is written.
        TPSingleton<SaveManager>.Get( false ).BlockSave();

        DisplayNextNewGameLoadingMessage();

        // Each bare yield lets one frame render between heavy steps, keeping the loading overlay
        // and message drawn.
        yield return null;

        yield return TPSingleton<CharactersManager>.Get( false ).InitCharacters();

        if( _extendedDebug.Logs )
            TPDebug.LogWarning( "Characters loaded", this );

        yield return null;

        yield return TPSingleton<LevelData>.Get( false ).LoadLevelData( LevelFile );

        if( _extendedDebug.Logs )
            TPDebug.LogWarning( "Level loaded", this );

        yield return null;

        // Entity distribution runs only for new games; it is skipped when a save was loaded.
        if( !TPSingleton<SaveManager>.Get( false )._LoadedGame )
        {
            if( _extendedDebug.Logs )
                TPDebug.LogWarning( "Entities distribution", this );
            yield return TPSingleton<LevelData>.Get( false ).DistributeEntities();
        }

        if( _extendedDebug.Logs )
            TPDebug.LogWarning( "Entities loaded", this );

        yield return null;

        if( this.StartRoom != null )
        {
            // An unexplored start room is marked explored by setting its value to exactly the
            // amount needed; an explored but ungenerated one is generated here instead.
            if( !this.StartRoom._IsExplored )
            {
                if( _extendedDebug.Logs )
                    TPDebug.Log( "StartRoom cannot be unexplored! Auto-exploring it.", this );

                this.StartRoom.ExploredValue = this.StartRoom._ExplorationNeededValue;
            }
            else if( !this.StartRoom._IsExploredAndGenerated )
            {
                if( _extendedDebug.Logs )
                    TPDebug.Log( "StartRoom forced generation upon game load.", this );

                this.StartRoom.Generate();
            }

            // _IsStarted is still false here, so the setter only stores the room; the transition
            // is started explicitly further down.
            this.CurrentRoom = this.StartRoom;
        }

        // Must run before Update gets past its guard, because IsAnyPopupVisible iterates the list
        // this fills.
        yield return InitPopups();

        // Flags are initialised before InitHardcodedFlags refreshes the camp screen and sidebar
        // flags, and before RoomTransition looks up the current-room-is-camp flag.
        TPSingleton<GameFlags>.Get( false ).Init();
        InitHardcodedFlags();

        bool skipTuto = false;
        // Tri-state debug setting: UsePlayerPrefs reads the "SkipTuto" pref, where 1 means skip;
        // ForceTrue skips; ForceFalse does not.
        if( this.CustomDebug.SkipTuto == LogicDebug.E_PlayerPrefBool.UsePlayerPrefs )
        {
            skipTuto = PlayerPrefs.GetInt( "SkipTuto" ) == 1 ? true : false;
        }
        else
        {
            skipTuto = this.CustomDebug.SkipTuto == LogicDebug.E_PlayerPrefBool.ForceTrue;
        }
        _tutorial.Init( skipTuto, TPSingleton<SaveManager>.Get( false )._LoadedGame );

        TPSingleton<WaterSupplies>.Get( false ).Init();

        if( CurrentlyExploredRoomAtStartupPos != TPHelpers.__VECTOR2_ERROR )
        {
            CurrentlyExploredRoom = Room.GetRoomAtPos( CurrentlyExploredRoomAtStartupPos );
        }
        else
        {
            CurrentlyExploredRoom = null;
        }
        yield return null;

        if( _extendedDebug.Logs )
            TPDebug.LogWarning( "Game Flags inited", this );

        TPSingleton<DayManager>.Get( false ).Init();

        yield return null;

        if( _extendedDebug.Logs )
            TPDebug.LogWarning( "Day Manager inited", this );

        // Before we initialize camp entities :
        StartCoroutine( RoomTransition( null, _currentRoom, instant: true ) );
        TPSingleton<CampEntitiesSlotsManager>.Get( false ).Init();

        yield return null;

        if( _extendedDebug.Logs )
            TPDebug.LogWarning( "CampEntitiesSlots Manager inited", this );

        DataNightDialogues.ResetDialogues( LoadedDialoguesStates );

        PopupsRef.GardenPopup.Init();
        PopupsRef.PensPopup.Init();
        PopupsRef.DryerPopup.Init();

        _Animosity.Init();
        ObdeVo.DataQuests.Init();

        if( _extendedDebug.Logs ){ 
            TPDebug.LogWarning( "Game loading done", this );
        }
        
        // Set before InitCampEntities and before any later character additions, so OnCharacterAdd
        // passes false from here on.
        _IsInited = true;

        InitCampEntities();

        // Letterboxing may be deferred until this point by DisplayManager.
        if( TPSingleton<DisplayManager>.Get( false ).DontLetterboxUntilToldTo )
            TPSingleton<DisplayManager>.Get( false ).SetLetterBoxing();

        KeyboardInputsAllowed = true;

        // Same tri-state rule as the tutorial skip, using the "SkipIntro" pref.
        bool skipIntro = false;
        if( this.CustomDebug.SkipIntro == LogicDebug.E_PlayerPrefBool.UsePlayerPrefs )
        {
            skipIntro = PlayerPrefs.GetInt( "SkipIntro" ) == 1 ? true : false;
        }
        else
        {
            skipIntro = this.CustomDebug.SkipIntro == LogicDebug.E_PlayerPrefBool.ForceTrue;
        }

        // New game: it sends the analytics day event and applies the difficulty's new-game
        // effects. Then it either plays the intro dialogue without waiting for it, or applies
        // quickstart effects, starts the overlay fade, shows quest changes and starts the
        // tutorial.
        if( !TPSingleton<SaveManager>.Get( false )._LoadedGame )
        {
            if( TPSingleton<UnityAnalyticsIntegration>.Get( true ) )
            {
                TPSingleton<UnityAnalyticsIntegration>.Get( false ).SendNewDayEvent();
            }

            DataUsableItemEffectList listEffect = DataLookup.GetEffectsList( this._DifficultySettings.GetNewGameEffectsListId() );
            if( listEffect != null )
                listEffect.Execute( null ); // itemInWhichEffectIsCalled = null

            if( !skipIntro )
            {
                StartCoroutine( FirstDialogue() );
                _initOverlayGO.SetActive( false );
            }
            else
            {
                listEffect = DataLookup.GetEffectsList( "QuickstartEffects" );
                if( listEffect != null )
                    listEffect.Execute( null ); // itemInWhichEffectIsCalled = null

                yield return WaitForNewGameTransition();
                _initOverlayGO.SetActive( false );
                this.DisplayQuestsChangesAnim();
                _tutorial.StartTuto();
            }

            this.ButtonsRef.AdvanceTimeBtn.gameObject.SetActive( true );
        }
        else
        {
            // Loaded game: it reports a checkpoint load when the checkpoint id is not negative,
            // drops the new-game overlay, and hides the init overlay at the black point of a
            // fade-out-then-in.
            if( TPSingleton<SaveManager>.Get( false )._LoadCheckpointID > -1 )
                if( TPSingleton<UnityAnalyticsIntegration>.Get( true ) )
                {
                    TPSingleton<UnityAnalyticsIntegration>.Get( false ).SendCheckpointLoaded();
                }
            _newGameTransitionOverlayGO.SetActive( false );
            StartCoroutine( ScreenFadeOutThenIn( () => { _initOverlayGO.SetActive( false ); } ) );
        }

        TPSingleton<SaveManager>.Get( false ).UnblockSave();

        if( !TPSingleton<SaveManager>.Get( false )._LoadedGame && skipIntro ) // this needs to be at end of load, to make sure everything was loaded normally
            TPSingleton<SaveManager>.Get( false ).Save( !this._DifficultySettings._IronMan, displayFeedback: false );

        // Firing this sets _IsStarted through the listener added in Awake, which enables animated
        // room transitions from now on.
        _OnGameReady.Invoke();
        this._Timer.Started = true;
    }

    /// <summary>
    /// Raised at the end of InitCampEntities, after every entity's HUD is filled.
    /// </summary>
    public event UnityEngine.Events.UnityAction CampEntitiesInited;

    /// <summary>
    /// Created on first access, so listeners can subscribe from Awake before any other
    /// initialisation.
    /// </summary>
    public UnityEngine.Events.UnityEvent _OnGameReady
    {
        get
        {
            if( _onGameReady == null )
                _onGameReady = new UnityEngine.Events.UnityEvent();
            return _onGameReady;
        }
    }

    public bool _IsInited
    {
        get
        {
            return _isInited;
        }
        protected set
        {
            _isInited = value;
        }
    }

    /// <summary>
    /// Returns the Coroutine so callers such as LoadGame can yield until the game-over sequence
    /// ends.
    /// </summary>
    public Coroutine GameOver( float transitionDuration = 1f )
    {
        return StartCoroutine( GameOver_Coroutine( transitionDuration ) );
    }

    protected IEnumerator GameOver_Coroutine( float transitionDuration = 1f )
    {
        // Leaves without doing anything only when loading has not finished and no game-over info
        // is set.
        if( !this._IsInited && !this._GameIsOver )
            yield break;

        if( this._extendedDebug.Logs )
            TPDebug.Log( @"\___ GAME OVER ___/", this );

        // Endings and character data are written into GameOverInfos before SaveGameOver so that
        // they are part of what gets saved.
        TPSingleton<CharactersManager>.Get( false ).ComputeCharactersEndings();
        this.GameOverInfos.CharactersSavedData = TPSingleton<CharactersManager>.Get( false ).GetCharactersSavedData();

        TPSingleton<SaveManager>.Get( false ).SaveGameOver();
        TPSingleton<SaveManager>.Get( false ).SaveGlobal();

        // The checkpoint is deleted for every ending except a bad ending whose cause is "Demo".
        if( this.GameOverInfos.GameOverType != E_GameOverType.BadEnd || this.GameOverInfos.BadEndingCause != "Demo" )
            TPSingleton<SaveManager>.Get( false ).DeleteCurrentCheckpoint();

        // Story achievements are granted only for non-bad endings; a game flag decides which of
        // the two is unlocked.
        if( TPSingleton<SteamStatsAndAchievements>.Get( true ) && this.GameOverInfos.GameOverType != E_GameOverType.BadEnd )
        {
            var poisonFlag = TPSingleton<GameFlags>.Get( false ).GetFlag( "BJORN-POISON" );
            if( poisonFlag != null && poisonFlag.value )
            {
                TPSingleton<SteamStatsAndAchievements>.Get( false ).UnlockAchievement( "Story_02" );
            }
            else
            {
                TPSingleton<SteamStatsAndAchievements>.Get( false ).UnlockAchievement( "Story_01" );
            }
        }

        if( TPSingleton<UnityAnalyticsIntegration>.Get( true ) )
        {
            TPSingleton<UnityAnalyticsIntegration>.Get( false ).SendGameOverEvent();
        }

        // The scene is preloaded but kept inactive until the fade and cleanup are done.
        var operation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync( "GameOver" );
        operation.allowSceneActivation = false;

        // Music fades over the transition time and the ambient snapshot over twice that: with the
        // default 1 second, that is 1 s and 2 s.
        TPSingleton<SoundManager>.Get( false ).FadeMusicAttenuation( 0f, transitionDuration );
        TPSingleton<SoundManager>.Get( false ).TransitionToAudioMixerSnapshot( "No Ambient", 2f * transitionDuration );

        // A demo ending at morning waits for the duration instead of fading the screen.
        if( TPSingleton<DemoManager>.Get( false )._Demo &&
           TPSingleton<DayManager>.Get( false )._DayNumber >= TPSingleton<DemoManager>.Get( false )._DemoEndDay &&
           TPSingleton<DemoManager>.Get( false )._DemoEndTimeOfDay == (int)E_TimeOfDay.Morning )
        {
            yield return new WaitForSeconds( transitionDuration );
        }
        else
        {
            yield return ScreenFade( false, transitionDuration );
        }

        CleanPersistantData();

        operation.allowSceneActivation = true;
    }

    /// <summary>
    /// Starts the intro dialogue and, once it is displayed, starts the new-game overlay fade behind
    /// it without waiting; it then waits for the dialogue to close before the first save and the
    /// tutorial start.
    /// </summary>
    private IEnumerator FirstDialogue()
    {
        string startDialogueTitle = DialogueHelpers.GetConversationTitleFromId( _StartDialogue );
        if( !string.IsNullOrEmpty( startDialogueTitle ) )
        {
            PopupsRef.DialoguePopup.StartDialogue( startDialogueTitle, null );
            yield return PopupsRef.DialoguePopup.WaitForDisplayed();

            StartCoroutine( WaitForNewGameTransition() );
            yield return PopupsRef.DialoguePopup.WaitForClosure();
        }

        TPSingleton<SaveManager>.Get( false ).Save( !this._DifficultySettings._IronMan, displayFeedback: false );
        _tutorial.StartTuto();
        yield break;
    }

    /// <summary>
    /// Starts the overlay's TweenAlpha and returns straight away; without a tween the overlay is
    /// just deactivated.
    /// </summary>
    private IEnumerator WaitForNewGameTransition()
    {
        if( _newGameTransitionOverlayGO == null )
            yield break;

        var tween = _newGameTransitionOverlayGO.GetComponent<TweenAlpha>();
        if( tween == null )
        {
            DeactivateNewGameTransition();
            yield break;
        }

        tween.Play( true );

        yield break;
    }
    public void DeactivateNewGameTransition()
    {
        _newGameTransitionOverlayGO.SetActive( false );
    }

    /// <summary>
    /// Shows the next non-null loading message; for loaded games or with no message array it only
    /// hides the holder. With ["A", null, "B"]: the first call shows A at index 0; the second steps
    /// from 1 to 2 and shows B; the third reaches index 3, logs and keeps B on screen.
    /// </summary>
    public void DisplayNextNewGameLoadingMessage()
    {
        if( _newGameLoadingMessages == null || TPSingleton<SaveManager>.Get( false )._LoadedGame )
        {
            _newGameLoadingMessageHolder.gameObject.SetActive( false );
            return;
        }

        string messageStr = null;

        while( ++_newGameLoadingMessageIndex < _newGameLoadingMessages.Length )
        {
            if( ( messageStr = _newGameLoadingMessages[_newGameLoadingMessageIndex] ) != null )
                break;
        }

        // Once the messages are used up, the index stays at or above the length, so every later
        // call takes this branch.
        if( _newGameLoadingMessageIndex >= _newGameLoadingMessages.Length )
        {
            if( _extendedDebug.Logs )
                Debug.LogWarning( "DisplayNextNewGameLoadingMessage => ALREADY FINISHED", this );

            return;
        }

        _newGameLoadingMessageLbl.text = Localization.Get( messageStr );

        if( _extendedDebug.Logs )
            TPDebug.Log( "DisplayNextNewGameLoadingMessage => " + _newGameLoadingMessageLbl.text, this );

        if( !_newGameLoadingMessageHolder.gameObject.activeSelf )
            _newGameLoadingMessageHolder.gameObject.SetActive( true );
    }

    /// <summary>
    /// Collects the FadingPopup components under the container; GetComponentsInChildren without
    /// arguments leaves out inactive objects. Without a container, _popups stays null.
    /// </summary>
    protected IEnumerator InitPopups()
    {
        if( _popupsContainer != null )
        {
            _popups = (new List<FadingPopup>());

            int pos = 0;
            FadingPopup[] comps = _popupsContainer.GetComponentsInChildren<FadingPopup>();
            for( pos = 0;pos < comps.Length;pos++ )
            {
                _popups.Add( comps[pos] );
            }
        }
        else
        {
            TPDebug.LogWarning( "There is no popups container, one is needed in order to have some functionality", this );
        }

        yield return null;
    }

    // Fills all camp entities HUD
    protected void InitCampEntities()
    {
        var camEntitiesList = this.CampRoom._EntitiesAsCamp;

        for( int i = 0; i < camEntitiesList.Count; ++i )
        {
            CampEntity camEntity = camEntitiesList[i];

            if( camEntity == null )
                continue;

            if( camEntity.gameObject.activeSelf )
            {
                camEntity.CleanAfterFadeIn();
                camEntity.DisplayHudInfo( true );
                camEntity.RefreshOnChange();
            }

            camEntity._OnConditionThresholdReached.AddListener( ()=> CampConditionBtnNotif.Value++ );
        }

        if( this.CampEntitiesInited != null )
            this.CampEntitiesInited.Invoke();
    }

    protected void InitHardcodedFlags()
    {
        this.CampRoom.RefreshAllCampRoomScreenFlags();
        CampHudMiscRef.CharactersSideBar.RefreshDisplayFlag();
    }

    /// <summary>
    /// Null and the current room are ignored; before _IsStarted the value is only stored, and after
    /// it a RoomTransition from the old room is started.
    /// </summary>
    public Room CurrentRoom
    {
        get
        {
            return _currentRoom;
        }
        set
        {
            if( value == _currentRoom || value == null )
                return;

            var oldRoom = _currentRoom;
            _currentRoom = value;

            if( _IsStarted )
                StartCoroutine( RoomTransition( oldRoom, _currentRoom ) );
        }
    }
    public RoomEvent _OnRoomChanged
    {
        get
        {
            if( _onRoomChanged == null )
                _onRoomChanged = new RoomEvent();
            return _onRoomChanged;
        }
    }
    public bool _CurrentRoomIsCampRoom { get { return CurrentRoom != null && CurrentRoom == this.CampRoom; } }

    /// <summary>
    /// Raises the change event on every assignment, even if the value is the same.
    /// </summary>
    public Room CurrentlyExploredRoom
    {
        get
        {
            return _currentlyExploredRoom;
        }
        set
        {
            _currentlyExploredRoom = value;
            _OnCurrentlyExploredRoomChanged.Invoke();
        }
    }
    public UnityEngine.Events.UnityEvent _OnCurrentlyExploredRoomChanged
    {
        get
        {
            if( _onCurrentlyExploredRoomChanged == null )
                _onCurrentlyExploredRoomChanged = new UnityEngine.Events.UnityEvent();
            return _onCurrentlyExploredRoomChanged;
        }
    }

    public CampEntity GetCampEntity( string id )
    {
        if( this.CampRoom == null )
            return null;

        return this.CampRoom.GetCampEntity( id );
    }

    /// <summary>
    /// Fades to black over ScreenFade's default 1.5 s, runs the callback while the screen is black,
    /// then fades back in.
    /// </summary>
    public IEnumerator ScreenFadeOutThenIn( System.Action OnFadeOutFinish )
    {
        yield return StartCoroutine( this.ScreenFade( false ) );

        if( OnFadeOutFinish != null )
            OnFadeOutFinish();

        yield return StartCoroutine( this.ScreenFade( true ) );
    }
    /// <summary>
    /// CameraFade calls OnScreenFadeFinish when it completes; this loop waits on the flag that
    /// callback clears, then runs the optional callback.
    /// </summary>
    public IEnumerator ScreenFade( bool fadeIn, float duration = 1.5f, System.Action OnFadeFinish = null )
    {
        _isScreenFading = true;
        CameraFade.StartAlphaFade( Color.black, fadeIn, duration, 0f, OnScreenFadeFinish, true );

        while( _isScreenFading )
            yield return null;

        if( OnFadeFinish != null )
            OnFadeFinish();
    }
    public void OnScreenFadeFinish()
    {
        _isScreenFading = false;
    }

    /// <summary>
    /// Blocks input and raises the overlay, hides the actions popup, then fades out unless instant.
    /// It closes the old room, updates the camp flag, opens the new room and raises _OnRoomChanged,
    /// then waits for the room to finish opening. Last it fades back in unless instant and restores
    /// input.
    /// </summary>
    public IEnumerator RoomTransition( Room oldRoom, Room newRoom, bool instant = false )
    {
        RoomIsLoaded = false;
        KeyboardInputsAllowed = false;

        _absoluteOverlayGO.SetActive( true );

        PopupsRef.CActionsPopup.Hide();

        if( !instant )
        {
            TPSingleton<SoundManager>.Get( false ).TransitionToAudioMixerSnapshot( "No Ambient", 1f );
            yield return ScreenFade( false, _roomTransitionDuration );
        }

        if( oldRoom != null )
            oldRoom.Close();

        var flag = TPSingleton<GameFlags>.Get( false ).GetFlag( "MISC_CurrentRoomIsCamp" );
        if( flag != null )
        {
            // Reads _currentRoom rather than the parameter; both the setter and LoadGame set the
            // field before starting this coroutine.
            flag.value = _currentRoom == this.CampRoom;
        }

        newRoom.Open();
        _OnRoomChanged.Invoke( newRoom );

        // Entering the room that was being explored clears CurrentlyExploredRoom, which raises its
        // change event.
        if( CurrentlyExploredRoom == newRoom )
        {
            CurrentlyExploredRoom = null;
        }

        yield return newRoom.WaitUntilRoomIsOpen();

        RoomIsLoaded = true;

        if( !instant )
        {
            TPSingleton<SoundManager>.Get( false ).TransitionToAudioMixerSnapshot( "Normal", 0.5f );
            yield return ScreenFade( true, _roomTransitionDuration );
        }

        _absoluteOverlayGO.SetActive( false );

        KeyboardInputsAllowed = true;
    }

    public void HideAllPopups()
    {
        for( int i = 0; i < _popups.Count; i++ )
            _popups[i].Hide();

        PopupsRef.CActionsPopup.Hide();
        PopupsRef.OptionsPopup.Hide();

        PopupsRef.PausePopup_GC.Hide();
    }

    /// <summary>
    /// Options, pause and actions popups are checked one by one because they may be outside the
    /// container that filled _popups.
    /// </summary>
    public bool IsAnyPopupVisible
    {
        get
        {
            if( PopupsRef.OptionsPopup._Visible )
                return true;
            if( PopupsRef.PausePopup_GC._Visible )
                return true;
            if( PopupsRef.CActionsPopup._Visible )
                return true;

            for( int i = 0; i < _popups.Count; i++ )
            {
                if( _popups[i]._Visible )
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Matches by GameObject name with "Popup" appended: the id "Map" finds an object named
    /// "MapPopup". It returns the first match, or null when there is none.
    /// </summary>
    public FadingPopup GetPopupById( string id )
    {
        string idStr = id + "Popup";

        for( int i = 0; i < _popups.Count; i++ )
        {
            if( idStr == _popups[i].name )
                return _popups[i];
        }

        return null;
    }

    /// <summary>
    /// Enabling is ignored outside the camp room and everything is ignored before loading ends. The
    /// object is always deactivated first, so enabling an already active one runs its disable and
    /// enable callbacks again.
    /// </summary>
    public void EnableAllARH( bool doEnable )
    {
        if( this.CurrentRoom != this.CampRoom && doEnable )
            return;

        if( !_IsInited )
            return;

        this.CampHudMiscRef.AllArh.SetActive( false );

        if( doEnable )
            this.CampHudMiscRef.AllArh.SetActive( true );
    }


    public void PlaySaveGameAnim()
    {
        StartCoroutine( PlayAnim( this.PlaySaveGameAnimCoroutine() ) );
    }

    public void DisplayQuestsChangesAnim()
    {
        StartCoroutine( PlayAnim( this.PlayQuestsChangeAnimCoroutine() ) );
    }

    /// <summary>
    /// Waits until no other routine holds the slot, then runs this one and frees the slot when it
    /// ends.
    /// </summary>
    public IEnumerator PlayAnim( IEnumerator routine )
    {
        while( this._currentlyDisplayingAnim != null )
        {
            yield return null;
        }
        this._currentlyDisplayingAnim = StartCoroutine( routine );
        yield return this._currentlyDisplayingAnim;
        this._currentlyDisplayingAnim = null;
    }

    /// <summary>
    /// Plays the save feedback display and then resets it to its hidden state.
    /// </summary>
    protected IEnumerator PlaySaveGameAnimCoroutine()
    {
        if( this._saveGameFeedbackAnim != null )
        {
            yield return this._saveGameFeedbackAnim.Display( true );
            this._saveGameFeedbackAnim.SetState( false );
        }
    }

    /// <summary>
    /// Quest changes are not shown once the game is over.
    /// </summary>
    protected IEnumerator PlayQuestsChangeAnimCoroutine()
    {
        if( !this._GameIsOver && this._questHudDisplay != null )
            yield return this._questHudDisplay.DisplayQuestsChanges();
    }
    
    public DataSkillCategory[] _SkillCategories { get { return _skillCategories; } }
    public DataCampEntityCondition _DataCampEntityCondition { get { return _dataCampEntityCondition; } }
    public Animosity _Animosity { get { return _animosity; } }
    public DifficultySettings _DifficultySettings { get { return _difficultySettings; } }

    #region LogicDebug
    /// <summary>
    /// Inspector debug settings; the tri-state enum lets SkipIntro and SkipTuto either follow
    /// player prefs or be forced.
    /// </summary>
    [System.Serializable]
    public class LogicDebug 
    {
        public bool GraphsOnStart          = true;
        public bool InputsOnStart          = true;
        public bool FPSOnStart             = true;
        public bool KeepDebugPanelWhenDbgModeIsOff = true; // using this requires that the debug panel cannot be turned off from non-dbg menus (e.g : in main menu)
        public enum E_PlayerPrefBool
        {
            UsePlayerPrefs,
            ForceTrue,
            ForceFalse
        }
        public E_PlayerPrefBool SkipIntro  = E_PlayerPrefBool.UsePlayerPrefs;
        public E_PlayerPrefBool SkipTuto   = E_PlayerPrefBool.UsePlayerPrefs;
        public Color DebugColor;
        public GameObject DebugPanelGo;
        public bool ironMan;
        /// <summary>
        /// Read only by the SetDifficulty and SetAnimosity context-menu commands below.
        /// </summary>
        public int difficulty = 1;
        public ObdeVo.FatalErrorPopup FatalErrorPopup;
        public float animosity;

        [Tooltip( "Should we end game when a main Character die. Used only for debuging, delete this for build !!" )]
        public bool GameOverWhenMainCharacterDie;
    }
    public LogicDebug CustomDebug;

    public DebugTimer _Timer { get { return this._timer; } }
    /// <summary>
    /// Stopped while options are open and started at the end of LoadGame; ScrollLock prints it as
    /// an error log.
    /// </summary>
    protected DebugTimer _timer = new DebugTimer();

    /// Goes back to main menu
    public void Quit()
    {
        // Always routes through the loading screen with the main menu as its target. It saves
        // first unless the load failed, the game is over or a battle manager exists. Persistent
        // data is cleaned at once, before the fade completes.
        PlayerPrefs.SetString( "SceneToLoad", "MainMenu" );
        if( !TPSingleton<SaveManager>.Get( false )._LoadFailed && !this._GameIsOver && TPSingleton<ObdeVo.Battle.BattleManager>.Get( true ) == null )
        {
            TPSingleton<SaveManager>.Get( false ).Save( false, false );
        }
        CameraFade.StartAlphaFade( Color.black, false, 1f, 0.5f, OnFadeOutToChangeSceneFinished, true );
        CleanPersistantData();
    }

    /// <summary>
    /// Waits one frame so objects released this frame can be unloaded.
    /// </summary>
    public IEnumerator UnloadUnusedAssetsAfterOneFrame()
    {
        yield return _waitForOneFrame;
        Resources.UnloadUnusedAssets();
    }

    protected void OnDestroy()
    {
        _tutorial.OnDestroy();
    }

    /// <summary>
    /// Clears static quest data and the achievement session; both Quit and GameOver_Coroutine call
    /// it before leaving the scene.
    /// </summary>
    protected void CleanPersistantData()
    {
        ObdeVo.DataQuests.Clear();

        if( TPSingleton<SteamStatsAndAchievements>.Get( true ) )
        {
            TPSingleton<SteamStatsAndAchievements>.Get( false ).CleanStatsAndAchievementsForGameSession();
        }
    }

    // used from UIButton's component calls
    public void OnClickBackToCampBtn()
    {        
        // Assigning StartRoom goes through the CurrentRoom setter, so this does nothing if the
        // player is already there.
        TPSingleton<Logic>.Get( false ).CurrentRoom = TPSingleton<Logic>.Get( false ).StartRoom;
    }

    // used from UIButton's component calls
    public void OnMainMenuBtnClicked()
    {        
        Quit();
    }

    public void OnOptionsBtnClicked()
    {        
        PopupsRef.OptionsPopup.Display();
    }

    public void OnFadeOutToChangeSceneFinished()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene( "LoadingScreen" );
    }

    private void OnCharacterDeath( CharacterEntity character )
    {
        CampHudMiscRef.CharactersSideBar.RemoveEntry( character );
    }

    private void OnCharacterAdd( CharacterEntity character )
    {
        // The second argument is true only while loading has not finished.
        CampHudMiscRef.CharactersSideBar.AddEntry( character, !TPSingleton<Logic>.Get( false )._IsInited );
    }

    /// <summary>
    /// Function-key cheats available when debug inputs are on; F8 and F9 add -100 or +100 to every
    /// skill of every character.
    /// </summary>
    protected override void DebugInputs()
    {
        base.DebugInputs();

        // FPS
        if( Input.GetKeyDown( KeyCode.F10 ) )
            TPDebug.ToggleFPS();

        // Logs
        if( Input.GetKeyDown( KeyCode.F11 ) )
            TPDebug.ToggleAllLogs();

        // HUD toggle
        if( Input.GetKeyDown( KeyCode.F1 ) )
            TPSingleton<HudDisplayManager>.Get( false ).EnableHUDCompletely( !TPSingleton<HudDisplayManager>.Get( false )._IsHUDenabled, null, -1f );

        // DEBUG CONSOLE
        if( Input.GetKeyDown( KeyCode.F2 ) && TPSingleton<DebugConsole>.Get( true ) != null )
            TPSingleton<DebugConsole>.Get( false ).Display = !TPSingleton<DebugConsole>.Get( false ).Display;

        // Give all items
        if( Input.GetKeyDown( KeyCode.F3 ) )
        {
            TPSingleton<Inventory>.Get( false ).DBG_GiveAllItems();
            TPSingleton<WaterSupplies>.Get( false ).DBG_AddPotableWater();
            TPSingleton<WaterSupplies>.Get( false ).DBG_AddNonPotableWater();
        }

        // Random characters
        if( Input.GetKeyDown( KeyCode.F4 ) )
        {
            TPSingleton<CharactersManager>.Get( false ).DBG_RandomCharacters();
        }


        // Explore all rooms
        if( Input.GetKeyDown( KeyCode.F5 ) )
        {
            TPSingleton<LevelData>.Get( false ).UnlockAllRooms();
        }

        if( Input.GetKeyDown( KeyCode.F6 ) )
        {
            DBG_ToggleCharactersStatesCantChangeCheats();
        }

        if( Input.GetKeyDown( KeyCode.F7 ) )
        {            
            DataCraftingRecipes.DBG_CraftAllRecipes();
        }

        if( Input.GetKeyDown( KeyCode.F8 ) )
        {
            TPSingleton<CharactersManager>.Get( false ).DBG_AddToAllSkillsValuesForAllCharacters( -100f );
        }

        if( Input.GetKeyDown( KeyCode.F9 ) )
        {
            TPSingleton<CharactersManager>.Get( false ).DBG_AddToAllSkillsValuesForAllCharacters( 100f );
        }

        if( Input.GetKeyDown( KeyCode.ScrollLock ) )
        {
            UnityEngine.Debug.LogError( _Timer.ToString() );
        }
    }
    
    /// <summary>
    /// Without keeping the panel, it follows debug mode; when kept, only the version label turns
    /// red in debug mode and white otherwise.
    /// </summary>
    private void OnDebugModeEnabled( bool enabled )
    {
        if( CustomDebug.DebugPanelGo == null )
            return;

        if( !CustomDebug.KeepDebugPanelWhenDbgModeIsOff ) 
        {
            CustomDebug.DebugPanelGo.SetActive( enabled );
        }
        else
        {
            var version = CustomDebug.DebugPanelGo.GetComponentInChildren<TPGameVersion>();
            if( version != null )
                version.Color = enabled ? Color.red : Color.white;
        }
    }

    public void DBG_EnableCharactersStatesCantChangeCheats( bool enable )
    {
        for( int i = 0; i < TPSingleton<CharactersManager>.Get( false )._Characters.Count; i++ )
        {
            if( TPSingleton<CharactersManager>.Get( false )._Characters[i] != null )
                TPSingleton<CharactersManager>.Get( false )._Characters[i].CustomDebug.Cheat_StatesCantChange = enable;
        }
    }

    public void DBG_ToggleCharactersStatesCantChangeCheats()
    {
        // The first character's current cheat state decides the new value, which is then applied
        // to all characters.
        bool b = !TPSingleton<CharactersManager>.Get( false )._Characters[ 0 ].CustomDebug.Cheat_StatesCantChange;
        DBG_EnableCharactersStatesCantChangeCheats( b );
    }

    /// <summary>
    /// Applies the same quickstart effect list that LoadGame uses when the intro is skipped.
    /// </summary>
    [ContextMenu( "GiveStartResources" )]
    private void GiveStartResources()
    {
        DataUsableItemEffectList listEffect = DataLookup.GetEffectsList( "QuickstartEffects" );
        if( listEffect == null )
        {
            TPDebug.LogError( "EffectList used for debug with start resources isn't correct", this );
            return;
        }
        listEffect.Execute( null ); // itemInWhichEffectIsCalled = null
        TPDebug.Log( "Given Start Resources !", this );
    }

    [ContextMenu( "SetDifficulty" )]
    private void SetDifficultyDbg()
    {
        _difficultySettings.Init( this.CustomDebug.difficulty, this.CustomDebug.ironMan );
    }

    [ContextMenu( "SetAnimosity" )]
    private void SetAnimosityDbg()
    {
        _Animosity.Value = this.CustomDebug.animosity;
    }

    /// <summary>
    /// The fatal error popup is reached through the debug settings object, so that reference must
    /// be set even in release scenes.
    /// </summary>
    public void DisplayFatalErrorPopup( string message, ObdeVo.FatalErrorPopup.E_ActionOnHide actionOnHide )
    {
        this.CustomDebug.FatalErrorPopup.Display( message, actionOnHide );
    }

    #endregion
}
