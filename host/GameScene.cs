// The Game scene: Logic with the singletons it holds, the HUD and its popups, and what the game loads while it runs
// (level file, room templates, the camp with its entities, the starting characters, dynamic-log prefabs, data assets).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static Host.SceneKit;
using Object = UnityEngine.Object;

namespace Host
{
    // A side-bar entry's caption: the name of the character it shows (the scene's portrait, in words).
    public class SideBarCaption : MonoBehaviour
    {
        /// <summary>
        /// The "Name" label of the side-bar entry prefab; SideBar assigns it right after adding
        /// this component. Update writes to it without a null check, so the component only works
        /// when it is built that way.
        /// </summary>
        public UILabel label;

        /// <summary>
        /// This runs every frame, so the caption and the entry's GameObject name follow whichever
        /// character the entry shows at the moment, including after the entry is reassigned.
        /// </summary>
        void Update()
        {
            // GetComponentInParent also searches the component's own GameObject. On the entry
            // prefab, CharacterSideBarEntry sits on the same GameObject as this caption, so the
            // lookup finds it there.
            var entry = GetComponentInParent<CharacterSideBarEntry>();
            // Before the side bar assigns a character, the entry has no _Character. Returning
            // early here leaves the label empty and the GameObject with its prefab name until
            // then.
            if (entry == null || entry._Character == null) return;
            label.text = entry._Character.name;
            entry.name = entry._Character.name;   // its buttons are found as "Moira/CharSheet"
        }
    }

    // The HUD's changing parts as HudDisplayManager's animator switches them (its states Camp, EndDay, CampAtNight,
    // AutoVisitRooms, BackToCamp): a part is opaque in the states that show it, transparent in the others.
    public class HudParts : MonoBehaviour
    {
        /// <summary>
        /// Each item pairs one widget with the animator state names in which it is opaque. Build
        /// fills the list: AdvanceTime → Camp, EndDay → EndDay, and BackToCamp → BackToCamp or
        /// AutoVisitRooms.
        /// </summary>
        public readonly List<(UIWidget part, string[] states)> parts = new();

        void LateUpdate()   // after the coroutines, as the animator applies a state the frame it is set
        {
            // This reads the state currently playing on layer 0 of the Animator on the same
            // GameObject. Build adds that Animator to the HUD before it adds this component.
            int state = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).shortNameHash;
            // Each state name is hashed with Animator.StringToHash, the same hash shortNameHash
            // uses, and compared with the current state. For example, in AutoVisitRooms only the
            // Back to camp button gets alpha 1, and Advance time and End the day get 0. A part
            // whose states never match stays transparent.
            foreach (var (part, states) in parts) part.alpha = states.Any(s => Animator.StringToHash(s) == state) ? 1f : 0f;
        }
    }

    /// <summary>
    /// This static builder makes the Game scene. Register maps the scene name to Build. Build first
    /// registers the prefabs the game loads by path. It then creates the managers, Logic and its
    /// references, the popups, the HUD and the overlays, and hands off to the camp, world and
    /// tutorial builders. Last, Fill gives every reference still null a blank object.
    /// </summary>
    public static class GameScene
    {
        // The first day's characters, as the tutorial and the side bar name them (CharactersManager.DBG_RandomCharacters
        // recruits among the others).
        public static readonly string[] StartingCharacters = { "Moira", "Blodeuwedd", "Eirik", "Kari" };
        /// <summary>
        /// Build writes this value to Logic's _StartDialogue.
        /// </summary>
        public const int StartDialogueId = 2;

        // The level file in LevelData's code (type c/b/m/f/l/v and severity digit): the camp and each room type around it, each
        // at a severity where DataLookup's entity distribution puts something to find.
        public const string LevelMap = "m2 m1 b1\nl2 c1 f2\nb4 m4 v6";

        // The camp entities: name, class, action, effect-list id, skill, slots, built at start.
        static readonly (string name, Type entity, Type action, string effects, string skill, int slots, bool built)[] s_campEntities =
        {
            ("Shelter", typeof(ShelterCampEntity), typeof(CampEntityAction), "CAMP_StayInShelter", null, 6, true),
            ("ShipWreck", typeof(CampEntity), typeof(CampEntityAction), "CAMP_ScavengeShipWreck", "Scavenging", 2, true),
            ("NightFireCamp", typeof(NightFireCampEntity), null, null, null, NightFireSlots, true),
            ("WaterSupplies", typeof(WaterSuppliesCampEntity), typeof(CampEntityAction), "CAMP_FetchWater", "Constitution", 2, true),
            ("Exploration", typeof(CampEntity), typeof(ExplorationEntityAction), "CAMP_Explore", "Exploration", 2, true),
            ("FruitsHarvesting", typeof(CampEntity), typeof(CampEntityAction), "CAMP_Harvest", "Harvesting", 2, true),
            ("Herbalist", typeof(CampEntity), typeof(CampEntityAction), "CAMP_FetchHerbsDefault", "Harvesting", 2, true),
            ("Hunting", typeof(CampEntity), typeof(CampEntityAction), "CAMP_Hunt", "Hunting", 2, true),
            ("CookingPot", typeof(CookingPotCampEntity), typeof(CookingPotEntityAction), "CAMP_CookRecipe_RoastedMeat", "Crafting", 1, true),
            ("Workshop", typeof(CraftingCampEntity), typeof(CampEntityAction), "CAMP_Craft", "Crafting", 2, true),
            ("Forge", typeof(CraftingCampEntity), typeof(CampEntityAction), "CAMP_Forge", "Strength", 1, false),
            ("Tavern", typeof(TavernCampEntity), typeof(CampEntityAction), "CAMP_DrinkRelax", "Charisma", 2, false),
            ("MedicalTent", typeof(InfirmaryCampEntity), typeof(CampEntityAction), "CAMP_HealDefaultPatientPart", "Medecine", 3, false),
            ("Crops", typeof(GardenCampEntity), typeof(CampEntityAction), "CAMP_TendToGarden", "Gardening", 2, false),
            ("MeatDryer", typeof(CampEntity), null, null, null, 0, false),
            ("Pens", typeof(PensCampEntity), typeof(CampEntityAction), "CAMP_CareForTheSheeps", "Harvesting", 2, false),
            ("Fishing", typeof(CampEntity), typeof(CampEntityAction), "CAMP_Fishing", "Fishing", 2, false),
            ("Sawmill", typeof(CampEntity), typeof(CampEntityAction), "CAMP_CutWood", "Forestry", 2, false),
            ("Quarry", typeof(CampEntity), typeof(CampEntityAction), "CAMP_MineDefault", "Mining", 2, false),
            ("RestArea", typeof(CampEntity), typeof(CampEntityAction), "CAMP_Sleep", null, 2, false),
            ("FireCamp", typeof(CampEntity), null, null, null, 0, false),
        };

        // The grounds that wear out with use and recover a little each night.
        static readonly string[] s_wearingGrounds = { "Hunting", "FruitsHarvesting", "Herbalist", "Fishing", "Sawmill", "Quarry" };

        // The popups the camp entities' context actions open (Logic.GetPopupById: "{id}Popup").
        static readonly Dictionary<string, string> s_entityPopups = new()
        {
            ["Shelter"] = "Shelter", ["FruitsHarvesting"] = "FruitsHarvesting", ["Hunting"] = "Hunting", ["CookingPot"] = "Cooking",
            ["Tavern"] = "Tavern", ["MedicalTent"] = "MedicalTent", ["Crops"] = "Garden", ["Pens"] = "Pens", ["MeatDryer"] = "Dryer", ["Fishing"] = "Fishing",
        };

        // The camp actions whose data ends them, with their number of uses: the shipwreck's ten scavenging stages
        // (CAMP_ShipWreck1..10, the last setting CAMP_ENTITY_ACTION_ShipWreckScavengeEmpty). Their removal popup's texts are
        // CampEntity_{name}_Removed_Title/Description/Effect.
        static readonly Dictionary<string, int> s_actionUses = new() { ["ShipWreck"] = 10 };
        // The actions' ammunition: the place of the GiveAmmo effect in their effect lists (arrows, fish bait, the explorers'
        // water, beer for a party, the healing plants).
        static readonly Dictionary<string, int> s_actionAmmo = new()
        {
            ["CAMP_Hunt"] = 0, ["CAMP_Fishing"] = 0, ["CAMP_Explore"] = 0, ["CAMP_DrinkParty"] = 0, ["CAMP_HealAmmoPart"] = 0,
        };

        // The actions the player switches between on an entity (its context actions), as their effect lists name them.
        static readonly Dictionary<string, string[]> s_actionModes = new()
        {
            ["Tavern"] = new[] { "CAMP_DrinkRelax", "CAMP_DrinkParty" },
            ["Herbalist"] = new[] { "CAMP_FetchHerbsDefault", "CAMP_FetchHealingPlants", "CAMP_FetchHemp", "CAMP_FetchSeeds" },
            ["Quarry"] = new[] { "CAMP_MineDefault", "CAMP_MineStone", "CAMP_MineIron" },
            ["MedicalTent"] = new[] { "CAMP_HealDefaultPatientPart", "CAMP_HealDiseasePatientPart", "CAMP_HealInjuryPatientPart" },
        };

        // The camp slots where the tutorial asks for a character, and the flag it waits on.
        static readonly Dictionary<string, (string character, string flag)> s_tutorialSlots = new()
        {
            ["ShipWreck"] = ("Moira", "MoiraInShipwreck"), ["WaterSupplies"] = ("Blodeuwedd", "BlodeuweddInWaterRation"),
            ["Workshop"] = ("Eirik", "EirikInWorkshop"), ["Exploration"] = ("Kari", "KariInExplorationCamp"),
        };

        /// <summary>
        /// Loading the scene named "Game" runs Build through EngineLoop.
        /// </summary>
        public static void Register() => EngineLoop.RegisterScene("Game", Build);

        /// <summary>
        /// The order matters. Resources come first so that the paths Logic loads exist. Every popup
        /// exists before PopupParts and TutorialParts look into Logic.PopupsRef. Fill runs last, so
        /// it only makes placeholders for fields that nothing above has set.
        /// </summary>
        public static void Build()
        {
            // RegisterResources returns at once when the minimap tile is already registered, so
            // building the scene a second time registers nothing twice.
            RegisterResources();
            var ui = UiRoot();
            Overlay(ui);

            // The managers, SaveManager first (its Start loads the save before Logic's Start reads it).
            Root<SaveManager>();
            // The convention and demo builds' buttons, shown by DemoManager only in a convention build.
            var demo = Root<DemoManager>();
            // The button gets no click target here. DemoManager receives it through
            // _restartButton, and a click does nothing until DemoManager wires it.
            var restart = Button(demo.gameObject, "Restart", "Restart", null, null);
            Set(demo, "_restartButton", restart);
            Set(demo, "_playVideoButton", Button(demo.gameObject, "PlayVideo", "Play the video", null, null));
            // The newsletter button is a child of the restart button, so it is active or inactive
            // together with it.
            Set(demo, "_newsletterButton", Button(restart.gameObject, "Newsletter", "Newsletter", null, null));
            // This is the scene name DemoManager is given to reload; it is this same "Game" scene.
            Set(demo, "_sceneForReload", "Game");
            Set(demo, "_inactivityTimer", 120f);   // idle time before the build settings' screensaver plays
            // The newsletter sign-up it offers: an e-mail field whose Enter, like Validate, appends a valid address to the file in
            // the build's StreamingAssets folder. Hidden, as every popup starts.
            var newsletter = Popup<NewsletterSignUpPopup>(ui, "NewsletterSignUpPopup");
            Label(newsletter.gameObject, "Text", "Sign up for the newsletter");
            // This is an input field with no callbacks. Enter and Validate reach the popup's own
            // handling, as the comment above describes.
            var email = Input(newsletter.gameObject, "Email", null, null, null);
            Set(newsletter, "_inputField", email);
            // This is the GameObject the popup treats as its selected UI component, here the
            // e-mail field.
            newsletter.SelectedUiComponent = email.gameObject;
            // The sign-up button calls SubmitEmail on the popup, the same path as pressing Enter
            // in the field.
            Set(newsletter, "_validateButton", Button(newsletter.gameObject, "Validate", "Sign up", newsletter, "SubmitEmail"));
            // This file name is appended to under StreamingAssets.
            Set(newsletter, "_saveFileName", "Newsletter.csv");
            // CreateDirectory does nothing when the folder exists, and creates it otherwise, so
            // the popup's file has a folder to be written in.
            System.IO.Directory.CreateDirectory(Application.streamingAssetsPath);
            Set(demo, "_newsletterPopup", newsletter);
            Root<TPShowFPS>();
            // These are the settings' speed ranges as (minimum, maximum) pairs. The GameOver
            // scene's Audio sets the same four values.
            var settings = Root<SettingsManager>();
            Set(settings, "_dleSpeedMultRange", new Vector2(0.5f, 2f));
            Set(settings, "_battleFeedbacksSpeedMultRange", new Vector2(0.5f, 2f));
            Set(settings, "_sequenceSpeedMultRange", new Vector2(0.1f, 1f));
            Set(settings, "_scrollSpeedMultRange", new Vector2(0.1f, 1f));
            Root<DisplayManager>();
            Root<SoundManager>();
            Root<GameFlags>();
            Root<Inventory>();
            // This creates a root GameObject named after the type, as every Root call does, so the
            // singletons are found by type and by name.
            var water = Root<WaterSupplies>();
            // There are two stocks, potable and non-potable water. Each starts at 4 with a maximum
            // of 10, and the private fields are written through Set.
            Set(water, "_supplies", new[] { WaterSupply(E_WaterType.PotableWater, 10f, 4f), WaterSupply(E_WaterType.NonPotableWater, 10f, 4f) });
            // Each row pairs a threshold with a value: 0 → 5, 1 → 5, 2 → 10. The non-potable table
            // below holds the same rows.
            Set(water, "_potableMaxValueUpgrades", FloatTable((0f, 5f), (1f, 5f), (2f, 10f)));
            Set(water, "_nonPotableMaxValueUpgrades", FloatTable((0f, 5f), (1f, 5f), (2f, 10f)));
            // The rows follow the identity up to 3 (0 → 0, 0.5 → 0.5 … 3 → 3). The last row pairs
            // the threshold 100 with 4.
            Set(water, "_waterQuantityToHydration", FloatTable((0f, 0f), (0.5f, 0.5f), (1f, 1f), (2f, 2f), (3f, 3f), (100f, 4f)));
            Root<FireIntensityManager>();
            Root<Cooking>();
            Root<Crafting>();
            Root<CampEntitiesSlotsManager>();
            Root<BattleLauncher>();
            var hudDisplay = Root<HudDisplayManager>();
            Root<UnityAnalyticsIntegration>();
            // The type is resolved by name from the game's assembly because it is internal to the
            // game. It is then passed to Child like any other component type.
            Child(null, "SteamStatsAndAchievements", typeof(Logic).Assembly.GetType("SteamStatsAndAchievements"));   // internal to the game
            Root<EntityHighligther>();
            Root<WorldToUiSpaceConverter>();
            Root<DialogFacesStorage>();
            var chars = Root<CharactersManager>();
            // ToArray hands the manager its own array, so nothing done to the field changes
            // StartingCharacters.
            Set(chars, "_startingCharactersIds", StartingCharacters.ToArray());
            // The four rows pair thresholds 0, 1, 2 and 3 with 6, 8, 10 and 12 characters.
            Set(chars, "_MaxNbCharactersTable", IntTable((0f, 6), (1f, 8), (2f, 10), (3f, 12)));
            Root<LevelData>()._extendedDebug = new TPDebug { Logs = false };   // its entity distribution logs every room
            var day = Root<DayManager>();
            // These are the ids of the effect lists for the night's hunger, fatigue and
            // depression, given as strings for the day manager to look up.
            Set(day, "_nightHungerEffectListID", "Night_Hunger_Effects");
            Set(day, "_nightFatigueEffectListID", "Night_Fatigue_Effects");
            Set(day, "_nightDepressionEffectListID", "Night_Depression_Effects");
            // The night thirst change and the pause after it, in seconds: 0.5 and 0.2.
            Set(day, "_nightThirstChangeDuration", 0.5f);
            Set(day, "_waitAfterNightThirstChange", 0.2f);
            Root<EffectsLog>();

            // The world camera scrolling over the rooms.
            var cam = Child(null, "WorldCamera", typeof(Camera), typeof(ParallaxScrollingCam));
            // The tag lets Camera.main resolve to this world camera.
            cam.tag = "MainCamera";

            // Logic, the hub.
            var logic = Child<Logic>(null, "Logic");
            // The level layout comes from the LevelMap string wrapped in a TextAsset.
            // RegisterResources reads the same string, so room templates exist for every code in
            // it.
            logic.LevelFile = new TextAsset(LevelMap) { name = "Level" };
            Set(logic, "_StartDialogue", StartDialogueId);
            Set(logic, "_roomTransitionDuration", 0.5f);
            // These are three loading-message keys, shown through the loading message label set up
            // further down.
            Set(logic, "_newGameLoadingMessages", new[] { "Loading_Message_1", "Loading_Message_2", "Loading_Message_3" });
            Set(logic, "_difficultySettings", GameAssets.Difficulty);
            // This is the condition asset built by ConditionData, with its quarter tables.
            Set(logic, "_dataCampEntityCondition", ConditionData());
            // Reading Skills.Categories builds the skill assets on first use, so the categories
            // and the skills that CharacterPrefab and the camp actions look up are the same
            // objects.
            Set(logic, "_skillCategories", Skills.Categories);
            logic.UIRoot = ui.GetComponent<UIRoot>();
            // This takes the first Camera under the UI root, including inactive children.
            logic.UICam = ui.GetComponentInChildren<Camera>();
            // With a UICamera on the world camera, NGUI events also reach the colliders and
            // buttons placed in the rooms.
            logic.WorldCamAsUICam = cam.AddComponent<UICamera>();
            logic.RoomsContainerTR = Child(null, "Rooms").transform;
            logic.DLEPanelTR = Child(ui, "DLEPanel", typeof(UIPanel)).transform;
            // Whether the intro and the tutorial are skipped is read from PlayerPrefs, not fixed
            // here.
            logic.CustomDebug.SkipIntro = Logic.LogicDebug.E_PlayerPrefBool.UsePlayerPrefs;
            logic.CustomDebug.SkipTuto = Logic.LogicDebug.E_PlayerPrefBool.UsePlayerPrefs;

            var hud = Child(ui, "HUD", typeof(UIPanel));
            Set(hudDisplay, "_hudPanel", hud.GetComponent<UIPanel>());   // what F1 and a battle hide
            // The HUD and the rooms hide during a battle (BattleLauncher.DisplayScene).
            Set(BattleLauncher.Get().gameObject.AddComponent<TPToggleGOs>(), "_gameObjects", new List<GameObject> { hud, logic.RoomsContainerTR.gameObject });
            // The day number, the time of day and its integer form go in one "Day" box on the HUD,
            // written to the day manager's public label fields.
            var dayBox = Child(hud, "Day");
            Set(day, "DayNumberLabel", Label(dayBox, "DayNumber", ""));
            Set(day, "TimeOfDayLabel", Label(dayBox, "TimeOfDay", ""));
            Set(day, "TimeOfDayAsIntLabel", Label(dayBox, "TimeOfDayAsInt", ""));

            // Popups: every one of Logic.PopupsRef, in the popups container.
            var popups = Child(ui, "Popups");
            // This is the parent Logic keeps for its popups.
            Set(logic, "_popupsContainer", popups);
            // GetFields() with no flags returns the public fields of PopupsRefs. Each one gets a
            // popup of its declared type, named after the field and placed in the popups
            // container.
            foreach (var f in typeof(Logic.PopupsRefs).GetFields())
            {
                // The options popup is the one MenuScenes builds, with its own parts and Logic.
                // Every other field gets an empty popup from AnyPopup.
                if (f.FieldType == typeof(OptionsPopup)) { f.SetValue(logic.PopupsRef, MenuScenes.OptionsPopup(popups, logic)); continue; }
                f.SetValue(logic.PopupsRef, AnyPopup(f.FieldType, popups, f.Name));
            }
            // The fatal-error popup, above the loading overlay: its box (the first child, that Display shows) with the message and OK.
            var fatal = Child(popups, "FatalErrorPopup", typeof(UIPanel));
            // The depth is InitOverlayDepth + 1 = 11, one above the loading overlay's 10, so a
            // fatal error shows over it.
            fatal.GetComponent<UIPanel>().depth = InitOverlayDepth + 1;
            var fatalBox = Child(fatal, "Box");
            // Unity runs Awake only when an inactive GameObject is activated. With the object
            // inactive, AddComponent leaves Awake for later, until _label and _okButton are set.
            fatal.SetActive(false);   // it wakes with its parts set
            // The popup's component is held by Logic's debug settings rather than by PopupsRef.
            logic.CustomDebug.FatalErrorPopup = fatal.AddComponent<ObdeVo.FatalErrorPopup>();
            Set(logic.CustomDebug.FatalErrorPopup, "_label", Label(fatalBox, "Text", ""));
            Set(logic.CustomDebug.FatalErrorPopup, "_okButton", Button(fatalBox, "Ok", "OK", null, null));
            // Activating the object runs the popup's Awake with its label and OK button already
            // assigned.
            fatal.SetActive(true);
            // This must come after the loop above, because it reads popups from the PopupsRef
            // fields that the loop fills.
            PopupParts(logic.PopupsRef);

            // The HUD buttons, wired to what the scene calls.
            var b = logic.ButtonsRef;
            var p = logic.PopupsRef;
            // Both time buttons call AdvanceTimeCallback. Which one shows is decided by the HUD
            // state through HudParts: Advance time in Camp, End the day in EndDay.
            b.AdvanceTimeBtn = Button(hud, "AdvanceTime", "Advance time", day, "AdvanceTimeCallback");
            b.EndDayBtn = Button(hud, "EndDay", "End the day", day, "AdvanceTimeCallback");
            b.BackToCampBtn = Button(hud, "BackToCamp", "Back to camp", logic, "OnClickBackToCampBtn");
            b.OptionsBtn = Button(hud, "Options", "Options", logic, "OnOptionsBtnClicked");
            // The Map popup is the one created by the popup loop, so its Display is already in
            // place.
            b.MapBtn = Button(hud, "Map", "Map", p.Map, "Display");
            b.MapBtn.gameObject.AddComponent<UISprite>();   // where a discovered area's log flies to
            b.InventoryBtn = Button(hud, "Inventory", "Inventory", p.InventoryPopup, "DisplayInInventoryMode");
            b.OverviewBtn = Button(hud, "Overview", "Overview", null, null);
            // The overview opens the condition popup on its first page, index 0.
            b.OverviewBtn.onClick.Add(new EventDelegate(() => p.CampEntitiesConditionPopup.HideOthersAndDisplay(0)));
            b.RepairsBtn = Button(hud, "Repairs", "Repairs", null, null);
            // The current camp screen index is clamped at 0, so a negative index opens the first
            // page, the same as the overview.
            b.RepairsBtn.onClick.Add(new EventDelegate(() => p.CampEntitiesConditionPopup.HideOthersAndDisplay(Math.Max(0, logic.CampRoom._CurrentScreenIndex))));
            // HideOthersAndDisplay is named as a string and called by the button helper, with no
            // page argument, unlike the lambdas above.
            b.AttritionPopupBtn = Button(hud, "Attrition", "Attrition", p.CampEntitiesAttritionPopup, "HideOthersAndDisplay");
            b.WaterFireBtn = Button(hud, "WaterFire", "Water and fire", p.WaterSuppliesPopup, "Display");
            // The quests button gets no handler here.
            b.QuestsLogBtn = Button(hud, "QuestsLog", "Quests", null, null);
            // The time buttons show in the camp (Advance time by day, End the day in the evening), Back to camp in a room.
            var hudAnimator = hud.AddComponent<Animator>();
            // The controller is a blank asset with a name. The states are reached by name, as Play
            // and HudParts do.
            hudAnimator.runtimeAnimatorController = new RuntimeAnimatorController { name = "ChangingHudParts" };
            // The HUD starts in the Camp state, so Advance time is opaque and the other two
            // changing buttons are transparent.
            hudAnimator.Play("Camp");
            Set(hudDisplay, "_changingHudPartsAnimator", hudAnimator);
            var hudParts = hud.AddComponent<HudParts>();
            // Each button gets a UIWidget, so HudParts has an alpha to set on it. The states are
            // the ones listed for the button.
            foreach (var (button, states) in new[] { (b.AdvanceTimeBtn, new[] { "Camp" }), (b.EndDayBtn, new[] { "EndDay" }), (b.BackToCampBtn, new[] { "BackToCamp", "AutoVisitRooms" }) })
                hudParts.parts.Add((button.gameObject.AddComponent<UIWidget>(), states));
            // There are three buttons, one per camp screen, matching the three screens
            // RoomContentPrefab places.
            b.CampScreenBtns = new CampScreenScrollBtn[3];
            for (int i = 0; i < 3; i++)
            {
                // Each button carries a BoxCollider and a UIButton, so it takes clicks before
                // CampScreenScrollBtn is added.
                var sb = Child(hud, "CampScreen" + i, typeof(BoxCollider), typeof(UIButton)).AddComponent<CampScreenScrollBtn>();
                b.CampScreenBtns[i] = sb;
            }

            var m = logic.CampHudMiscRef;
            m.CharactersSideBar = Child<CharactersSideBar>(hud, "CharactersSideBar");
            SideBar(m.CharactersSideBar);
            // AllArh holds the three containers below. Each is a child of it, so hiding AllArh
            // hides every one of them.
            m.AllArh = Child(hud, "AllArh");
            m.CampEntitiesOnlyArh = Child(m.AllArh, "CampEntitiesOnlyArh");
            m.CampEntitiesSlotsOnlyArh = Child(m.AllArh, "CampEntitiesSlotsOnlyArh");
            m.NightTimeArhContainer = Child(m.AllArh, "NightTimeArhContainer");
            // Each camp entity's HUD (the estimated results of its action), found by the entity's name, shown once it has a target;
            // an action that runs out refreshes its HUD after each use.
            foreach (var e in s_campEntities.Where(e => e.action != null && (HasBuiltFlag(e.name) || s_actionUses.ContainsKey(e.name))))
            {
                // The HUD is named after the camp entity, which is how it is found. For example,
                // ShipWreck's HUD is the child "ShipWreck" of CampEntitiesOnlyArh.
                var arh = Child<AutoRefreshingHud_CampEntity>(m.CampEntitiesOnlyArh, e.name);
                Set(arh, "_actionNameLbl", Label(arh.gameObject, "Action", ""));
                Set(arh, "_ammoLbl", Label(Child(arh.gameObject, "Ammo"), "ammoLbl", ""));   // shown and hidden with its holder
                Set(arh, "_cantExecuteNotif", Child(arh.gameObject, "CantExecute", typeof(BoxCollider)));
                Set(arh, "_actionFocusContainer", Child(arh.gameObject, "Focus", typeof(BoxCollider)));
                if (e.skill == null)
                {
                    // An action without a skill (resting in the shelter): the card's skill part stays hidden.
                    var skill = Child(arh.gameObject, "Skill");
                    // The Skill box is inactive, but its label and sprite are still created and
                    // assigned, so the HUD's fields are not null.
                    skill.SetActive(false);
                    Set(arh, "_associatedSkillLbl", Label(skill, "associatedSkillLbl", ""));
                    Set(arh, "_associatedSkillBgSprt", Child<UISprite>(skill, "associatedSkillBgSprt"));
                }
                var condition = Child<CampEntityConditionDisplay>(arh.gameObject, "conditionDisplay");   // follows repairs and wear
                // AutoRefresh is on, so the condition display keeps itself current after a repair
                // or wear.
                Set(condition, "_autoRefreshInfos", new AutoRefreshInfo { AutoRefresh = true });
                Set(arh, "_conditionDisplay", condition);
                // Each HUD starts inactive.
                arh.gameObject.SetActive(false);
            }
            // There are NightFireSlots (6) thirst displays, one per seat at the night fire.
            for (int i = 0; i < NightFireSlots; i++) Child<ThirstDisplay>(m.NightTimeArhContainer, "Thirst" + i);
            // The notifications sit on the Map and Repairs buttons, as children of the buttons
            // they mark.
            logic.MapButtonNotif = Child<Notification>(b.MapBtn.gameObject, "Notif");
            logic.CampConditionBtnNotif = Child<Notification>(b.RepairsBtn.gameObject, "Notif");

            // The loading overlay, up until the game has loaded: a sprite over the whole screen, above the HUD and the popups,
            // whose collider takes the clicks under it.
            var initOverlay = Child(ui, "InitOverlay", typeof(UIPanel));
            // A depth of 10 puts the overlay above the HUD's and the popups' panels, which are at
            // 0.
            initOverlay.GetComponent<UIPanel>().depth = InitOverlayDepth;
            var cover = Child<UISprite>(initOverlay, "Cover");
            (cover.width, cover.height) = (Screen.width, Screen.height);
            // The collider makes the cover catch clicks, so nothing under the overlay can be
            // clicked while it shows.
            cover.gameObject.AddComponent<BoxCollider>();
            Set(logic, "_initOverlayGO", initOverlay);
            // The new-game transition and the absolute overlays are empty GameObjects here.
            Set(logic, "_newGameTransitionOverlayGO", Child(ui, "NewGameTransitionOverlay"));
            Set(logic, "_absoluteOverlayGO", Child(ui, "AbsoluteOverlay"));
            var loading = Child(initOverlay, "LoadingMessage");
            // The holder and its label make up the loading message area inside the init overlay.
            // Logic writes one of the three message keys set above into the label.
            Set(logic, "_newGameLoadingMessageHolder", loading);
            Set(logic, "_newGameLoadingMessageLbl", Label(loading, "Text", ""));

            // An exception in the camp builder is logged, and Build goes on. The world, the
            // tutorial parts and the placeholders are still made.
            try { CampEntitiesScene.Build(logic); }
            catch (Exception e) { Debug.LogException(e); }
            // This call is not guarded. An exception from the world builder stops Build before the
            // tutorial and Fill.
            WorldScene.Build(logic);
            TutorialParts(logic, ui);
            // Passing true means singleton fields take the scene's existing instance instead of
            // being left empty. The roots are every root object of the UI's scene at this point.
            Fill(ui.scene.GetRootGameObjects(), true);
            // The HUD of an entity that does not wear and has no built flag (the shipwreck) shows no attrition (its display
            // follows the built flag).
            foreach (var name in s_actionUses.Keys.Where(n => !HasBuiltFlag(n)))
                Object.DestroyImmediate(m.CampEntitiesOnlyArh.transform.Find(name).GetComponentInChildren<CampEntityAttritionDisplay>(true).gameObject);
        }

        // The tutorial's scene parts: ObdeVo.Tutorial's steps wait on MISC_Tutorial_* flags that the scene sets. The controls a
        // step asks for clear its flag when used (SetFlagsOnClick), a step that only tells something shows a note until its
        // OK, and the camp slots it names set a flag when its character is in them (RoomContentPrefab).
        static void TutorialParts(Logic logic, GameObject ui)
        {
            // The lambda below uses these shortcuts, which are built by the popup loop in Build.
            var b = logic.ButtonsRef;
            var p = logic.PopupsRef;
            // This finds a button by its GameObject name anywhere under the popup, including
            // inactive children. First throws when there is no such button.
            static GameObject In(Component popup, string button) => popup.GetComponentsInChildren<UIButton>(true).First(x => x.name == button).gameObject;
            // Clicking the water-and-fire HUD button sets MISC_Tutorial_WaterFire to false.
            ClearOnClick(b.WaterFireBtn.gameObject, "WaterFire");
            ClearOnClick(In(p.WaterSuppliesPopup, "LightFire"), "LightFire");
            ClearOnClick(In(p.WaterSuppliesPopup, "PurifyWater"), "BoilWater");
            // The SetFlagsOnClick on the popup itself is never clicked. Calling its OnClick from
            // OnHidden clears CloseWaterFirePopup whenever the popup hides, whichever way it was
            // closed.
            p.WaterSuppliesPopup.Events.OnHidden.AddListener(ClearOnClick(p.WaterSuppliesPopup.gameObject, "CloseWaterFirePopup").OnClick);
            ClearOnClick(b.RepairsBtn.gameObject, "OpenCampConditionPopup");
            p.CampEntitiesConditionPopup.Events.OnHidden.AddListener(ClearOnClick(p.CampEntitiesConditionPopup.gameObject, "CloseCampConditionPopup").OnClick);
            ClearOnClick(b.BackToCampBtn.gameObject, "GoBackToCamp");
            ClearOnClick(In(p.InventoryPopup, "UseItem"), "UseItem");
            p.InventoryPopup.Events.OnHidden.AddListener(ClearOnClick(p.InventoryPopup.gameObject, "CloseUseItemPopup").OnClick);

            // This holder takes the notes that don't belong to one popup.
            var notes = Child(ui, "TutorialNotes");
            Note(notes, "Introduction", "Tutorial: your people wait in the camp. Light the fire and boil some water first.");
            Note(notes, "PartOneEnd", "Tutorial: the first morning is over. Advance time to the evening.");
            Note(notes, "DisplayDayEndTuto", "Tutorial: end the day to spend the night around the fire.");
            // This step has no OK button. Its note stays until something else clears
            // MISC_Tutorial_DisplayRoomTuto.
            Note(notes, "DisplayRoomTuto", "Tutorial: an explored place. Go back to the camp from here.", false);
            // This note sits inside the character sheet popup, so it is only visible while the
            // sheet shows.
            Note(p.CharacterSheetPopup.gameObject, "DisplayCharacterSheetTuto", "Tutorial: a character's states, skills and traits.");
            Note(p.ShareTheWaterPopup.gameObject, "DisplayShareTheWaterTuto", "Tutorial: give each character a water ration.");
            Note(p.ShareTheFoodPopup.gameObject, "DisplayShareTheFoodTuto", "Tutorial: give each character some food.");
            Note(notes, "DisplayFightTuto1", "Tutorial: a fight. Each character acts in turn.");
            Note(notes, "DisplayFightTuto2", "Tutorial: pick a skill, then its target.");
        }

        /// <summary>
        /// ClearOnClick adds one flag, MISC_Tutorial_{step} set to false. For example, "LightFire"
        /// clears MISC_Tutorial_LightFire. The component is returned so the OnHidden hooks can call
        /// its OnClick.
        /// </summary>
        static SetFlagsOnClick ClearOnClick(GameObject go, string step)
        {
            // The component goes on the clicked object. Each call adds another, so one object can
            // clear several steps.
            var set = go.AddComponent<SetFlagsOnClick>();
            Set(set, "_flagsToSetOnClick", new List<DataFlag> { new DataFlag("MISC_Tutorial_" + step, false) });
            return set;
        }

        /// <summary>
        /// A note is a label under a TutorialNotes holder of the parent. When ok is true, it also
        /// gets an OK button that clears the step's own flag.
        /// </summary>
        static void Note(GameObject parent, string step, string text, bool ok = true)
        {
            var holder = parent.transform.Find("TutorialNotes");   // a popup wakes its children; its notes wake with their step
            // The holder is reused when the parent already has one, and is created otherwise.
            // Every note is named "Tutorial" + step, for example "TutorialIntroduction".
            var note = Child(holder != null ? holder.gameObject : Child(parent, "TutorialNotes"), "Tutorial" + step);
            // The note is tied to MISC_Tutorial_{step} being true. The OK below sets that same
            // flag to false.
            Set(note.AddComponent<FlaggedElement>(), "_flagsData", new List<DataFlag> { new DataFlag("MISC_Tutorial_" + step, true) });
            Label(note, "Text", text);
            // Button is passed no target, so the OK's only effect is the flag it clears.
            if (ok) ClearOnClick(Button(note, "TutorialOk", "OK", null, null).gameObject, step);
        }

        // The camp's HUD and condition rows follow an entity's built flag; one without a flag (the shipwreck) has neither.
        static bool HasBuiltFlag(string entity) => DataCampEntitiesFlags.GetFlag("CAMP_ENTITY_" + entity) != null;

        /// <summary>
        /// The GameObject is at the scene root and is named after the type, for example
        /// "DayManager".
        /// </summary>
        static T Root<T>() where T : Component => Child<T>(null, typeof(T).Name);

        /// <summary>
        /// This builds one water stock. Its maximum and its value are private fields, so they are
        /// written by name.
        /// </summary>
        static DataWaterSupplies WaterSupply(E_WaterType type, float max, float value)
        {
            var w = new DataWaterSupplies { WaterType = type };
            Set(w, "_maxValue", max);
            Set(w, "_value", value);
            return w;
        }

        // What some popups look for among their children.
        static void PopupParts(Logic.PopupsRefs p)
        {
            // The level-up popup is a child of the character sheet.
            Child<LevelUpPopup>(p.CharacterSheetPopup.gameObject, "LevelUpPopup");
            // The grid holds one RottenFoodDisplay child. The popup takes the grid as
            // _rottenFoodDisplaysHolder.
            var rotten = Child<UIGrid>(p.RottenFoodPopup.gameObject, "RottenFoodDisplays");
            Child<RottenFoodDisplay>(rotten.gameObject, "RottenFoodDisplay");
            Set(p.RottenFoodPopup, "_rottenFoodDisplaysHolder", rotten);
            Label(p.RottenFoodPopup.gameObject, "Title", "Some food has rotted");
            Button(p.RottenFoodPopup.gameObject, "Ok", "OK", p.RottenFoodPopup, "Hide");

            // A character's death and a camp entity's end (its action used up): read, then close.
            Label(p.CharacterDeathPopup.gameObject, "Title", "A death in the camp");
            // The thresholds are -30, 30 and 100. They pair with "Relieved", "Indifferent" and
            // "Mourns".
            Set(p.CharacterDeathPopup, "_opinionReactionsTable", StringTable((-30f, "Relieved"), (30f, "Indifferent"), (100f, "Mourns")));   // by opinion
            Button(p.CharacterDeathPopup.gameObject, "Ok", "OK", p.CharacterDeathPopup, "Hide");
            // The removal popup's title, description and effect labels start empty.
            Set(p.EntityRemovePopup, "_title", Label(p.EntityRemovePopup.gameObject, "Title", ""));
            Set(p.EntityRemovePopup, "_description", Label(p.EntityRemovePopup.gameObject, "Description", ""));
            Set(p.EntityRemovePopup, "_effectDescription", Label(p.EntityRemovePopup.gameObject, "Effect", ""));
            Button(p.EntityRemovePopup.gameObject, "Ok", "OK", p.EntityRemovePopup, "Hide");
            Button(p.CraftingFinishedPopup.gameObject, "Ok", "OK", p.CraftingFinishedPopup, "Hide");   // a craft done, read

            // The camp's condition: a tab per camp screen, and per camp entity its condition and a repair button.
            var condition = p.CampEntitiesConditionPopup.gameObject;
            // This is the title shown at the top of the camp condition popup.
            Label(condition, "Title", "Condition of the camp");
            var tabs = Child(condition, "Tabs");
            var pages = new GameObject[3];
            // The three pages are children of one holder, and each page starts inactive.
            var pagesHolder = Child(condition, "Pages");   // the popup wakes its children on display; the tabs, their pages
            for (int i = 0; i < 3; i++)
            {
                // All three tabs share toggle group 5, so turning one on turns the others off.
                var tab = Toggle(tabs, "Screen" + (i + 1), "Screen " + (i + 1), null, null, 5);
                var page = pages[i] = Child(pagesHolder, "Page" + (i + 1));
                page.SetActive(false);   // a page (and its entities' rows) wakes when its tab is on
                // tab and page are declared inside the loop, so each closure captures its own
                // pair. Tab i shows page i while it is on and hides it when it is off.
                tab.onChange.Add(new EventDelegate(() => page.SetActive(tab.value)));
            }
            Set(p.CampEntitiesConditionPopup, "_tabsHolder", tabs);
            // n counts every camp entity, including the skipped ones, so an entity's page is set
            // by its position in s_campEntities. For example, Exploration is fifth (index 4) and
            // goes to Page2 (4 % 3 = 1).
            int n = 0;
            foreach (var e in s_campEntities)
            {
                // An entity with no action (NightFireCamp, MeatDryer, FireCamp) or no built flag
                // gets no row, but it still moves the page counter on.
                if (e.action == null || !HasBuiltFlag(e.name)) { n++; continue; }
                // The row is named after the entity and carries the condition display from the
                // start. The manager and the labels are added to it below.
                var row = Child(pages[n++ % 3], e.name, typeof(CampEntityConditionDisplay));
                Set(row.GetComponent<CampEntityConditionDisplay>(), "_autoRefreshInfos", new AutoRefreshInfo { AutoRefresh = true });   // follows repairs and wear
                var manager = row.AddComponent<CampEntityConditionManager>();
                Set(manager, "_campEntityName", e.name);
                Set(manager, "_nameDisplay", Label(row, "Name", e.name));
                // Built holds the repair button, the focus button, the efficiency, the repair item
                // and the gauge. NotBuilt holds only the "Not built" label.
                var built = Child(row, "Built");   // the manager shows one of the two by the entity's built flag
                Set(manager, "_campEntityBuiltContainer", built);
                var notBuilt = Child(row, "NotBuilt");
                Label(notBuilt, "State", "Not built");
                Set(manager, "_campEntityNotBuiltContainer", notBuilt);
                // The repair and focus buttons have no target here. The condition manager takes
                // them through its fields.
                Set(manager, "_repairButton", Button(built, "Repair", "Repair " + e.name, null, null));
                Set(manager, "_focusEntityButton", Button(built, "Focus", "Show " + e.name, null, null));
                Set(manager, "_repairEfficiencyDisplay", Label(built, "RepairEfficiency", ""));
                Set(manager, "_repairItemQuantityDisplay", Child<ItemQuantityDisplay>(built, "RepairItem"));
                var display = row.GetComponent<CampEntityConditionDisplay>();
                foreach (var f in new[] { "_textlbl", "_efficiencyDisplay" })
                    Set(display, f, Label(built, f.Trim('_'), ""));
                var gauge = Child<UIProgressBar>(built, "gauge");
                // The gauge gets a foreground sprite, so it has a widget whose size it changes.
                gauge.foregroundWidget = Child<UISprite>(gauge.gameObject, "Foreground");
                Set(display, "_gauge", gauge);
            }
            Button(condition, "Close", "Close", p.CampEntitiesConditionPopup, "Hide");

            // The grounds' attrition: a row per camp entity that wears with use, found by name when the popup first wakes its
            // rows (asleep until then), then following the entity's attrition.
            var attrition = p.CampEntitiesAttritionPopup.gameObject;
            Label(attrition, "Title", "Attrition of the grounds");
            var rows = Child(attrition, "Rows");
            // The rows start inactive, as the comment above says, and they wake when the popup
            // first wakes them.
            rows.SetActive(false);
            // Only the six wearing grounds get a row. The order is their order in s_campEntities.
            foreach (var e in s_campEntities.Where(e => s_wearingGrounds.Contains(e.name)))
            {
                var row = Child<CampEntityAttritionDisplay>(rows, e.name);
                // The row finds its camp entity by this name when it initialises.
                Set(row, "_campEntityInitByName", e.name);
                Set(row, "_autoRefreshInfos", new AutoRefreshInfo { AutoRefresh = true });
                foreach (var f in new[] { "_entityNameLbl", "_valueDisplay", "_useChangeDisplay", "_overnightChangeDisplay", "_efficiencyEffectDisplay" })
                    Set(row, f, Label(row.gameObject, f.Trim('_'), ""));
                Set(row, "_stateEffectDisplay", Label(Child(row.gameObject, "StateEffect"), "stateEffectDisplay", ""));   // shown with its box
            }
            Button(attrition, "Close", "Close", p.CampEntitiesAttritionPopup, "Hide");

            // Sharing the water at night: a ration per night-fire slot, the two stocks, the dragged ration, "done".
            var water = p.ShareTheWaterPopup.gameObject;
            Label(water, "Title", "Share the water");
            // There are NightFireSlots rations, one per seat at the night fire. Each one has a
            // FollowElement.
            for (int i = 0; i < NightFireSlots; i++) WaterRation(water, "Ration" + i, E_WaterType.PotableWater, false).gameObject.AddComponent<FollowElement>();
            // The two stocks are marked stocked, and the per-seat rations and the dragged ration
            // are not.
            WaterRation(water, "PotableStock", E_WaterType.PotableWater, true);
            WaterRation(water, "NonPotableStock", E_WaterType.NonPotableWater, true);
            // This ration is moved with the pointer while a ration is being dragged.
            Set(p.ShareTheWaterPopup, "_dragWaterRation", WaterRation(water, "DraggedRation", E_WaterType.PotableWater, false));
            // "Done" calls EndWaterSharing on the popup.
            Set(p.ShareTheWaterPopup, "_finishSharing", Button(water, "FinishSharing", "Done", p.ShareTheWaterPopup, "EndWaterSharing"));

            // Sharing the food: a slot per food of the inventory, "done".
            var food = p.ShareTheFoodPopup.gameObject;
            Label(food, "Title", "Share the food");
            var perishable = Child<UIGrid>(food, "Food");
            // Every item of type Food in DataLookup gets a slot in the perishable grid, named
            // after its item id.
            foreach (var item in DataLookup._ItemsDic.Where(i => i.Value._Type == E_ItemType.Food))
            {
                var slot = Child(perishable.gameObject, item.Key, typeof(BoxCollider), typeof(UIButton));
                Label(slot, "Name", item.Key);
                // The stock is a separate asset, not a child of the slot, and it is filled in
                // prefab mode. The slot holds it as a template for its item.
                var stock = EngineLoop.CreateAsset("ItemStock").AddComponent<ItemStock>();
                Set(stock, "_assignedItemId", item.Key);
                Fill(new[] { stock.gameObject }, false);
                var share = slot.AddComponent<FoodSharingSlot>();
                Set(share, "_assignedItemId", item.Key);
                Set(share, "_itemStock", stock);
                Set(share, "_itemStockContainer", slot);
            }
            // The non-perishable grid below gets no slots.
            Set(p.ShareTheFoodPopup, "_perishableFoodGrid", perishable);
            Set(p.ShareTheFoodPopup, "_nonPerishableFoodGrid", Child<UIGrid>(food, "NonPerishableFood"));
            Button(food, "FinishSharing", "Done", p.ShareTheFoodPopup, "Hide");

            // Choosing the fighters of a battle launched from the camp (the Fight scene's builder makes its parts).
            FightScene.ChoicePopupParts(p.BattleCharactersChoicePopup);
        }

        /// <summary>
        /// The number of seats at the night fire. It gives the night fire entity its slot count,
        /// and the popups one thirst display and one water ration per seat, so the three always
        /// match.
        /// </summary>
        const int NightFireSlots = 6;
        const int InitOverlayDepth = 10;   // the HUD's and the popups' panels are at 0

        static WaterRation WaterRation(GameObject parent, string name, E_WaterType type, bool stocked)
        {
            // The ration carries a BoxCollider and a UIWidget before WaterRation is added.
            var r = Child(parent, name, typeof(BoxCollider), typeof(UIWidget)).AddComponent<WaterRation>();
            Set(r, "_waterType", type);
            Set(r, "_stocked", stocked);
            // This label shows the ration's quantity and starts empty.
            Set(r, "_waterQuantityLabel", Label(r.gameObject, "Quantity", ""));
            return r;
        }

        // The characters' side bar: an entry per character (its name, its activity and its skill, its sheet, use-item and focus
        // buttons), tutorial indicators.
        static void SideBar(CharactersSideBar bar)
        {
            // The entry is an asset that the side bar copies once per character. Its name label
            // goes to SideBarCaption.
            var entry = EngineLoop.CreateAsset("CharacterEntry");
            entry.AddComponent<UIWidget>();
            entry.AddComponent<BoxCollider>();
            entry.AddComponent<UIButton>();
            entry.AddComponent<SideBarCaption>().label = Label(entry, "Name", "");
            // The entry's buttons call its handlers by method name, and their GameObjects are
            // named so that "{character}/CharSheet" finds them once the caption renames the entry.
            var e = entry.AddComponent<CharacterSideBarEntry>();
            Set(e, "_activityLbl", Label(entry, "Activity", ""));
            Button(entry, "CharSheet", "Sheet", e, "OnCharSheetBtnClicked");
            Button(entry, "UseItem", "Use item", e, "OnUseItemBtnClicked");
            Button(entry, "Focus", "Focus", e, "OnFocusBtnClicked");
            Child<CharacterSkillDisplay>(entry, "Skill");
            // Filling in prefab mode gives the entry's remaining null fields blank children. It
            // leaves singleton fields empty.
            Fill(new[] { entry }, false);
            Set(bar, "_entryPrefabRef", entry);
            foreach (var f in new[] { "_characterIndicatorPrefab", "_useItemButtonIndicatorPrefab", "_openCharSheetButtonIndicatorPrefab" })
            {
                // Each indicator prefab is an asset named after its field without the underscore,
                // for example "characterIndicatorPrefab", and holds a FlaggedElement.
                var ind = EngineLoop.CreateAsset(f.Trim('_'));
                Set(bar, f, ind.AddComponent<FlaggedElement>());
            }
            var grid = Child<UIGrid>(bar.gameObject, "Grid");
            Set(bar, "_grid", grid);
            Set(bar, "_toggleBtn", Button(bar.gameObject, "SideBarToggle", "Characters", bar, "OnToggleBtnClicked"));
            // These are the two pin icon names, on and off, held in a string table asset.
            Set(bar, "_autoReopenBtnIconSprtNames", StringsAsset("UI_Pin_On", "UI_Pin_Off"));
        }

        static DataStringTable StringsAsset(params string[] strings)
        {
            // This is a runtime ScriptableObject holding the given strings in its _strings field.
            var t = ScriptableObject.CreateInstance<DataStringTable>();
            Set(t, "_strings", strings);
            return t;
        }

        // A popup of any kind: its panel, its tweener (alpha, scale or position) at rest, closing with Escape.
        static Component AnyPopup(Type t, GameObject parent, string name)
        {
            // The popup is a child with its own UIPanel.
            var go = Child(parent, name, typeof(UIPanel));
            var popup = (MonoBehaviour)go.AddComponent(t);
            // The tweener is the one on the popup's GameObject after AddComponent. It is null when
            // the popup brought none.
            var tweener = go.GetComponent<UITweener>();
            // An alpha tween goes from 0 to 1, and the panel starts at alpha 0, so the popup is
            // invisible until it is shown.
            if (tweener is TweenAlpha a) { a.from = 0f; a.to = 1f; go.GetComponent<UIPanel>().alpha = 0f; }
            else if (tweener is TweenScale s) { s.from = Vector3.zero; s.to = Vector3.one; go.transform.localScale = Vector3.zero; }
            // Each tweener gets a 0.2-second duration and starts disabled, so nothing plays until
            // the popup is displayed.
            if (tweener != null) { tweener.duration = 0.2f; tweener.enabled = false; }
            // The field is looked up by name on the popup's type. Only types that declare
            // CloseOnEscapeKeyDown get it set.
            var close = t.GetField("CloseOnEscapeKeyDown");
            if (close != null) close.SetValue(popup, true);
            return popup;
        }

        // ---------------- placeholders ----------------
        // Plays the scene file for what the builder doesn't name: every null serialized reference of the game's behaviours
        // under these roots (and of the [Serializable] objects they hold) gets a blank object of its type: a child carrying the
        // component (the scene's instance for singletons), a child GameObject, or a data asset with one default row.
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Only fields declared by types from this assembly are filled, and only its behaviours are
        /// walked. Components of NGUI or Unity are not.
        /// </summary>
        static readonly Assembly s_game = typeof(Logic).Assembly;

        /// <summary>
        /// Fill works through a growing list. The behaviours under the roots start at depth 0, and
        /// the behaviours on each placeholder child join at one level deeper. When scene is false,
        /// singleton fields are left empty.
        /// </summary>
        public static void Fill(IEnumerable<GameObject> roots, bool scene)
        {
            var work = new List<(MonoBehaviour mb, int depth)>();
            // This includes inactive children, so pages and popups that start hidden are filled
            // too.
            foreach (var r in roots) work.AddRange(r.GetComponentsInChildren<MonoBehaviour>(true).Select(mb => (mb, 0)));
            // The bound is rechecked on each pass, so behaviours appended during the loop are also
            // processed.
            for (int i = 0; i < work.Count; i++)
            {
                var (mb, depth) = work[i];
                // Processing stops past depth 3. A chain of placeholders that each need another
                // ends there, and the last level's own fields stay null.
                if (mb.GetType().Assembly != s_game || depth > 3) continue;   // e.g. a heal display's trait display's portrait's sprites
                foreach (var c in FillObject(mb, mb.gameObject, scene, 0))
                    foreach (var n in c.GetComponents<MonoBehaviour>()) if (!work.Exists(w => w.mb == n)) work.Add((n, depth + 1));
            }
        }

        /// <summary>
        /// FillObject fills one object's null references and returns the components it made as
        /// children, so Fill can walk them in turn. Nested serializable objects put their
        /// placeholders under the same owner.
        /// </summary>
        static List<Component> FillObject(object holder, GameObject owner, bool scene, int nest)
        {
            var made = new List<Component>();
            // The walk goes up the base types while they belong to the game. DeclaredOnly in Inst
            // means each level's own fields are read once.
            for (var t = holder.GetType(); t != null && t.Assembly == s_game; t = t.BaseType)
                foreach (var f in t.GetFields(Inst))
                {
                    // These checks skip what Unity would not serialize: [NonSerialized] fields,
                    // readonly fields, and non-public fields without [SerializeField].
                    if (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    var ft = f.FieldType;
                    var v = f.GetValue(holder);
                    if (!typeof(Object).IsAssignableFrom(ft))
                    {
                        // The walk recurses into [Serializable] game classes that already exist,
                        // up to three levels deep. A null one is not created.
                        if (v != null && nest < 3 && ft.IsClass && ft.Assembly == s_game && (ft.Attributes & TypeAttributes.Serializable) != 0)
                            made.AddRange(FillObject(v, owner, scene, nest + 1));
                        continue;
                    }
                    // A field that already holds a live object is left alone. So are the types the
                    // scene makes itself (rooms, entities, camp actions, slots, context actions,
                    // skills), abstract types, and the general base types no placeholder could
                    // stand for.
                    if ((Object)v || typeof(Room).IsAssignableFrom(ft) || typeof(Entity).IsAssignableFrom(ft) || typeof(CampEntityAction).IsAssignableFrom(ft) || typeof(CampEntitySlot).IsAssignableFrom(ft) || typeof(CAction).IsAssignableFrom(ft) || ft == typeof(DataSkill) || ft.IsAbstract || ft == typeof(Object) || ft == typeof(Component) || ft == typeof(MonoBehaviour) || ft == typeof(Behaviour)) continue;
                    // The child is named after the field without leading underscores, for example
                    // "_gauge" becomes "gauge".
                    string n = f.Name.TrimStart('_');
                    // For a GameObject or Transform field, the placeholder is a new child of the
                    // owner.
                    if (ft == typeof(GameObject)) f.SetValue(holder, Child(owner, n));
                    else if (ft == typeof(Transform)) f.SetValue(holder, Child(owner, n).transform);
                    else if (typeof(Component).IsAssignableFrom(ft))
                    {
                        Component c;
                        // In a prefab (scene false), a singleton field stays null. In a scene, it
                        // takes the existing instance, or else a new root object named after the
                        // type. That object is not added to the list Fill walks.
                        if (IsSingleton(ft)) { if (!scene) continue; c = (Component)Object.FindObjectOfType(ft) ?? Child(null, ft.Name, ft).GetComponent(ft); }
                        else if (ft == typeof(ItemStock))
                        {
                            if (holder is ItemQuantityDisplay) continue;   // its stock is optional
                            // an item stock is a prefab the displays copy: an asset, not a live object without an item
                            c = EngineLoop.CreateAsset(n).AddComponent<ItemStock>();
                            // The stock asset is filled right away in prefab mode, because it is
                            // not added to the list Fill walks.
                            Fill(new[] { c.gameObject }, false);
                        }
                        else made.Add(c = Child(owner, n, ft).GetComponent(ft));
                        // A progress bar with no foreground gets a "Foreground" sprite child, as
                        // the builder does for its own gauges.
                        if (c is UIProgressBar bar && bar.foregroundWidget == null) bar.foregroundWidget = Child<UISprite>(c.gameObject, "Foreground");
                        f.SetValue(holder, c);
                    }
                    else if (typeof(ScriptableObject).IsAssignableFrom(ft)) f.SetValue(holder, DataAsset(ft, n));
                }
            return made;
        }

        /// <summary>
        /// A type counts as a singleton when it or any base type is a TPSingleton&lt;&gt;. For
        /// example, a class deriving from TPSingleton&lt;Logic&gt; matches at its base.
        /// </summary>
        static bool IsSingleton(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(TPSingleton<>)) return true;
            return false;
        }

        // A blank data asset; a table gets one default row so that its lookups answer.
        static ScriptableObject DataAsset(Type t, string name)
        {
            // This is a runtime instance of the requested ScriptableObject type.
            var so = ScriptableObject.CreateInstance(t);
            so.name = name;
            for (var x = t; x != null && x.Assembly == s_game; x = x.BaseType)
                foreach (var f in x.GetFields(Inst))
                {
                    var ft = f.FieldType;
                    // A string array that is null or empty becomes one empty string, and a
                    // non-empty one is kept. "Length is null or 0" covers both cases: on a null
                    // array, ?. gives null.
                    if (ft == typeof(string[])) { if (((string[])f.GetValue(so))?.Length is null or 0) f.SetValue(so, new[] { "" }); continue; }
                    // Only List<T> fields are considered, and only when T is a game class with a
                    // public parameterless constructor. Arrays, other collections and value-type
                    // rows stay as they are.
                    Type e = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
                    if (e == null || !e.IsClass || e.Assembly != s_game || e.GetConstructor(Type.EmptyTypes) == null) continue;
                    // A null list is created, and an existing one is reused with its rows.
                    var list = (System.Collections.IList)(f.GetValue(so) ?? Activator.CreateInstance(ft));
                    if (list.Count == 0)
                    {
                        var row = Activator.CreateInstance(e);
                        // A row type with a public ValueThreshold or Threshold field gets 1e9 in
                        // it. A type without such a field is left unchanged, because GetField
                        // returns null.
                        foreach (var th in new[] { "ValueThreshold", "Threshold" }) e.GetField(th)?.SetValue(row, 1e9f);
                        list.Add(row);
                    }
                    // The list is written back, which matters when it was just created.
                    f.SetValue(so, list);
                }
            return so;
        }

        // ---------------- data tables ----------------
        static DataFloatToIntTable IntTable(params (float threshold, int value)[] rows)
        {
            // Each (threshold, value) pair becomes one row, in the order given. For example, (1f,
            // 8) becomes ValueThreshold 1, IntValue 8.
            var t = ScriptableObject.CreateInstance<DataFloatToIntTable>();
            // "Table" is written by name through Set, whatever its access.
            Set(t, "Table", rows.Select(r => new DataFloatToInt { ValueThreshold = r.threshold, IntValue = r.value }).ToList());
            return t;
        }

        internal static DataFloatToFloatTable FloatTable(params (float threshold, float value)[] rows)
        {
            var t = ScriptableObject.CreateInstance<DataFloatToFloatTable>();
            // This works the same way as IntTable, with float values.
            Set(t, "Table", rows.Select(r => new DataFloatToFloat { ValueThreshold = r.threshold, FloatValue = r.value }).ToList());
            return t;
        }

        internal static DataFloatToStringTable StringTable(params (float threshold, string value)[] rows)
        {
            var t = ScriptableObject.CreateInstance<DataFloatToStringTable>();
            // This works the same way, with string values, and it is used for the death popup's
            // reactions and the condition labels.
            Set(t, "Table", rows.Select(r => new DataFloatToString { ValueThreshold = r.threshold, StringValue = r.value }).ToList());
            return t;
        }

        static DataFloatToColorTable ColorTable(params (float threshold, Color value)[] rows)
        {
            var t = ScriptableObject.CreateInstance<DataFloatToColorTable>();
            // This works the same way, with colour values, and it is used only by ConditionData.
            Set(t, "Table", rows.Select(r => new DataFloatToColor { ValueThreshold = r.threshold, ColorValue = r.value }).ToList());
            return t;
        }

        // The camp-entity condition asset: efficiency falls below half condition, gauges and labels by quarter.
        static DataCampEntityCondition ConditionData()
        {
            var d = ScriptableObject.CreateInstance<DataCampEntityCondition>();
            d.name = "DataCampEntityCondition";
            // The four quarters 25, 50, 75 and 100 serve as thresholds. Each table below has one
            // row for each.
            var quarters = new[] { 25f, 50f, 75f, 100f };
            // Each name is the prefix plus the threshold. 25f prints as "25", giving "UI_Gauge_25"
            // up to "UI_Gauge_100".
            Set(d, "_outputGaugeSpriteNameTable", StringTable(quarters.Select(q => (q, "UI_Gauge_" + q)).ToArray()));
            // The colours go red, orange, yellow, then green at 100.
            Set(d, "_outputColorTable", ColorTable((25f, Color.red), (50f, new Color(1f, 0.5f, 0f)), (75f, Color.yellow), (100f, Color.green)));
            // The multiplier is 0.5 at 25, 0.75 at 50, and 1 at 75 and 100.
            Set(d, "_outputMultiplierTable", FloatTable((25f, 0.5f), (50f, 0.75f), (75f, 1f), (100f, 1f)));
            // The inverted table mirrors it: 1.5 at 25, 1.25 at 50, then 1.
            Set(d, "_invertedOutputMultiplierTable", FloatTable((25f, 1.5f), (50f, 1.25f), (75f, 1f), (100f, 1f)));
            Set(d, "_outputSpriteNameTable", StringTable(quarters.Select(q => (q, "UI_Condition_" + q)).ToArray()));
            // These are the four condition text keys, from Broken at 25 to Good at 100.
            Set(d, "_outputLocTextTable", StringTable((25f, "Condition_Broken"), (50f, "Condition_Damaged"), (75f, "Condition_Worn"), (100f, "Condition_Good")));
            return d;
        }

        // ---------------- skills ----------------
        static class Skills
        {
            /// <summary>
            /// Each row is a category, the states that affect it, and its skills. Fatigue and
            /// Depression each affect two categories.
            /// </summary>
            static readonly (string category, string[] states, string[] skills)[] s_table =
            {
                ("Body", new[] { "Fatigue", "Hunger", "Injury" }, new[] { "Constitution", "Strength", "Agility" }),
                ("Mind", new[] { "Depression", "Sickness" }, new[] { "Courage", "Charisma", "Wisdom" }),
                ("Craft", new[] { "Fatigue", "Depression" }, new[] { "Scavenging", "Harvesting", "Hunting", "Fishing", "Crafting", "Cooking", "Beast Handling", "Medecine", "Exploration", "Stealth", "Forestry", "Gardening", "Mining" }),
            };
            /// <summary>
            /// These caches are built together by Make and hold the same assets the scene uses
            /// everywhere.
            /// </summary>
            static DataSkillCategory[] s_categories;
            static DataSkill[] s_skills;

            /// <summary>
            /// Reading either property builds both arrays first if needed.
            /// </summary>
            public static DataSkillCategory[] Categories { get { Make(); return s_categories; } }
            public static DataSkill[] All { get { Make(); return s_skills; } }

            static void Make()
            {
                // The cache is kept while every category asset is still alive. Unity's bool test
                // on a destroyed object is false, so a destroyed asset causes a full rebuild.
                if (s_categories != null && s_categories.All(c => c)) return;
                // One XP table, with thresholds 25 to 100 and values 10 to 40, is shared by every
                // skill.
                var xp = FloatTable((25f, 10f), (50f, 20f), (75f, 30f), (100f, 40f));
                var skills = new List<DataSkill>();
                s_categories = s_table.Select(row =>
                {
                    var c = ScriptableObject.CreateInstance<DataSkillCategory>();
                    c.name = row.category;
                    var inCat = row.skills.Select(s =>
                    {
                        var k = ScriptableObject.CreateInstance<DataSkill>();
                        k.name = s;
                        // Craft skills are Learnable. Body and Mind skills take the enum's value
                        // 0.
                        k._Type = row.category == "Craft" ? E_SkillType.Learnable : (E_SkillType)0;
                        Set(k, "_xpThresholdPerLevelTable", xp);
                        // Each skill points back to its category, and the category lists its
                        // skills below.
                        k._Category = c;
                        return k;
                    }).ToArray();
                    skills.AddRange(inCat);
                    Set(c, "_skillsInCategory", inCat);
                    Set(c, "_statesAffectingCategory", row.states);
                    Set(c, "_color", Color.white);
                    return c;
                }).ToArray();
                // The skills come in table order: three Body, three Mind, then thirteen Craft, 19
                // in all.
                s_skills = skills.ToArray();
            }
        }

        // ---------------- assets loaded through Resources ----------------
        static void RegisterResources()
        {
            // The minimap tile is checked first, and its presence is taken to mean every asset
            // below is already registered.
            if (Resources.Load("Prefabs/Minimap/Tile")) return;
            var tile = EngineLoop.CreateAsset("Tile");
            tile.AddComponent<UISprite>();
            tile.AddComponent<BoxCollider>();
            tile.AddComponent<UIButton>();
            tile.AddComponent<MapTile>();
            Asset("Prefabs/Minimap/Tile", tile);

            foreach (var row in LevelMap.Split('\n'))
                foreach (var code in row.Split(' '))
                {
                    // The first character picks the room type. Any letter other than c, b, m, f or
                    // l, including 'v', gives Volcano.
                    var type = code[0] switch { 'c' => E_RoomType.Camp, 'b' => E_RoomType.Beach, 'm' => E_RoomType.Meadow, 'f' => E_RoomType.Forest, 'l' => E_RoomType.Lake, _ => E_RoomType.Volcano };
                    // For example, "m2" gives the template name "Room_Meadow_2".
                    string name = "Room_" + type + "_" + code[1];
                    // A template already loaded under that path is kept, and no new one is made.
                    if (Resources.Load("Prefabs/Rooms/RoomsTemplates/" + name)) continue;
                    var room = EngineLoop.CreateAsset(name);
                    var r = (Room)room.AddComponent(type == E_RoomType.Camp ? typeof(CampRoom) : typeof(Room));
                    r.RoomType = type;
                    // The second character is read as a single digit, so '4' gives severity 4.
                    // Only one digit is read per code.
                    r.Severity = code[1] - '0';
                    r.StartExplored = type == E_RoomType.Camp;
                    // Every room of a type uses that type's content template, for example
                    // RoomContent_Meadow.
                    r.PossibleRoomContent = new List<string> { "RoomContent_" + type };
                    if (r is CampRoom)
                    {
                        // The camp runs its entities in the order of s_campEntities.
                        Set(r, "_campEntitiesExecutionOrder", s_campEntities.Select(e => e.name).ToArray());
                        // These are the four entity names given to the camp as its defaults.
                        Set(r, "_defaultCampEntities", new[] { "WaterSupplies", "FruitsHarvesting", "Exploration", "Shelter" });
                    }
                    Asset("Prefabs/Rooms/RoomsTemplates/" + name, room);
                    // The content template is made once per type. The Meadow rooms m2, m1 and m4
                    // all share RoomContent_Meadow.
                    if (!Resources.Load("Prefabs/Rooms/RoomsContentTemplates/RoomContent_" + type))
                        Asset("Prefabs/Rooms/RoomsContentTemplates/RoomContent_" + type, RoomContentPrefab(type));
                }

            // Every playable character gets a prefab under Prefabs/Characters/{id}/{id}.
            foreach (var id in BattleAssets.PlayableCharacters)   // every character, for recruitment
                Asset("Prefabs/Characters/" + id + "/" + id, CharacterPrefab(id));

            // Each entity id in the distribution gets a plain prefab under Prefabs/RoomEntities.
            foreach (var id in DataLookup._entitiesDistribution.Keys)
            {
                var e = EngineLoop.CreateAsset(id);
                // The children come first, so they already exist when the Entity component is
                // added.
                EntityParts(e);
                e.AddComponent<Entity>();
                Asset("Prefabs/RoomEntities/" + id, e);
            }

            // Each dynamic-log prefab is paired with the display component it carries.
            foreach (var (prefab, display) in new (string, Type)[]
            {
                ("DLE_AreaDiscovered", typeof(AreaDiscoverDisplay)), ("DLE_BigCampEntityCondition", typeof(CampEntityConditionDisplay)),
                ("DLE_CampEntityCondition", typeof(CampEntityConditionDisplay)), ("DLE_BigCharacterLvlUp", typeof(CharacterLevelUpDisplay)),
                ("DLE_CharacterLvlUp", typeof(CharacterLevelUpDisplay)), ("DLE_BigCharSkillGauge", typeof(CharacterSkillDisplay)),
                ("DLE_CharSkillGauge", typeof(CharacterSkillDisplay)), ("DLE_BigCharStateGauge", typeof(CharacterStateGauge)),
                ("DLE_CharStateMiniGauge", typeof(CharacterStateGauge)), ("DLE_CharStateMiniGauge_Shelter", typeof(CharacterStateGauge)), ("ContaminationDisplay", typeof(ContaminationDisplay)),
                ("CraftingGauge", typeof(CraftingGauge)), ("DLE_BigGiveFire", typeof(FireIntensityDisplay)), ("DLE_GiveFire", typeof(FireIntensityDisplay)),
                ("DLE_HealSheep", typeof(GenericTweeningGauge)), ("DLE_Plowing", typeof(GenericTweeningGauge)), ("ExplorationGauge", typeof(GenericTweeningGauge)),
                ("DLE_Battle", typeof(GenericTweeningInfo)), ("DLE_BigHealTrait", typeof(HealTraitDisplay)), ("DLE_HealTrait", typeof(HealTraitDisplay)),
                ("DLE_BigGiveItem", typeof(ItemStock)), ("DLE_GiveItem", typeof(ItemStock)), ("DLE_BigOpinion", typeof(OpinionDisplay)),
                ("DLE_BigGiveTrait", typeof(TraitDisplay)), ("DLE_GiveTrait", typeof(TraitDisplay)), ("DLE_BigGiveWater", typeof(WaterStock)), ("DLE_GiveWater", typeof(WaterStock)),
            })
            {
                var go = EngineLoop.CreateAsset(prefab);
                go.AddComponent<UIWidget>();
                Label(go, "Label", "");
                var shown = go.AddComponent(display);
                FieldInfo tween = null;
                // Because Inst is DeclaredOnly, a field declared on a base type is only found by
                // walking the base types. The search stops at the first type that declares
                // _tweenParams.
                for (var t = display; tween == null && t != null; t = t.BaseType) tween = t.GetField("_tweenParams", Inst);
                if (tween != null) tween.SetValue(shown, new TweenParams { DestroyOnTweenEnd = true });   // a log entry goes once shown
                Asset("Prefabs/Interface/DynamicLogs/" + prefab, go);
            }
        }

        static void Asset(string path, GameObject prefab)
        {
            // The prefab is filled in prefab mode before it is registered, so whatever loads it
            // gets a complete copy.
            Fill(new[] { prefab }, false);
            EngineLoop.RegisterResource(path, prefab);
        }

        // What every Entity looks for among its children: its visual, its context actions and its colliders.
        static void EntityParts(GameObject go)
        {
            // The visual sprite, the container for context actions, and the colliders with their
            // event trigger are what camp entities and characters get as well.
            Child(go, "Visual", typeof(SpriteRenderer));
            Child(go, "CActions");
            Child(go, "Colliders", typeof(BoxCollider2D), typeof(UIEventTrigger));
        }

        // A room's content: its screens, its entity slots, and for the camp its night screen and camp entities.
        static GameObject RoomContentPrefab(E_RoomType type)
        {
            var go = EngineLoop.CreateAsset("RoomContent_" + type);
            var screens = Child(go, "Screens");
            var content = go.AddComponent<RoomContent>();
            // There are three screens, and the array's order is their index.
            Set(content, "_screensPositions", Enumerable.Range(0, 3).Select(i =>
            {
                var s = Child(screens, "Screen" + i).transform;
                // The screens sit at x = 0, 384 and 768.
                s.localPosition = new Vector3(i * 38.4f * 10f, 0f, 0f);
                return s;
            }).ToArray());
            var slots = Child(go, "RoomEntities");
            // The slots are named Slot1 to Slot3.
            for (int i = 1; i <= 3; i++) Child(slots, "Slot" + i);
            // A room other than the camp stops here, with screens and slots only.
            if (type != E_RoomType.Camp) return go;

            Child(go, "NightTimeScreen");
            int n = 0;
            foreach (var e in s_campEntities)
            {
                var ego = Child(go, e.name);
                // Entities are placed by their position in the list, cycling over the three screen
                // offsets. Shelter goes to 0, ShipWreck to 384, NightFireCamp to 768, and
                // WaterSupplies back to 0.
                ego.transform.localPosition = new Vector3((n++ % 3) * 384f, 0f, 0f);
                EntityParts(ego);
                for (int i = 0; i < e.slots; i++)
                {
                    // Each slot carries a sprite, a collider and a button. The Shelter's slots are
                    // ShelterSlots, and every other entity's slots are CampEntitySlots.
                    var slot = Child(ego, "Slot" + i, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(UIButton),
                        e.entity == typeof(ShelterCampEntity) ? typeof(ShelterSlot) : typeof(CampEntitySlot));
                    // The slots are spaced 20 apart, so Slot0 is at the entity's origin.
                    slot.transform.localPosition = new Vector3(i * 20f, 0f, 0f);
                }
                if (s_tutorialSlots.TryGetValue(e.name, out var who))
                {
                    // The tutorial flag sits on Slot0 only, and is set when the named character is
                    // assigned there.
                    var flags = ego.transform.Find("Slot0").gameObject.AddComponent<SetFlagsOnCharacterAssigned>();
                    Set(flags, "_characterToAssignID", who.character);
                    Set(flags, "_flagsToSet", new List<DataFlag> { new DataFlag("MISC_Tutorial_" + who.flag, true) });
                }
                var colliders = ego.transform.Find("Colliders").gameObject;
                // The button on the colliders makes them clickable, and the caption names the
                // entity on screen.
                colliders.AddComponent<UIButton>();
                Caption.On(colliders, "Name", e.name + " (camp)");
                var cactions = ego.transform.Find("CActions").gameObject;
                if (s_entityPopups.TryGetValue(e.name, out var popupId))
                    Set(cactions.AddComponent<CA_OpenCampEntityPopup>(), "_popupId", popupId);
                // The water supplies and the night fire both open the water-and-fire popup.
                if (e.name == "WaterSupplies" || e.name == "NightFireCamp") cactions.AddComponent<CA_OpenWaterSupplies>();
                if (e.name == "Workshop") cactions.AddComponent<CA_OpenCraftingPopup>();
                if (e.name == "Forge") cactions.AddComponent<CA_OpenForgingPopup>();
                // The entity component is added after its slots and context actions exist.
                var entity = (CampEntity)ego.AddComponent(e.entity);
                Set(entity, "_cooperationOpinionOffset", new Vector2(1f, 3f));   // working side by side, opinions of each other rise
                if (e.name == "Exploration")
                {
                    // Exploring in the normal or in the stealth mode: the changing action and the context actions switching it.
                    cactions.AddComponent<CA_OpenMapInExplorationMode>();
                    var modes = new[] { false, true }.Select(stealth =>
                    {
                        // The modes are children named "Explore" and "ExploreStealthily". The
                        // stealth one is the second, at index 1.
                        var mode = Child<ExplorationEntityAction>(ego, stealth ? "ExploreStealthily" : "Explore");
                        mode.FlagValue = stealth;
                        // Both modes use the entity's CAMP_Explore list. They differ in their flag
                        // value and their skill.
                        Set(mode, "_effectsListId", e.effects);
                        Set(mode, "_associatedSkill", Skills.All.First(k => k.name == (stealth ? "Stealth" : "Exploration")));
                        return (CampEntityAction)mode;
                    }).ToArray();
                    ChangingAction(ego, cactions, modes);
                }
                if (s_actionModes.TryGetValue(e.name, out var lists))
                    ChangingAction(ego, cactions, lists.Select(list =>
                    {
                        // Each mode is a child named after its list without "CAMP_", for example
                        // "CAMP_MineIron" becomes "MineIron", and it is of the entity's action
                        // type.
                        var mode = (CampEntityAction)Child(ego, list.Substring("CAMP_".Length), e.action).GetComponent(e.action);
                        Set(mode, "_effectsListId", list);
                        // Every mode of an entity uses that entity's skill, for example Mining for
                        // all three quarry modes.
                        Set(mode, "_associatedSkill", Skills.All.First(k => k.name == e.skill));
                        return mode;
                    }).ToArray());
                if (entity is NightFireCampEntity fire)
                {
                    // The placement order is the slot indices 0 to NightFireSlots − 1, in order.
                    Set(fire, "_placementOrder", Enumerable.Range(0, e.slots).ToArray());
                    // Light intensity follows fire intensity one to one, from 0 to 1.
                    Set(fire, "_fireIntensityToLightIntensity", AnimationCurve.Linear(0f, 0f, 1f, 1f));
                    Set(fire, "_flickerLowValueRange", new Vector2(0.8f, 0.9f));
                    Set(fire, "_flickerLowDurationRange", new Vector2(0.1f, 0.3f));
                    Set(fire, "_flickerHighDurationRange", new Vector2(0.3f, 1f));
                    Set(fire, "UsesConditionSystem", false);
                }
                if (s_wearingGrounds.Contains(e.name))
                {
                    entity.UsesAttritionSystem = true;
                    // Each use changes the ground by −8 to −4, and each night by +1 to +3.
                    Set(entity, "_attritionUseChangeRange", new Vector2(-8f, -4f));
                    Set(entity, "_attritionNightChangeRange", new Vector2(1f, 3f));
                }
                if (entity is GardenCampEntity garden)
                {
                    // Three plots, as many as the garden popup's parcels: their plants and ground, and where their logs show.
                    var f = typeof(GardenCampEntity).GetField("_plots", BindingFlags.Instance | BindingFlags.NonPublic);
                    var pt = f.FieldType.GetElementType();
                    var plots = Array.CreateInstance(pt, 3);
                    for (int i = 0; i < 3; i++)
                    {
                        var plotGo = Child(ego, "Plot" + i);
                        // true allows a non-public parameterless constructor.
                        var plot = Activator.CreateInstance(pt, true);
                        foreach (var c in new[] { "VegetablesContainer", "HempContainer", "WheatContainer" })
                        {
                            var holder = Child(plotGo, c);
                            Child(holder, "Plant", typeof(SpriteRenderer));
                            // Each plant container is a child with a "Plant" sprite, set on the
                            // plot's public field of the same name.
                            pt.GetField(c).SetValue(plot, holder);
                        }
                        pt.GetField("PlotGroundRenderer").SetValue(plot, Child<SpriteRenderer>(plotGo, "Ground"));
                        // Every ScriptableObject field of the plot gets a blank data asset from
                        // DataAsset.
                        foreach (var t in pt.GetFields().Where(x => typeof(ScriptableObject).IsAssignableFrom(x.FieldType)))
                        {
                            var table = DataAsset(t.FieldType, t.Name);
                            if (table is CydaRex.DataFloatToSpriteTableTable growth)   // a growth stage's sprites: none drawn here
                                growth[0].Value = ScriptableObject.CreateInstance<DataSpriteTable>();
                            t.SetValue(plot, table);
                        }
                        plots.SetValue(plot, i);
                    }
                    // The array is written back to the private field after all three plots are
                    // filled.
                    f.SetValue(garden, plots);
                    // The DLE targets are the three plot GameObjects, in order.
                    Set(garden, "_parcelsDleTargets", Enumerable.Range(0, 3).Select(i => ego.transform.Find("Plot" + i)).ToArray());
                }
                if (entity is InfirmaryCampEntity infirmary)
                {
                    // Slot 0 for the medic, the others for patients; the medic's and the remedies' parts of the healing.
                    var slotsOf = ego.GetComponentsInChildren<CampEntitySlot>(true);
                    Set(infirmary, "_medicSlot", slotsOf[0]);
                    Set(infirmary, "_patientsSlots", slotsOf.Skip(1).ToArray());
                    foreach (var (field, list) in new[] { ("_actionOnMedic", "CAMP_HealMedicPart"), ("_actionAmmo", "CAMP_HealAmmoPart") })
                    {
                        // Each part is a child action named after its list, "CAMP_HealMedicPart"
                        // or "CAMP_HealAmmoPart".
                        var part = Child<CampEntityAction>(ego, list);
                        Set(part, "_effectsListId", list);
                        Set(infirmary, field, part);
                    }
                    Set(infirmary, "_opinionBonusTowardMedic", new Vector2(2f, 5f));   // the patients' thanks
                }
                if (entity is PensCampEntity pens)
                {
                    // Four pens, each with places where its sheep appear.
                    var f = typeof(PensCampEntity).GetField("_sheepPossiblePositionsTr", BindingFlags.Instance | BindingFlags.NonPublic);
                    // There are four pens. The element type of the private array is read from the
                    // field.
                    var places = Array.CreateInstance(f.FieldType.GetElementType(), 4);
                    for (int i = 0; i < 4; i++)
                    {
                        var pen = Child(ego, "PenPlaces" + i);
                        var row = Activator.CreateInstance(f.FieldType.GetElementType(), true);
                        // Each pen has three sheep places, Sheep0 to Sheep2, each with a sprite,
                        // stored in the row's public "transforms" field.
                        row.GetType().GetField("transforms").SetValue(row, Enumerable.Range(0, 3).Select(j => Child(pen, "Sheep" + j, typeof(SpriteRenderer)).transform).ToArray());
                        places.SetValue(row, i);
                    }
                    f.SetValue(pens, places);
                    Set(pens, "_pensDleTargets", Enumerable.Range(0, 4).Select(i => Child(ego, "PenDle" + i).transform).ToArray());
                }
                // This adds the single action of an entity that has one. Exploration and the
                // entities with modes have theirs already.
                if (e.action != null && e.name != "Exploration" && !s_actionModes.ContainsKey(e.name))
                {
                    var action = (CampEntityAction)ego.AddComponent(e.action);
                    Set(action, "_effectsListId", e.effects);
                    // FirstOrDefault gives a null skill where there is none, for example Shelter
                    // and RestArea.
                    Set(action, "_associatedSkill", Skills.All.FirstOrDefault(k => k.name == e.skill));
                    if (s_actionUses.TryGetValue(e.name, out int uses))
                    {
                        Set(action, "_nbUses", uses);
                        foreach (var t in new[] { "Title", "Description", "Effect" })
                            Set(action, "_" + char.ToLower(t[0]) + t.Substring(1) + "OnActionRemoved", "CampEntity_" + e.name + "_Removed_" + t);
                    }
                }
                // This also covers the mode children and the infirmary's parts, because inactive
                // children are searched. The CampEntityChangingAction itself is skipped.
                foreach (var a in ego.GetComponentsInChildren<CampEntityAction>(true).Where(a => !(a is CampEntityChangingAction)))
                    if (s_actionAmmo.TryGetValue(a._EffectsListId ?? "", out int ammo)) Set(a, "_ammoIndex", ammo);
                if (cactions.GetComponent<CAction>() == null) Object.DestroyImmediate(colliders.GetComponent<UIEventTrigger>());   // no context action: no actions popup
                // Entities not built at start are saved inactive in the template.
                ego.SetActive(e.built);
            }
            return go;
        }

        // An action switching between modes, and a context action per mode choosing it.
        static void ChangingAction(GameObject entity, GameObject cactions, CampEntityAction[] modes)
        {
            // The switching action sits on the entity itself, and the modes are its children.
            var changing = entity.AddComponent<CampEntityChangingAction>();
            Set(changing, "_actions", modes);
            for (int i = 0; i < modes.Length; i++)
            {
                var change = cactions.AddComponent<CA_ChangeCurrentCampAction>();
                Set(change, "_targetChangingAction", changing);
                // The context action for mode i chooses index i. Quarry gets three of them, for
                // indices 0, 1 and 2.
                Set(change, "_newActionIndex", i);
                Set(change, "_selectedOverlaySpriteName", "UI_CAction_Selected");
            }
        }

        /// <summary>
        /// Every id not in this list is set to male by CharacterPrefab.
        /// </summary>
        static readonly string[] s_women = { "Blodeuwedd", "Gudrun", "Kari", "LadyTomoe", "Moira", "Parvaneh", "Solveig" };

        // A character: CharacterEntity with its skills, opinions and traits data, and its standing pose.
        static GameObject CharacterPrefab(string id)
        {
            var go = EngineLoop.CreateAsset(id);
            EntityParts(go);
            var visuals = Child(go, "Visuals");
            // The pose is a separate asset, not a child of the character. The character holds it
            // in PosesGOs.
            var pose = EngineLoop.CreateAsset(id + "_Standing");
            pose.AddComponent<BoxCollider2D>();
            pose.AddComponent<SpriterDotNetUnity.SpriterDotNetBehaviour>();
            // The pose carries a "CHARACTER_UI_ROOT" child, a collider, a button, and a caption
            // with the character's name.
            Child(pose, "CHARACTER_UI_ROOT");
            pose.AddComponent<UIButton>();
            Caption.On(pose, "Name", id + " (camp)");
            var c = go.AddComponent<CharacterEntity>();
            var skills = ScriptableObject.CreateInstance<DataCharacterSkills>();
            // Every skill starts at 30 plus the character's index among the playable characters,
            // so the first has 30 and the second 31. An id not in the list would get IndexOf's −1,
            // giving 29.
            skills.Skills = Skills.All.Select(s => new DataCharacterSkill(s, 30f + Array.IndexOf(BattleAssets.PlayableCharacters, id), 0f)).ToList();
            Set(c, "_dataCharacterSkills", skills);
            Set(c, "_dataCharacterOpinions", ScriptableObject.CreateInstance<DataCharacterOpinions>());
            var traits = ScriptableObject.CreateInstance<DataCharacterTraits>();
            Set(traits, "_definedInitialTraits", new List<string>());
            Set(traits, "_randomInitialTraitsPool", new List<string>());
            Set(traits, "_levelUpTraitsPool", new List<string>());
            Set(c, "_traitsData", traits);
            Set(c, "_battleInfos", BattleAssets.PlayableInfos(id));
            // Context actions on a character: its sheet, an item, rest in the shelter, back to its last camp entity.
            var actions = go.transform.Find("CActions").gameObject;
            actions.AddComponent<CA_OpenCharacterSheet>();
            actions.AddComponent<CA_OpenUseItemPopup>();
            // There are two CA_SendToCampEntity components. Only the second one is held as
            // SendToLastEntityAction, with ComputeName on.
            actions.AddComponent<CA_SendToCampEntity>();
            c.SendToLastEntityAction = actions.AddComponent<CA_SendToCampEntity>();
            c.SendToLastEntityAction.ComputeName = true;
            c.PosesGOs = new[] { pose };
            Set(c, "VisualsContainerTR", visuals.transform);
            // Only Eirik is the main character.
            Set(c, "_mainCharacter", id == "Eirik");
            if (id == "Moira") Set(c, "_kickDialogueId", 106);   // Kick/MOIRA, whose line runs the game's KICK list
            // The sex is set from s_women.
            Set(c, "_isMale", !s_women.Contains(id));
            return go;
        }
    }
}
