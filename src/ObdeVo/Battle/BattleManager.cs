/*
 * Runs a turn-based battle between two grounds: it builds both sides' characters, then repeats
 * rounds of turns, routes hover and click input into skill targeting, and ends with an
 * announcement, stats and either a result popup or a game over. Awake reads battle data and
 * settings, and Start creates the characters and starts the loop. StartTurn and StartCharacterTurn
 * form the loop, working through the shared _orderedCharacters list until it is empty and then
 * starting a new round. OnCharacterDied calls FinishBattle once a ground is empty. FinishBattle
 * stops the stored loop coroutine. Weather, time of day and effect sounds are looked up by enum
 * index in serialized tables.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using CydaRex;

using UnityEngine.Events;
using UnityStandardAssets.ImageEffects;
using SpriterDotNetUnity;
namespace ObdeVo.Battle
{
    /// <summary>
    /// Singleton scene controller. Awake must run before Start, because InitPlayers reads
    /// _battleData, which is filled in Awake from the launcher.
    /// </summary>
    public class BattleManager : TPSingleton<BattleManager>
    {
        [Header("Temporalization")]
        [SerializeField]
        protected float _newCharTurnDelay = 0.6f;
        [SerializeField]
        protected float _timerBeforeBattleEndPopup = 1f;
        [SerializeField]
        [Tooltip("The serialized value is only used in prod environment, otherwise this is overriden by the value coming from Game")]
        protected int _timeOfDay = 1;
        [SerializeField]
        protected DataWeatherVisuals[] _weatherVisuals = new DataWeatherVisuals[4];

        /// <summary>
        /// Index 0 serves player 1 and index 1 serves player 2. The same mapping is used in
        /// InitPlayer and OnCharacterDied, and StartTurn runs them in that order.
        /// </summary>
        protected ReinforcementManager[] _reinforcementManagers = new ReinforcementManager[] { new ReinforcementManager(), new ReinforcementManager() };
        protected DataBattle _battleData;

        /// <summary>
        /// Characters created for each side at init. This class only adds to these lists and never
        /// removes from them, so dead characters stay listed and spawned reinforcements are not
        /// added.
        /// </summary>
        protected List<BattleCharacter> _player1Characters = new List<BattleCharacter>();
        protected List<BattleCharacter> _player2Characters = new List<BattleCharacter>();
        /// <summary>
        /// Characters still to act in the current round, sorted by initiative. Entries are removed
        /// as they play or are found dead, and the round ends when the list is empty.
        /// </summary>
        protected List<BattleCharacter> _orderedCharacters;
        protected BattleCharacter _currentCharacter;

        protected DataBattleSkill _selectedSkill;

        protected BattleCharacter _hoveredCharacter;
        /// <summary>
        /// Set while a non-instant skill is selected and holds the characters it can target. Null
        /// means no targeting is in progress, which _IsInfoInputAllowed also depends on.
        /// </summary>
        protected List<BattleCharacter> _targetableCharacters;

        protected float _overallSpeedMult;
        FloatEvent _onOverallSpeedMultChanged;
        /// <summary>
        /// The settings listener is kept in a field so that OnDestroy can remove the same delegate
        /// instance. A fresh lambda there would not match and would stay registered.
        /// </summary>
        protected UnityAction<float> _overallSpeedMultChangeAction;

        protected bool _isActionInputAllowed;
        protected bool _blockAllInput;

        protected Coroutine _battleLoopCoroutine;

        /// <summary>
        /// Holds the id of the announcement animation being waited on.
        /// PlayStartOrEndOfBattleAnnouncement waits until the animation-finished callback sets it
        /// back to null.
        /// </summary>
        protected string _waitingForAnnouncementAnimFinishedName;
        /// <summary>
        /// Handshake between Start and an outside StartBattle call. Whichever of the two runs first
        /// only sets this flag, and the second one actually starts the battle.
        /// </summary>
        protected bool _readyToStartBattle;

        /// <summary>
        /// Mirrors the sticky character info setting. When true, clicking a character keeps its
        /// info shown after the cursor leaves it.
        /// </summary>
        protected bool _keepCharacterInfoDisplayedOnClick;
        protected bool _keepCharacterInfoDisplayedOnHoverOut;


        [Header("Grounds")]
        [SerializeField]
        protected BattleGround _player1Ground;
        [SerializeField]
        protected BattleGround _player2Ground;

        [Header("UI")]
        [SerializeField]
        protected UsedSkillDisplay _usedSkillDisplay;
        [SerializeField]
        protected SelectedCharacterInfoDisplay _selectedCharInfoDisplay;
        [SerializeField]
        protected TurnOrderDisplay _turnOrderDisplay;
        [SerializeField]
        protected TPAnimatedDisplay _characterHudsPanelAnim;
        [SerializeField]
        protected GameObject _characterHudContainer;
        [SerializeField]
        protected CharacterHud _characterHudRefToInstantiate;
        [Space]
        [SerializeField]
        [Tooltip("we use this to only enable the UITooltip if there is no Logic singleton (aka no Game scene already loaded) otherwise there is already one!")]
        protected GameObject _uiTooltipHolder;
        [SerializeField]
        [Space]
        protected GameObject _tutoHolder;

        [Header("Common Skills")]
        public DataBattleSkill _moveDataSkill;
        public DataBattleSkill _endTurnDataSkill;

        [Header("Sound")]
        [SerializeField]
        protected DataAudioClipTable _effectsSfxClips;
        [SerializeField]
        protected UIPlaySound _newCharacterTurnPlaySound;
        [SerializeField]
        protected UIPlaySound _charClickedPlaySound;
        [SerializeField]
        protected UIPlaySound _charHoveredPlaySound;
        [SerializeField]
        protected UIPlaySound _battleStartPlaySound;
        [SerializeField]
        protected UIPlaySound _victoryPlaySound;
        [SerializeField]
        protected UIPlaySound _defeatPlaySound;

        [Header("End of Battle")]
        [SerializeField]
        protected TPAnimatedDisplay _battleFinishedPanelAnim;
        [SerializeField]
        protected UILabel _battleResultLbl;
        [SerializeField]
        protected SpriterDotNetBehaviour _battleStartFinishedAnnouncement;
        [SerializeField]
        protected BattleEndPopup _battleEndPopup;

        [Header("Weather")]
        [SerializeField]
        [Tooltip("The serialized value is only used in prod environment, otherwise this is overriden by the value coming from Game")]
        protected E_Weather _weather;
        [SerializeField]
        protected AmplifyColorEffect _colorCorrection;
        [SerializeField]
        protected SpriteRenderer _sky;
        [SerializeField]
        protected Bloom _droughtBloom;
        [SerializeField]
        protected AudioSource _weatherAmbientSource;
        [Space(15)]
        [SerializeField]
        protected Camera[] _camsToFeedToDisplayManager;

        [SerializeField]
        protected UIButton _optionsBtn;


        /// <summary>
        /// Cached wait object, rebuilt whenever the speed multiplier changes, so each turn does not
        /// allocate a new one.
        /// </summary>
        protected WaitForSeconds _newCharTurnWait;


        [Space(10)]
        public BattleManagerDebug DbgDataBattleManager;
        [System.Serializable]
        public class BattleManagerDebug
        {
            public UIRoot UIRoot;
            public string[] _player1Characters;
            public string[] _player2Characters;

            public bool DisplayStrategyGUI = true;

            WeatherEvent _onWeatherChanged;

            /// <summary>
            /// Wraps each id string of the chosen side in a DataBattleCharacterInfos, keeping their
            /// order. An empty array gives an empty list.
            /// </summary>
            public List<DataBattleCharacterInfos> GenerateDataBattleCharacterInfosList(bool player1)
            {
                List<DataBattleCharacterInfos> tmpList = new List<DataBattleCharacterInfos>();
                string[] tmpDbgArray = player1 ? _player1Characters : _player2Characters;
                for (int i = 0; i < tmpDbgArray.Length; i++)
                {
                    tmpList.Add(new DataBattleCharacterInfos(tmpDbgArray[i]));
                }
                return tmpList;
            }

            /// <summary>
            /// Created lazily on first access, so callers never get null.
            /// </summary>
            public WeatherEvent _OnWeatherChanged { get { if (_onWeatherChanged == null) { _onWeatherChanged = new WeatherEvent(); } return _onWeatherChanged; } }
        }

        /// <summary>
        /// Sets up scene state that depends on which singletons already exist, then subscribes to
        /// settings changes. The speed listener is added before the multiplier is assigned, so the
        /// assignment triggers InitBattleFeedbacksSpeedDependantStuff and _newCharTurnWait exists
        /// before the first turn.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // ONLY IF WE START FROM THE BATTLE SCENE (DEBUG MODE):
            _uiTooltipHolder.SetActive(!Logic.Get(true));
            if (GameFlags.Get(true))
            {
                _tutoHolder.SetActive(true);
            }

            // Without a launcher _battleData stays null, and every later step falls back to the
            // debug character lists and the serialized weather and time of day.
            if (BattleLauncher.Get(true))
            {
                _battleData = BattleLauncher.Get()._BattleData;
            }

            // The announcement object starts hidden. It is shown only while an announcement plays,
            // and its finished event drives the wait in PlayStartOrEndOfBattleAnnouncement.
            if (_battleStartFinishedAnnouncement != null)
            {
                _battleStartFinishedAnnouncement.gameObject.SetActive(false);
                _battleStartFinishedAnnouncement.Animator.AnimationFinished += OnStartOrEndOfBattleAnnouncementAnimFinished;
            }

            InitOptionsPopupAndBtn();
            InitWeatherAndDaytime();

            SettingsManager.Get()._OnBattleStickyCharInfoSettingChanged.AddListener(EnableStickyCharInfo);
            _keepCharacterInfoDisplayedOnClick = SettingsManager.Get()._BattleStickyCharInfo;
            // Every change of the feedback speed setting goes through the _OverallSpeedMult
            // setter, which fires _OnOverallSpeedMultChanged.
            SettingsManager.Get()._OnBattleFeedbacksSpeedSettingChanged.AddListener(_overallSpeedMultChangeAction = v => _OverallSpeedMult = v);

            _OnOverallSpeedMultChanged.AddListener(InitBattleFeedbacksSpeedDependantStuff);
            _OverallSpeedMult = SettingsManager.Get()._BattleFeedbacksSpeedMult;
        }
        

        /// <summary>
        /// Creates both sides, then starts the battle right away when there is no launcher or when
        /// StartBattle has already been called. Otherwise it only marks readiness, and the
        /// launcher's later StartBattle call starts the battle.
        /// </summary>
        protected void Start()
        {
            
            InitPlayers();
            // in dev only :
            if (BattleLauncher.Get(true) == null || _readyToStartBattle)
            {
                _readyToStartBattle = true;
                StartCoroutine(StartBattle());
            }
            else
            {
                _readyToStartBattle = true;
            }

            // The extra cameras are only handed to DisplayManager when the Logic singleton is
            // present.
            if (Logic.Get(true) != null &&
                _camsToFeedToDisplayManager != null && _camsToFeedToDisplayManager.Length > 0)
            {
                DisplayManager.Get().SetupAdditionalCameras(_camsToFeedToDisplayManager);
            }
        }
        /// <summary>
        /// Runs the base update, two debug hotkeys, and then the per-frame input handling.
        /// </summary>
        protected override void Update()
        {
            base.Update();

            // Reset the DisplayManager cameras
            if (!Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.D))
            {
                DisplayManager.Get().SetupAdditionalCameras(_camsToFeedToDisplayManager);
            }

            // Deactivate all inputs
            if (Logic.Get(true) == null && Input.GetKeyDown(KeyCode.Pause))
            {
                TPDebug.ToggleAllInputs();
            }

            ProcessUserInput();
        }

        /// <summary>
        /// Removes the listeners added in Awake and InitOptionsPopupAndBtn. The singletons are
        /// fetched with the tolerant Get(true) first, since they may already be gone at teardown.
        /// </summary>
        protected void OnDestroy()
        {
            if (SettingsManager.Get(true))
            {
                SettingsManager.Get()._OnBattleStickyCharInfoSettingChanged.RemoveListener(EnableStickyCharInfo);
                SettingsManager.Get()._OnBattleFeedbacksSpeedSettingChanged.RemoveListener(_overallSpeedMultChangeAction);
            }

            if (Logic.Get(true) && Logic.Get().PopupsRef.OptionsPopup != null)
            {
                Logic.Get().PopupsRef.OptionsPopup.Events.OnDisplay.RemoveListener(BlockAllInputs);
                Logic.Get().PopupsRef.OptionsPopup.Events.OnHide.RemoveListener(UnBlockAllInputs);
            }

            _OnOverallSpeedMultChanged.RemoveListener(InitBattleFeedbacksSpeedDependantStuff);
        }

        #region Init
        

        /// <summary>
        /// Creates both sides before the cross-ground pass, because each side's passives strip
        /// buffs from the other side's characters, so both lists must be filled first. The HUD
        /// coroutine then shows the HUDs created for them.
        /// </summary>
        void InitPlayers()
        {
            InitPlayer(true);
            InitPlayer(false);

            ApplyInitialCrossGroundEffects(_player1Characters, _player2Characters);
            ApplyInitialCrossGroundEffects(_player2Characters, _player1Characters);

            StartCoroutine(DisplayCharacterHuds(true, true));
        }

        /// <summary>
        /// Fills one side's character list from battle data, or from the debug lists when there is
        /// no battle data, then initializes that side's reinforcement manager. A missing ground or
        /// list is logged and leaves the side empty.
        /// </summary>
        void InitPlayer(bool player1)
        {
            BattleGround battleGround = player1 ? _player1Ground : _player2Ground;
            if (battleGround == null)
            {
                TPDebug.LogError("BattleGround is null. Can't work that way...", this);
                return;
            }
            List<DataBattleCharacterInfos> charactersInfos;
            if (_battleData != null)
            {
                charactersInfos = player1 ? _battleData._Player1Characters : _battleData._Player2Characters;
            }
            else
            {
                charactersInfos = DbgDataBattleManager.GenerateDataBattleCharacterInfosList(player1);
            }


            if (charactersInfos == null)
            {
                TPDebug.LogError("BattleCharacter list is null. Can't work that way...", this);
                return;
            }
            List<BattleCharacter> characters = player1 ? _player1Characters : _player2Characters;

            BattleCharacter newCharacter;
            // Characters that cannot be created (no free lane or an unknown prefab) are skipped,
            // so the list can be shorter than the infos list.
            for (int i = 0; i < charactersInfos.Count; i++)
			{
			    newCharacter = CreateCharacter(charactersInfos[i], battleGround);
                if (newCharacter != null)
                {
                    characters.Add(newCharacter);
                }
			}

            // Init is called with each character in order while the side's manager reports
            // _Initialized as false. Once it reports true, later characters are skipped.
            for (int i = 0; i < characters.Count; i++)
			{
                if (characters[i] != null)
                {
                    if (!_reinforcementManagers[(player1 ? 0 : 1)]._Initialized)
                    {
                        _reinforcementManagers[(player1 ? 0 : 1)].Init(characters[i]);
                    }
                }
			}
        }

        /// <summary>
        /// Returns null, without loading anything, when the ground has no empty lane. Otherwise it
        /// looks for the prefab under the PC folder first and then the NPC folder, instantiates it,
        /// gives it its side (true for player 1's ground) and places it on the ground, in targetRow
        /// if one is given.
        /// </summary>
        BattleCharacter CreateCharacter(DataBattleCharacterInfos characterInfo, BattleGround battleground, E_BattleRow targetRow = E_BattleRow.None)
        {
            List<BattleLane> emptyLanes = battleground._EmptyLanes;
            if (emptyLanes == null || emptyLanes.Count == 0)
            {
                return null;
            }

            BattleCharacter newChar = Resources.Load<BattleCharacter>("Prefabs/Battle/Characters/PC/" + characterInfo._CharacterID);
            if (newChar == null)
            {
                newChar = Resources.Load<BattleCharacter>("Prefabs/Battle/Characters/NPC/" + characterInfo._CharacterID);
            }

            if (newChar != null)
            {
                newChar = Instantiate(newChar);
                newChar.MaskInfos(characterInfo);
                newChar.Init(battleground == _player1Ground);
                battleground.AddCharacter(newChar, targetRow);
            }
            else
            {
                Debug.LogErrorFormat(this, "BattleCharacter {0} not found", characterInfo._CharacterID);
            }
            return newChar;
        }

        /// <summary>
        /// Spawns a character (Plunderer if no id given)
        /// </summary>
        /// <param name="battleground"> the character will be spawned in this battleground (player 2's if not given) </param>
        public IEnumerator SpawnCharacter(string charId = null, BattleGround battleground = null, E_BattleRow targetRow = E_BattleRow.None)
        {
            // Passing nothing spawns the fixed default id on player 2's ground.
            if (battleground == null) { battleground = _player2Ground; }
            if (string.IsNullOrEmpty(charId)) { charId = "Plunderer"; }
            BattleCharacter character = CreateCharacter(new DataBattleCharacterInfos(charId), battleground, targetRow);
            if (character != null)
            {
                // The new character starts 7 units left of its slot in local x. It stays there
                // while the used-skill banner plays, then GoToSlotAfterSpawnAnim is awaited before
                // the HUDs are refreshed.
                character._transform.localPosition += new Vector3(-7f, 0f, 0f);
                yield return _UsedSkillDisplay.StartCoroutine(_UsedSkillDisplay.Display(Localization.Get("BattlePassive_Triggered_Bjorn")));

                yield return character.GoToSlotAfterSpawnAnim();
                StartCoroutine(DisplayCharacterHuds(true, true));
            }
            yield break;
        }

        /// <summary>
        /// For each source character whose passive carries a BlockTraits flag, permanent buffs are
        /// removed from every character on the target side. An empty flag value removes all of
        /// them, and otherwise only buffs whose _Type name equals the flag text exactly are
        /// removed, for example a value "Fire" matches only buffs whose type name is "Fire".
        /// </summary>
        void ApplyInitialCrossGroundEffects(List<BattleCharacter> sourceGroundCharacters, List<BattleCharacter> targetGroundCharacters)
        {
            for (int i = 0; i < sourceGroundCharacters.Count; i++)
            {
                if (sourceGroundCharacters[i]._Passive != null)
                {
                    DataBattlePassive.StringFlag blockTraitsFlag = sourceGroundCharacters[i]._Passive.GetStringFlag(E_BattlePassiveFlagID.BlockTraits_Type);
                    if (blockTraitsFlag != null)
                    {
                        for (int j = 0; j < targetGroundCharacters.Count; j++)
                        {
                            if (string.IsNullOrEmpty(blockTraitsFlag._Value))
                            {
                                targetGroundCharacters[j].RemovePermanentBuffs(x => true);
                            }
                            else
                            {
                                targetGroundCharacters[j].RemovePermanentBuffs(x => x._Type.ToString() == blockTraitsFlag._Value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opening the options popup blocks all battle input and hiding it unblocks it. Without
        /// Logic, the options button is hidden instead of wired.
        /// </summary>
        void InitOptionsPopupAndBtn()
        {
            if (Logic.Get(true) && Logic.Get().PopupsRef.OptionsPopup != null)
            {
                Logic.Get().PopupsRef.OptionsPopup.Events.OnDisplay.AddListener(BlockAllInputs);
                Logic.Get().PopupsRef.OptionsPopup.Events.OnHide.AddListener(UnBlockAllInputs);
            }
            if (_optionsBtn != null)
            {
                if (Logic.Get(true) != null)
                {
                    _optionsBtn.onClick.Add(new EventDelegate(Logic.Get().OnOptionsBtnClicked));
                }
                else
                {
                    _optionsBtn.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Divides the base delay by the multiplier. A multiplier of 2 turns 0.6 seconds into 0.3
        /// seconds, and 0.5 turns it into 1.2 seconds.
        /// </summary>
        protected void InitBattleFeedbacksSpeedDependantStuff(float feedbacksSpeedMult)
        {
            _newCharTurnWait = new WaitForSeconds(_newCharTurnDelay / feedbacksSpeedMult);
        }
        #endregion

        #region Gameplay Loop
        /// <summary> 
        /// Has to be wrapped in CoroutineSpinner ! 
        /// </summary>
        public IEnumerator StartBattle()
        {
            // First caller loses: when Start has not run yet, this only raises the flag, and Start
            // then launches the battle itself.
            if (!_readyToStartBattle) 
            { 
                _readyToStartBattle = true; yield break; 
            }

            // The announcement runs in parallel with the first round, and the loop handle is
            // stored so FinishBattle can stop it.
            StartCoroutine(PlayStartOrEndOfBattleAnnouncement(true));
            _battleLoopCoroutine = StartCoroutine(StartTurn());
            yield break;
        }

        /// <summary>
        /// Appends both grounds' characters to _orderedCharacters and sorts them by descending
        /// _InitWithOffsets. Ties are decided by a coin flip on each comparison. The method does
        /// not clear the list first, and StartTurn calls it only after the previous round has
        /// emptied it. For example, initiatives 5, 3 and 5 give the two 5s first, in random order,
        /// and then the 3.
        /// </summary>
        public void ComputeCharactersOrder()
        {
            if (_orderedCharacters == null) { _orderedCharacters = new List<BattleCharacter>(); }
            _orderedCharacters.AddRange(_player1Ground._Characters);
            _orderedCharacters.AddRange(_player2Ground._Characters);
            _orderedCharacters.Sort((char1, char2) =>
            {
                if (char1._InitWithOffsets > char2._InitWithOffsets)
                {
                    return -1;
                }
                else if (char1._InitWithOffsets < char2._InitWithOffsets)
                {
                    return 1;
                }

                if (char1 == char2)
                {
                    return 0;
                }

                return Random.value >= 0.5f ? -1 : 1;
            });
        }
        /// <summary>
        /// Adds a HUD as a child of the container and strips the clone suffix from its name.
        /// Returns null when either the prefab reference or the container is unset.
        /// </summary>
        public CharacterHud GenerateCharacterHud()
        {
            if (_characterHudRefToInstantiate != null && _characterHudContainer != null)
            {
                CharacterHud hud = NGUITools.AddChild(_characterHudContainer, _characterHudRefToInstantiate.gameObject).GetComponent<CharacterHud>();
                TPHelpers.RemoveCloneStringFromName(hud.gameObject);
                return hud;
            }
            return null;
        }

        #region BattleGlobalInfos
        /// <summary>
        /// Battle data overrides the serialized weather and time of day. Without battle data the
        /// inspector values are used as they are.
        /// </summary>
        public void InitWeatherAndDaytime()
        {
            if (_battleData != null)
            {
                _weather = _battleData._Weather;
                _timeOfDay = _battleData._TimeOfDay;
            }

            UpdateWeatherAndDaytime();
        }

        /// <summary>
        /// Any ground other than player 1's is treated as the source of player 2, so this returns
        /// player 1's ground for it.
        /// </summary>
        public BattleGround GetEnemyBattleGround(BattleGround sourceBattleGround)
        {
            return sourceBattleGround == _player1Ground ? _player2Ground : _player1Ground;
        }
        /// <summary>
        /// Counts the requested characters, from data or the debug arrays, not the ones actually
        /// created. Characters skipped in InitPlayer are therefore still counted.
        /// </summary>
        public int GetCharacterCount(bool player1)
        {
            if (_battleData != null)
            {
                return player1 ? _battleData._Player1Characters.Count : _battleData._Player2Characters.Count;
            }
            else
            {
                return player1 ? DbgDataBattleManager._player1Characters.Length : DbgDataBattleManager._player2Characters.Length;
            }
        }
        public bool IsPlayer1(BattleGround sourceBattleGround)
        {
            return sourceBattleGround == _player1Ground;
        }
        public List<BattleCharacter> GetEnemyCharacters(BattleGround sourceBattleGround)
        {
            return GetEnemyBattleGround(sourceBattleGround)._Characters;
        }

        /// <summary>
        /// Setting this always fires _OnOverallSpeedMultChanged, even when the value is unchanged.
        /// </summary>
        public float _OverallSpeedMult
        {
            get { return _overallSpeedMult; }
            protected set
            {
                _overallSpeedMult = value;
                _OnOverallSpeedMultChanged.Invoke(_overallSpeedMult);
            }
        }

        public FloatEvent _OnOverallSpeedMultChanged
        {
            get
            {
                if (_onOverallSpeedMultChanged == null)
                {
                    _onOverallSpeedMultChanged = new FloatEvent();
                }
                return _onOverallSpeedMultChanged;
            }
        }
        #endregion

        #region Turn management
        /// <summary> 
        /// Has to be wrapped in CoroutineSpinner ! 
        /// </summary>
        public IEnumerator StartTurn()
        {
            if (_extendedDebug.Logs) { TPDebug.Log("------ NEW TURN ------", this); }

            for (int i = 0; i < _reinforcementManagers.Length; i++)
            {
                yield return _reinforcementManagers[i].Execute();
            }

            ComputeCharactersOrder();
            yield return _turnOrderDisplay.ChangeContent(_orderedCharacters);
            // AP is refilled only for characters in this round's order, after reinforcements have
            // been added to the grounds.
            _orderedCharacters.ForEach(c => c.Ap = c._ApMaxWithOffsets);


            // Each StartCharacterTurn call removes one entry: either a dead character at the
            // front, or the character that just played.
            while (_orderedCharacters.Count > 0)
            {
                yield return StartCharacterTurn();
            }
            yield return _turnOrderDisplay.Select(null);
            _battleLoopCoroutine = StartCoroutine(StartTurn());
            yield break;
        }
        /// <summary>
        /// Plays the front character of the order. Dead characters are dropped without the pause,
        /// sound or selection, so consecutive dead entries cost no time. Otherwise it waits the
        /// speed-scaled delay, selects the entry in the turn order UI, makes it current (which also
        /// retargets the info panel), awaits its turn and removes it.
        /// </summary>
        public IEnumerator StartCharacterTurn()
        {
            if (_orderedCharacters == null || _orderedCharacters[0] == null)
            {
                yield break;
            }

            if (_orderedCharacters[0]._IsDead)
            {
                _orderedCharacters.RemoveAt(0);
                yield break;
            }

            yield return _newCharTurnWait;

            if (_newCharacterTurnPlaySound != null)
            {
                _newCharacterTurnPlaySound.Play();
            }


            yield return _turnOrderDisplay.Select(_orderedCharacters[0]);

            _CurrentCharacter = _orderedCharacters[0];

            if (_extendedDebug.Logs) { TPDebug.Log(string.Format("---- {0}'s turn to play", _CurrentCharacter.name), this); }
            yield return _CurrentCharacter.PlayTurn();
            _orderedCharacters.Remove(_CurrentCharacter);
            yield break;
        }

        /// <summary>
        /// Setting the current character also points the selected-character info panel at it.
        /// </summary>
        public BattleCharacter _CurrentCharacter
        {
            get { return _currentCharacter; }
            protected set
            {
                _currentCharacter = value;
                SetSelectedCharInfoTarget(_currentCharacter);
            }
        }
        #endregion

        #region Targeting
        /// <summary>
        /// Starts the targeting UI coroutine on each target whose GameObject is active in the
        /// hierarchy. Inactive targets are skipped and a null list does nothing.
        /// </summary>
        public void DisplayTargetingUiOnCharacters(List<BattleCharacter> targets, E_DisplayTargetingType targetingType, BattleCharacter sourceCharacter, DataBattleSkill skill)
        {
            if (targets != null)
            {
                foreach (BattleCharacter character in targets)
                {
                    if (character.gameObject.activeInHierarchy)
                    {
                        character.StartCoroutine(character.DisplayTargetingUi(targetingType, sourceCharacter, skill));
                    }
                }
            }
        }
        /// <summary>
        /// Unlike the display method, this does not check whether the target is active.
        /// </summary>
        public void HideTargetingUiOnCharacters(List<BattleCharacter> targets)
        {
            if (targets != null)
            {
                foreach (BattleCharacter character in targets)
                {
                    character.StartCoroutine(character.HideAllTargetingUi());
                }
            }
        }
        #endregion

        #region Skill Selection Infos
        public UsedSkillDisplay _UsedSkillDisplay { get { return _usedSkillDisplay; } }

        /// <summary>
        /// All four panel helpers do nothing when no info display is assigned.
        /// </summary>
        public void SetSelectedCharInfoTarget(BattleCharacter character)
        {
            if (_selectedCharInfoDisplay != null)
            {
                _selectedCharInfoDisplay.Character = character;
            }
        }
        public void RefreshSkillBtnsStates()
        {
            if (_selectedCharInfoDisplay != null)
            {
                _selectedCharInfoDisplay.RefreshSkillBtnsStates();
            }
        }
        public void RefreshSkillBtnsSelection()
        {
            if (_selectedCharInfoDisplay != null)
            {
                _selectedCharInfoDisplay.RefreshSkillBtnsSelection();
            }
        }
        public void SelectSkillAtIndex(int index, bool toggle = true)
        {
            if (_selectedCharInfoDisplay != null)
            {
                _selectedCharInfoDisplay.SelectSkillAtIndex(index, toggle);
            }
        }
        #endregion

        #region UI 
        /// <summary> 
        /// Had to be wrapped in CoroutineSpinner !!
        /// </summary>
        public IEnumerator DisplayCharacterHuds(bool display, bool isInit = false)
        {
            if (isInit)
            {
               yield return new WaitForEndOfFrame();
                CharacterHud[] huds = _characterHudContainer.GetComponentsInChildren<CharacterHud>();
                foreach (CharacterHud hud in huds)
                {
                    hud.SetVisibleAfterBattleInit();
                }
            }
            if (_characterHudsPanelAnim != null)
            {
                yield return _characterHudsPanelAnim.Display(display);
            }
            yield break;
        }
        public void HighlightTurnOrderEntry(BattleCharacter character, bool highlight = true)
        {
            _turnOrderDisplay.Highlight(character, highlight);
        }
        #endregion
        #endregion

        #region Input Handling
        /// <summary>
        /// Null lists and null entries are ignored.
        /// </summary>
        void DisplayCharactersAsTargetable(List<BattleCharacter> characters, bool isTargetable = true)
        {
            if (characters == null) { return; }

            foreach (BattleCharacter character in characters)
            {
                if (character == null) { continue; }

                character.DisplayAsTargetable(isTargetable);
            }
        }

        /// <summary>
        /// Skill hotkeys 1 to 7 map to skill indices 0 to 6. The else-if chain handles at most one
        /// of them per frame. Escape opens the options popup only while the options button is
        /// enabled, and that state mirrors IsActionInputAllowed.
        /// </summary>
        void ProcessUserInput()
        {
            if (IsActionInputAllowed)
            {
                // debug skills hotkeys
                if (Input.GetKeyDown(KeyCode.Alpha1))
                {
                    SelectSkillAtIndex(0);
                }
                else if (Input.GetKeyDown(KeyCode.Alpha2))
                {
                    SelectSkillAtIndex(1);
                }
                else if (Input.GetKeyDown(KeyCode.Alpha3))
                {
                    SelectSkillAtIndex(2);
                }
                else if (Input.GetKeyDown(KeyCode.Alpha4))
                {
                    SelectSkillAtIndex(3);
                }
                else if (Input.GetKeyDown(KeyCode.Alpha5))
                {
                    SelectSkillAtIndex(4);
                }
                else if (Input.GetKeyDown(KeyCode.Alpha6))
                {
                    SelectSkillAtIndex(5);
                }
                else if (Input.GetKeyDown(KeyCode.Alpha7))
                {
                    SelectSkillAtIndex(6);
                }
            }

            if (Input.GetKeyDown(KeyCode.Escape) &&
                Logic.Get(true) && Logic.Get().PopupsRef.OptionsPopup != null &&
                _optionsBtn != null && _optionsBtn.isEnabled)
            {
                Logic.Get().PopupsRef.OptionsPopup.Display();
            }
        }

        /// <summary>
        /// Setting false always applies. Setting true is ignored when the current character is not
        /// human controlled, so the player cannot act on an AI turn, and this read requires
        /// _CurrentCharacter to be set. Each applied change also syncs the options button, the
        /// skill button states and the highlight of the hovered character.
        /// </summary>
        public bool IsActionInputAllowed
        {
            get { return _isActionInputAllowed; }
            set
            {
                if (value && !_CurrentCharacter.IsHumanControlled) { return; }

                _isActionInputAllowed = value;
                if (_optionsBtn != null)
                {
                    _optionsBtn.isEnabled = _isActionInputAllowed;
                }
                RefreshSkillBtnsStates();
                if (_hoveredCharacter != null)
                {
                    _hoveredCharacter.Highlight(_isActionInputAllowed);
                }
            }
        }
        /// <summary>
        /// Info input (hover and click updates of the info panel) is allowed only between actions
        /// of a current character, with no targeting in progress, and when the options button is
        /// absent or enabled.
        /// </summary>
        public bool _IsInfoInputAllowed
        {
            get { return _CurrentCharacter != null && !_CurrentCharacter._CurrentlyExecutingAnAction && _targetableCharacters == null && (_optionsBtn == null || _optionsBtn.isEnabled); }
        }

        /// <summary>
        /// When blocking, hover, click and skill state are cleared before the flag is set, because
        /// each of those handlers returns early once the flag is true. The click with null takes
        /// the right-click path, which deselects the skill and returns the info panel to the
        /// current character.
        /// </summary>
        public bool BlockAllInput
        {
            get { return _blockAllInput; }
            set
            {
                if (value)
                {
                    OnCharacterHovered(_hoveredCharacter, false);
                    OnCharacterClicked(null, false);
                    OnSkillSelected(null);
                }
                _blockAllInput = value;
            }
        }


        /// <summary>
        /// Also tells the info display whether to show a character other than the current one.
        /// </summary>
        public bool _KeepCharacterInfoDisplayedOnHoverOut
        {
            get { return _keepCharacterInfoDisplayedOnHoverOut; }
            protected set
            {
                _keepCharacterInfoDisplayedOnHoverOut = value;
                if (_selectedCharInfoDisplay != null)
                {
                    _selectedCharInfoDisplay.DisplayNotCurrentCharacter(_keepCharacterInfoDisplayedOnHoverOut, _keepCharacterInfoDisplayedOnHoverOut);
                }
            }
        }

        protected void EnableStickyCharInfo(bool enable)
        {
            _keepCharacterInfoDisplayedOnClick = enable;
        }

        #endregion
        
        #region Misc Getters
        /// <summary>
        /// True for the character now playing and for anyone no longer in this round's order,
        /// including characters never listed this round.
        /// </summary>
        public bool HasCharacterAlreadyPlayedThisTurn(BattleCharacter character)
        {
            return character == _CurrentCharacter || !_orderedCharacters.Contains(character);
        }

        /// <summary>
        /// Uses the integer value of the effect type as an index into the clip table. A value
        /// outside the table is logged and gives null, and so does a missing table.
        /// </summary>
        public AudioClip GetEffectAudioClip(E_BattleSkillEffectType effectType)
        {
            if (_effectsSfxClips == null)
            {
                return null;
            }

            int index = (int)effectType;
            if (index < 0 || index >= _effectsSfxClips._Clips.Length)
            {
                TPDebug.LogError("GetEffectAudioClip() => index out of bounds! Aborting...", this);
                return null;
            }
            return _effectsSfxClips._Clips[index];
        }
        #endregion

        #region Weather and Daytime
        /// <summary>
        /// The World object is searched only when there is no battle data, and its inactive
        /// children are included. Sky, LUT, ambient sound and bloom are always refreshed, and the
        /// bloom is enabled only for Drought.
        /// </summary>
        public void UpdateWeatherAndDaytime()
        {
            if (_battleData == null)
            {
                WeatherAffectedContent[] weatherContents = GameObject.Find("World").GetComponentsInChildren<WeatherAffectedContent>(true);
                foreach (WeatherAffectedContent content in weatherContents)
                {
                    content.UpdateWeatherAffectedContent(_weather);
                }
            }
            
            if (_sky != null)
            {
                _sky.sprite = GetSkyForWeatherAndDayTime(_weather, _timeOfDay);
            }
            if (_colorCorrection != null)
            {
                _colorCorrection.LutTexture = GetLutForWeatherAndDayTime(_weather, _timeOfDay);
            }
            SetWeatherAmbient();
            if (_droughtBloom != null)
            {
                _droughtBloom.enabled = _weather == E_Weather.Drought;
            }
        }

        /// <summary>
        /// Both visual getters return null for a weather value outside the table or an empty slot.
        /// Time of day is handed on to the entry unchanged.
        /// </summary>
        public Texture2D GetLutForWeatherAndDayTime(E_Weather weather, int dayTime)
        {
            int weatherIndex = (int)weather;
            if (_weatherVisuals == null || weatherIndex < 0 || weatherIndex >= _weatherVisuals.Length)
            {
                return null;
            }
            DataWeatherVisuals weatherVisuals = _weatherVisuals[weatherIndex];
            if (weatherVisuals == null)
            {
                return null;
            }
            return weatherVisuals.GetLutForDayTime(dayTime);
        }
        public Sprite GetSkyForWeatherAndDayTime(E_Weather weather, int dayTime)
        {
            int weatherIndex = (int)weather;
            if (_weatherVisuals == null || weatherIndex < 0 || weatherIndex >= _weatherVisuals.Length)
            {
                return null;
            }
            DataWeatherVisuals weatherVisuals = _weatherVisuals[weatherIndex];
            if (weatherVisuals == null)
            {
                return null;
            }
            return weatherVisuals.GetSkyForDayTime(dayTime);
        }

        /// <summary>
        /// Does nothing when the source is missing, has no clip, or is already in the requested
        /// playing state, so repeated calls do not restart the sound.
        /// </summary>
        public void PlayWeatherAmbient(bool play = true)
        {
            if (_weatherAmbientSource == null || _weatherAmbientSource.isPlaying == play || _weatherAmbientSource.clip == null)
            {
                return;
            }
            
            if (play)
            {
                _weatherAmbientSource.Play();
            }
            else
            {
                _weatherAmbientSource.Stop();
            }
        }
        /// <summary>
        /// A null clip means the clip of the current weather. When the chosen clip is already
        /// assigned, the method returns without restarting playback. Otherwise the clip is swapped
        /// and, by default, played.
        /// </summary>
        public void SetWeatherAmbient(AudioClip clip = null, bool playAgain = true)
        {
            if (_weatherAmbientSource == null)
            {
                return;
            }
            if (clip == null)
            {
                clip = GetWeatherAmbientClip(_weather);
            }
            if (clip == _weatherAmbientSource.clip)
            {
                return;
            }
            _weatherAmbientSource.clip = clip;
            if (playAgain)
            {
                PlayWeatherAmbient();
            }
        }
        /// <summary>
        /// Same lookup and bounds handling as the LUT and sky getters.
        /// </summary>
        public AudioClip GetWeatherAmbientClip(E_Weather weather)
        {
            int weatherIndex = (int)weather;
            if (_weatherVisuals == null || weatherIndex < 0 || weatherIndex >= _weatherVisuals.Length)
            {
                return null;
            }
            DataWeatherVisuals weatherVisuals = _weatherVisuals[weatherIndex];
            if (weatherVisuals == null)
            {
                return null;
            }
            return weatherVisuals._AmbientLoop;
        }

        #endregion

        #region End of Battle
        /// <summary> 
        /// Has to be wrapped in CoroutineSpinner ! 
        /// </summary>
        public IEnumerator PlayStartOrEndOfBattleAnnouncement(bool isStart)
        {
            if (_battleStartFinishedAnnouncement == null)
            {
                yield break;
            }
            string animId;
            UIPlaySound sfx;
            if (isStart)
            {
                animId = "Combat_UI_Fight";
                sfx = _battleStartPlaySound;
            }
            else
            {
                animId = _PlayerWon ? "Combat_UI_Victory" : "Combat_UI_Defeat";
                if (_IsFinalBattle)
                {
                    animId += "_Bjorn";
                }
                sfx = _PlayerWon ? _victoryPlaySound : _defeatPlaySound;

                if (_battleResultLbl != null)
                {
                    _battleResultLbl.text = Localization.Get(_PlayerWon ? "BattleAnnouncement_Victory" : "BattleAnnouncement_Defeat");
                }
                if (_battleFinishedPanelAnim != null)
                {
                    StartCoroutine(_battleFinishedPanelAnim.Display(true));
                }
            }
            // The id is stored before Play, so a finished event for this same id will match.
            _waitingForAnnouncementAnimFinishedName = animId;
            _battleStartFinishedAnnouncement.Animator.Play(animId);
            _battleStartFinishedAnnouncement.gameObject.SetActive(true);
            if (sfx != null)
            {
                sfx.Play();
            }
            yield return new WaitUntil(() => _waitingForAnnouncementAnimFinishedName == null);
            yield break;
        }
        /// <summary> 
        /// Has to be wrapped in CoroutineSpinner ! 
        /// </summary>
        public IEnumerator FinishBattle()
        {
            StopCoroutine(_battleLoopCoroutine);
            _battleLoopCoroutine = null;
            yield return new WaitWhile(() => _CurrentCharacter._CurrentlyExecutingAnAction);

            if (SteamStatsAndAchievements.Get(true) && _PlayerWon)
            {
                ++SteamStatsAndAchievements.Get().BattlesWonCount;
                // Player 1's list holds every character created at init, dead ones included. A win
                // with a single starting character unlocks one achievement, and otherwise a win
                // where two or more of them carry the Looter passive flag unlocks the other one.
                if (_player1Characters.Count == 1)
                {
                    SteamStatsAndAchievements.Get().UnlockAchievement("Combat_04");
                }
                else
                {
                    int looterCount = 0;
                    for (int i = 0; i < _player1Characters.Count; i++)
                    {
                        if (_player1Characters[i]._Passive != null)
                        {
                            DataBattlePassive.NumericFlag flag = _player1Characters[i]._Passive.GetNumericFlag(E_BattlePassiveFlagID.Looter);
                            if (flag != null)
                            {
                                looterCount++;
                            }
                        }
                    }
                    if (looterCount >= 2)
                    {
                        SteamStatsAndAchievements.Get().UnlockAchievement("Combat_06");
                    }
                }
            }
            if (UnityAnalyticsIntegration.Get(true))
            {
                UnityAnalyticsIntegration.Get().SendBattleEvent(_PlayerWon, _player1Characters.Count);
            }

            yield return PlayStartOrEndOfBattleAnnouncement(false);

            yield return new WaitForSeconds(_timerBeforeBattleEndPopup);

            // BattleEndPopup and CharactersManager updates (we don't display the BattleEndPopup if it's the final battle)
            if (!_IsFinalBattle)
            {
                if (CharactersManager.Get(true))
                {
                    _battleEndPopup.ComputeBattleResult(_PlayerWon, _player1Characters, _battleData);
                    _battleEndPopup.Display();
                    yield return _battleEndPopup.WaitForClosure();
                }

                if (BattleFinished != null)
                {
                    BattleFinished();
                }
            }
            // Bad Endings
            else if (Logic.Get(true))
            {
                if (!_PlayerWon)
                {
                    Logic.Get().GameOverInfos = DataGameOverInfos.CreateBadGameOverInfos(DayManager.Get()._DayNumber, "BjornFight");
                }
                // Good Endings
                else
                {
                    GameFlag volcanoFlag = GameFlags.Get().GetFlag("VOLCANO-DEAD");
                    // The good ending receives true when the flag is missing or false.
                    Logic.Get().GameOverInfos = DataGameOverInfos.CreateGoodGameOverInfos(DayManager.Get()._DayNumber, (volcanoFlag == null || !volcanoFlag.value));
                }
                Logic.Get().GameOver(3f);
            }
        }
        #endregion

        #region  Battle Scene Navigation
        /// <summary>
        /// Shows or hides the scene content through a TPToggleGOs on this object, if one is
        /// present.
        /// </summary>
        public void DisplayScene(bool display)
        {
            TPToggleGOs scene = GetComponent<TPToggleGOs>();
            if (scene != null)
            {
                scene.SetActiveAll(display);
            }
        }
        #endregion

        #region Getters
        /// <summary>
        /// The loop handle is cleared only in FinishBattle, so the battle counts as over from the
        /// moment FinishBattle starts. The field also reads null before StartBattle runs.
        /// </summary>
        public bool _BattleIsOver
        {
            get { return _battleLoopCoroutine == null; }
        }

        /// <summary>
        /// Only an empty player 2 ground counts as a win. FinishBattle is also started when player
        /// 1's ground empties, and that gives a loss here as long as player 2 still has characters.
        /// </summary>
        public bool _PlayerWon
        {
            get { return _player2Ground._IsEmpty; }
        }

        /// <summary>
        /// only called for non-final battles
        /// </summary>
        public event UnityAction BattleFinished;
        public bool _IsFinalBattle
        {
            get { return _battleData != null && _battleData._Final; }
        }
        #endregion

        #region Callbacks
        /// <summary>
        /// Called when mouse cursor is hovering a character's BoxCollider or deactivated.
        /// </summary>
        /// <param name="isOver"> hover in = true / out = false </param>
        public void OnCharacterHovered(BattleCharacter character, bool isOver)
        {
            if (character == null)
            {
                return;
            }
            if (BlockAllInput)
            {
                return;
            }

            if (isOver)
            {
                _hoveredCharacter = character;
                if (_IsInfoInputAllowed)
                {
                    if (_charHoveredPlaySound != null)
                    {
                        _charHoveredPlaySound.Play();
                    }
                    if (!_keepCharacterInfoDisplayedOnHoverOut && _selectedSkill == null)
                    {
                        SetSelectedCharInfoTarget(_hoveredCharacter);
                    }
                }
            }
            else if (_hoveredCharacter == character)
            {
                _hoveredCharacter = null;
                if (_IsInfoInputAllowed && !_keepCharacterInfoDisplayedOnHoverOut)
                {
                    SetSelectedCharInfoTarget(_CurrentCharacter);
                }
            }

            // With action input allowed, the hovered character is highlighted and the targetable
            // markers are hidden while hovering and restored on hover-out. A valid target previews
            // the effect on every character the skill would hit, using the min-max display for
            // skills with random lane targeting. An invalid one shows the impossible marker on
            // itself.
            if (IsActionInputAllowed)
            {
                character.Highlight(isOver);
                if (isOver && _charHoveredPlaySound != null)
                {
                    _charHoveredPlaySound.Play();
                }

                if (_targetableCharacters != null)
                {
                    DisplayCharactersAsTargetable(_targetableCharacters, !isOver);

                    if (_targetableCharacters.Contains(character))
                    {
                        if (isOver)
                        {
                            // Display Damages to Health
                            DisplayTargetingUiOnCharacters(character.GetTargetedCharactersForSkillUsedOnMe(_selectedSkill, _CurrentCharacter, true), 
                                _selectedSkill._TargetLane == E_BattleLaneTargeting.Random ? E_DisplayTargetingType.ToHealth_MinMax : E_DisplayTargetingType.ToHealth, 
                                _currentCharacter, _selectedSkill);
                        }
                        else
                        {
                            HideTargetingUiOnCharacters(character.GetTargetedCharactersForSkillUsedOnMe(_selectedSkill, _CurrentCharacter, true));
                        }
                    }
                    else
                    {
                        if (isOver)
                        {
                            DisplayTargetingUiOnCharacters(new List<BattleCharacter>() { character }, E_DisplayTargetingType.Impossible, null, null);
                        }
                        else
                        {
                            HideTargetingUiOnCharacters(new List<BattleCharacter>() { character });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when character clicked
        /// </summary>
        public void OnCharacterClicked(BattleCharacter character, bool isLeftClick)
        {
            if (BlockAllInput)
            {
                return;
            }
            if (!isLeftClick)
            {
                OnBgClicked(isLeftClick);
                return;
            }

            if (_charClickedPlaySound != null)
            {
                _charClickedPlaySound.Play();
            }

            if (IsActionInputAllowed && _targetableCharacters != null && _targetableCharacters.Contains(character))
            {
                _CurrentCharacter.StartCoroutine(_CurrentCharacter.UseSkill(_selectedSkill, character.GetTargetedCharactersForSkillUsedOnMe(_selectedSkill, _CurrentCharacter, false)));
            }

            // With sticky info enabled, clicking another character keeps it on the panel after
            // hover-out. Clicking the current character clears that sticky state.
            if (_IsInfoInputAllowed && _keepCharacterInfoDisplayedOnClick)
            {
                _KeepCharacterInfoDisplayedOnHoverOut = character != _CurrentCharacter;
                SetSelectedCharInfoTarget(character);
            }
        }

        /// <summary>
        /// Called when no elements clicked
        /// </summary>
        /// <param name="isLeftClick"> In case no elements have been clicked with the left mouse button, we unselect the current selected skill </param>
        public void OnBgClicked(bool isLeftClick)
        {
            if (BlockAllInput)
            {
                return;
            }
            if (IsActionInputAllowed && !isLeftClick)
            {
                OnSkillSelected(null);
                TPSingleton<BattleManager>.Get().RefreshSkillBtnsSelection();
            }

            if (_IsInfoInputAllowed)
            {
                _KeepCharacterInfoDisplayedOnHoverOut = false;
                SetSelectedCharInfoTarget(_CurrentCharacter);
            }
        }

        /// <summary>
        /// Targeting UI is first cleared on both grounds. Null deselects and clears the targetable
        /// markers. End turn and move are used on the current character at once, returning early,
        /// so no target list is built for them. Any other skill rebuilds the target list. The hover
        /// handler is then run again so an existing hover shows the new preview.
        /// </summary>
        public void OnSkillSelected(DataBattleSkill skill)
        {
            if (BlockAllInput)
            {
                return;
            }

            HideTargetingUiOnCharacters(_player1Ground._Characters);
            HideTargetingUiOnCharacters(_player2Ground._Characters);

            _selectedSkill = skill;
            if (_selectedSkill == null)
            {
                DisplayCharactersAsTargetable(_targetableCharacters, false);
                _targetableCharacters = null;
            }
            else
            {
                if (IsActionInputAllowed)
                {
                    // If the skill will directly be used on the source character, we skip the step "targeting" and we straightly call the UseSkill method
                    if (_selectedSkill == _endTurnDataSkill || _selectedSkill == _moveDataSkill)
                    {
                        _CurrentCharacter.StartCoroutine(_CurrentCharacter.UseSkill(_selectedSkill, new List<BattleCharacter>() { _CurrentCharacter }));
                        return;
                    }

                    DisplayCharactersAsTargetable(_targetableCharacters, false);
                    _targetableCharacters = _CurrentCharacter.GetTargetableCharactersForSkill(_selectedSkill);
                    DisplayCharactersAsTargetable(_targetableCharacters, true);
                }
                if (_hoveredCharacter != null)
                {
                    OnCharacterHovered(_hoveredCharacter, true);
                }
            }
        }

        /// <summary>
        /// A death that empties its ground ends the battle. Otherwise it is reported to the
        /// reinforcement manager of the dead character's side.
        /// </summary>
        public void OnCharacterDied(BattleCharacter dead)
        {
            if (dead._BattleGround._IsEmpty)
            {
                StartCoroutine(FinishBattle());
            }
            else
            {
                _reinforcementManagers[(dead._BattleGround == _player1Ground? 0 : 1)].OnCharacterDeath(dead);
            }
        }

        /// <summary>
        /// Events for other animation ids are ignored. The object stays visible after the final
        /// battle's announcement, and is hidden otherwise.
        /// </summary>
        protected void OnStartOrEndOfBattleAnnouncementAnimFinished(string animId)
        {
            if (_waitingForAnnouncementAnimFinishedName == null)
            {
                return;
            }
            if (_extendedDebug.Logs) { TPDebug.Log("StartOrEndOfBattleAnnouncement anim finished!", this); }
            if (animId == _waitingForAnnouncementAnimFinishedName)
            {
                _waitingForAnnouncementAnimFinishedName = null;
                if (!_IsFinalBattle)
                {
                    _battleStartFinishedAnnouncement.gameObject.SetActive(false);
                }
            }
        }

        protected void BlockAllInputs()
        {
            BlockAllInput = true;
        }
        protected void UnBlockAllInputs()
        {
            BlockAllInput = false;
        }
        #endregion

        #region Debug
        /// <summary>
        /// Debug hotkeys: W cycles the weather, and X cycles time of day through 0, 1 and 2, each
        /// reapplying the visuals. C toggles who controls player 2's ground.
        /// </summary>
        protected override void DebugInputs()
        {
            base.DebugInputs();
            if (Input.GetKeyDown(KeyCode.W))
            {
                // Wraps to 0 after the highest enum index. For example, with a highest index of 3
                // the order is 0, 1, 2, 3 and then 0 again.
                _weather = (E_Weather)(((int)_weather + 1) % (TPHelpers.HighestValueInEnumAsIndex<E_Weather>() + 1));
                UpdateWeatherAndDaytime();
            }
            if (Input.GetKeyDown(KeyCode.X))
            {
                _timeOfDay = (_timeOfDay + 1) % 3;
                UpdateWeatherAndDaytime();
            }
            if (Input.GetKeyDown(KeyCode.C))
            {
                _player2Ground.DbgToggleIsControlledByHuman();
            }
        }

        /// <summary>
        /// Centres viewport coordinates on 0 and scales them by the debug UI root's manual size.
        /// For example, with a manual width of 1920 a viewport x of 1 maps to 960 and 0.5 maps to
        /// 0.
        /// </summary>
        public Vector2 ViewportToNGUISpace(Vector2 point)
        {
            return new Vector2((point.x - 0.5f) * DbgDataBattleManager.UIRoot.manualWidth,
                               (point.y - 0.5f) * DbgDataBattleManager.UIRoot.manualHeight);
        }

        #region ContextMenu
        [ContextMenu("End Battle")]
        public void EndBattleDbg()
        {
            StartCoroutine(FinishBattle());
        }

        /// <summary>
        /// Computes and shows the result popup from the current state without ending the battle,
        /// and only when CharactersManager exists.
        /// </summary>
        [ContextMenu("Display BattleEndPopup")]
        public void BattleEndPopup()
        {
            if (CharactersManager.Get(true))
            {
                _battleEndPopup.ComputeBattleResult(_PlayerWon, _player1Characters, _battleData);
                    _battleEndPopup.Display();
                }
            }
        /// <summary>
        /// Spawns the default character on player 2's ground with no target row, through the
        /// coroutine overload.
        /// </summary>
        [ContextMenu("Spawn Character")]
        public void SpawnCharacter()
        {
            StartCoroutine(SpawnCharacter(null, null, E_BattleRow.None));
        }
        #endregion

        #endregion
    }
}
