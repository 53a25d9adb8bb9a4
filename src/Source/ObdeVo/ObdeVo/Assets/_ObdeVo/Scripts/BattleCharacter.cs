/*
 * Runs one combatant in the turn-based battle: its stats, buffs, guard links, turns and skill use,
 * plus the visuals, sounds and world UI that show them. Awake wires death listeners, the AI
 * strategy, speed-scaled durations and the visuals instance. The battle code then calls MaskInfos
 * and Init, and InitInSlot once a slot exists. On each turn PlayTurn first drops the buffs and
 * guards this character cast earlier, then either waits for human input or loops over AI choices
 * until AP runs out. UseSkill rolls attack results, buffers them on each target, plays the
 * animation sequence that applies the damage mid-hit, and then runs the skill's effects. Buff
 * stacks are tracked twice, on the target and in the caster's cast table, so both sides must stay
 * in step.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using SpriterDotNet;
using SpriterDotNetUnity;
using CydaRex;
using HighlightingSystem;

namespace ObdeVo.Battle
{
    /// <summary>
    /// An entity that participates in battle.
    /// </summary>
    [ExecuteInEditMode]
    public class BattleCharacter : TPBehavior
    {
        #region Gameplay data

        /// <summary>
        /// Chooses between PlayHumanTurn and PlayAiTurn in PlayTurn. In UseSkill it also decides
        /// whether to show targeting and the skill name, and whether to give input back after the
        /// action.
        /// </summary>
        [Header("Gameplay Data")]
        public bool IsHumanControlled = false;

        /// <summary>
        /// The stat source for InitStats, the class skills and the passive. Permanent traits are
        /// added to it by Init and AddPermanentBuff, and it supplies the permanent part of every
        /// buff offset.
        /// </summary>
        [SerializeField]
        [Tooltip("The values here may be overwriten when calling MaskInfos(), for example when loading a PC from Game")]
        protected DataBattleCharacterInfos _infos = new DataBattleCharacterInfos(null);

        /// <summary>
        /// Read only by AddInfos, which turns it into a number for the strategy info table.
        /// </summary>
        [SerializeField]
        [Header("Strategy")]
        protected E_BattleRow _preferedRow = E_BattleRow.All;

        /// <summary>
        /// Serialized skill list, read by InitStrategy during Awake. Init replaces it with the
        /// class skills when the class has any. GetSkillSounds pairs _skillsSounds with this list
        /// by index.
        /// </summary>
        [SerializeField]
        protected List<DataBattleSkill> _skills;

        #endregion

        #region Visuals

        /// <summary>
        /// When set, this replaces the object name in _Id, so animation ids and portrait sprite
        /// names resolve to another visual set. _Name still uses the object name.
        /// </summary>
        [Header("Visuals")]

        [SerializeField]
        [Tooltip(
        "when you create a prefab whose name doesn't link to a set of visuals, use this parameter to set a name that link to the chosen set of visual" + 
        "\ne.g. when your prefab is \"Plunderer1\", put \"Plunderer\" to link to the Plunderer visuals" + 
        "\ndont replace the displayed name !!!")]
        public string _nameOverride;

        /// <summary>
        /// Instantiated if needed. Null for PCs.
        /// </summary>
        [SerializeField]
        protected GameObject _visualsGo;

        /// <summary>
        /// Tint used in PlayDeathAnim. When unassigned, an opaque red is used instead.
        /// </summary>
        [SerializeField]
        protected DataColor _deathColor;

        /// <summary>
        /// The two targetable colours alternate while flashing, and the hovered colour is a
        /// constant highlight that Highlight lays over the flashing.
        /// </summary>
        [SerializeField]
        protected DataColor _targetableHighlightColor, _targetableHighlightColor2, _hoveredHighlightColor;
        /// <summary>
        /// Flash speed handed to the highlighter. PlayDeathAnim also uses it as the share of the
        /// death duration spent tinting.
        /// </summary>
        protected const float __targetableHighlightFlashSpeed = 0.7f;

        /// <summary>
        /// Overrides only the background portrait sprite. The foreground and turn-order sprites
        /// always use _Id.
        /// </summary>
        [SerializeField]
        protected string _portraitBgIdOverride;

        /// <summary>
        /// Inspector debug settings, used by DebugInputs, UseSkill and the buff context-menu
        /// commands.
        /// </summary>
        [Space(10)]
        public BattleCharacterDebug DbgDataBattleCharacter;

        [Serializable]
        public class BattleCharacterDebug
        {
            /// <summary>
            /// While true, UseSkill does not subtract the skill's AP cost. DebugInputs toggles it.
            /// </summary>
            [HideInInspector]
            public bool DontConsumeAp;

            /// <summary>
            /// AP saved by DebugInputs before it sets AP to 20, and put back when the toggle is
            /// turned off.
            /// </summary>
            [HideInInspector]
            public int backupAp;

            [Range(0,1)]
            [Header("Ai")]
            public float AiMoveChance = .15f;

            /// <summary>
            /// Buff id that DBG_AddBuff and DBG_RemoveBuff look up.
            /// </summary>
            [Header("Buffs")]
            public string BuffId = "WarCry_Buff";

            [Tooltip("If true, won't init the character's visuals when being dragged in the scene (= link to visuals prefab won't be removed = no need to relink after apply = faster process)")]
            [Header("Prod only")]
            public bool DontInitVisualsInEditor = true;
        }

        /// <summary>
        /// Sound sets in the same order as _skills: entry i belongs to _skills[i]. GetSkillSounds
        /// returns null when the skill is not in _skills.
        /// </summary>
        [SerializeField]
        [Header("Sound")]
        protected List<DataBattleSkillSounds> _skillsSounds;

        /// <summary>
        /// A random clip from this table is played on _skillUseSource when a skill with an attack
        /// starts.
        /// </summary>
        [SerializeField]
        protected DataAudioClipTable _attackVoiceClips;

        /// <summary>
        /// A random clip from this table is played on _hitSource together with the skill's hit
        /// clip.
        /// </summary>
        [SerializeField]
        protected DataAudioClipTable _beingHitVoiceClips;

        /// <summary>
        /// Plays skill-use and attack-voice clips as one-shots, so the two can overlap.
        /// </summary>
        [SerializeField]
        protected AudioSource _skillUseSource;

        /// <summary>
        /// PlayEffectSfx replaces this source's clip on each call, so a new effect sound cuts off
        /// the previous one.
        /// </summary>
        [SerializeField]
        protected AudioSource _skillEffectsSource;

        /// <summary>
        /// Hit and being-hit voice clips are played on it as one-shots.
        /// </summary>
        [SerializeField]
        protected AudioSource _hitSource;

        /// <summary>
        /// Plays its preassigned clip. PlayCritSfx does not change the clip.
        /// </summary>
        [SerializeField]
        protected AudioSource _critSource;

        /// <summary>
        /// Parent for the target, random-target and cross markers that InitWorldUi instantiates.
        /// </summary>
        [SerializeField]
        [Header("World UI refs")]
        protected Transform _targetingUiContainerTr;

        [SerializeField]
        protected Transform _currentCharUiContainerTr;

        /// <summary>
        /// Starts as a prefab reference. WorldUiElementInitializer replaces it with the instance it
        /// creates under the container.
        /// </summary>
        [SerializeField]
        protected TPAnimatedDisplay _currentCharacterDisplay;

        [SerializeField]
        protected TPAnimatedDisplay _targetDisplay;

        [SerializeField]
        protected TPAnimatedDisplay _crossDisplay;

        [SerializeField]
        protected TPAnimatedDisplay _randomTargetDisplay;

        #endregion

        #region Dynamic infos

        /// <summary>
        /// Backing fields for the stat properties. Their setters clamp the values and fire change
        /// events. AddInfos and PlayAiTurn read some of these fields directly.
        /// </summary>
        protected int _apMax;
        protected int _ap;
        protected int _hpMax;
        protected int _hp;
        protected int _init;
        protected int _effectsRes;
        
        /// <summary>
        /// The character whose guard covers this one. It takes a share of incoming damage in
        /// ExecuteAttackEffects. Null means this character is not guarded.
        /// </summary>
        protected BattleCharacter _guardingCharacter;
        /// <summary>
        /// Only the _Slot setter writes it, and that setter also keeps the slot's
        /// _AssignedCharacter in step.
        /// </summary>
        protected BattleSlot _slot;
        /// <summary>
        /// Temporary staging position used during skill animations. Null while the character stands
        /// in its battle slot.
        /// </summary>
        protected CharacterActionSlot _actionSlot;
        /// <summary>
        /// Looked up by object name in InitStrategy. When null, PlayAiTurn does nothing.
        /// </summary>
        protected Strategy _aiStrategy;
        /// <summary>
        /// Created on demand by InitUi. Most buff, guard and health methods call it directly, so
        /// InitInSlot must run first.
        /// </summary>
        protected CharacterHud _hud;

        /// <summary>
        /// The SpriterDotNet component on the instantiated visuals. Sorting, colour fades and
        /// animation playback all go through it.
        /// </summary>
        protected SpriterDotNetBehaviour _visuals;

        /// <summary>
        /// Set by PlaySkillAnim to the animation being waited on. OnSpriterAnimFinished clears it
        /// when that animation ends, which releases PlaySkillAnimSequence.
        /// </summary>
        protected string _waitingForEndOfAnimName;

        Coroutine _displaySelfTargetCoroutine;
        /// <summary>
        /// Added to the visuals instance by InitVisuals. It stays null when there are no visuals,
        /// and Highlight and DisplayAsTargetable check for that.
        /// </summary>
        protected Highlighter _highlighter;
        /// <summary>
        /// Remembers the targetable state so that Highlight can restart the flashing after a hover
        /// ends.
        /// </summary>
        protected bool _displayingAsTargetable;

        /// <summary>
        /// Animation durations scaled by the overall battle speed.
        /// InitBattleFeedbacksSpeedDependantStuff recomputes them.
        /// </summary>
        protected float _slotChangeDuration,
        _prepareForSkillFadeOutDuration,
        _prepareForSkillFadeInDuration,
        _goBackToSlotFadeOutDuration,
        _goBackToSlotFadeInDuration;

        /// <summary>
        /// Stops PlayDeathAnim from running twice. It can be started both for the hit target and
        /// for its guardian.
        /// </summary>
        protected bool _deathAnimStarted;

        /// <summary>
        /// Written by the attacker's UseSkill before any animation, then read by PlayOnHitVfxs and
        /// ExecuteAttackEffects on this character.
        /// </summary>
        public DataBattleSkillAttackResult BufferedAttackResultOnMe { get; set; }
        /// <summary>
        /// Effects result aimed at this character. The Execute*Effect methods read it, and some of
        /// them use up its lists.
        /// </summary>
        public DataBattleSkillEffectsResult BufferedEffectsResultOnMe { get; set; }
        /// <summary>
        /// Is true while UseSkill is in progress. Together with Ap it decides _TurnIsOver.
        /// </summary>
        public bool _CurrentlyExecutingAnAction { get; protected set; }

        /// <summary>
        /// Maps each temporary buff to its stack count. An entry is removed once its count drops to
        /// zero or below.
        /// </summary>
        protected Dictionary<DataBattleBuff, int> _buffs = new Dictionary<DataBattleBuff, int>();
        protected Dictionary<DataBattleBuff, int> _debuffs = new Dictionary<DataBattleBuff, int>();

        //when this character is a caster, contains the buffs it has cast on its targets, and the amount of stacks
        protected Dictionary< BattleCharacter, Dictionary<DataBattleBuff, int> > _castBuffs = new Dictionary<BattleCharacter, Dictionary<DataBattleBuff, int>>();

        //when this character is guarding, list all the characters whose damage are reduced because of this guard skill
        protected List<BattleCharacter> _guardedCharacters = new List<BattleCharacter>();

        /// <summary>
        /// Raised by OnEffectApplied when a buff, debuff, guard or permanent-buff indicator turns
        /// on or off.
        /// </summary>
        public event UnityAction<E_HudEffectType, bool> EffectApplied;

        /// <summary>
        /// Extra named values that AddInfos adds into the strategy info table.
        /// </summary>
        protected Dictionary<string, float> _customInfos = new Dictionary<string, float>();

        #endregion

        #region Init & other stuff

        /// <summary>
        /// Order matters here: the death listeners and traits are set before anything else, and
        /// InitVisuals runs last. InitStrategy reads the serialized _skills.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Strips the clone suffix from the object name. _Name, _Id, strategy lookup and the
            // saved-character lookup all depend on that name.
            TPHelpers.RemoveCloneStringFromName(gameObject);

            // When this character dies, the buffs it cast are handed over to their targets and
            // every guard it holds is released.
            _OnDeath.AddListener(TransferCastBuffsOwnershipToTheirTarget);
            _OnDeath.AddListener(ResetAllGuarding);

            // Starts each battle with an empty trait list. Init may then add a trait from the
            // passive.
            _infos.SetTraits(new List<DataTrait>());

            InitStrategy();

            // Subscribes to speed changes, then applies the current multiplier at once, because
            // the event only fires on later changes.
            TPSingleton<BattleManager>.Get()._OnOverallSpeedMultChanged.AddListener(InitBattleFeedbacksSpeedDependantStuff);
            InitBattleFeedbacksSpeedDependantStuff(TPSingleton<BattleManager>.Get()._OverallSpeedMult);

            InitVisuals();
        }

        /// <summary>
        /// The listener is removed only when the BattleManager lookup succeeds.
        /// </summary>
        protected void OnDestroy()
        {
            if (TPSingleton<BattleManager>.Get(true)) TPSingleton<BattleManager>.Get()._OnOverallSpeedMultChanged.RemoveListener(InitBattleFeedbacksSpeedDependantStuff);
        }

        /// <summary>
        /// Does nothing when no visuals prefab is assigned. Everything that touches _visuals then
        /// depends on it being set elsewhere.
        /// </summary>
        protected void InitVisuals()
        {
            if (_visualsGo != null)
            {
                // Replaces the prefab reference with the new child instance, so from here on
                // _visualsGo refers to the scene object.
                _visualsGo = Instantiate(_visualsGo, _transform);

                TPHelpers.RemoveCloneStringFromName(_visualsGo);

                // Adds the highlight component only if the visuals do not already have one.
                _highlighter = TPHelpers.AddComponentIfMissing<Highlighter>(_visualsGo);

                _visuals = _visualsGo.GetComponent<SpriterDotNetBehaviour>();
                _visuals.transform.localPosition = Vector3.zero;
                // The world UI elements later copy this sorting layer, so they draw in the same
                // layer as the character.
                _visuals.SortingLayer = "Room_Content";

                // Lets this component detect the end of the skill animation that
                // PlaySkillAnimSequence waits on.
                _visuals.Animator.AnimationFinished += OnSpriterAnimFinished;
            }
        }

        /// <summary>
        /// Must run after Awake, because the _Slot setter and the world UI read _visuals. Assigning
        /// the slot first also sets the visuals' sorting order, which the world UI then adds to its
        /// own renderers.
        /// </summary>
        public void InitInSlot(BattleSlot slot)
        {
            _Slot = slot;

            InitUi();
            InitWorldUi();
        }

        /// <summary>
        /// Creates the HUD only once, so calling this again just re-initialises the existing HUD.
        /// </summary>
        protected void InitUi()
        {
            if (_hud == null) _hud = TPSingleton<BattleManager>.Get().GenerateCharacterHud();
            if (_hud != null) _hud.Init(this);
        }

        protected void InitWorldUi()
        {
            WorldUiElementInitializer(ref _currentCharacterDisplay, _currentCharUiContainerTr);
            WorldUiElementInitializer(ref _targetDisplay, _targetingUiContainerTr);
            WorldUiElementInitializer(ref _randomTargetDisplay, _targetingUiContainerTr);
            WorldUiElementInitializer(ref _crossDisplay, _targetingUiContainerTr);
        }

        /// <summary>
        /// With the default flag, instantiates the element under the container and replaces the ref
        /// argument with the instance. With the flag set, the instance is made from the element's
        /// GameObject and the reference is left unchanged. Both paths then shift the renderers'
        /// sorting onto the visuals.
        /// </summary>
        protected void WorldUiElementInitializer(ref TPAnimatedDisplay uiElement, Transform containerTr, bool dontOverrideUiElementReference = false)
        {
            // Without visuals there is no sorting layer or order to copy, so nothing is created.
            if (_visuals == null)
            {
                TPDebug.LogError("WorldUiElementInitializer() => _visuals is null, but I need it to initialize the World UI! Aborting...", this);
                return;
            }

            if (uiElement != null && containerTr != null)
            {
                SpriteRenderer[] renderers;

                // The default path is the one InitWorldUi uses, so its fields end up holding the
                // instances.
                if (!dontOverrideUiElementReference)
                {
                    uiElement = Instantiate(uiElement, containerTr);
                    TPHelpers.RemoveCloneStringFromName(uiElement.gameObject);
                    uiElement.transform.localPosition = Vector3.zero;

                    renderers = uiElement.GetComponentsInChildren<SpriteRenderer>();
                }
                else
                {
                    GameObject go = Instantiate(uiElement.gameObject, containerTr);
                    TPHelpers.RemoveCloneStringFromName(go.gameObject);
                    go.transform.localPosition = Vector3.zero;

                    renderers = go.GetComponentsInChildren<SpriteRenderer>();
                }       

                // Sorting is relative: a renderer at order 2 under visuals at order 10 ends up at
                // 12.
                if (renderers != null)
                    Array.ForEach(renderers, (SpriteRenderer renderer) => {
                    renderer.sortingLayerName = _visuals.SortingLayer;
                    renderer.sortingOrder += _visuals.SortingOrder;
                });
            }
            else
            {
                // Reached when the element or its container is missing. The field keeps its prefab
                // reference.
                TPDebug.LogError($"WorldUiElementInitializer() => Failed to initialize {uiElement} within container {containerTr}", this);
            }
        }

        /// <summary>
        /// Overlays the given infos onto the serialized ones. A null argument is logged and changes
        /// nothing.
        /// </summary>
        public void MaskInfos(DataBattleCharacterInfos infos)
        {
            if (infos != null)
            {
                _infos.Mask(infos);
            }
            else
            {
                Debug.LogError("error - \"infos\" is null", this);
            }
        }

        /// <summary>
        /// player1 says which side this character is on, and the opposing side's character count is
        /// queried with !player1.
        /// </summary>
        public void Init(bool player1)
        {
            // Stats come first, so a trait added below does not go through InitStats here.
            InitStats();

            // The class skill array replaces the serialized list only when it is present and not
            // empty. Otherwise the prefab's own skills are kept.
            if (_infos._Class != null && _infos._Class._Skills != null && _infos._Class._Skills.Length > 0)
            {
                _skills = new List<DataBattleSkill>(_infos._Class._Skills);
            }

            // The passive's EnemiesCount flag names a Resources asset. That table maps the number
            // of opposing characters to a trait id, and the matching trait is added.
            if (_infos._Passive != null)
            {
                DataBattlePassive.StringFlag passive_enemiesCount =
                _infos._Passive.GetStringFlag(E_BattlePassiveFlagID.EnemiesCount);

                if (passive_enemiesCount != null)
                {
                    var table = Resources.Load<CydaRex.DataFloatToStringTable>(passive_enemiesCount._Value);
                    if (table != null)
                    {
                        string trait = null;
                        // When no table entry matches the count, no trait is added.
                        if (table.FindValue(ref trait, TPSingleton<BattleManager>.Get().GetCharacterCount(!player1)))
                        {
                            _infos.AddTrait(trait);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any negative infos value leaves the matching stat untouched. HP is the permanent HP plus
        /// any permanent buff offset, clamped to the permanent range, and current HP is refilled to
        /// that maximum. _HpMax must be set before _Hp, because the _Hp setter clamps to it.
        /// </summary>
        [ContextMenu("Reset stats to Character Infos' values")]
        public void InitStats()
        {
            if (_infos._AP >= 0) _ApMax = _infos._AP;
            if (_infos._Init >= 0) _Init = _infos._Init;
            if (_infos._EffectRes >= 0) _EffectsRes = _infos._EffectRes;

            if (_infos._HP >= 0)
            {
                // Example: base HP 20 and a permanent +3 HP buff give a maximum of 23 if that lies
                // within the range, and HP starts at 23.
                _HpMax = (int)TPHelpers.Clamp(_infos._HP + _infos.GetBuffsCombination().GetOffsetForStat(E_BuffEffectStat.Hp),
                    DataLookupBattle.__BATTLESTAT_PERMANENT_HP_RANGE);
                _Hp = _HpMax;
            }
        }

        /// <summary>
        /// Strategies are shared by object name, and an already-initialised strategy is not
        /// rebuilt. Its skill set is this character's list plus the manager's move and end-turn
        /// skills.
        /// </summary>
        protected void InitStrategy()
        {
            _aiStrategy = DataStrategies.GetStrategy(gameObject.name);

            if (_aiStrategy != null && !_aiStrategy._Initialized)
            {
                // Copies the list, so adding the move and end-turn skills leaves _skills
                // unchanged.
                List<DataBattleSkill> skills = new List<DataBattleSkill>(_skills);
                skills.Add(TPSingleton<BattleManager>.Get()._moveDataSkill);

                skills.Add(TPSingleton<BattleManager>.Get()._endTurnDataSkill);

                _aiStrategy.Init(skills);
            }
        }

        /// <summary>
        /// Divides each base duration by the multiplier. At a multiplier of 2, the 0.5 s slot
        /// change becomes 0.25 s and the 0.2 s fade-out becomes 0.1 s.
        /// </summary>
        protected void InitBattleFeedbacksSpeedDependantStuff(float feedbacksSpeedMult)
        {
            _slotChangeDuration = 0.5f / feedbacksSpeedMult;
            _prepareForSkillFadeOutDuration = 0.2f / feedbacksSpeedMult;
            _prepareForSkillFadeInDuration = 0.1f / feedbacksSpeedMult;
            _goBackToSlotFadeOutDuration = 0.3f / feedbacksSpeedMult;
            _goBackToSlotFadeInDuration = 0.3f / feedbacksSpeedMult;
        }

        #endregion


        #region Battle stats & others properties

        /// <summary>
        /// Looks the name up in three places: the saved player character with the same object name,
        /// then the BattleCharacter_Name_ localisation key, then the Entity_Name_ key. If none
        /// exists, the raw BattleCharacter_Name_ key is returned so the gap shows on screen.
        /// </summary>
        public string _Name {
            get
            {
                if (TPSingleton<CharactersManager>.Get(true))
                {
                    var pc = TPSingleton<CharactersManager>.Get().GetCharacter(name, false);
                    if (pc != null) return pc._Name;
                }
                
                var id = $"BattleCharacter_Name_{name}";
                if (Localization.Exists(id))
                    return Localization.Get(id);

                var id2 = $"Entity_Name_{name}";
                if (Localization.Exists(id2))
                    return Localization.Get(id2);

                return id;
            }
        }
        /// <summary>
        /// Id used for animations and portrait sprites. It is _nameOverride when set, otherwise the
        /// object name.
        /// </summary>
        public string _Id
        {
            get { return string.IsNullOrEmpty(_nameOverride) ? name : _nameOverride; }
        }

        public string _BattleTitle { get { return _infos._BattleTitle; } }
        public DataBattleClass _Class { get { return _infos._Class; } }
        public DataBattlePassive _Passive { get { return _infos._Passive; } }
        public List<DataBattleSkill> _Skills { get { return _skills; } }

        /// <summary>
        /// The move and end-turn skills are matched by asset name before the character's own list
        /// is searched. If _skills is null, even those two are not found. Returns null for an
        /// unknown or empty id.
        /// </summary>
        public DataBattleSkill GetSkillByID(string id)
        {
            if (_skills != null && !string.IsNullOrEmpty(id))
            {
                if (id == TPSingleton<BattleManager>.Get()._moveDataSkill.name) 
                    return TPSingleton<BattleManager>.Get()._moveDataSkill;
                else if (id == TPSingleton<BattleManager>.Get()._endTurnDataSkill.name) 
                    return TPSingleton<BattleManager>.Get()._endTurnDataSkill;
                else
                {
                    foreach (DataBattleSkill skill in _skills)
                    {
                        if (skill.name == id) return skill;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The setter releases the old slot and claims the new one. It then reparents this object
        /// under the slot, snaps it to the slot origin, and takes the slot's scale and sorting
        /// order.
        /// </summary>
        public BattleSlot _Slot
        {
            get { return _slot; }
            protected set
            {
                // Reassigning the same slot does nothing, so the transform is not reset.
                if (value == _slot) return;

                // Clearing the old slot's back-reference first keeps a slot from pointing at a
                // character that has left it.
                if (_slot != null) _slot._AssignedCharacter = null;

                _slot = value;

                if (_slot != null)
                {
                    _slot._AssignedCharacter = this;
                    transform.parent = _slot._transform;
                    transform.localPosition = Vector3.zero;
                    transform.localScale = _slot._CharacterScale;
                    _visuals.SortingOrder = _slot._SortingOrder;
                }
            }
        }
        /// <summary>
        /// These all go through the current slot, so they need InitInSlot to have run.
        /// </summary>
        public BattleGround _BattleGround { get { return _Lane._BattleGround; } }
        public BattleLane _Lane { get { return _slot._Lane; } }
        public E_BattleRow _Row { get { return _Lane._OccupiedRow; } }
        /// <summary>
        /// The row used for rules. While the ground marks its back row as a temporary front row, a
        /// back-row character counts as front.
        /// </summary>
        public E_BattleRow _GameplayRow
        {
            get
            {
                if (_BattleGround._IsBackRowTmpFrontRow && _Lane._OccupiedRow == E_BattleRow.Back)
                    return E_BattleRow.Front;
                else
                    return _Lane._OccupiedRow;
            }
        }

        /// <summary>
        /// Clamped to zero or more. When the new maximum plus buff offsets is below the current AP,
        /// AP is lowered to it; AP is never raised here.
        /// </summary>
        public int _ApMax {
            get { return _apMax; }
            protected set {
                _apMax = Mathf.Max(0, value);
                _OnApMaxValueChanged.Invoke();
                if (_ApMaxWithOffsets < Ap) Ap = _ApMaxWithOffsets;
            }
        }

        /// <summary>
        /// The event is created on first access, so listeners can subscribe before any value is
        /// set.
        /// </summary>
        public UnityEvent _OnApMaxValueChanged
        {
            get
            {
                if (_onApMaxValueChanged == null) _onApMaxValueChanged = new UnityEvent();
                return _onApMaxValueChanged;
            }
        }

        protected UnityEvent _onApMaxValueChanged;

        /// <summary>
        /// Example: a base maximum of 3 with a -5 AP debuff gives 0, not -2.
        /// </summary>
        public int _ApMaxWithOffsets { get { return Mathf.Max(0, _ApMax + GetBuffsOffsetForStat(E_BuffEffectStat.Ap)); } }

        /// <summary>
        /// Only the lower bound is clamped, so AP can exceed _ApMaxWithOffsets, as with the debug
        /// value of 20.
        /// </summary>
        public int Ap {
            get { return _ap; }
            set {
                _ap = Mathf.Max(value, 0);
                _OnApValueChanged.Invoke();
            }
        }

        public UnityEvent _OnApValueChanged
        {
            get
            {
                if (_onApValueChanged == null) _onApValueChanged = new UnityEvent();
                return _onApValueChanged;
            }
        }

        protected UnityEvent _onApValueChanged;

        /// <summary>
        /// Negative values become 0. Lowering the maximum below current HP also lowers HP, which
        /// can trigger death when the maximum reaches 0.
        /// </summary>
        public int _HpMax {
            get { return _hpMax; }
            protected set
            {
                if(value < 0) value = 0;
                _hpMax = value;
                if (_hpMax < _Hp) _Hp = _hpMax;
            }
        }

        /// <summary>
        /// Clamps the value to 0.._HpMax and acts only when it changes. It records damage and KO
        /// statistics for a saved player character, fires the HP event, and fires _OnDeath on
        /// reaching 0. Because of the change check, death fires once per drop to zero.
        /// </summary>
        public int _Hp {
            get { return _hp; }
            protected set
            {

                value = Mathf.Clamp(value, 0, _HpMax);

                if(_hp != value)
                {
                    // Damage is counted as the size of the drop after clamping. A hit of 50 on 8
                    // HP adds 8 to TotalDamageReceived.
                    if (TPSingleton<CharactersManager>.Get(true))
                    {
                        var pc = TPSingleton<CharactersManager>.Get().GetCharacter(name, false);
                        if (pc != null)
                        {
                            if (_hp > value)
                                pc._SavedData.Statistics.TotalDamageReceived += _hp - value;

                            if (value == 0)
                                pc._SavedData.Statistics.KoCount++;
                        }
                    }

                    _hp = value;
                    _OnHpValueChanged.Invoke();

                    if (_hp == 0)
                    {
                        TPDebug.Log("----- Obdevo Battle -----", this);
                        _OnDeath.Invoke();
                    }
                }
            }
        }

        public UnityEvent _OnHpValueChanged
        {
            get
            {
                if (_onHpValueChanged == null) _onHpValueChanged = new UnityEvent();
                return _onHpValueChanged;
            }
        }

        protected UnityEvent _onHpValueChanged;

        /// <summary>
        /// Also true before InitStats has set any HP.
        /// </summary>
        public bool _IsDead { get { return _Hp <= 0; } }

        /// <summary>
        /// Awake adds the cast-buff transfer and guard release to this event. It is invoked from
        /// the _Hp setter.
        /// </summary>
        public UnityEvent _OnDeath
        {
            get
            {
                if (_onDeath == null) _onDeath = new UnityEvent();
                return _onDeath;
            }
        }

        protected UnityEvent _onDeath;

        /// <summary>
        /// Clamped to zero or more, and its change event fires on every set.
        /// </summary>
        public int _Init
        {
            get { return _init; }
            protected set
            {
                _init = Mathf.Max(0, value);
                _OnInitValueChanged.Invoke();
            }
        }

        public UnityEvent _OnInitValueChanged
        {
            get
            {
                if (_onInitValueChanged == null) _onInitValueChanged = new UnityEvent();
                return _onInitValueChanged;
            }
        }

        protected UnityEvent _onInitValueChanged;

        /// <summary>
        /// Base initiative plus permanent and temporary Init offsets, never below 0.
        /// </summary>
        public int _InitWithOffsets { get { return Mathf.Max(0, _Init + GetBuffsOffsetForStat(E_BuffEffectStat.Init)); } }

        /// <summary>
        /// Stored as a percentage between 0 and 100. ExecuteDebuffResistCheck compares against that
        /// range.
        /// </summary>
        public int _EffectsRes
        {
            get { return _effectsRes; }
            protected set
            {
                _effectsRes = Mathf.Clamp(value, 0, 100);
                _OnEffectsResValueChanged.Invoke();
            }
        }

        public UnityEvent _OnEffectsResValueChanged
        {
            get
            {
                if (_onEffectsResValueChanged == null) _onEffectsResValueChanged = new UnityEvent();
                return _onEffectsResValueChanged;
            }
        }

        protected UnityEvent _onEffectsResValueChanged;

        /// <summary>
        /// Example: 90 base resistance with a +20 buff is capped at 100, which makes the resist
        /// check always succeed.
        /// </summary>
        public int _EffectsResWithOffsets { get { return Mathf.Clamp(_EffectsRes + GetBuffsOffsetForStat(E_BuffEffectStat.EffectsResist), 0, 100); } }

        /// <summary>
        /// Re-fires the stat events so displays re-read the offset values. AP is refilled to the
        /// buffed maximum only if this character has not yet played this turn.
        /// </summary>
        protected void RefreshAllStats()
        {
            _OnApMaxValueChanged.Invoke();
            if (!_AlreadyPlayedThisTurn) Ap = _ApMaxWithOffsets;

            _OnInitValueChanged.Invoke();
            _OnEffectsResValueChanged.Invoke();
        }

        /// <summary>
        /// Starts from the permanent-trait text and, when temporary buffs change the stat, appends
        /// a signed, coloured line. It goes on a new line only if there was text before.
        /// </summary>
        public string GetStatBuffTooltip(E_BuffEffectStat stat)
        {
            string tooltip = _infos.GetStatBuffTooltipText(stat);
            tooltip = tooltip != null ? tooltip : string.Empty;

            int temporaryBuffsOffset = GetTemporaryBuffsOffsetForStat(stat);

            if (temporaryBuffsOffset != 0)
                tooltip += string.Format(tooltip == string.Empty ? "{0}" : "\n{0}", Localization.Format("BattleStat_Effects_Modifier", TPHelpers.NguiFormattedSignedAndColoredIntDisplay(temporaryBuffsOffset, DataLookupBattle.GetBuffColor(false), DataLookupBattle.GetBuffColor(true))));

            return tooltip;
        }

        /// <summary>
        /// Passes HUD effect changes to subscribers of EffectApplied, if there are any.
        /// </summary>
        protected void OnEffectApplied(E_HudEffectType effectType, bool doAdd)
        {
            if(this.EffectApplied != null) this.EffectApplied(effectType, doAdd);
        }

        #endregion

        #region Buffs – Debuffs

        /// <summary>
        /// Permanent buffs and debuffs are traits held in the infos, kept apart from the temporary
        /// stack dictionaries.
        /// </summary>
        public bool _HasPermanentBuffs { get { return _infos._BuffTraits.Count > 0; } }
        public bool _HasPermanentDebuffs { get { return _infos._DebuffTraits.Count > 0; } }

        /// <summary>
        /// Remove concerned buffs and send them to the characterHud
        /// </summary>
        /// <param name="match"></param>
        public void RemovePermanentBuffs(Predicate<DataTrait> match)
        {
            // Only buff traits are removed. The HUD indicator stays on while any permanent buff or
            // debuff is left.
            _infos._BuffTraits.RemoveAll(match);
            StartCoroutine(_hud.UpdateEffect(E_HudEffectType.PermanentBuff, _HasPermanentBuffs || _HasPermanentDebuffs));
        }

        /// <param name="trait"></param>
        public IEnumerator AddPermanentBuff(DataTrait trait)
        {
            // A null trait does nothing. The HUD indicator turns on only when this trait brings
            // the buff or debuff trait count to exactly 1, so later traits do not re-trigger it.
            if (trait != null)
            {
                _infos.AddTrait(trait);

                if ((trait._BattleBuff != null && _infos._BuffTraits.Count == 1)
                || (trait._BattleDebuff != null && _infos._DebuffTraits.Count == 1))
                {
                    OnEffectApplied(E_HudEffectType.PermanentBuff, true);
                    StartCoroutine(_hud.UpdateEffect(E_HudEffectType.PermanentBuff, true));
                }

                // Both display calls get the same trait. Each HUD method decides what to show for
                // it.
                yield return _hud.DisplayNewPermaBuff(trait);
                yield return _hud.DisplayNewPermaDebuff(trait);

                // Refreshes only the stats the trait's combined buff touches, so unrelated
                // displays are not updated.
                RefreshStatsForBuffs(trait.GetTotalBattleBuff().GetAffectedStats());
            }
        }

        public string GetPermanentBuffTooltip()
        {
            return _infos.GetBuffTooltipText();
        }

        public bool _HasBuffs { get { return _buffs.Count > 0; } }
        public bool _HasDebuffs { get { return _debuffs.Count > 0; } }

        /// <returns>
        /// true if player resisted
        /// </returns>
        public bool ExecuteDebuffResistCheck()
        {
            float randomAlea = UnityEngine.Random.value;
            // Random.value lies in [0, 1]. With resistance 30, a roll of 0.25 gives 25 ≤ 30, so
            // the effect is resisted, and any roll above 0.30 is not. That is about a 30% chance.
            return randomAlea * 100 <= _EffectsResWithOffsets;
        }

        /// <summary>
        /// 2 cases :
        /// - if buffs don't exist on character, creates them
        /// - it they do, increase their stack (bufference)
        /// </summary>
        /// <param name="buff"></param>
        /// <param name="quantity"></param>
        /// <param name="caster"></param>
        public IEnumerator AddBuff(DataBattleBuff buff, int quantity, BattleCharacter caster)
        {
            // A positive quantity adds stacks, a negative one removes them, and zero or a null
            // buff does nothing. Each change is mirrored into the caster's cast table, so the
            // caster can take the stacks back later. With no caster, this character stands in as
            // its own.
            if (buff == null || quantity == 0) yield break;

            if (caster == null) caster = this;

            // The buff's debuff flag picks which dictionary is changed.
            var targetedBuffList = buff._IsDebuff ? _debuffs : _buffs;

            bool needToUpdateHud = false;

            if (quantity > 0)
            {
                // Dead characters get no new stacks.
                if (_IsDead) yield break;

                //add or increase stack
                if (targetedBuffList.ContainsKey(buff))
                {
                    // A buff is refused only once its current count has reached _MaxStack. For
                    // example, with a max of 3, a count of 2 plus 1 gives 3, and the next add is
                    // refused. A max of 0 or less means unlimited.
                    if (buff._MaxStack > 0 && targetedBuffList[buff] >= buff._MaxStack) yield break;

                    targetedBuffList[buff] += quantity;
                }
                else
                {
                    // The HUD indicator only needs to turn on when this is the first buff of its
                    // kind.
                    needToUpdateHud = targetedBuffList.Count == 0;
                    targetedBuffList[buff] = quantity;
                }

                PlayEffectSfx(buff._IsDebuff ? E_BattleSkillEffectType.Debuff : E_BattleSkillEffectType.Buff);

                // The caster records the stacks it placed, so its RemoveAllCastBuffs or death
                // transfer can find them.
                caster.AddCastBuffs(buff, this, quantity);
            }
            else
            {
                // Removing a buff the character does not have does nothing, including in the
                // caster's table.
                if (!targetedBuffList.ContainsKey(buff)) yield break;

                //decrease or remove
                targetedBuffList[buff] += quantity;

                // An entry whose count drops to zero or below is removed, so the dictionary's
                // Count means kinds of buff that are active.
                if (targetedBuffList[buff] <= 0) targetedBuffList.Remove(buff);

                caster.AddCastBuffs(buff, this, quantity);

                // The cast bookkeeping above still runs for a dead target, but the HUD and stats
                // are not touched.
                if (_IsDead) yield break;

                // The indicator turns off only when the last buff of this kind has gone.
                needToUpdateHud = targetedBuffList.Count == 0;
            }

            if (needToUpdateHud)
            {
                OnEffectApplied(buff._IsDebuff ? E_HudEffectType.Debuff : E_HudEffectType.Buff, quantity > 0);
                StartCoroutine(_hud.UpdateEffect(buff._IsDebuff ? E_HudEffectType.Debuff : E_HudEffectType.Buff, quantity > 0));
            }

            // Runs for both adding and removing, so AP, initiative or resistance displays follow
            // the new stacks.
            RefreshStatsForBuffs(buff.GetAffectedStats());

            // The new-buff HUD animation plays only for additions, and the caller waits for it.
            if (quantity > 0) yield return _hud.DisplayNewBuff(buff);
        }

        /// <summary>
        /// Keeps, for each target, how many stacks of each buff this character has placed. Negative
        /// quantities remove stacks, and entries at zero are pruned. Once _castBuffs is null after
        /// death, nothing more is recorded.
        /// </summary>
        protected void AddCastBuffs(DataBattleBuff buff, BattleCharacter buffTarget, int quantity)
        {
            if (_castBuffs != null && quantity != 0)
            {
                if (quantity > 0)
                {
                    // The inner dictionary for a target is created on the first buff cast on it.
                    if (!_castBuffs.ContainsKey(buffTarget)) _castBuffs[buffTarget] = new Dictionary<DataBattleBuff, int>();

                    if (_castBuffs[buffTarget].ContainsKey(buff)) _castBuffs[buffTarget][buff] += quantity;
                    else _castBuffs[buffTarget][buff] = quantity;
                }
                else
                {
                    // Removing from an unknown pair is ignored, so a buff dropped some other way
                    // does not leave a negative count.
                    if (!_castBuffs.ContainsKey(buffTarget) || !_castBuffs[buffTarget].ContainsKey(buff)) return;

                    _castBuffs[buffTarget][buff] += quantity;

                    if (_castBuffs[buffTarget][buff] <= 0)
                    {
                        _castBuffs[buffTarget].Remove(buff);

                        // A target with no buffs left is removed, so the keys hold only targets
                        // that still carry this character's buffs.
                        if (_castBuffs[buffTarget].Count <= 0) _castBuffs.Remove(buffTarget);
                    }
                }
            }
        }

        /// <summary>
        /// Clears whole dictionaries and turns off the HUD indicator only for a kind that had
        /// entries. The purge animation always plays, and after it all stats are refreshed.
        /// Casters' tables are not updated here.
        /// </summary>
        public IEnumerator PurgeBuffs(E_BuffType buffType)
        {
            if (buffType == E_BuffType.Buff || buffType == E_BuffType.Both)
            {
                if (_buffs.Count > 0)
                {
                    _buffs.Clear();
                    OnEffectApplied(E_HudEffectType.Buff, false);
                    StartCoroutine(_hud.UpdateEffect(E_HudEffectType.Buff, false));
                }
            }

            if (buffType == E_BuffType.Debuff || buffType == E_BuffType.Both)
            {
                if (_debuffs.Count > 0)
                {
                    _debuffs.Clear();
                    OnEffectApplied(E_HudEffectType.Debuff, false);
                    StartCoroutine(_hud.UpdateEffect(E_HudEffectType.Debuff, false));
                }
            }
            // Plays even when nothing was cleared.
            yield return _hud.DisplayPurge();

            RefreshAllStats();
        }

        /// <summary>
        /// Takes back every stack this character placed on living targets by adding the negative of
        /// the recorded count. Targets that are dead are just dropped from the table.
        /// </summary>
        protected void RemoveAllCastBuffs()
        {
            // Iterates over copies, because each AddBuff below changes _castBuffs through
            // AddCastBuffs.
            foreach (BattleCharacter character in new List<BattleCharacter>(_castBuffs.Keys))
            {
                if (!character._IsDead)
                {
                    foreach (DataBattleBuff buff in new List<DataBattleBuff>(_castBuffs[character].Keys))
                    {
                        // The coroutine runs on the target and passes this character as caster. It
                        // runs at once up to its first yield, so this caster's table is updated
                        // before the loop moves on.
                        character.StartCoroutine(character.AddBuff(buff, -_castBuffs[character][buff], this));
                    }
                }
                else
                {
                    _castBuffs.Remove(character);
                }
            }
        }

        /// <summary>
        /// On death, each living target's stacks are re-recorded in that target's own cast table,
        /// with the target as its own caster. Its next PlayTurn then strips them through
        /// RemoveAllCastBuffs. The table is then set to null, which stops AddCastBuffs from
        /// recording anything more for this character.
        /// </summary>
        protected void TransferCastBuffsOwnershipToTheirTarget()
        {
            if (_castBuffs != null)
            {
                foreach (BattleCharacter character in new List<BattleCharacter>(_castBuffs.Keys))
                {
                    if (!character._IsDead)
                    {
                        foreach (DataBattleBuff buff in new List<DataBattleBuff>(_castBuffs[character].Keys))
                        {
                            // Uses the target's AddCastBuffs, so the counts are added to whatever
                            // the target has already recorded for itself.
                            character.AddCastBuffs(buff, character, _castBuffs[character][buff]);
                        }
                    }
                }

                _castBuffs = null;
            }
        }

        /// <summary>
        /// Re-fires the change events for each affected stat. AP also refills to its buffed maximum
        /// when this character has not yet played this turn, so an AP buff cast mid-turn does not
        /// change the current AP.
        /// </summary>
        protected void RefreshStatsForBuffs(List<E_BuffEffectStat> affectedStats)
        {
            foreach (var stat in affectedStats)
            {
                if (stat == E_BuffEffectStat.Ap)
                {
                    _OnApMaxValueChanged.Invoke();
                    if (!_AlreadyPlayedThisTurn) Ap = _ApMaxWithOffsets;
                }
                else if (stat == E_BuffEffectStat.Init)
                {
                    _OnInitValueChanged.Invoke();
                }
                else if (stat == E_BuffEffectStat.EffectsResist)
                {
                    _OnEffectsResValueChanged.Invoke();
                }
            }
        }

        /// <summary>
        /// The total offset is the permanent trait offset plus the temporary stack offset.
        /// </summary>
        public int GetBuffsOffsetForStat(E_BuffEffectStat stat)
        {
            return _infos.GetBuffsOffsetForStat(stat) +
            GetTemporaryBuffsOffsetForStat(stat);
        }

        /// <summary>
        /// Each buff's offset is multiplied by its stack count. Example: +2 Init at 3 stacks and a
        /// -1 Init debuff at 2 stacks give 6 - 2 = 4.
        /// </summary>
        protected int GetTemporaryBuffsOffsetForStat(E_BuffEffectStat stat)
        {
            int res = 0;

            foreach (var kvp in _buffs)
            {
                res += kvp.Key.GetOffsetForStat(stat) * kvp.Value;
            }
            foreach (var kvp in _debuffs)
            {
                res += kvp.Key.GetOffsetForStat(stat) * kvp.Value;
            }
            
            return res;
        }

        /// <summary>
        /// Packs this character's own offensive buffs into an attack record: hit, minimum and
        /// maximum damage, and crit. UseSkill adds it to each target's defensive offsets.
        /// </summary>
        public DataBattleSkillAttack GetAttackBuffsOffset()
        {
            DataBattleSkillAttack res = new DataBattleSkillAttack();
            res.Hit = GetBuffsOffsetForStat(E_BuffEffectStat.Hit);
            res.Damage.x = GetBuffsOffsetForStat(E_BuffEffectStat.DmgMin);
            res.Damage.y = GetBuffsOffsetForStat(E_BuffEffectStat.DmgMax);
            res.Crit = GetBuffsOffsetForStat(E_BuffEffectStat.Crit);

            return res;
        }

        /// <summary>
        /// The DmgResist offset is applied equally to minimum and maximum damage. For example, a +2
        /// damage resistance becomes -2 on both.
        /// </summary>
        public DataBattleSkillAttack GetAttackOnMeBuffsOffset()
        {
            //attack result resistances works the opposite of attack offsets (more buffed => less damaged)
            DataBattleSkillAttack res = new DataBattleSkillAttack()
            {
                Hit = -GetBuffsOffsetForStat(E_BuffEffectStat.HitResist),
                Damage = -GetBuffsOffsetForStat(E_BuffEffectStat.DmgResist) * Vector2.one,
                Crit = -GetBuffsOffsetForStat(E_BuffEffectStat.CritResist)
            };

            return res;
        }

        /// <summary>
        /// Both is handled by combining the separate Buff and Debuff results. Each kind is built by
        /// adding every buff scaled by its stack count into a new empty buff.
        /// </summary>
        public DataBattleBuff GetTemporaryBuffsCombination(E_BuffType buffType = E_BuffType.Both)
        {
            if (buffType == E_BuffType.Both)
            {
                return GetTemporaryBuffsCombination(E_BuffType.Buff).Add(GetTemporaryBuffsCombination(E_BuffType.Debuff));
            }
            else
            {
                var buffsList = buffType == E_BuffType.Debuff ? _debuffs : _buffs;

                DataBattleBuff res = new DataBattleBuff(null);

                foreach (var kvp in buffsList)
                {
                    res.Add(kvp.Value * kvp.Key);
                }

                return res;
            }
        }

        /// <summary>
        /// A bold, coloured heading, followed by the tooltip text of the combined stacks of the
        /// chosen kind.
        /// </summary>
        public string GetTemporaryBuffTooltip(bool debuff)
        {
            string tooltip = $"[b]{TPHelpers.NguiFormattedColoredStringDisplay(Localization.Get(debuff ? "Debuffs" : "Buffs"), DataLookupBattle.GetBuffColor(debuff))}[/b]";
            tooltip += $"\n{GetTemporaryBuffsCombination(debuff ? E_BuffType.Debuff : E_BuffType.Buff).GetTooltipText(false, true)}";
            return tooltip;
        }

        /// <summary>
        /// True while another character's guard covers this one.
        /// </summary>
        public bool _Guarded { get { return _guardingCharacter != null; } }

        /// <summary>
        /// Keeps the guardian's list of covered characters. SetGuarded calls it.
        /// </summary>
        protected void SetGuarding(BattleCharacter target, bool value)
        {
            if (value) _guardedCharacters.Add(target);
            else _guardedCharacters.Remove(target);
        }

        /// <summary>
        /// The check lets value=true through only when unguarded, and value=false only when
        /// guarded. Repeated calls therefore do nothing, and a second guardian cannot replace the
        /// first. The guard sound and animation play only when the guard is applied.
        /// </summary>
        protected IEnumerator SetGuarded(BattleCharacter caster, bool value)
        {
            if ((_guardingCharacter == null) == value)
            {
                _guardingCharacter = value ? caster : null;
                // Updates the guardian's list before the first yield, so callers that start this
                // as a coroutine see the list change at once.
                caster.SetGuarding(this, value);

                OnEffectApplied(E_HudEffectType.Guard, value);
                StartCoroutine(_hud.UpdateEffect(E_HudEffectType.Guard, value));

                if (value)
                {
                    PlayEffectSfx(E_BattleSkillEffectType.Guard);
                    yield return _hud.DisplayGuarded();
                }
            }
        }

        /// <summary>
        /// Releases every guard this character holds. The loop relies on each pass removing the
        /// head of the list, either through the target's SetGuarded or directly for a dead target.
        /// </summary>
        protected void ResetAllGuarding()
        {
            while (_guardedCharacters.Count > 0)
            {
                if (!_guardedCharacters[0]._IsDead)
                {
                    // Runs on the covered character so its HUD updates. The guardian list shrinks
                    // before the coroutine first yields.
                    _guardedCharacters[0].StartCoroutine(_guardedCharacters[0].SetGuarded(this, false));
                }
                else
                {
                    // Dead characters are not touched, only removed from the list.
                    SetGuarding(_guardedCharacters[0], false);
                }
            }
        }

        /// <summary>
        /// Returns null when unguarded, so the caller can skip the tooltip.
        /// </summary>
        public string GetGuardTooltip()
        {
            if (_guardingCharacter == null)
            {
                return null;
            }
            else
            {
                return $"{Localization.Format("Guard_Tooltip", _guardingCharacter._Name, Mathf.RoundToInt(66f).ToString())}";
            }
        }

        #endregion

        #region Players & AI routines

        /// <summary>
        /// Turn flow: reset the action flag and skill buttons, take back last turn's cast buffs and
        /// guards, and show the current-turn marker. A pending tutorial gate may block input here.
        /// Then the human or AI turn runs, and the marker is hidden once it ends.
        /// </summary>
        public IEnumerator PlayTurn()
        {
            if (_extendedDebug.Logs) TPDebug.Log("Starting my turn", this);

            _CurrentlyExecutingAnAction = false;

            TPSingleton<BattleManager>.Get().RefreshSkillBtnsStates();

            // Buffs and guards from this character last only until its next turn starts.
            RemoveAllCastBuffs();
            ResetAllGuarding();

            if (_currentCharacterDisplay != null) yield return _currentCharacterDisplay.Display(true);

            // The tutorial gate runs only when a Logic singleton is present. It blocks all input
            // until the fight-tutorial flag becomes true, then gives input back.
            if (TPSingleton<Logic>.Get(true) != null)
            {
                GameFlag tutorialFlag = TPSingleton<GameFlags>.Get().GetFlag("MISC_Tutorial_WaitingForFight");
                if (tutorialFlag != null && tutorialFlag.value == true)
                {
                    TPSingleton<BattleManager>.Get().IsActionInputAllowed = false;
                    TPSingleton<BattleManager>.Get().BlockAllInput = true;
                    tutorialFlag.value = false;
                    tutorialFlag = TPSingleton<GameFlags>.Get().GetFlag("MISC_Tutorial_FightTutoFinished");
                    yield return new WaitWhile(() => tutorialFlag != null && tutorialFlag.value == false);
                    TPSingleton<BattleManager>.Get().BlockAllInput = false;
                    TPSingleton<BattleManager>.Get().IsActionInputAllowed = true;
                }
            }

            // Both branches return only once the turn is over or the battle has ended.
            if (IsHumanControlled)
            {
                yield return PlayHumanTurn();
            }
            else
            {
                yield return PlayAiTurn();
            }

            if (_currentCharacterDisplay != null) yield return StartCoroutine(_currentCharacterDisplay.Display(false));
        }

        /// <summary>
        /// Opens input and then waits. Skills are applied elsewhere through UseSkill, and the turn
        /// ends when AP reaches 0 with no action running.
        /// </summary>
        IEnumerator PlayHumanTurn()
        {
            TPSingleton<BattleManager>.Get().IsActionInputAllowed = true;
            yield return new WaitUntil(() => _TurnIsOver || TPSingleton<BattleManager>.Get()._BattleIsOver);
        }

        /// <summary>
        /// Loops while AP is above 0. Each pass asks the strategy for a skill and target, checks
        /// them, waits a short random delay, and uses the skill. Failed checks clear the action and
        /// recompute. The loop stops after the end-turn skill or when the battle ends.
        /// </summary>
        IEnumerator PlayAiTurn()
        {
            if(_aiStrategy != null)
            {
                DataBattleSkill skill = null;
                
                // Reads the raw field. If a skill costs nothing and is not end-turn, the loop
                // keeps picking actions.
                while (_ap > 0)
                {
                    _aiStrategy.Compute(this);

                    //recherche le skill a executer en fonction de l'Id de la skill
                    //ou Endturn si _SkillToExecute est null

                    if (_aiStrategy._SkillToExecute == null)
                    {
                        // No chosen skill id means the turn should end.
                        skill = TPSingleton<BattleManager>.Get()._endTurnDataSkill;
                    }
                    else
                    {
                        skill = GetSkillByID(_aiStrategy._SkillToExecute);
                    }

                    //errorchecking

                    if (skill == null)
                    {
                        Debug.LogErrorFormat(this, "skill id {0} not found, recomputing. SHOULD NOT HAPPEN, verify code", _aiStrategy._SkillToExecute != null ? _aiStrategy._SkillToExecute : "NULL");
                        // Clearing forces the next Compute to produce a new action instead of the
                        // failing one.
                        _aiStrategy.ClearAction();
                        continue;
                    }

                    // Checks row and AP cost. A skill that fails either check is dropped and
                    // recomputed.
                    if (!CanUseSkill(skill))
                    {
                        Debug.LogWarningFormat(this, "cannot use skill {0} (normally only happen if we are executing an action with _SkillCount > 1), recomputing", skill.name);
                        _aiStrategy.ClearAction();
                        continue;
                    }

                    BattleCharacter target = _aiStrategy._Target;
                    List<BattleCharacter> possibleTargets = GetTargetableCharactersForSkill(skill);

                    // A chosen target that cannot be reached is replaced by a random legal one. If
                    // there are no legal targets, the pick is null and the next check catches it.
                    if (!possibleTargets.Contains(target))
                    {
                        Debug.LogWarningFormat(this, "current action's _Target {0} cannot be targeted by the current skill {1} (normally only happen if we are executing an action with _SkillCount > 1), taking a random one in the list of possible targets", target, skill.name);
                        target = possibleTargets.RandomElement();
                    }

                    if (target == null)
                    {
                        Debug.LogWarningFormat(this, "cannot find a suitable target for skill {0} (normally only happen if we are executing an action with _SkillCount > 1), recomputing", skill.name);
                        _aiStrategy.ClearAction();
                        continue;
                    }

                    //fin des errorchecking

                    yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1f) / TPSingleton<BattleManager>.Get()._OverallSpeedMult);
                    // The caster passes the chosen target, and that target expands the skill into
                    // the full list of characters it hits.
                    yield return UseSkill(skill, target.GetTargetedCharactersForSkillUsedOnMe(skill, this));

                    if (skill == TPSingleton<BattleManager>.Get()._endTurnDataSkill || TPSingleton<BattleManager>.Get()._BattleIsOver) break;
                }

                // Runs even when the loop ended because AP ran out.
                _aiStrategy.ClearAction(false);
            }
        }

        /// <summary>
        /// Order: block input and pay AP, show targeting for AI users, roll and buffer every
        /// target's attack result, and play the animation during which damage lands. The HUDs are
        /// refreshed next. Unless the battle has ended, the skill's effects run, and the turn state
        /// and input are restored.
        /// </summary>
        public IEnumerator UseSkill(DataBattleSkill skill, List<BattleCharacter> targets)
        {
            if (_extendedDebug.Logs)
                TPDebug.Log(string.Format("Using skill '{0}' on {1}", skill._Name, TPHelpers.PrintableCSV(targets, (t) => t._Name)), this);

            TPSingleton<BattleManager>.Get().IsActionInputAllowed = false;
            _CurrentlyExecutingAnAction = true;

            // The move and end-turn skills are found by reference. They skip the attack and
            // animation part entirely.
            bool isMoveAction = skill == TPSingleton<BattleManager>.Get()._moveDataSkill;
            bool isStanceAction = skill == TPSingleton<BattleManager>.Get()._endTurnDataSkill;

            // AP is paid up front, so _TurnIsOver can become true only after
            // _CurrentlyExecutingAnAction is cleared.
            if(!DbgDataBattleCharacter.DontConsumeAp) Ap -= skill._ApCost;

            if (!IsHumanControlled && !isMoveAction)
            {
                TPSingleton<BattleManager>.Get().DisplayTargetingUiOnCharacters(targets, E_DisplayTargetingType.Target, this, skill);
                yield return TPSingleton<BattleManager>.Get()._UsedSkillDisplay.StartCoroutine(TPSingleton<BattleManager>.Get()._UsedSkillDisplay.Display(skill._Name));
            }

            // Clears the selected skill in the battle UI before the action plays out.
            TPSingleton<BattleManager>.Get().OnSkillSelected(null);

            if (!isMoveAction && !isStanceAction)
            {
                if (_currentCharacterDisplay != null) yield return StartCoroutine(_currentCharacterDisplay.Display(false));

                // The caster's offsets are computed once. Each target then adds its own
                // resistances.
                DataBattleSkillAttack buffOffsets = GetAttackBuffsOffset();
                int killCount = 0;

                foreach (var target in targets)
                {
                    DataBattleSkillAttack targetBuffOffsets = buffOffsets + target.GetAttackOnMeBuffsOffset();

                    if (_extendedDebug.Logs)
                        TPDebug.Log($"Attack attempt on {target._Name} => attackTotalStatsOffsets are {targetBuffOffsets.Hit} Hit, {targetBuffOffsets.Damage.x}-{targetBuffOffsets.Damage.y} Dmg, {targetBuffOffsets.Crit} Crit", this);

                    // The attack result depends on the caster's gameplay row and the combined
                    // offsets. It is stored on the target, because the hit animation applies it
                    // later.
                    target.BufferedAttackResultOnMe = skill.ComputeAttackResult(_GameplayRow, targetBuffOffsets);

                    // A crit on a target whose passive has a CritResistance flag becomes ordinary
                    // damage. Otherwise the damage is scaled by the caster's crit multiplier. For
                    // example, 7 damage at a multiplier of 1.6 gives 11.2, which rounds to 11.
                    if (target.BufferedAttackResultOnMe.ResultType == E_AttackResultType.Crit)
                    {
                        if (target._Passive != null && target._Passive.GetNumericFlag(E_BattlePassiveFlagID.CritResistance) != null)
                        {
                            target.BufferedAttackResultOnMe.ResultType = E_AttackResultType.Damage;
                        }
                        else
                        {
                            target.BufferedAttackResultOnMe.Damage = Mathf.RoundToInt(target.BufferedAttackResultOnMe.Damage * GetCritMultiplier());
                        }
                    }

                    // Kills are predicted from the buffered numbers before any HP changes. A
                    // target and its guardian can each count as one.
                    if (target._Hp <= target.BufferedAttackResultOnMe.Damage) killCount++;
                    if (target._guardingCharacter != null && target._guardingCharacter._Hp <= target.BufferedAttackResultOnMe.DamageOnGuardian) killCount++;

                    // A saved player character records its highest damage, plus a hit or miss for
                    // each target, unless the result type is Null.
                    if (TPSingleton<CharactersManager>.Get(true))
                    {
                        var pc = TPSingleton<CharactersManager>.Get().GetCharacter(name, false);
                        if (pc != null)
                        {
                            pc._SavedData.Statistics.MaxDamage = Mathf.Max(pc._SavedData.Statistics.MaxDamage, target.BufferedAttackResultOnMe.Damage);

                            if (target.BufferedAttackResultOnMe.ResultType != E_AttackResultType.Null)
                            {
                                if (target.BufferedAttackResultOnMe.ResultType == E_AttackResultType.Missed)
                                    pc._SavedData.Statistics.MissCount++;
                                else
                                    pc._SavedData.Statistics.HitCount++;
                            }
                        }
                    }

                    // The Combat_07 achievement unlocks for a human-controlled character whose
                    // damage plus guardian damage on one target is at least 15.
                    if (TPSingleton<SteamStatsAndAchievements>.Get(true) && IsHumanControlled
                        && target.BufferedAttackResultOnMe.Damage + target.BufferedAttackResultOnMe.DamageOnGuardian >= 15)
                    {
                        TPSingleton<SteamStatsAndAchievements>.Get().UnlockAchievement("Combat_07");
                    }

                    if (_extendedDebug.Logs && target.BufferedAttackResultOnMe.ResultType != E_AttackResultType.Null)
                        TPDebug.Log($"Attack result on {target._Name} => '{target.BufferedAttackResultOnMe.ResultType.ToString()}' for {target.BufferedAttackResultOnMe.Damage} damage", this);
                }

                // The predicted kills are added to the saved statistics once per skill use.
                if (TPSingleton<CharactersManager>.Get(true))
                {
                    var pc = TPSingleton<CharactersManager>.Get().GetCharacter(name, false);
                    if (pc != null)
                    {
                        pc._SavedData.Statistics.KillCount += killCount;
                    }
                }

                // Three or more predicted kills in a single skill unlock Combat_05.
                if (TPSingleton<SteamStatsAndAchievements>.Get(true) && killCount >= 3)
                {
                    TPSingleton<SteamStatsAndAchievements>.Get().UnlockAchievement("Combat_05");
                }

                // The hit animations in this sequence apply the buffered damage.
                yield return PlaySkillAnimSequence(skill, targets);

                // The HUDs hidden during the sequence are shown again. This does not wait for
                // them.
                StartCoroutine(TPSingleton<BattleManager>.Get().DisplayCharacterHuds(true));

                if (targets != null)
                {
                    foreach (var target in targets)
                    {
                        TPSingleton<BattleManager>.Get().StartCoroutine(target.UpdateHud());
                    }
                }

                yield return UpdateHud();
            }

            // Once the battle is over, the skill's effects are skipped, but the action flag is
            // still cleared.
            if(TPSingleton<BattleManager>.Get()._BattleIsOver)
            {
                _CurrentlyExecutingAnAction = false;
                yield break;
            }

            // The skill's effect execution is handed this caster and the full target list.
            yield return skill.ExecuteEffects(this, targets);

            _CurrentlyExecutingAnAction = false;

            // If AP is left, the turn marker comes back, and input reopens for a human player.
            if (!_TurnIsOver)
            {
                if (_currentCharacterDisplay != null) yield return _currentCharacterDisplay.Display(true);

                if (IsHumanControlled) TPSingleton<BattleManager>.Get().IsActionInputAllowed = true;
            }

            TPSingleton<BattleManager>.Get().RefreshSkillBtnsSelection();
        }

        /// <summary>
        /// Swap moves to the other slot of the lane. Front and Back move to that slot. Asking for
        /// the current slot does nothing.
        /// </summary>
        public IEnumerator GoToSlot(E_MoveTarget target)
        {
            BattleSlot targetSlot;

            if (target == E_MoveTarget.Swap)
                targetSlot = _Lane.GetOtherSlot(_Slot);
            else
                targetSlot = _Lane.GetSlot(target == E_MoveTarget.Front);

            if (targetSlot == _Slot) yield break;

            yield return GoToSlot(targetSlot);
        }

        /// <summary>
        /// Animates from the current slot to the new one, then assigns the slot. Assigning it first
        /// would reparent the character and snap it before the move.
        /// </summary>
        protected IEnumerator GoToSlot(BattleSlot slot)
        {
            if (slot == null || slot == _Slot) yield break;

            PlayEffectSfx(E_BattleSkillEffectType.Move);
            // The duration is speed-scaled, and the motion follows the ground's row-change curve.
            yield return Translate(_Slot._transform, slot._transform, _BattleGround._RowChangeAnimCurve, _slotChangeDuration);
            _Slot = slot;
        }

        /// <summary>
        /// Moves the buffered damage into HP. A living guardian first takes the guard-transfer
        /// fraction, rounded up, and the covered character takes the rest. Runs once per hit, from
        /// PlayOnHitVfxs.
        /// </summary>
        protected void ExecuteAttackEffects()
        {
            //attack result on guardian
            if (_guardingCharacter != null && !_guardingCharacter._IsDead)
            {
                BufferedAttackResultOnMe.Guardian = _guardingCharacter;
                // Rounding up means a 1-damage hit goes entirely to the guardian whenever the
                // fraction is above zero.
                BufferedAttackResultOnMe.DamageOnGuardian = Mathf.CeilToInt(BufferedAttackResultOnMe.Damage * DataLookupBattle.__BATTLESKILLEFFECT_GUARD_TRANSFERRED_DAMAGE);
                BufferedAttackResultOnMe.Damage -= BufferedAttackResultOnMe.DamageOnGuardian;

                // The guardian's HP falls through its own setter, so its death event and
                // statistics fire.
                _guardingCharacter._Hp -= BufferedAttackResultOnMe.DamageOnGuardian;
            }

            //attack result on self
            _Hp -= BufferedAttackResultOnMe.Damage;
        }

        /// <summary>
        /// Plays the resisted animation only if some negative effect in the buffered result was
        /// resisted.
        /// </summary>
        public IEnumerator DisplayResistedEffects()
        {
            if (BufferedEffectsResultOnMe == null) yield break;

            if (BufferedEffectsResultOnMe.ContainedSomeNegativeEffectsThatHaveBeenResisted)
                yield return _hud.DisplayResisted();
        }

        /// <summary>
        /// Applies the buffered health change. Negative offsets are limited so HP never drops below
        /// 1 from this effect. Heals are capped at the maximum by the _Hp setter.
        /// </summary>
        public IEnumerator ExecuteHealthOffsetEffect()
        {
            if(BufferedEffectsResultOnMe != null)
            {
                // Example: at 5 HP, an offset of -10 becomes max(-10, -4) = -4, leaving 1 HP. At 1
                // HP any negative offset becomes 0 and is skipped.
                int offset = Mathf.Max(BufferedEffectsResultOnMe.HealthOffset, 1 - _Hp);

                if (offset != 0)
                {
                    // The low-health passive check is given the HP before and after the change.
                    DataBattlePassive.TryApplyLowHealthEffects(this, _Hp, _Hp + offset);

                    // The HP bar update runs alongside the caller, which waits only for the offset
                    // display.
                    _Hp += offset;
                    StartCoroutine(_hud.UpdateHp(_Hp));
                    yield return _hud.DisplayHealthOffset(offset);
                }
            }
        }

        /// <summary>
        /// Purges only when the buffered result asks for buffs, debuffs or both.
        /// </summary>
        public IEnumerator ExecutePurgeEffect()
        {
            if (BufferedEffectsResultOnMe != null && BufferedEffectsResultOnMe.Purge != E_BuffType.None)
                yield return PurgeBuffs(BufferedEffectsResultOnMe.Purge);
        }

        /// <summary>
        /// Plays each queued move in order and removes it only after it finishes. The list is empty
        /// afterwards.
        /// </summary>
        public IEnumerator ExecuteMovesEffects()
        {
            if (BufferedEffectsResultOnMe == null || BufferedEffectsResultOnMe.Moves == null) yield break;

            while (BufferedEffectsResultOnMe.Moves.Count > 0)
            {
                yield return GoToSlot(BufferedEffectsResultOnMe.Moves[0]);
                BufferedEffectsResultOnMe.Moves.RemoveAt(0);
            }
        }

        /// <summary>
        /// Applies the queued buff changes one at a time and removes each after it is done. Each
        /// change is credited to the effect's caster for later removal.
        /// </summary>
        public IEnumerator ExecuteBuffsEffects()
        {
            if (BufferedEffectsResultOnMe == null || BufferedEffectsResultOnMe.Buffs == null) yield break;

            while (BufferedEffectsResultOnMe.Buffs.Count > 0)
            {
                yield return AddBuff(BufferedEffectsResultOnMe.Buffs[0].Key, BufferedEffectsResultOnMe.Buffs[0].Value, BufferedEffectsResultOnMe.Caster);
                BufferedEffectsResultOnMe.Buffs.RemoveAt(0);
            }
        }

        /// <summary>
        /// A guard applies only when this character is not already guarded. The effect's caster
        /// becomes the guardian.
        /// </summary>
        public IEnumerator ExecuteGuardEffect()
        {
            if (BufferedEffectsResultOnMe != null && BufferedEffectsResultOnMe.Guard && _guardingCharacter == null)
            {
                yield return SetGuarded(BufferedEffectsResultOnMe.Caster, true);
            }
        }

        /// <summary>
        /// Adds each permanent trait in turn and waits for its HUD display.
        /// </summary>
        public IEnumerator ExecutePermanentBuffEffects()
        {
            if (BufferedEffectsResultOnMe != null && BufferedEffectsResultOnMe.Traits.Count > 0)
            {
                for (int i = 0; i < BufferedEffectsResultOnMe.Traits.Count; ++i)
                {
                    yield return AddPermanentBuff(BufferedEffectsResultOnMe.Traits[i]);
                }
            }
        }

        /// <summary>
        /// Drops both buffered results. Until then, a stale result could be applied again.
        /// </summary>
        public void CleanBufferedSkillResultsOnMe()
        {
            BufferedEffectsResultOnMe = null;
            BufferedAttackResultOnMe = null;
        }

        #endregion

        #region Skills & Targeting

        /// <summary>
        /// AP at 0 counts as the turn being over only when no action is still playing.
        /// </summary>
        public bool _TurnIsOver { get { return !_CurrentlyExecutingAnAction && Ap == 0; } }
        /// <summary>
        /// The manager decides this. Stat refreshes use it to decide whether AP is refilled.
        /// </summary>
        public bool _AlreadyPlayedThisTurn { get { return TPSingleton<BattleManager>.Get().HasCharacterAlreadyPlayedThisTurn(this); } }

        /// <summary>
        /// Both the row and the AP checks must pass. A null skill is logged and refused.
        /// </summary>
        public bool CanUseSkill(DataBattleSkill skill)
        {
            if (skill == null)
            {
                TPDebug.LogError("CanUseSkill() => skill is null. Can't work that way... Aborting!", this);
                return false;
            }
            return CanUseSkillFromCurrentRow(skill) && HasEnoughApToUseSkill(skill);
        }

        /// <summary>
        /// Back-only skills need a real back row. They are never usable while the back row counts
        /// as front. Front-only skills are usable from either row in that state.
        /// </summary>
        public bool CanUseSkillFromCurrentRow(DataBattleSkill skill)
        {
            if (skill == null)
            {
                TPDebug.LogError("IsSkillUsable() => skill is null. Can't work that way... Aborting!", this);
                return false;
            }

            // Any other source row, such as None, is refused.
            switch (skill._SourceRow)
            {
                case E_BattleRow.All:
                    return true;
                
                case E_BattleRow.Back:
                    return !_BattleGround._IsBackRowTmpFrontRow && _Lane._OccupiedRow == E_BattleRow.Back;
               
                case E_BattleRow.Front:
                    return _BattleGround._IsBackRowTmpFrontRow || _Lane._OccupiedRow == E_BattleRow.Front;
            }

            return false;
        }

        /// <summary>
        /// Compares against current AP, not the maximum.
        /// </summary>
        public bool HasEnoughApToUseSkill(DataBattleSkill skill)
        {
            if (skill == null)
            {
                TPDebug.LogError("HasEnoughApToUseSkill() => skill is null. Can't work that way... Aborting!", this);
                return false;
            }
            return skill._ApCost <= Ap;
        }

        /// <summary>
        /// Lists the characters the caster may pick. Self returns only this character. Otherwise
        /// the allied or enemy ground is chosen, and its characters are filtered by the skill's row
        /// rule. Null skill yields an empty list.
        /// </summary>
        public List<BattleCharacter> GetTargetableCharactersForSkill(DataBattleSkill skill)
        {
            List<BattleCharacter> potentialTargets = new List<BattleCharacter>();

            if (skill != null)
            {
                if (skill._TargetLane == E_BattleLaneTargeting.Self)
                {
                    potentialTargets.Add(this);
                }
                else
                {
                    BattleGround targetedGround = skill._TargetGround == E_BattleGroundTargeting.Ally ? _BattleGround : TPSingleton<BattleManager>.Get().GetEnemyBattleGround(_BattleGround);

                    switch (skill._TargetRow)
                    {
                        case E_BattleRowTargeting.Any:
                        // Any and All both offer every character on the chosen ground.
                        case E_BattleRowTargeting.All: potentialTargets.AddRange(targetedGround.GetCharactersInRow(E_BattleRow.All, false)); break;
                        case E_BattleRowTargeting.Front: potentialTargets.AddRange(targetedGround.GetCharactersInRow(E_BattleRow.Front, false)); break;
                        case E_BattleRowTargeting.Back: potentialTargets.AddRange(targetedGround.GetCharactersInRow(E_BattleRow.Back, false)); break;
                        // Current matches the caster's own occupied row against the chosen ground,
                        // using the inclusive lookup flag.
                        case E_BattleRowTargeting.Current: potentialTargets.AddRange(targetedGround.GetCharactersInRow(_Lane._OccupiedRow, true)); break;
                    }

                    // Removes the caster itself when the skill may not target it.
                    if (skill._NotTargetSelf) potentialTargets.Remove(this);
                }
            }
            else
            {
                TPDebug.LogError("GetTargetableCharactersForSkill() => skill is null. Can't work that way... Aborting!", this);
            }

            return potentialTargets;
        }

        /// <summary>
        /// Called on the chosen target to expand a skill into everyone it hits. With Current or
        /// Self lanes only this target is hit. With an All row, every character on this target's
        /// ground is hit, otherwise this target's row. A Random lane is narrowed to one random
        /// pick, unless onlyForDisplay keeps the whole pool.
        /// </summary>
        public List<BattleCharacter> GetTargetedCharactersForSkillUsedOnMe(DataBattleSkill skill, BattleCharacter skillCaster, bool onlyForDisplay = false)
        {
            List<BattleCharacter> targets;

            if (skill != null)
            {
                if (skill._TargetLane == E_BattleLaneTargeting.Current || skill._TargetLane == E_BattleLaneTargeting.Self)
                {
                    targets = new List<BattleCharacter>();
                    targets.Add(this);
                }
                else
                {
                    targets = skill._TargetRow == E_BattleRowTargeting.All ? _BattleGround._Characters : _BattleGround.GetCharactersInRow(_Lane._OccupiedRow, true);

                    if (skill._NotTargetSelf) targets.Remove(skillCaster);

                    // Display callers pass onlyForDisplay, so they can show the whole pool without
                    // rolling.
                    if (skill._TargetLane == E_BattleLaneTargeting.Random && !onlyForDisplay)
                    {
                        var randomTarget = new List<BattleCharacter>();
                        randomTarget.Add(targets.RandomElement());
                        targets = randomTarget;
                    }
                }
            }
            else
            {
                targets = new List<BattleCharacter>();
                TPDebug.LogError("GetTargetedCharactersForSkillOnTarget() => skill is null. Can't work that way... Aborting!", this);
            }

            return targets;
        }

        /// <summary>
        /// Each targeting type maps to one display: Target uses the target marker, Impossible the
        /// cross, and Potential the random-target marker. Any other type shows nothing. The HUD's
        /// targeting info starts without waiting.
        /// </summary>
        public IEnumerator DisplayTargetingUi(E_DisplayTargetingType targetingType, BattleCharacter sourceCharacter, DataBattleSkill skill)
        {
            TPAnimatedDisplay display = null;

            if (targetingType == E_DisplayTargetingType.Target)
            {
                display = _targetDisplay;
            }
            else if (targetingType == E_DisplayTargetingType.Impossible)
            {
                display = _crossDisplay;
            }
            else if(targetingType == E_DisplayTargetingType.Potential)
            {
                display = _randomTargetDisplay;
            }

            if (display == null) yield break;

            // Runs on the HUD's own object, so it continues independently of this coroutine.
            if (_hud != null) _hud.StartCoroutine(_hud.ShowTargeting(sourceCharacter, skill));

            yield return display.Display(true);
        }

        /// <summary>
        /// Starts hiding all three markers together, then waits until each one that exists reports
        /// it is hidden.
        /// </summary>
        public IEnumerator HideAllTargetingUi()
        {
            if (_targetDisplay != null) StartCoroutine(_targetDisplay.Display(false));
            if (_crossDisplay != null) StartCoroutine(_crossDisplay.Display(false));
            if (_randomTargetDisplay != null) StartCoroutine(_randomTargetDisplay.Display(false));
            if (_hud != null) _hud.StartCoroutine(_hud.ShowTargeting(null, null));

            yield return new WaitUntil(() => (_targetDisplay == null || _targetDisplay._IsHidden)
                && (_crossDisplay == null || _crossDisplay._IsHidden)
                && (_randomTargetDisplay == null || _randomTargetDisplay._IsHidden));
        }

        #endregion

        #region Visuals

        /// <summary>
        /// Setting a slot moves this character to that slot's world position and puts it at unit
        /// scale. Its sorting order comes from the slot, and the don't-blur layer keeps it sharp
        /// under the camera blur. Setting null puts it back in its battle slot with that slot's
        /// scale and order, on the default layer.
        /// </summary>
        public CharacterActionSlot ActionSlot
        {
            get { return _actionSlot; }
            set
            {
                _actionSlot = value;

                if (_actionSlot != null)
                {
                    _transform.position = _actionSlot._transform.position;
                    _transform.localScale = Vector3.one;
                    _visuals.SortingOrder = _actionSlot._CharacterSortingOrder;

                    TPHelpers.SetLayerRecursively(gameObject, Constants.__LAYER_DONT_BLUR);
                }
                else
                {
                    // Local zero is the battle slot origin, because the _Slot setter made the slot
                    // this object's parent.
                    _transform.localPosition = Vector3.zero;
                    _transform.localScale = _slot._CharacterScale;
                    _visuals.SortingOrder = _slot._SortingOrder;

                    TPHelpers.SetLayerRecursively(gameObject, Constants.__LAYER_DEFAULT);
                }
            }
        }

        /// <summary>
        /// The background uses _portraitBgIdOverride when it is set. Otherwise it uses _Id.
        /// </summary>
        public string _PortraitBgSmallSpriteName
        {
            get
            {
                if (!string.IsNullOrEmpty(_portraitBgIdOverride))
                    return $"UI_CharacterPortrait_Small_{_portraitBgIdOverride}_Back";

                return $"UI_CharacterPortrait_Small_{_Id}_Back";
            }
        }

        public string _PortraitFgSmallSpriteName
        {
            get { return $"UI_CharacterPortrait_Small_{_Id}_Front"; }
        }

        /// <summary>
        /// Sprite names are built from _Id, so characters sharing an override also share the same
        /// portrait assets.
        /// </summary>
        public string _PortraitTurnOrderSpriteName
        {
            get { return $"Combat_UI_Turns_Portrait_{_Id}"; }
        }

        /// <summary>
        /// Turning the hover highlight on is ignored while action input is blocked, but turning it
        /// off always works. The turn-order entry is highlighted too.
        /// </summary>
        public void Highlight(bool doHighlight = true)
        {
            if (!TPSingleton<BattleManager>.Get().IsActionInputAllowed && doHighlight) return;

            if (_highlighter)
            {
                if (doHighlight)
                {
                    _highlighter.ConstantOnImmediate(_hoveredHighlightColor._Color);
                    // The constant hover highlight replaces the targetable flashing while the
                    // pointer is over the character.
                    if (_displayingAsTargetable) _highlighter.FlashingOff();
                }
                else
                {
                    _highlighter.ConstantOffImmediate();
                    // After a hover ends, the flashing comes back if the character is still shown
                    // as targetable.
                    if (_displayingAsTargetable) _highlighter.FlashingOn(_targetableHighlightColor._Color, _targetableHighlightColor2._Color, __targetableHighlightFlashSpeed);
                }
            }

            // Runs even when there is no highlighter, so the turn-order entry still follows the
            // hover.
            TPSingleton<BattleManager>.Get().HighlightTurnOrderEntry(this, doHighlight);
        }

        /// <summary>
        /// Turning it on is ignored while input is blocked. Turning it off always clears both the
        /// flag and the flashing.
        /// </summary>
        public void DisplayAsTargetable(bool doHighlight = true)
        {
            if (!TPSingleton<BattleManager>.Get().IsActionInputAllowed && doHighlight) return;

            _displayingAsTargetable = doHighlight;

            if (_highlighter)
            {
                if (doHighlight)
                {
                    _highlighter.FlashingOn(_targetableHighlightColor._Color, _targetableHighlightColor2._Color, __targetableHighlightFlashSpeed);
                }
                else
                {
                    _highlighter.FlashingOff();
                }
            }
        }

        /// <param name="skill"></param>
        /// <returns></returns>
        public IEnumerator PlaySkillAnim(DataBattleSkill skill)
        {
            // The camera zooms and blurs alongside this. The character fades out, then moves to
            // the actor slot. The animation is started but frozen at speed 0, and the character
            // fades back in. After a short slide toward the actor end position the animation is
            // released, and the end-of-animation wait is armed.
            string animId = GetAnimSkillUseId(skill);

            if (_extendedDebug.Logs)
                TPDebug.Log($"PrepareForSkillAnim {animId} (skill = {skill._Name})", this);

            TPSingleton<BattleCam>.Get().StartCoroutine(TPSingleton<BattleCam>.Get().Zoom(true));
            TPSingleton<BattleCam>.Get().StartCoroutine(TPSingleton<BattleCam>.Get().Blur(true));

            // Waits for the fade-out so the jump to the action slot cannot be seen.
            yield return Fade(false, _prepareForSkillFadeOutDuration);

            //set level of rendering for this Character at its Actor slot
            ActionSlot = _BattleGround._ActorActionSlot;

            // The animation is started but held at speed 0, so it does not advance during the
            // slide.
            _visuals.Animator.Speed = 0;
            _visuals.Animator.Play(animId);

            //play attack SFX before sprites appear to have appropriate sync
            
            if (!skill._NoAttack) PlayAttackVoiceSfx();

            // The fade-in runs together with the slide below.
            StartCoroutine(Fade(true, _prepareForSkillFadeInDuration));

            yield return Translate(ActionSlot._transform, _BattleGround._ActorEndPosTR, _BattleGround._ActorPosAnimCurve, 0.15f);

            // Armed before speed returns to 1, so the finish callback for this animation is always
            // seen.
            _waitingForEndOfAnimName = animId;
            _visuals.Animator.Speed = 1f;
        }

        /// <summary>
        /// The ground's animation offsets are sized with the full target count before the caster is
        /// removed. The HUDs are hidden, and the caster's animation runs. Each other target gets a
        /// hit or buff animation at its own index. The sequence then waits for the caster's
        /// animation to end, and everyone returns to their slots.
        /// </summary>
        public IEnumerator PlaySkillAnimSequence(DataBattleSkill skill, List<BattleCharacter> targets)
        {
            _BattleGround.SetupGlobalAnimRefsOffset(targets.Count);

            StartCoroutine(TPSingleton<BattleManager>.Get().DisplayCharacterHuds(false));
            yield return PlaySkillAnim(skill);

            // Works on a copy, so removing the caster does not change the list the caller keeps
            // using.
            targets = new List<BattleCharacter>(targets);
            if (targets.Contains(this)) targets.Remove(this);
            DataBattleSkillSounds skillSounds = GetSkillSounds(skill);

            if (targets != null)
            {
                bool targetIsEnemy = skill._TargetGround == E_BattleGroundTargeting.Enemy;
                for (int i = 0; i < targets.Count; ++i)
                {
                    // An enemy-ground skill plays the hit animation, with damage applied partway
                    // through. An ally-ground skill just moves each target to its staging slot.
                    targets[i].StartCoroutine(targetIsEnemy ?
                        targets[i].GetAttackedAnim(i, skillSounds) : targets[i].GetBuffedAnim(i));
                }
            }

            //play sounds if ready
            PlaySkillUseSfx(skillSounds);

            // Released by OnSpriterAnimFinished when the caster's skill animation ends.
            yield return new WaitUntil(() => _waitingForEndOfAnimName == null);

            if (targets != null)
            {
                foreach (var target in targets)
                {
                    // Dead targets do not return. PlayDeathAnim deactivates them instead.
                    if (target._IsDead) continue;
                    target.StartCoroutine(target.GoBackToSlotAfterSkillAnim());
                }
            }

            // The caster's return is awaited. The targets' returns run alongside it.
            yield return GoBackToSlotAfterSkillAnim();
        }

        /// <summary>
        /// Undoes the camera blur and zoom while the character goes back to its slot.
        /// </summary>
        public IEnumerator GoBackToSlotAfterSkillAnim()
        {
            TPSingleton<BattleCam>.Get().StartCoroutine(TPSingleton<BattleCam>.Get().Blur(false));
            TPSingleton<BattleCam>.Get().StartCoroutine(TPSingleton<BattleCam>.Get().Zoom(false));
            yield return GoBackToSlotAnim();
        }

        /// <summary>
        /// Fades out, leaves the action slot, restarts the idle animation at normal speed, and
        /// fades back in.
        /// </summary>
        protected IEnumerator GoBackToSlotAnim()
        {
            yield return Fade(false, _goBackToSlotFadeOutDuration);

            ActionSlot = null;

            _visuals.Animator.Speed = 1;
            _visuals.Animator.Play(_animIdleId);

            yield return Fade(true, _goBackToSlotFadeInDuration);
        }

        /// <summary>
        /// Moves from the current position to the assigned slot. It takes six times the slot-change
        /// duration.
        /// </summary>
        public IEnumerator GoToSlotAfterSpawnAnim()
        {
            PlayEffectSfx(E_BattleSkillEffectType.Move);
            yield return Translate(_transform, _Slot._transform, _BattleGround._RowChangeAnimCurve, _slotChangeDuration * 6);
        }

        /// <summary>
        /// Takes the enemy ground's target staging slot for this index and plays the hit animation.
        /// Unless the buffered result is Null, the damage and hit effects are then started.
        /// </summary>
        IEnumerator GetAttackedAnim(int slotIndex, DataBattleSkillSounds skillSounds)
        {
            // Uses the attacker's ground, which is the enemy of this character's ground, to pick
            // the staging slot.
            ActionSlot = TPSingleton<BattleManager>.Get().GetEnemyBattleGround(_BattleGround).GetTargetActionSlot(slotIndex);

            _visuals.Animator.Speed = 1;
            _visuals.Animator.Play(_animTakeHitId);

            if (BufferedAttackResultOnMe != null)
            {
                if (BufferedAttackResultOnMe.ResultType != E_AttackResultType.Null)
                    StartCoroutine(PlayOnHitVfxs(skillSounds));
            }
            else
            {
                TPDebug.LogError("Safety log: I think this should never happen, but if so maybe we need to do some specific handling there.", this);
            }

            yield break;
        }

        /// <summary>
        /// Ally targets use a staging slot on their own ground and keep their idle animation.
        /// </summary>
        public IEnumerator GetBuffedAnim(int index)
        {
            ActionSlot = _BattleGround.GetTargetActionSlot(index);

            _visuals.Animator.Speed = 1;
            _visuals.Animator.Play(_animIdleId);

            yield break;
        }

        /// <summary>
        /// Splits the current animation's length into a 15% lead-in and the remaining duration.
        /// After the lead-in, damage is applied and the result is shown. For the qualifying result
        /// types it plays sounds, camera shake and blood, and starts the death animations.
        /// </summary>
        protected IEnumerator PlayOnHitVfxs(DataBattleSkillSounds skillSounds)
        {
            // Animation length is in milliseconds, scaled by playback speed. For 800 ms at speed 1
            // this gives 0.8 s, so the delay is 0.12 s and the duration is 0.68 s.
            float refAnimDuration = _visuals.Animator.CurrentAnimation.Length / _visuals.Animator.Speed * 0.001f;

            float delayAsPercentage = 0.15f;
            float delay = refAnimDuration * delayAsPercentage;
            float duration = refAnimDuration * (1 - delayAsPercentage);

            yield return new WaitForSeconds(delay);

            // HP actually drops here, in sync with the hit animation, not when UseSkill rolled the
            // result.
            ExecuteAttackEffects();

            // The result is shown on the action slot this character currently stands in.
            StartCoroutine(ActionSlot.DisplayAttackResult(BufferedAttackResultOnMe));

            if((int)BufferedAttackResultOnMe.ResultType > 1)
            {
                //sound effects
                float hitSfxDelayMax = 0.2f;
                // Each target gets a random delay of 0 to 0.2 s before its hit sound. The crit
                // sound follows 0.3 s after that.
                var delaySfx = UnityEngine.Random.value * hitSfxDelayMax;

                PlayHitSfx(skillSounds, delaySfx);

                if (BufferedAttackResultOnMe.ResultType == E_AttackResultType.Crit)
                {
                    PlayCritSfx(delaySfx + .3f);

                    TPSingleton<BattleCam>.Get().CritShake();
                    TPSingleton<BattleCam>.Get().StartCoroutine(TPSingleton<BattleCam>.Get().CritPostProcess());
                }
                else
                {
                    TPSingleton<BattleCam>.Get().HitShake();
                }
                
                ActionSlot.StartCoroutine(ActionSlot.PlayBloodAnim());

                // The death animation runs on the BattleManager, so it keeps going even when this
                // object is deactivated at its end.
                if (_IsDead)
                    TPSingleton<BattleManager>.Get().StartCoroutine(PlayDeathAnim(duration));
            }

            // A guardian killed by the transferred damage gets its own death animation. Its flag
            // keeps it from playing twice.
            if (BufferedAttackResultOnMe.Guardian != null && BufferedAttackResultOnMe.Guardian._IsDead)
                TPSingleton<BattleManager>.Get().StartCoroutine(BufferedAttackResultOnMe.Guardian.PlayDeathAnim(duration));
        }

        /// <summary>
        /// Runs at most once. It tints the visuals to the death colour over 0.7 of the duration and
        /// fades alpha over 0.3 of it, then deactivates the object. Example: 0.68 s gives a 0.476 s
        /// tint and a 0.204 s fade.
        /// </summary>
        protected IEnumerator PlayDeathAnim(float duration)
        {
            if (_deathAnimStarted) yield break;
            _deathAnimStarted = true;
            
            if (ActionSlot != null) ActionSlot.StartCoroutine(ActionSlot.PlayDeathVfxAnim());

            yield return Fade(_visuals.Color, _deathColor != null ? _deathColor._Color : new Color(1, 0, 0, 1), duration * __targetableHighlightFlashSpeed);
            yield return Fade(false, duration * 0.3f);

            // An inactive character is skipped by DoForEachTargetAndWaitForAll.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Interpolates the visuals colour once per frame, with t growing by deltaTime / duration,
        /// and ends exactly on the target colour. A zero or negative duration sets it at once. At
        /// 60 fps, 0.2 s takes about 12 frames.
        /// </summary>
        public IEnumerator Fade(Color sourceCol, Color destCol, float duration = 0.2f)
        {
            float t = 0;

            if(duration > 0)
            {
                while(t <= 1)
                {
                    _visuals.Color = Color.Lerp(sourceCol, destCol, t);
                    t += Time.deltaTime / duration;

                    yield return null;
                }
            }

            _visuals.Color = destCol;
        }

        /// <summary>
        /// Keeps the current RGB and changes only alpha: 1 for fade-in, 0 for fade-out.
        /// </summary>
        public IEnumerator Fade(bool fadeIn, float duration = 0.2f)
        {
            Color sourceCol = _visuals.Color;
            Color destCol = _visuals.Color;

            destCol.a = fadeIn ? 1 : 0;

            yield return Fade(sourceCol, destCol, duration);
        }

        /// <summary>
        /// Moves this transform along a curve between two transforms. Both positions are read every
        /// frame, so moving endpoints are followed. The unclamped lerp lets curves overshoot past
        /// the end. A duration of 0 or less jumps straight to the end.
        /// </summary>
        public IEnumerator Translate(Transform startTr, Transform endTr, AnimationCurve animCurve, float duration = 0.2f)
        {
            if(duration > 0)
            {
                float t = 0;

                while (t <= 1)
                {
                    _transform.position = Vector3.LerpUnclamped(startTr.position, endTr.position, animCurve.Evaluate(t));
                    t += Time.deltaTime / duration;

                    yield return null;
                }
            }

            _transform.position = endTr.position;
        }


        /// <summary>
        /// Animation ids are built from _Id, so the visuals must contain animations with these
        /// exact names.
        /// </summary>
        protected string _animTakeHitId { get { return $"{_Id}_Taking_Hit"; } }
        protected string _animIdleId { get { return $"{_Id}_Combat_Idle"; } }
        /// <summary>
        /// The index is padded to two digits: index 3 gives "_Skill_03".
        /// </summary>
        protected string GetAnimSkillUseId(DataBattleSkill skill) { return $"{_Id}_Skill_{skill._AnimIndex.ToString("d2")}"; }

        /// <summary>
        /// The guardian's HUD is refreshed too, because it may have taken transferred damage. A
        /// dead character skips its own HP bar but still refreshes its guardian.
        /// </summary>
        public IEnumerator UpdateHud()
        {
            if (!_IsDead)
            {
                if (_guardingCharacter != null)
                {
                    _guardingCharacter.StartCoroutine(_guardingCharacter.UpdateHud());
                }

                if (_hud != null)
                {
                    yield return _hud.UpdateHp(_Hp);
                }
            }
            else
            {
                if(_guardingCharacter != null)
                {
                    yield return _guardingCharacter.StartCoroutine(_guardingCharacter.UpdateHud());
                }
            }
        }
        
        /// <summary>
        /// Finds the skill's position in _skills and returns the sound set at that index. Returns
        /// null for skills not in the list, such as move and end-turn.
        /// </summary>
        protected DataBattleSkillSounds GetSkillSounds(DataBattleSkill skill)
        {
            if (skill == null || _skillsSounds == null || _skillsSounds.Count == 0) return null;

            int skillId = _skills.FindIndex((s) => s == skill);
            if (skillId == -1) return null;

            return _skillsSounds[skillId];
        }

        /// <summary>
        /// Plays the source's own clip, now or after a delay. A missing source or clip does
        /// nothing.
        /// </summary>
        protected void PlaySourceWithOptionalDelay(AudioSource source, float delay = 0)
        {
            if (source == null || source.clip == null) return;

            if (delay <= 0) source.Play();
            else source.PlayDelayed(delay);
        }

        /// <summary>
        /// One-shots can overlap on a single source. A positive delay goes through a coroutine,
        /// because PlayOneShot has no delay parameter.
        /// </summary>
        protected void PlaySourceOneShotWithOptionalDelay(AudioSource source, AudioClip clip, float delay = 0)
        {
            if (source == null || clip == null) return;

            if (delay <= 0)
                source.PlayOneShot(clip);
            else
                StartCoroutine(PlaySourceOneShotAfterDelayCoroutine(source, clip, delay));
        }

        /// <summary>
        /// Waits the delay on this component, then plays. If the object is deactivated first, the
        /// sound never plays.
        /// </summary>
        protected IEnumerator PlaySourceOneShotAfterDelayCoroutine(AudioSource source, AudioClip clip, float delay = 0)
        {
            if (source == null || clip == null) yield break;

            yield return new WaitForSeconds(delay);
            source.PlayOneShot(clip);
        }

        /// <summary>
        /// Plays the skill-use clip from the skill's sound set, if both the set and the source
        /// exist.
        /// </summary>
        protected void PlaySkillUseSfx(DataBattleSkillSounds skillSounds, float delay = 0)
        {
            if (skillSounds == null || _skillUseSource == null) return;
            PlaySourceOneShotWithOptionalDelay(_skillUseSource, skillSounds._SkillUseClip, delay);
        }

        /// <summary>
        /// Picks a random attack voice clip and plays it on the skill-use source.
        /// </summary>
        protected void PlayAttackVoiceSfx(float delay = 0)
        {
            if (_skillUseSource == null || _attackVoiceClips == null) return;
            PlaySourceOneShotWithOptionalDelay(_skillUseSource, _attackVoiceClips._RandomClip, delay);
        }

        /// <summary>
        /// Sets the manager's clip for this effect type as the source's clip and plays it. Any
        /// effect sound still playing on that source is replaced.
        /// </summary>
        protected void PlayEffectSfx(E_BattleSkillEffectType effectType, float delay = 0)
        {
            if (_skillEffectsSource == null) return;
            _skillEffectsSource.clip = TPSingleton<BattleManager>.Get().GetEffectAudioClip(effectType);
            PlaySourceWithOptionalDelay(_skillEffectsSource, delay);
        }

        /// <summary>
        /// Plays the skill's hit clip and, when configured, a random being-hit voice clip, both
        /// with the same delay on the hit source.
        /// </summary>
        protected void PlayHitSfx(DataBattleSkillSounds skillSounds, float delay = 0)
        {
            if (skillSounds == null) return;
            PlaySourceOneShotWithOptionalDelay(_hitSource, skillSounds._AttackHitClip, delay);

            if (_beingHitVoiceClips != null)
                PlaySourceOneShotWithOptionalDelay(_hitSource, _beingHitVoiceClips._RandomClip, delay);
        }

        /// <summary>
        /// Uses whatever clip is assigned to the crit source.
        /// </summary>
        protected void PlayCritSfx(float delay = 0)
        {
            PlaySourceWithOptionalDelay(_critSource, delay);
        }

        #endregion

        #region Highlighters

        /// <summary>
        /// Passes hover changes to the BattleManager, which handles highlighting and selection.
        /// </summary>
        public void OnForwardedHover(bool isOver)
        {
            TPSingleton<BattleManager>.Get().OnCharacterHovered(this, isOver);
        }

        /// <summary>
        /// Passes the click to the BattleManager. Any button other than the left counts as a
        /// non-left click.
        /// </summary>
        public void OnForwardedClick(bool isLeftClick)
        {
            TPSingleton<BattleManager>.Get().OnCharacterClicked(this, isLeftClick);
        }

        #endregion

        #region Event Functions

        /// <summary>
        /// Clears the waiting name only when the finished animation is the one waited on. Any other
        /// animation ending is ignored.
        /// </summary>
        protected void OnSpriterAnimFinished(string animName)
        {
            if(_waitingForEndOfAnimName != null)
            {
                if (_extendedDebug.Logs)
                    TPDebug.Log($"OnSpriterAnimFinished: {animName}", this);

                if (animName == _waitingForEndOfAnimName)
                {
                    _waitingForEndOfAnimName = null;
                }
            }
        }

        #endregion

        #region Interface Events

        /// <summary>
        /// Pointer events from the EventSystem take the same path as forwarded ones.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            OnForwardedHover(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            OnForwardedHover(false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnForwardedClick(eventData.button == PointerEventData.InputButton.Left);
        }

        #endregion

        #region static utilities

        /// <summary>
        /// Starts the coroutine on every active character first, so they all run together, then
        /// waits for each one in turn. The total wait is as long as the slowest. Characters whose
        /// objects are inactive, such as the dead, are skipped.
        /// </summary>
        public static IEnumerator DoForEachTargetAndWaitForAll(List<BattleCharacter> targetChars, Func<BattleCharacter, IEnumerator> methodToExecuteAsCoroutine)
        {
            List<Coroutine> coroutines = new List<Coroutine>(4);

            foreach (var character in targetChars)
            {
                if(character.gameObject.activeInHierarchy)
                    coroutines.Add(character.StartCoroutine(methodToExecuteAsCoroutine(character)));
            }

            // Waiting on already-finished coroutines returns straight away, so the order of this
            // loop does not add time.
            foreach (var coroutine in coroutines)
            {
                yield return coroutine;
            }
        }

        #endregion

        #region infos stuff

        /// <summary>
        /// Builds an aggregate table for the AI over a list of characters. The fixed keys start at
        /// 0, each character adds into them, and buff ids and custom keys are added as they appear.
        /// A null list returns just the zeroed keys.
        /// </summary>
        public static Dictionary<string, float> ComputeInfos(List<BattleCharacter> characters)
        {
            Dictionary<string, float> infos = new Dictionary<string, float>()
            {
                { "charCounts", 0 },
                { "alliesCounts", 0 },
                { "ap", 0 },
                { "hp", 0 },
                { "row", 0 },
                { "cornered", 0 },
                { "preferedRow", 0},
                { "guarded", 0 },
                { "buffsCount", 0 },
                { "debuffsCount", 0 },
            };

            if (characters != null)
            {
                foreach (var character in characters)
                {
                    // Each character adds its own values into the same dictionary.
                    character.AddInfos(ref infos);
                }
            }

            return infos;
        }

        /// <summary>
        /// Adds this character's share to each total. For example, two characters on a
        /// four-character ground add 3 + 3 = 6 to alliesCounts.
        /// </summary>
        protected void AddInfos(ref Dictionary<string, float> infos)
        {
            infos["charCounts"]++;
            // Counts the other characters on this character's ground, not including itself.
            infos["alliesCounts"] += _BattleGround._Characters.Count - 1;
            infos["ap"] += _ap;
            infos["hp"] += _hp;
            infos["row"] += (int)_GameplayRow;
            infos["cornered"] += _BattleGround._IsBackRowTmpFrontRow ? 1 : 0;
            // Preferred row becomes a score: All is 1, Back is -1, None is 0, and any other row is
            // 2.
            infos["preferedRow"] += _preferedRow == E_BattleRow.All ? 1 :
                _preferedRow == E_BattleRow.Back ? -1 :
                _preferedRow == E_BattleRow.None ? 0 : 2;
            infos["guarded"] += _guardingCharacter != null ? 1 : 0;
            infos["buffsCount"] += _buffs.Count; //number of buff types on this character
            // Each buff id key gets its stack count, so two characters with 2 and 1 stacks of the
            // same buff give 3.
            foreach (var kvp in _buffs) Sum(ref infos, kvp.Key._ID, kvp.Value);
            infos["debuffsCount"] += _debuffs.Count; 
            foreach (var kvp in _debuffs) Sum(ref infos, kvp.Key._ID, kvp.Value);

            foreach (var kvp in _customInfos)
            {
                Sum(ref infos, kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// A CritMult numeric flag on the passive overrides the default crit multiplier.
        /// </summary>
        public float GetCritMultiplier()
        {
            if(_Passive != null)
            {
                var flag = _Passive.GetNumericFlag(E_BattlePassiveFlagID.CritMult);
                return flag != null ? flag._Value : DataLookupBattle.__BATTLESKILL_ATTACK_CRIT_DEFAULT_MULT;
            }

            return DataLookupBattle.__BATTLESKILL_ATTACK_CRIT_DEFAULT_MULT;
        }

        /// <summary>
        /// Adds to an existing key, or creates it with the value.
        /// </summary>
        public static void Sum(ref Dictionary<string, float> dictionary, string key, float valueToAdd)
        {
            if (!dictionary.ContainsKey(key)) dictionary[key] = valueToAdd;
            else dictionary[key] += valueToAdd;
        }

        #endregion

        #region Debug

        /// <summary>
        /// The A key toggles free actions. When on, current AP is saved and set to 20, and UseSkill
        /// stops charging AP. When off, the saved AP comes back. The skill buttons are refreshed
        /// either way.
        /// </summary>
        protected override void DebugInputs()
        {
            base.DebugInputs();

            if (Input.GetKeyDown(KeyCode.A))
            {
                DbgDataBattleCharacter.DontConsumeAp = !DbgDataBattleCharacter.DontConsumeAp;

                if (DbgDataBattleCharacter.DontConsumeAp)
                {
                    DbgDataBattleCharacter.backupAp = Ap;
                    Ap = 20;
                }
                else
                {
                    Ap = DbgDataBattleCharacter.backupAp;
                }

                TPSingleton<BattleManager>.Get().RefreshSkillBtnsStates();
            }
        }

        /// <summary>
        /// Editor helper that fills the four audio source fields from children found by name. A
        /// source that is not found keeps its current value.
        /// </summary>
        [ContextMenu("[PROD] Search audiosources by name")]
        void PROD_SearchAudiosources()
        {
            Transform sourceTr = TPHelpers.RecursiveFind(transform, "SkillUseSource");
            if (sourceTr != null) _skillUseSource = sourceTr.GetComponent<AudioSource>();

            sourceTr = TPHelpers.RecursiveFind(transform, "SkillEffectsSource");
            if (sourceTr != null) _skillEffectsSource = sourceTr.GetComponent<AudioSource>();

            sourceTr = TPHelpers.RecursiveFind(transform, "HitSource");
            if (sourceTr != null) _hitSource = sourceTr.GetComponent<AudioSource>();

            sourceTr = TPHelpers.RecursiveFind(transform, "CritSource");
            if (sourceTr != null) _critSource = sourceTr.GetComponent<AudioSource>();
        }

        /// <summary>
        /// Adds one stack of the debug buff with this character as caster, so it also appears in
        /// this character's cast table.
        /// </summary>
        [ContextMenu("Add buff")]
        void DBG_AddBuff()
        {
            StartCoroutine(AddBuff(DataBattleBuffs.GetBuff(DbgDataBattleCharacter.BuffId), 1, this));
        }

        /// <summary>
        /// Removes one stack of the debug buff. Nothing happens if the character does not have it.
        /// </summary>
        [ContextMenu("Remove buff")]
        void DBG_RemoveBuff()
        {
            StartCoroutine(AddBuff(DataBattleBuffs.GetBuff(DbgDataBattleCharacter.BuffId), -1, this));
        }

        #endregion
    }
}
