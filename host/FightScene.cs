// The Fight scene (loaded additively by BattleLauncher, or opened on its own as the developers did): the battle manager,
// the world with both battle grounds, their lanes and slots, the battle interface, and the battle character prefabs
// `Prefabs/Battle/Characters/PC|NPC/{id}` carrying their class (skills) and passive, in their plainest working form.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObdeVo.Battle;
using UnityEngine;
using UnityEngine.EventSystems;
using static Host.SceneKit;
using Object = UnityEngine.Object;

namespace Host
{
    // The engine's event system for what takes pointer clicks (IPointerClickHandler: the battle's background): NGUI's click
    // on the object reaches them with the button pressed (touch -2 is the right button).
    public class PointerClickRelay : MonoBehaviour
    {
        /// <summary>
        /// NGUI sends OnClick to this object. The handler turns that call into a Unity EventSystem
        /// click and hands it to every IPointerClickHandler on the same object, so components
        /// written for the engine's event system also react to NGUI clicks.
        /// </summary>
        void OnClick()
        {
            // pointerPress is this object itself, so a handler that checks what was pressed sees
            // the background. Any touch id other than -2 (touches and the left button alike) is
            // reported as the left button.
            var data = new PointerEventData { pointerPress = gameObject,
                button = UICamera.currentTouchID == -2 ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left };
            // GetComponents looks only at this object, not its children. Every handler receives
            // the same PointerEventData instance, in component order.
            foreach (var h in GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
        }
    }

    /// <summary>
    /// Builds the Fight scene's object tree in code. Child creates objects and components, Set
    /// writes named fields (often private ones), and Label, Button and Wire make and hook up
    /// interface parts.
    /// </summary>
    public static class FightScene
    {
        // The fighters of the standalone Fight scene (BattleManager.DbgDataBattleManager, set in the inspector in Unity),
        // when no BattleLauncher sends any; FIGHT_PLAYER1 / FIGHT_PLAYER2 (ids separated by commas) choose others.
        public static string[] Player1 = Fighters("FIGHT_PLAYER1", "Kari", "Eirik", "Moira");
        /// <summary>
        /// Static field initializers run once per process, so both environment variables are read
        /// only when the class is first used. Changing them later has no effect on these arrays.
        /// </summary>
        public static string[] Player2 = Fighters("FIGHT_PLAYER2", "Plunderer", "KnivesGuy", "Archer");

        /// <summary>
        /// Every class in PlayableClasses lists four or five skills. Only the Protector's list
        /// fills all five class buttons.
        /// </summary>
        public const int ClassSkillButtons = 5;

        /// <summary>
        /// Entries are trimmed and empty ones dropped, so "Kari, ,Eirik" gives ["Kari", "Eirik"].
        /// Only an unset variable falls back to the defaults: a value made only of commas or spaces
        /// gives an empty array.
        /// </summary>
        static string[] Fighters(string variable, params string[] defaults) =>
            Environment.GetEnvironmentVariable(variable)?.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries) ?? defaults;

        /// <summary>
        /// Hands Build to EngineLoop as the builder of the scene named "Fight".
        /// </summary>
        public static void Register() => EngineLoop.RegisterScene("Fight", Build);

        /// <summary>
        /// The order of steps matters. Fighter prefabs are registered before anything can load
        /// them. The grounds exist before the manager is given them. FillPlaceholders runs only
        /// once every explicitly wired part is in place, and the cleanup loops after it remove part
        /// of what the scene then holds.
        /// </summary>
        public static void Build()
        {
            // Cheap on later builds: RegisterCharacters returns at once when the prefabs are
            // already loadable.
            BattleAssets.RegisterCharacters();
            // A SettingsManager that already exists is left untouched with its own ranges. Only
            // when none is found is one created here and given these ranges.
            if (!SettingsManager.Get(true))
            {
                var settings = Child<SettingsManager>(null, "SettingsManager");
                // Each range is a Vector2 whose x is the lower and y the upper multiplier, so the
                // first two allow half to double speed and the last two allow a tenth to full
                // speed.
                Set(settings, "_dleSpeedMultRange", new Vector2(0.5f, 2f));
                Set(settings, "_battleFeedbacksSpeedMultRange", new Vector2(0.5f, 2f));
                Set(settings, "_sequenceSpeedMultRange", new Vector2(0.1f, 1f));
                Set(settings, "_scrollSpeedMultRange", new Vector2(0.1f, 1f));
            }
            // Like the settings manager, the DisplayManager is created only when none exists yet.
            if (!DisplayManager.Get(true)) Child<DisplayManager>(null, "DisplayManager");

            // The world: both grounds, three lanes each (a front and a back slot), the slots used while a skill plays.
            var world = Child(null, "World");
            // The third argument becomes _isHumanControlled, so Player1's ground is the human side
            // and Player2's ground is not.
            var p1 = Ground(world, "Player1Ground", true);
            var p2 = Ground(world, "Player2Ground", false);
            // The battle's background behind the fighters: a click on nothing (BgInputHandler; the right button drops the skill picked).
            Child(world, "BattleBackground", typeof(BoxCollider), typeof(UIButton), typeof(BgInputHandler), typeof(PointerClickRelay));

            // Both camera curves are the identity line (0 to 0, 1 to 1), so the zoom and the crit
            // post-process advance in proportion to time.
            var camGo = Child(null, "BattleCam", typeof(Camera));
            var cam = camGo.AddComponent<BattleCam>();
            Set(cam, "_zoomInTimeCurve", AnimationCurve.Linear(0, 0, 1, 1));
            Set(cam, "_critPostProcessAnimCurve", AnimationCurve.Linear(0, 0, 1, 1));

            var ui = UiRoot();
            var manager = Child<BattleManager>(null, "BattleManager");
            Set(manager, "_player1Ground", p1);
            Set(manager, "_player2Ground", p2);
            // Skill caches by name, so Move and Focus here are the very instances any later lookup
            // of those names returns.
            manager._moveDataSkill = BattleAssets.Skill("Move");
            manager._endTurnDataSkill = BattleAssets.Skill("Focus");
            // The sound-effect table holds four slots, all empty (null clips).
            Set(manager, "_effectsSfxClips", BattleAssets.Table<DataAudioClipTable>("_clips", new AudioClip[4]));
            Set(manager, "_characterHudRefToInstantiate", BattleAssets.Hud);
            Set(manager, "_characterHudContainer", Child(ui, "CharacterHuds", typeof(UIPanel)));
            // The battle camera is the only camera passed on to the DisplayManager.
            Set(manager, "_camsToFeedToDisplayManager", new[] { camGo.GetComponent<Camera>() });
            // The debug data takes the fighter id lists as they stand, Player1 for the first side
            // and Player2 for the second.
            manager.DbgDataBattleManager._player1Characters = Player1;
            manager.DbgDataBattleManager._player2Characters = Player2;
            manager.DbgDataBattleManager.UIRoot = ui.GetComponent<UIRoot>();

            // Turn order: six portraits; a click on one is a click on its fighter (TurnOrderDisplayEntry.OnClick).
            var turnOrder = Child(ui, "TurnOrder", typeof(UIGrid));
            // The display and its UIGrid live on the same object; the grid lays out the six
            // entries created below.
            var tod = turnOrder.AddComponent<TurnOrderDisplay>();
            Set(tod, "_grid", turnOrder.GetComponent<UIGrid>());
            for (int i = 0; i < 6; i++)
            {
                // FighterName renames each entry after its fighter every frame, which is what
                // makes a portrait reachable by the fighter's name.
                var e = Child(turnOrder, "Turn" + (i + 1), typeof(UISprite), typeof(BoxCollider), typeof(UIButton), typeof(TurnOrderDisplayEntry), typeof(FighterName));
                Set(e.GetComponent<TurnOrderDisplayEntry>(), "_portraitSprt", e.GetComponent<UISprite>());
                Set(e.GetComponent<TurnOrderDisplayEntry>(), "_initLbl", Label(e, "Init", ""));
            }
            // The manager reaches the turn order only through this reference.
            Set(manager, "_turnOrderDisplay", tod);

            // The selected (current) character: name, title, AP, HP, initiative, effects resistance and the skill buttons
            // (five of the class, then Move and Focus: keys 1 to 7).
            var info = Child(ui, "CharacterInfo", typeof(UIPanel));
            // The info panel's display is given each of its labels, gauges and buttons explicitly
            // below. Whatever it is not given is left for the later FillPlaceholders step.
            var sci = info.AddComponent<SelectedCharacterInfoDisplay>();
            Set(sci, "_currentCharacterName", Label(info, "Name", ""));
            Set(sci, "_battleTitle", Label(info, "Title", ""));
            Set(sci, "_initLbl", Label(info, "Init", ""));
            Set(sci, "_effectsResLbl", Label(info, "EffectsRes", ""));
            var sign = Child<UIWidget>(info, "NotCurrentCharacterSign");   // "It is X's turn", hidden with its container
            Set(sci, "_notCurrentCharacterSignContainer", sign);
            Set(sci, "_notCurrentCharacterSignLbl", Label(sign.gameObject, "Sign", ""));
            // The AP grid takes the shared Blank asset as its unit prefab.
            var ap = Child<CharacterApMultiGrid>(info, "AP");
            Set(ap, "_apLbl", Label(ap.gameObject, "Ap", ""));
            Set(ap, "_apMaxLbl", Label(ap.gameObject, "ApMax", ""));
            Set(ap, "_apUnitPrefabRef", BattleAssets.Blank);
            Set(sci, "_apGrid", ap);
            // The icon table holds the buff sprite name first and the debuff sprite name second.
            Set(sci, "_buffIconsTable", BattleAssets.Table<DataStringTable>("_strings", new[] { "UI_Combat_Icon_Buff", "UI_Combat_Icon_Debuff" }));
            Set(sci, "_hpGauge", HpGauge(info));
            var skills = new List<BattleSkillBtn>();
            // Creates buttons Skill1 to Skill5, which become the class buttons in creation order.
            for (int i = 0; i < ClassSkillButtons; i++) skills.Add(SkillButton(info, "Skill" + (i + 1)));
            Set(sci, "_classSkillBtns", skills);
            Set(sci, "_moveSkillBtn", SkillButton(info, "Move"));
            Set(sci, "_stanceSkillBtn", SkillButton(info, "Focus"));
            Set(manager, "_selectedCharInfoDisplay", sci);

            // The used-skill display shows only a skill-name label.
            var used = Child<UsedSkillDisplay>(ui, "UsedSkill");
            Set(used, "_skillNameLbl", Label(used.gameObject, "SkillName", ""));
            Set(manager, "_usedSkillDisplay", used);
            Set(manager, "_battleResultLbl", Label(ui, "BattleResult", ""));
            // The Options button is created with no target object and no method name.
            Set(manager, "_optionsBtn", Button(ui, "Options", "Options", null, null));

            // The end-of-battle popup: injuries, wounds and loot (shown when a camp is there to receive them).
            var end = Popup<BattleEndPopup>(ui, "BattleEndPopup");
            end.DeactivateOnHidden = false;                           // it shows only the damage and loot lines it filled
            Set(end, "_headerTitle", Label(end.gameObject, "Title", ""));
            Set(end, "_lootTitle", Label(end.gameObject, "LootTitle", ""));
            // The loot grid starts with no children; its entries come from the LootedItem prefab.
            Set(end, "_lootGrid", Child<UIGrid>(end.gameObject, "Loot"));
            Set(end, "_lootedItemPrefab", BattleAssets.LootedItem);
            // Fills the popup's five injury and wound tables, listed in SetInjuryTables.
            BattleAssets.SetInjuryTables(end);
            var gauges = new List<CharacterStateGauge>();
            // Builds three damage rows, Damage1 to Damage3, each with its injury text, no-injury
            // text, injury gauge and wound trait. Each gauge is kept in a list for the cleanup
            // after FillPlaceholders.
            for (int i = 0; i < 3; i++)
            {
                var d = Child<CharacterDamageDisplay>(end.gameObject, "Damage" + (i + 1));
                Set(d, "_injuryDescription", Label(d.gameObject, "Injury", ""));
                Set(d, "_noDamageDescription", Label(d.gameObject, "NoInjury", ""));
                var gauge = Child<CharacterStateGauge>(d.gameObject, "InjuryGauge");
                // Keys the gauge to the state id "Injury".
                gauge.StateId = "Injury";
                Set(d, "_injuryDisplay", gauge);
                var wound = Child<TraitDisplay>(d.gameObject, "Wound");
                Set(wound, "_traitName", Label(wound.gameObject, "Name", ""));
                // One quality table serves both the background and the text colour of the wound
                // trait.
                Set(wound, "_traitQualityToBgColor", BattleAssets.QualityColors);
                Set(wound, "_traitQualityToTextColor", BattleAssets.QualityColors);
                Set(d, "_woundDisplayHolder", wound.gameObject);
                gauges.Add(gauge);
            }
            // Continue calls the popup's own Hide.
            Button(end.gameObject, "Continue", "Continue", end, "Hide");
            Set(manager, "_battleEndPopup", end);

            // Runs after every explicit field is set, so it only reaches what is still empty. The
            // loops below then undo part of what is in the scene after it.
            FillPlaceholders(world.scene);
            // The injury gauges show the fighters they are given: no stand-in character; no colour or sprite tables or
            // moving labels either (their code goes without them).
            foreach (var c in world.scene.GetRootGameObjects().SelectMany(r => r.GetComponentsInChildren<CharacterEntity>(true)).ToList())
                Object.DestroyImmediate(c.gameObject);
            foreach (var g in gauges)
            {
                // Walks from the gauge's own type up to MonoBehaviour. DeclaredOnly reads each
                // level's own fields, so private fields of base classes are reached too, and every
                // ScriptableObject-typed field at every level is cleared.
                for (var t = g.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        if (typeof(ScriptableObject).IsAssignableFrom(f.FieldType)) f.SetValue(g, null);
                // The labels container is cleared along with the tables.
                Set(g, "_lblsContainer", null);
            }
            // The skills have no icon sprites here: their names show instead.
            foreach (var b in Object.FindObjectsOfType<BattleSkillBtn>())
            {
                // Removes the first child UIButton that is not on the skill button itself, which
                // is its icon button. First throws if a skill button has no such child.
                // FindObjectsOfType without arguments finds only active objects.
                Object.DestroyImmediate(b.GetComponentsInChildren<UIButton>().First(x => x.gameObject != b.gameObject).gameObject);
                Set(b, "_iconSprtBtn", null);
            }
        }

        // The Game scene's BattleCharactersChoicePopup as its scene holds it (to be made before the popup wakes): a title,
        // twelve fighter choices (each clicked through its button: BattleCharacterChoice.OnClicked; named after its
        // character once shown), the all-selected overlay and the Validate button that closes the popup.
        public static void ChoicePopupParts(ObdeVo.BattleCharactersChoicePopup popup)
        {
            // Wires the popup's parts by hand before it wakes. Fill then completes the fields left
            // empty in each choice.
            var go = popup.gameObject;
            Set(popup, "_title", Label(go, "Title", ""));
            var grid = Child<UIGrid>(go, "Choices");
            Set(popup, "_grid", grid);
            // Twelve choices, Choice1 to Choice12, are laid out by the Choices grid.
            for (int i = 0; i < 12; i++)
            {
                var c = Child(grid.gameObject, "Choice" + (i + 1), typeof(BoxCollider), typeof(UIButton), typeof(FighterName));
                var choice = c.AddComponent<ObdeVo.BattleCharacterChoice>();
                Set(choice, "_selectionButton", c.GetComponent<UIButton>());
                // Hooks the UIButton's onClick list to the choice's OnClicked method.
                Wire(c.GetComponent<UIButton>().onClick, choice, "OnClicked");
                Set(choice, "_selectToggle", Child<UIToggle>(c, "Selected"));
                // The lock toggles field is an array holding the one Locked toggle.
                Set(choice, "_lockToggles", new[] { Child<UIToggle>(c, "Locked") });
                foreach (var (f, n) in new[] { ("_hpDisplay", "HP"), ("_apDisplay", "AP"), ("_initDisplay", "Init"), ("_effectResistDisplay", "EffectsRes") })
                    Set(choice, f, Label(c, n, ""));
                Set(choice, "_buffIconsTable", BattleAssets.Table<DataStringTable>("_strings", new[] { "UI_Combat_Icon_Buff", "UI_Combat_Icon_Debuff" }));
                // Fill runs in scene mode (false), so its new parts become ordinary scene
                // children. Fields set above are not empty and stay as they are.
                BattleAssets.Fill(c, false);
            }
            Set(popup, "_allCharactersSelectedOverlay", Child<UIToggle>(go, "AllSelected"));
            // Validate calls the popup's Hide.
            Set(popup, "_validateButton", Button(go, "Validate", "Validate", popup, "Hide"));
        }

        /// <summary>
        /// Builds one side: three lanes, each a front and back BattleSlot; one actor action slot;
        /// three target action slots; and front and back row visuals with their animators.
        /// </summary>
        static BattleGround Ground(GameObject world, string name, bool player1)
        {
            var go = Child(world, name);
            var ground = go.AddComponent<BattleGround>();
            Set(ground, "_isHumanControlled", player1);
            var lanes = new List<BattleLane>();
            for (int i = 0; i < 3; i++)
            {
                // BattleLane is created with new, not added as a component; its slots are then
                // written through Set like any other object's fields.
                var lane = new BattleLane();
                Set(lane, "_frontSlot", Child<BattleSlot>(go, "Lane" + (i + 1) + "Front"));
                Set(lane, "_backSlot", Child<BattleSlot>(go, "Lane" + (i + 1) + "Back"));
                lanes.Add(lane);
            }
            Set(ground, "_lanes", lanes);
            Set(ground, "_actorActionSlot", ActionSlot(go, "ActorSlot"));
            // Range(1, 3) gives 1, 2 and 3, hence TargetSlot1 to TargetSlot3, in that order in the
            // array.
            Set(ground, "_targetsActionSlots", Enumerable.Range(1, 3).Select(i => ActionSlot(go, "TargetSlot" + i)).ToArray());
            Set(ground, "_actorPosAnimCurve", AnimationCurve.Linear(0, 0, 1, 1));
            Set(ground, "_rowChangeAnimCurve", AnimationCurve.Linear(0, 0, 1, 1));
            var rows = new[] { Child(go, "FrontRow", typeof(SpriteRenderer)), Child(go, "BackRow", typeof(SpriteRenderer)) };
            Set(ground, "_rowsVisuals", rows.Select(r => r.GetComponent<SpriteRenderer>()).ToArray());
            // RowAnimator requires an Animator, so AddComponent<RowAnimator> adds one first and
            // GetComponent then finds it. The arrays keep front-row then back-row order.
            Set(ground, "_rowsAnimators", rows.Select(r => r.AddComponent<RowAnimator>().GetComponent<Animator>()).ToArray());
            // Both row sprites start empty.
            Set(ground, "_rowsSprites", new Sprite[2]);
            return ground;
        }

        /// <summary>
        /// An action slot plus its attack result display. Both number tables are prefix0 to
        /// prefix40.
        /// </summary>
        static CharacterActionSlot ActionSlot(GameObject parent, string name)
        {
            var slot = Child<CharacterActionSlot>(parent, name);
            var result = Child<AttackResultDisplay>(slot.gameObject, "AttackResult");
            Set(result, "_dmgSprtnames", BattleAssets.Numbers("UI_Combat_Numbers_"));
            Set(result, "_critDmgSprtnames", BattleAssets.Numbers("UI_Combat_Numbers_Crit_"));
            Set(slot, "_attackResultDisplay", result);
            return slot;
        }

        /// <summary>
        /// The UIToggle's onChange is wired to the button's OnSelected, so selecting a skill goes
        /// through the toggle.
        /// </summary>
        static BattleSkillBtn SkillButton(GameObject parent, string name)
        {
            var go = Child(parent, name, typeof(BoxCollider), typeof(UIButton), typeof(UIToggle));
            var btn = go.AddComponent<BattleSkillBtn>();
            Set(btn, "_skillNameLbl", Label(go, "Label", ""));
            Set(btn, "_sourceRowSprtDisabledColors", BattleAssets.RowColors);
            Wire(go.GetComponent<UIToggle>().onChange, btn, "OnSelected");
            return btn;
        }

        /// <summary>
        /// Public so other scenes can build the same gauge. Its separator label alone starts with
        /// text ("/").
        /// </summary>
        public static CharacterHpMultiGauge HpGauge(GameObject parent)
        {
            var gauge = Child<CharacterHpMultiGauge>(parent, "HP");
            Set(gauge, "_hpLbl", Label(gauge.gameObject, "Hp", ""));
            Set(gauge, "_hpSeparatorLbl", Label(gauge.gameObject, "Separator", "/"));
            Set(gauge, "_hpMaxLbl", Label(gauge.gameObject, "HpMax", ""));
            BattleAssets.GaugeStyles(gauge);
            return gauge;
        }
    }

    // Names a turn-order portrait or a fighter choice after its fighter (as its portrait shows it), so that
    // `click <fighter>` reaches it; a second fighter of the same name is "<name> 2".
    public class FighterName : MonoBehaviour
    {
        /// <summary>
        /// Returns the turn-order entry's character name, or else the choice's character id. It
        /// returns null when neither component is present or either reference is empty.
        /// </summary>
        static string Fighter(Component c) => c.GetComponent<TurnOrderDisplayEntry>() is { } e ? e.Character?.name
            : c.GetComponent<ObdeVo.BattleCharacterChoice>()?._BattleCharacterData?._CharacterID;

        /// <summary>
        /// Counts the earlier siblings showing the same fighter and stops at itself. For siblings
        /// showing A, B and A, the third is named "A 2". Entries with no fighter are not counted,
        /// so several of them can all be "Fighter".
        /// </summary>
        void LateUpdate()
        {
            string f = Fighter(this), n = f ?? "Fighter";
            int same = 0;
            foreach (Transform sibling in transform.parent)
            {
                if (sibling == transform) break;
                if (f != null && Fighter(sibling) == f) same++;
            }
            if (same > 0) n += " " + (same + 1);
            // Assigning only on change skips the rename on frames where nothing moved.
            if (name != n) name = n;
        }
    }

    // The back row's animator controller: the "ChangeVisualsAnim" trigger goes to "ChangeVisuals", then back to "Normal".
    [RequireComponent(typeof(Animator))]
    public class RowAnimator : MonoBehaviour
    {
        /// <summary>
        /// Gives the Animator an empty controller named RowController and starts it in Normal.
        /// </summary>
        void Awake()
        {
            var anim = GetComponent<Animator>();
            anim.runtimeAnimatorController = new RuntimeAnimatorController { name = "RowController" };
            anim.Play("Normal");
        }

        void Update()
        {
            // Reads the "ChangeVisualsAnim" flag each frame and clears it, so one request causes
            // exactly one switch. From Normal it plays ChangeVisuals; from any other state it
            // plays Normal.
            var anim = GetComponent<Animator>();
            if (!anim.GetBool("ChangeVisualsAnim")) return;
            anim.ResetTrigger("ChangeVisualsAnim");
            anim.Play(anim.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash("Normal") ? "ChangeVisuals" : "Normal");
        }
    }

    // What the battle scene's prefabs and data assets hold: the skills (DataBattleSkill) with their targeting and attack,
    // the classes that list them, the passives and their tables, the character prefabs, the HUD and world interface.
    public static class BattleAssets
    {
        // Playable characters (CharacterEntity ids), their class and passive by turns.
        public static readonly string[] PlayableCharacters = { "Angelico", "Blodeuwedd", "Cisse", "Eirik", "Eustache", "Gudrun", "Kari", "Knut", "LadyTomoe", "Moira", "Parvaneh", "Shanaw", "Solveig", "Yaghoub" };
        /// <summary>
        /// A character takes the class at its PlayableCharacters index modulo six. Kari, at index
        /// 6, gets Warrior (6 % 6 = 0) and Moira, at index 9, gets Mystic (9 % 6 = 3).
        /// </summary>
        public static readonly (string name, string[] skills)[] PlayableClasses =
        {
            ("Warrior", new[] { "Melee Strike", "War Cry", "Bull Charge", "Berzerk Attack" }),
            ("Protector", new[] { "Melee Strike", "Guard", "Shield Wall", "Shield Bash", "Taunt" }),
            ("Hunter", new[] { "Straight Shot", "Mark Target", "Hit n Run", "Evasion Stance" }),
            ("Mystic", new[] { "Cautious Attack", "Prayer To The Gods", "Uncanny Litany", "Ancient Curse" }),
            ("Trickster", new[] { "Surprising Blow", "Out Of Reach", "Words Of Encouragement", "Disruptive Behaviour" }),
            ("Survivor", new[] { "Turtle Strike", "Better Safe Than Sorry", "Live Bait", "Desperate Assault" }),
        };
        /// <summary>
        /// Resource paths under which RegisterCharacters stores the reinforcement and low-health
        /// tables, the same strings the Warlord and Wrath passives carry as flag values.
        /// </summary>
        public const string BjornReinforcements = "Battle/Reinforcements/Bjorn", EgillLowHealth = "Battle/LowHealth/Egill";

        /// <summary>
        /// Caches keyed by asset name. Skill and Passive rebuild an entry whose object has been
        /// destroyed.
        /// </summary>
        static readonly Dictionary<string, DataBattleSkill> s_skills = new();
        static readonly Dictionary<string, DataBattlePassive> s_passives = new();
        /// <summary>
        /// Lazily created shared prefabs, each rebuilt when found destroyed.
        /// </summary>
        static GameObject s_hud, s_blank, s_lootedItem, s_visuals, s_target, s_cross, s_random, s_current;
        static DataFloatToColorTable s_rowColors, s_qualityColors;

        // A skill of that name (ScriptableObject): what its effects (DataBattleSkillEffects) do decides its targeting.
        // Hostile effects or none: an attack on one enemy (of either row); so is a skill whose only effect on its user is a
        // drawback, or that its name calls a blow (Cautious Attack). Other effects on the user only: a skill on itself.
        // Friendly effects on targets: a skill on one ally. Move and Focus are the common skills (Move plays "Change Row").
        public static DataBattleSkill Skill(string name)
        {
            // Unity's bool test on an object is false once it is destroyed, so an entry destroyed
            // since it was cached is rebuilt rather than returned.
            if (s_skills.TryGetValue(name, out var s) && s) return s;
            s = ScriptableObject.CreateInstance<DataBattleSkill>();
            s.name = name;
            // Move has no effects of its own name and borrows those of "Change Row".
            var effects = DataBattleSkillEffects.GetEffects(name == "Move" ? "Change Row" : name);
            // All is true on an empty effect list. An empty list therefore counts as self-only,
            // and a skill with no effects and no attack word in its name becomes a skill on
            // itself.
            bool selfOnly = effects != null && effects.All(e => Target(e) == E_BattleSkillEffectTargeting.Self);
            // Contains is a case-sensitive substring test. "Melee Strike" contains "Strike", so a
            // self-only Melee Strike would still become an attack.
            bool hostile = effects == null || effects.Any(Hostile) || (selfOnly && (effects.Any(Drawback) || s_attackWords.Any(name.Contains)));
            bool self = !hostile && selfOnly;
            Set(s, "_sourceRow", E_BattleRow.All);
            Set(s, "_apCost", 1);
            // Traced outcomes. Hostile gives any row, the current lane, the enemy ground and an
            // attack. Self gives the current row, own lane, the ally ground and no attack.
            // Friendly target effects give any row, the current lane, the ally ground and no
            // attack.
            Set(s, "_targetRow", self ? E_BattleRowTargeting.Current : E_BattleRowTargeting.Any);
            Set(s, "_targetLane", self ? E_BattleLaneTargeting.Self : E_BattleLaneTargeting.Current);
            Set(s, "_targetGround", hostile ? E_BattleGroundTargeting.Enemy : E_BattleGroundTargeting.Ally);
            Set(s, "_noAttack", !hostile);
            // Every skill hits 75 and crits 10. Names ending in " 1" deal 3 to 5 damage, all
            // others 2 to 4.
            Set(s, "_attack", new DataBattleSkillAttack { Hit = 75, Damage = name.EndsWith(" 1") ? new Vector2(3, 5) : new Vector2(2, 4), Crit = 10 });
            // The back-row attack override is an empty attack.
            Set(s, "_attackBackOverride", new DataBattleSkillAttack());
            if (name == "Move") Set(s, "_effectsIdOverride", "Change Row");
            // Stores the new instance under the name, replacing a destroyed one.
            return s_skills[name] = s;
        }

        static readonly string[] s_attackWords = { "Attack", "Strike", "Throw", "Shot", "Slash", "Blow", "Swing", "Hack", "Jump", "Lunge", "Bash", "Smack", "Arrow" };

        /// <summary>
        /// A drawback is an added buff that DataBattleBuffs marks as a debuff. An id it does not
        /// know counts as no drawback.
        /// </summary>
        static bool Drawback(DataBattleSkillEffect e) => e is DataBattleSkillEffect_AddBuff b && (DataBattleBuffs.GetBuff((string)Field(b, "_id"))?._IsDebuff ?? false);

        /// <summary>
        /// The target is read from the private _target field through Field.
        /// </summary>
        static E_BattleSkillEffectTargeting Target(DataBattleSkillEffect e) => (E_BattleSkillEffectTargeting)Field(e, "_target");

        /// <summary>
        /// Walks from the runtime type to object. DeclaredOnly finds a private field at the level
        /// that declares it, and the most derived declaration wins. When no level has the name, the
        /// result is null.
        /// </summary>
        static object Field(object o, string name)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(o);
            }
            return null;
        }

        /// <summary>
        /// An effect aimed at its user is never hostile. Otherwise, added debuffs, negative health
        /// offsets, purges of anything but debuffs, and every move or AP-emptying effect count as
        /// hostile; any other effect type does not.
        /// </summary>
        static bool Hostile(DataBattleSkillEffect e)
        {
            if (Target(e) == E_BattleSkillEffectTargeting.Self) return false;
            return e switch
            {
                DataBattleSkillEffect_AddBuff b => DataBattleBuffs.GetBuff((string)Field(b, "_id"))?._IsDebuff ?? false,
                DataBattleSkillEffect_HealthOffset h => (int)Field(h, "_offset") < 0,
                DataBattleSkillEffect_Purge p => (E_BuffType)Field(p, "_buffType") != E_BuffType.Debuff,
                DataBattleSkillEffect_Move or DataBattleSkillEffect_EmptyAp => true,
                _ => false,
            };
        }

        /// <summary>
        /// Skills come from Skill, so a class shares the cached instances with every other class
        /// naming the same skill.
        /// </summary>
        public static DataBattleClass Class(string name, IEnumerable<string> skills)
        {
            var c = ScriptableObject.CreateInstance<DataBattleClass>();
            c.name = name;
            Set(c, "_skills", skills.Select(Skill).ToArray());
            return c;
        }

        // The skills an enemy's strategy (DataStrategies, by prefab name) plays, in order of first use.
        public static IEnumerable<string> StrategySkills(string id)
        {
            // An id with no strategy has no skills. An action whose _skills list is null adds
            // nothing. Move and Focus are left out because every fighter already has them as
            // common skills.
            var strategy = DataStrategies.GetStrategy(id);
            if (strategy == null) return Array.Empty<string>();
            var actions = (List<StrategyAction>)Field(strategy, "_actions");
            return actions.SelectMany(a => (List<string>)Field(a, "_skills") ?? new List<string>()).Where(n => n != "Move" && n != "Focus").Distinct();
        }

        /// <summary>
        /// Cached by name alone, so a later call with the same name but other flags gets the first
        /// passive unchanged.
        /// </summary>
        public static DataBattlePassive Passive(string name, params (E_BattlePassiveFlagID id, object value)[] flags)
        {
            if (s_passives.TryGetValue(name, out var p) && p) return p;
            p = ScriptableObject.CreateInstance<DataBattlePassive>();
            p.name = name;
            var numeric = new List<DataBattlePassive.NumericFlag>();
            var strings = new List<DataBattlePassive.StringFlag>();
            foreach (var (id, value) in flags)
                if (value is string s) strings.Add(Set(Set(new DataBattlePassive.StringFlag(), "_id", id), "_value", s));
                else numeric.Add(Set(Set(new DataBattlePassive.NumericFlag(), "_id", id), "_value", Convert.ToSingle(value)));
            Set(p, "_numericFlags", numeric);
            Set(p, "_stringFlags", strings);
            return s_passives[name] = p;
        }

        /// <summary>
        /// Cycles through five passives by character index, so index 6 (Kari) gets Thick Skinned
        /// and index 9 (Moira) gets Resilient.
        /// </summary>
        static DataBattlePassive PlayablePassive(int i) => (i % 5) switch
        {
            0 => Passive("Looter", (E_BattlePassiveFlagID.Looter, 1)),
            1 => Passive("Thick Skinned", (E_BattlePassiveFlagID.CritResistance, 1)),
            2 => Passive("Brutal", (E_BattlePassiveFlagID.CritMult, 2)),
            3 => Passive("Bloodthirsty", (E_BattlePassiveFlagID.AttackHit, "WarCry_Buff")),
            _ => Passive("Resilient", (E_BattlePassiveFlagID.DamageMultiplier, 0.5f)),
        };

        /// <summary>
        /// Only these named bosses and ids ending in " Elite" get a passive; every other enemy's
        /// passive is null. Bjorn's reinforcement flags point at the table registered under
        /// BjornReinforcements.
        /// </summary>
        static DataBattlePassive EnemyPassive(string id) => id switch
        {
            "Bjorn" => Passive("Warlord", (E_BattlePassiveFlagID.Reinforcement_Table, BjornReinforcements), (E_BattlePassiveFlagID.Reinforcement_Delay, 2),
                (E_BattlePassiveFlagID.Reinforcement_InitialDelay, 2), (E_BattlePassiveFlagID.CritResistance, 1)),
            "BjornImba" => Passive("Unbeatable", (E_BattlePassiveFlagID.CritResistance, 1), (E_BattlePassiveFlagID.CritMult, 3)),
            "Egill" => Passive("Wrath", (E_BattlePassiveFlagID.LowHealth, EgillLowHealth)),
            "Grim" => Passive("Dread", (E_BattlePassiveFlagID.BlockTraits_Type, "")),
            _ when id.EndsWith(" Elite") => Passive("Veteran", (E_BattlePassiveFlagID.CritMult, 2)),
            _ => null,
        };

        // The battle infos a playable character carries in the camp (CharacterEntity._battleInfos): stats, class, passive.
        public static DataBattleCharacterInfos PlayableInfos(string id)
        {
            // An id not in the list gives -1, which Max lifts to 0, so it is built like Angelico:
            // Warrior with Looter. Every playable character gets the same four stat values.
            int i = Math.Max(0, Array.IndexOf(PlayableCharacters, id));
            var (cls, skills) = PlayableClasses[i % PlayableClasses.Length];
            return new DataBattleCharacterInfos(null).SetStats(14, 3, 5, 20).SetClass(Class(cls, skills)).SetPassive(PlayablePassive(i));
        }

        // Registers the prefab of every fighter the battle tables name (all enemies of DataStrategies and the playable
        // characters), and the tables their passives load; made once, again after EngineLoop.Reset destroyed them.
        public static void RegisterCharacters()
        {
            // The Plunderer enemy's prefab is the mark that registration already ran.
            if (Resources.Load<BattleCharacter>("Prefabs/Battle/Characters/NPC/Plunderer") != null) return;
            foreach (var id in PlayableCharacters)
                EngineLoop.RegisterResource("Prefabs/Battle/Characters/PC/" + id, Character(id, PlayableInfos(id)));
            // Reads DataStrategies' private static dictionary, so every strategy id gets an enemy
            // prefab.
            var strategies = (Dictionary<string, Strategy>)typeof(DataStrategies).GetField("_strategies", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            foreach (var id in strategies.Keys)
            {
                // The four stat values step up by rank: 10, 3, 4, 10 for ordinary enemies; 14, 3,
                // 6, 20 for elites; 18, 4, 8, 40 for the listed bosses.
                bool boss = id is "Egill" or "Njall" or "Gwendolen" or "Grim" or "Bjorn" or "BjornImba", elite = id.EndsWith(" Elite");
                var infos = new DataBattleCharacterInfos(null).SetStats(boss ? 18 : elite ? 14 : 10, boss ? 4 : 3, boss ? 8 : elite ? 6 : 4, boss ? 40 : elite ? 20 : 10)
                    .SetClass(Class(id, StrategySkills(id))).SetPassive(EnemyPassive(id));
                EngineLoop.RegisterResource("Prefabs/Battle/Characters/NPC/" + id, Character(id, infos));
            }
            // Bjorn's reinforcement table lists Plunderer twice and KnivesGuy once.
            EngineLoop.RegisterResource(BjornReinforcements, Table<DataStringTable>("_strings", new[] { "Plunderer", "Plunderer", "KnivesGuy" }));
            var lowHealth = ScriptableObject.CreateInstance<CydaRex.DataFloatToStringTable>();
            // Egill's low-health table maps thresholds 3, 6 and 9 to "Egill Rage 3", "Egill Rage
            // 2" and "Egill Rage 1".
            Set(lowHealth, "_table", new List<CydaRex.DataFloatToString>
            {
                Entry(3, "Egill Rage 3"), Entry(6, "Egill Rage 2"), Entry(9, "Egill Rage 1"),
            });
            EngineLoop.RegisterResource(EgillLowHealth, lowHealth);
        }

        static CydaRex.DataFloatToString Entry(float threshold, string value) => new CydaRex.DataFloatToString { Threshold = threshold, Value = value };

        // A fighter prefab: BattleCharacter with its infos (stats, class, passive), the Spriter visuals and the world
        // interface (current character, target, impossible target, random target) that it instantiates.
        public static BattleCharacter Character(string id, DataBattleCharacterInfos infos)
        {
            // The prefab root is an asset object named by the id, which is also the name the
            // resource path ends with.
            var go = EngineLoop.CreateAsset(id);
            var c = go.AddComponent<BattleCharacter>();
            Set(c, "_infos", infos);
            // The fighter's skill list is a new list of its class's skills.
            Set(c, "_skills", infos._Class._Skills.ToList());
            // All fighters share the one Visuals object.
            Set(c, "_visualsGo", Visuals);
            Set(c, "_targetingUiContainerTr", EngineLoop.CreateAsset("TargetingUi", go.transform).transform);
            Set(c, "_currentCharUiContainerTr", EngineLoop.CreateAsset("CurrentCharUi", go.transform).transform);
            // Each kind of display is one shared asset, so every fighter points at the same four
            // display prefabs.
            Set(c, "_currentCharacterDisplay", Display(ref s_current, "CurrentCharacter"));
            Set(c, "_targetDisplay", Display(ref s_target, "Target"));
            Set(c, "_crossDisplay", Display(ref s_cross, "Impossible"));
            Set(c, "_randomTargetDisplay", Display(ref s_random, "RandomTarget"));
            // Each fighter gets its own fresh, empty DataColor for each of the four colour fields.
            foreach (var f in new[] { "_deathColor", "_targetableHighlightColor", "_targetableHighlightColor2", "_hoveredHighlightColor" })
                Set(c, f, ScriptableObject.CreateInstance<DataColor>());
            return c;
        }

        static GameObject Visuals
        {
            get
            {
                // Created on first use with a SpriterDotNet behaviour whose AnimationLength is
                // 600.
                if (s_visuals) return s_visuals;
                s_visuals = EngineLoop.CreateAsset("Visuals");
                s_visuals.AddComponent<SpriterDotNetUnity.SpriterDotNetBehaviour>().AnimationLength = 600f;
                return s_visuals;
            }
        }

        // A world display shown and hidden by its animator (the targeting marks under a fighter).
        static TPAnimatedDisplay Display(ref GameObject cache, string name)
        {
            // The cache is passed by ref so each caller's field is filled. It is rebuilt when that
            // object has been destroyed.
            if (!cache)
            {
                cache = EngineLoop.CreateAsset(name);
                cache.AddComponent<UIPanel>();
                var anim = cache.AddComponent<Animator>();
                // The Animator gets an empty controller named after the display.
                anim.runtimeAnimatorController = new RuntimeAnimatorController { name = name + "Controller" };
                cache.AddComponent<ShowHideAnimator>();
                cache.AddComponent<TPAnimatedDisplay>();
            }
            return cache.GetComponent<TPAnimatedDisplay>();
        }

        /// <summary>
        /// A shared empty asset object, created on first use.
        /// </summary>
        public static GameObject Blank => s_blank ? s_blank : s_blank = EngineLoop.CreateAsset("Blank");

        // The HUD over each fighter (CharacterHud): its name and HP; its effect marks are blank displays.
        public static CharacterHud Hud
        {
            get
            {
                // The HUD asset is built once. Later calls return its existing CharacterHud.
                if (s_hud) return s_hud.GetComponent<CharacterHud>();
                s_hud = EngineLoop.CreateAsset("CharacterHud");
                s_hud.AddComponent<UIWidget>();
                var hud = s_hud.AddComponent<CharacterHud>();
                Set(hud, "_nameLbl", AssetChild<UILabel>(s_hud, "Name"));
                var gauge = AssetChild<CharacterHpMultiGauge>(s_hud, "HP");
                Set(gauge, "_hpLbl", AssetChild<UILabel>(gauge.gameObject, "Hp"));
                Set(gauge, "_hpSeparatorLbl", AssetChild<UILabel>(gauge.gameObject, "Separator"));
                Set(gauge, "_hpMaxLbl", AssetChild<UILabel>(gauge.gameObject, "HpMax"));
                GaugeStyles(gauge);
                Set(hud, "_hpGauge", gauge);
                // Runs after the explicit fields are set, so only the fields still empty get new
                // objects.
                FillAsset(s_hud);
                return hud;
            }
        }

        public static ItemStock LootedItem
        {
            get
            {
                // Built once: an asset with an ItemStock whose empty fields are then filled.
                if (!s_lootedItem) { s_lootedItem = EngineLoop.CreateAsset("LootedItem"); s_lootedItem.AddComponent<ItemStock>(); FillAsset(s_lootedItem); }
                return s_lootedItem.GetComponent<ItemStock>();
            }
        }

        /// <summary>
        /// Creates an asset child under the parent and returns the component added to it.
        /// </summary>
        static T AssetChild<T>(GameObject parent, string name) where T : Component => EngineLoop.CreateAsset(name, parent.transform).AddComponent<T>();

        /// <summary>
        /// Instance fields of any access, declared at the level being read.
        /// </summary>
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The prefab's (or a new scene part's) own serialized references, as its file would hold them: blank objects of
        // each field's type.
        static void FillAsset(GameObject root) => Fill(root, true);

        /// <summary>
        /// Runs three passes because objects made in one pass carry components whose own fields
        /// need filling. The done set skips components already handled. Components made in the
        /// third pass stay unfilled.
        /// </summary>
        public static void Fill(GameObject root, bool asset)
        {
            GameObject Make(string n, Transform parent) => asset ? EngineLoop.CreateAsset(n, parent) : Child(parent.gameObject, n);
            // Only types from the game's own assembly are read. The walk up the type chain stops
            // at the first base type from another assembly, such as MonoBehaviour.
            var game = typeof(TPBehavior).Assembly;
            var done = new HashSet<MonoBehaviour>();
            for (int pass = 0; pass < 3; pass++)
                foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    if (!done.Add(mb)) continue;
                    for (var t = mb.GetType(); t != null && t.Assembly == game; t = t.BaseType)
                        foreach (var f in t.GetFields(Inst))
                        {
                            // Skipped fields: non-Object types, abstract types, NonSerialized or
                            // readonly fields, non-public fields without SerializeField, and
                            // fields already holding a live object. A reference to a destroyed
                            // object counts as empty and is refilled.
                            if (!typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract || f.IsNotSerialized || f.IsInitOnly
                                || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || (Object)f.GetValue(mb)) continue;
                            var ft = f.FieldType;
                            // Leading underscores are dropped, so the field _hpLbl gets a child
                            // named "hpLbl".
                            string n = f.Name.TrimStart('_');
                            // A GameObject or Transform field gets a new child. A concrete
                            // component type gets a new child carrying that component. A
                            // ScriptableObject gets a fresh unparented instance. Other types, such
                            // as sprites or materials, give null and the field stays empty.
                            Object v = ft == typeof(GameObject) ? Make(n, mb.transform)
                                : ft == typeof(Transform) ? Make(n, mb.transform).transform
                                : typeof(Component).IsAssignableFrom(ft) && ft != typeof(Component) && ft != typeof(MonoBehaviour) && ft != typeof(Behaviour)
                                    ? Make(n, mb.transform).AddComponent(ft)
                                : typeof(ScriptableObject).IsAssignableFrom(ft) ? ScriptableObject.CreateInstance(ft) : null;
                            if (v) f.SetValue(mb, v);
                        }
                }
        }

        /// <summary>
        /// Creates a ScriptableObject of type T and writes the values into its one named field.
        /// </summary>
        public static T Table<T>(string field, object values) where T : ScriptableObject
        {
            var t = ScriptableObject.CreateInstance<T>();
            Set(t, field, values);
            return t;
        }

        // The sprites of the HP gauge's top part (background, fill) for playable and other fighters.
        public static void GaugeStyles(CharacterHpMultiGauge gauge)
        {
            // Each table lists the background sprite name, then the fill sprite name.
            Set(gauge, "_playableCharGaugeSprtnames", Table<DataStringTable>("_strings", new[] { "UI_Combat_HpGauge_PC_Bg", "UI_Combat_HpGauge_PC" }));
            Set(gauge, "_nonPlayableCharGaugeSprtnames", Table<DataStringTable>("_strings", new[] { "UI_Combat_HpGauge_NPC_Bg", "UI_Combat_HpGauge_NPC" }));
        }

        /// <summary>
        /// Creates 41 names, prefix0 to prefix40.
        /// </summary>
        public static DataStringTable Numbers(string prefix) => Table<DataStringTable>("_strings", Enumerable.Range(0, 41).Select(i => prefix + i).ToArray());

        // Colours of a skill's source-row mark: unusable from this row, disabled, enabled.
        public static DataFloatToColorTable RowColors => s_rowColors ? s_rowColors : s_rowColors = Table<DataFloatToColorTable>("Table", new List<DataFloatToColor>
        {
            new DataFloatToColor { ValueThreshold = 0, ColorValue = Color.grey },
            new DataFloatToColor { ValueThreshold = 1, ColorValue = Color.red },
            new DataFloatToColor { ValueThreshold = 2, ColorValue = Color.white },
        });

        // Colours of a trait by its quality: bad (below 0) red, neutral white, good green.
        public static DataFloatToColorTable QualityColors => s_qualityColors ? s_qualityColors : s_qualityColors = Table<DataFloatToColorTable>("Table", new List<DataFloatToColor>
        {
            new DataFloatToColor { ValueThreshold = -1, ColorValue = Color.red },
            new DataFloatToColor { ValueThreshold = 0, ColorValue = Color.white },
            new DataFloatToColor { ValueThreshold = 10, ColorValue = Color.green },
        });

        // Lethal damage (0..10: the share of vital health lost) to injury, wound chance, wound strength and wound trait.
        public static void SetInjuryTables(BattleEndPopup popup)
        {
            // Injury descriptions at thresholds 0, 5 and 10: none, light and heavy.
            Set(popup, "_lethalDamageToInjuryDescription", Table<DataFloatToStringTable>("Table", new List<DataFloatToString>
            {
                new DataFloatToString { ValueThreshold = 0, StringValue = "BattleEndPopup_Injury_None" },
                new DataFloatToString { ValueThreshold = 5, StringValue = "BattleEndPopup_Injury_Light" },
                new DataFloatToString { ValueThreshold = 10, StringValue = "BattleEndPopup_Injury_Heavy" },
            }));
            // Injury ranges at the same thresholds: 0 to 0, 5 to 15, and 15 to 30.
            Set(popup, "_lethalDamageToInjury", Table<DataFloatToVec2Table>("Table", new List<DataFloatToVec2>
            {
                new DataFloatToVec2 { ValueThreshold = 0, Vec2Value = Vector2.zero },
                new DataFloatToVec2 { ValueThreshold = 5, Vec2Value = new Vector2(5, 15) },
                new DataFloatToVec2 { ValueThreshold = 10, Vec2Value = new Vector2(15, 30) },
            }));
            // Wound probabilities are 0, 10 and 40 at thresholds 0, 5 and 10.
            Set(popup, "_lethalDamageToWoundProbability", Table<DataFloatToFloatTable>("Table", new List<DataFloatToFloat>
            {
                new DataFloatToFloat { ValueThreshold = 0, FloatValue = 0 },
                new DataFloatToFloat { ValueThreshold = 5, FloatValue = 10 },
                new DataFloatToFloat { ValueThreshold = 10, FloatValue = 40 },
            }));
            // This table alone has no entry at 0. Its first entry, at 5, allows 0 to 1 wound; the
            // entry at 10 allows 0 to 3.
            Set(popup, "_lethalDamageToPossibleWoundsRange", Table<DataFloatToVec2Table>("Table", new List<DataFloatToVec2>
            {
                new DataFloatToVec2 { ValueThreshold = 5, Vec2Value = new Vector2(0, 1) },
                new DataFloatToVec2 { ValueThreshold = 10, Vec2Value = new Vector2(0, 3) },
            }));
            // Wound traits keyed 1 to 3: Light Wound, Deep Wound, Broken Bone.
            Set(popup, "_woundsTable", Table<DataFloatToStringTable>("Table", new List<DataFloatToString>
            {
                new DataFloatToString { ValueThreshold = 1, StringValue = "Light Wound" },
                new DataFloatToString { ValueThreshold = 2, StringValue = "Deep Wound" },
                new DataFloatToString { ValueThreshold = 3, StringValue = "Broken Bone" },
            }));
        }
    }
}
