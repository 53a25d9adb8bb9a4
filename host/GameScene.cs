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
    public static class GameScene
    {
        public static readonly string[] StartingCharacters = { "Eirik", "Kari", "Knut" };
        public const int StartDialogueId = 2;

        // The level file in LevelData's code (type c/b/m/f/l/v and severity digit): the camp and each room type around it.
        public const string LevelMap = "f1 m1 b2\nl1 c1 f2\nb1 m2 v3";

        // The camp entities: name, class, action, effect-list id, slots, built at start.
        static readonly (string name, Type entity, Type action, string effects, int slots, bool built)[] s_campEntities =
        {
            ("Shelter", typeof(ShelterCampEntity), typeof(CampEntityAction), "CAMP_StayInShelter", 6, true),
            ("NightFireCamp", typeof(NightFireCampEntity), null, null, 6, true),
            ("WaterSupplies", typeof(WaterSuppliesCampEntity), typeof(CampEntityAction), "CAMP_FetchWater", 2, true),
            ("Exploration", typeof(CampEntity), typeof(ExplorationEntityAction), "CAMP_Explore", 2, true),
            ("FruitsHarvesting", typeof(CampEntity), typeof(CampEntityAction), "CAMP_Harvest", 2, true),
            ("Herbalist", typeof(CampEntity), typeof(CampEntityAction), "CAMP_FetchHerbsDefault", 2, true),
            ("Hunting", typeof(CampEntity), typeof(CampEntityAction), "CAMP_Hunt", 2, true),
            ("CookingPot", typeof(CookingPotCampEntity), typeof(CookingPotEntityAction), "CAMP_CookRecipe_RoastedMeat", 1, true),
            ("Workshop", typeof(CraftingCampEntity), typeof(CampEntityAction), "CAMP_Craft", 2, true),
            ("Forge", typeof(CraftingCampEntity), typeof(CampEntityAction), "CAMP_Forge", 1, false),
            ("Tavern", typeof(TavernCampEntity), typeof(CampEntityAction), "CAMP_DrinkRelax", 2, false),
            ("MedicalTent", typeof(InfirmaryCampEntity), typeof(CampEntityAction), "CAMP_HealDefaultPatientPart", 3, false),
            ("Crops", typeof(GardenCampEntity), typeof(CampEntityAction), "CAMP_TendToGarden", 2, false),
            ("MeatDryer", typeof(CampEntity), null, null, 0, false),
            ("Pens", typeof(PensCampEntity), typeof(CampEntityAction), "CAMP_CareForTheSheeps", 2, false),
        };

        public static void Register() => EngineLoop.RegisterScene("Game", Build);

        public static void Build()
        {
            RegisterResources();
            var ui = UiRoot();
            var overlay = Overlay(ui);

            // The managers, SaveManager first (its Start loads the save before Logic's Start reads it).
            var save = Root<SaveManager>();
            Root<DemoManager>();
            Root<TPShowFPS>();
            var settings = Root<SettingsManager>();
            Set(settings, "_dleSpeedMultRange", new Vector2(0.5f, 2f));
            Set(settings, "_battleFeedbacksSpeedMultRange", new Vector2(0.5f, 2f));
            Set(settings, "_sequenceSpeedMultRange", new Vector2(0.1f, 1f));
            Set(settings, "_scrollSpeedMultRange", new Vector2(0.1f, 1f));
            Root<DisplayManager>();
            Root<SoundManager>();
            Root<GameFlags>();
            Root<Inventory>();
            Root<WaterSupplies>();
            Root<FireIntensityManager>();
            Root<Cooking>();
            Root<Crafting>();
            Root<CampEntitiesSlotsManager>();
            Root<BattleLauncher>();
            Root<HudDisplayManager>();
            Root<UnityAnalyticsIntegration>();
            Root<EntityHighligther>();
            Root<WorldToUiSpaceConverter>();
            Root<DialogFacesStorage>();
            var chars = Root<CharactersManager>();
            Set(chars, "_startingCharactersIds", StartingCharacters.ToArray());
            Set(chars, "_MaxNbCharactersTable", IntTable((0f, 6), (1f, 8), (2f, 10), (3f, 12)));
            Root<LevelData>();
            var day = Root<DayManager>();
            Set(day, "_nightHungerEffectListID", "Night_Hunger_Effects");
            Set(day, "_nightFatigueEffectListID", "Night_Fatigue_Effects");
            Set(day, "_nightDepressionEffectListID", "Night_Depression_Effects");
            Set(day, "_nightThirstChangeDuration", 0.5f);
            Set(day, "_waitAfterNightThirstChange", 0.2f);
            var effectsLog = Root<EffectsLog>();

            // The world camera scrolling over the rooms.
            var cam = Child(null, "WorldCamera", typeof(Camera), typeof(ParallaxScrollingCam));

            // Logic, the hub.
            var logic = Child<Logic>(null, "Logic");
            logic.LevelFile = new TextAsset(LevelMap) { name = "Level" };
            Set(logic, "_StartDialogue", StartDialogueId);
            Set(logic, "_roomTransitionDuration", 0.5f);
            Set(logic, "_newGameLoadingMessages", new[] { "Loading_Message_1", "Loading_Message_2", "Loading_Message_3" });
            Set(logic, "_difficultySettings", GameAssets.Difficulty);
            Set(logic, "_dataCampEntityCondition", ConditionData());
            Set(logic, "_skillCategories", Skills.Categories);
            logic.UIRoot = ui.GetComponent<UIRoot>();
            logic.UICam = ui.GetComponentInChildren<Camera>();
            logic.WorldCamAsUICam = cam.AddComponent<UICamera>();
            logic.RoomsContainerTR = Child(null, "Rooms").transform;
            logic.DLEPanelTR = Child(ui, "DLEPanel", typeof(UIPanel)).transform;
            logic.CustomDebug.SkipIntro = Logic.LogicDebug.E_PlayerPrefBool.UsePlayerPrefs;
            logic.CustomDebug.SkipTuto = Logic.LogicDebug.E_PlayerPrefBool.UsePlayerPrefs;

            var hud = Child(ui, "HUD", typeof(UIPanel));
            var dayBox = Child(hud, "Day");
            Set(day, "DayNumberLabel", Label(dayBox, "DayNumber", ""));
            Set(day, "TimeOfDayLabel", Label(dayBox, "TimeOfDay", ""));
            Set(day, "TimeOfDayAsIntLabel", Label(dayBox, "TimeOfDayAsInt", ""));

            // Popups: every one of Logic.PopupsRef, in the popups container.
            var popups = Child(ui, "Popups");
            Set(logic, "_popupsContainer", popups);
            foreach (var f in typeof(Logic.PopupsRefs).GetFields())
            {
                if (f.FieldType == typeof(OptionsPopup)) { f.SetValue(logic.PopupsRef, MenuScenes.OptionsPopup(popups, logic)); continue; }
                f.SetValue(logic.PopupsRef, AnyPopup(f.FieldType, popups, f.Name));
            }
            logic.CustomDebug.FatalErrorPopup = Child<ObdeVo.FatalErrorPopup>(popups, "FatalErrorPopup");
            PopupParts(logic.PopupsRef);

            // The HUD buttons, wired to what the scene calls.
            var b = logic.ButtonsRef;
            var p = logic.PopupsRef;
            b.AdvanceTimeBtn = Button(hud, "AdvanceTime", "Advance time", day, "AdvanceTimeCallback");
            b.EndDayBtn = Button(hud, "EndDay", "End the day", day, "AdvanceTimeCallback");
            b.BackToCampBtn = Button(hud, "BackToCamp", "Back to camp", logic, "OnClickBackToCampBtn");
            b.OptionsBtn = Button(hud, "Options", "Options", logic, "OnOptionsBtnClicked");
            b.MapBtn = Button(hud, "Map", "Map", p.Map, "Display");
            b.InventoryBtn = Button(hud, "Inventory", "Inventory", p.InventoryPopup, "DisplayInInventoryMode");
            b.OverviewBtn = Button(hud, "Overview", "Overview", null, null);
            b.OverviewBtn.onClick.Add(new EventDelegate(() => p.CampEntitiesConditionPopup.HideOthersAndDisplay(0)));
            b.RepairsBtn = Button(hud, "Repairs", "Repairs", null, null);
            b.RepairsBtn.onClick.Add(new EventDelegate(() => p.CampEntitiesConditionPopup.HideOthersAndDisplay(Math.Max(0, logic.CampRoom._CurrentScreenIndex))));
            b.AttritionPopupBtn = Button(hud, "Attrition", "Attrition", p.CampEntitiesAttritionPopup, "HideOthersAndDisplay");
            b.WaterFireBtn = Button(hud, "WaterFire", "Water and fire", p.WaterSuppliesPopup, "Display");
            b.QuestsLogBtn = Button(hud, "QuestsLog", "Quests", null, null);
            b.CampScreenBtns = new CampScreenScrollBtn[3];
            for (int i = 0; i < 3; i++)
            {
                var sb = Child(hud, "CampScreen" + i, typeof(BoxCollider), typeof(UIButton)).AddComponent<CampScreenScrollBtn>();
                b.CampScreenBtns[i] = sb;
            }
            b.AdvanceTimeBtn.gameObject.SetActive(false);

            var m = logic.CampHudMiscRef;
            m.CharactersSideBar = Child<CharactersSideBar>(hud, "CharactersSideBar");
            SideBar(m.CharactersSideBar);
            m.AllArh = Child(hud, "AllArh");
            m.CampEntitiesOnlyArh = Child(m.AllArh, "CampEntitiesOnlyArh");
            m.CampEntitiesSlotsOnlyArh = Child(m.AllArh, "CampEntitiesSlotsOnlyArh");
            m.NightTimeArhContainer = Child(m.AllArh, "NightTimeArhContainer");
            logic.MapButtonNotif = Child<Notification>(b.MapBtn.gameObject, "Notif");
            logic.CampConditionBtnNotif = Child<Notification>(b.RepairsBtn.gameObject, "Notif");

            Set(logic, "_initOverlayGO", Child(ui, "InitOverlay"));
            Set(logic, "_newGameTransitionOverlayGO", Child(ui, "NewGameTransitionOverlay"));
            Set(logic, "_absoluteOverlayGO", Child(ui, "AbsoluteOverlay"));
            var loading = Child(ui, "LoadingMessage");
            Set(logic, "_newGameLoadingMessageHolder", loading);
            Set(logic, "_newGameLoadingMessageLbl", Label(loading, "Text", ""));

            Fill(ui.scene.GetRootGameObjects(), true);
        }

        static T Root<T>() where T : Component => Child<T>(null, typeof(T).Name);

        // What some popups look for among their children.
        static void PopupParts(Logic.PopupsRefs p)
        {
            Child<LevelUpPopup>(p.CharacterSheetPopup.gameObject, "LevelUpPopup");
            var rotten = Child<UIGrid>(p.RottenFoodPopup.gameObject, "RottenFoodDisplays");
            Child<RottenFoodDisplay>(rotten.gameObject, "RottenFoodDisplay");
            Set(p.RottenFoodPopup, "_rottenFoodDisplaysHolder", rotten);
        }

        // The characters' side bar: an entry per character (its name, its activity and its skill), tutorial indicators.
        static void SideBar(CharactersSideBar bar)
        {
            var entry = EngineLoop.CreateAsset("CharacterEntry");
            entry.AddComponent<UIWidget>();
            entry.AddComponent<BoxCollider>();
            var e = entry.AddComponent<CharacterSideBarEntry>();
            Set(e, "_activityLbl", Label(entry, "Activity", ""));
            Child<CharacterSkillDisplay>(entry, "Skill");
            Fill(new[] { entry }, false);
            Set(bar, "_entryPrefabRef", entry);
            foreach (var f in new[] { "_characterIndicatorPrefab", "_useItemButtonIndicatorPrefab", "_openCharSheetButtonIndicatorPrefab" })
            {
                var ind = EngineLoop.CreateAsset(f.Trim('_'));
                Set(bar, f, ind.AddComponent<FlaggedElement>());
            }
            var grid = Child<UIGrid>(bar.gameObject, "Grid");
            Set(bar, "_grid", grid);
            Set(bar, "_autoReopenBtnIconSprtNames", StringsAsset("UI_Pin_On", "UI_Pin_Off"));
        }

        static DataStringTable StringsAsset(params string[] strings)
        {
            var t = ScriptableObject.CreateInstance<DataStringTable>();
            Set(t, "_strings", strings);
            return t;
        }

        // A popup of any kind: its panel, its tweener (alpha, scale or position) at rest, closing with Escape.
        static Component AnyPopup(Type t, GameObject parent, string name)
        {
            var go = Child(parent, name, typeof(UIPanel));
            var popup = (MonoBehaviour)go.AddComponent(t);
            var tweener = go.GetComponent<UITweener>();
            if (tweener is TweenAlpha a) { a.from = 0f; a.to = 1f; go.GetComponent<UIPanel>().alpha = 0f; }
            else if (tweener is TweenScale s) { s.from = Vector3.zero; s.to = Vector3.one; go.transform.localScale = Vector3.zero; }
            if (tweener != null) { tweener.duration = 0.2f; tweener.enabled = false; }
            var close = t.GetField("CloseOnEscapeKeyDown");
            if (close != null) close.SetValue(popup, true);
            return popup;
        }

        // ---------------- placeholders ----------------
        // Plays the scene file for what the builder doesn't name: every null serialized reference of the game's behaviours
        // under these roots (and of the [Serializable] objects they hold) gets a blank object of its type: a child carrying the
        // component (the scene's instance for singletons), a child GameObject, or a data asset with one default row.
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_game = typeof(Logic).Assembly;

        public static void Fill(IEnumerable<GameObject> roots, bool scene)
        {
            var work = new List<(MonoBehaviour mb, int depth)>();
            foreach (var r in roots) work.AddRange(r.GetComponentsInChildren<MonoBehaviour>(true).Select(mb => (mb, 0)));
            for (int i = 0; i < work.Count; i++)
            {
                var (mb, depth) = work[i];
                if (mb.GetType().Assembly != s_game || depth > 2) continue;
                foreach (var c in FillObject(mb, mb.gameObject, scene, 0))
                    foreach (var n in c.GetComponents<MonoBehaviour>()) if (!work.Exists(w => w.mb == n)) work.Add((n, depth + 1));
            }
        }

        static List<Component> FillObject(object holder, GameObject owner, bool scene, int nest)
        {
            var made = new List<Component>();
            for (var t = holder.GetType(); t != null && t.Assembly == s_game; t = t.BaseType)
                foreach (var f in t.GetFields(Inst))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    var ft = f.FieldType;
                    var v = f.GetValue(holder);
                    if (!typeof(Object).IsAssignableFrom(ft))
                    {
                        if (v != null && nest < 3 && ft.IsClass && ft.Assembly == s_game && (ft.Attributes & TypeAttributes.Serializable) != 0)
                            made.AddRange(FillObject(v, owner, scene, nest + 1));
                        continue;
                    }
                    if ((Object)v || typeof(Room).IsAssignableFrom(ft) || typeof(Entity).IsAssignableFrom(ft) || ft.IsAbstract || ft == typeof(Object) || ft == typeof(Component) || ft == typeof(MonoBehaviour) || ft == typeof(Behaviour)) continue;
                    string n = f.Name.TrimStart('_');
                    if (ft == typeof(GameObject)) f.SetValue(holder, Child(owner, n));
                    else if (ft == typeof(Transform)) f.SetValue(holder, Child(owner, n).transform);
                    else if (typeof(Component).IsAssignableFrom(ft))
                    {
                        Component c;
                        if (IsSingleton(ft)) { if (!scene) continue; c = (Component)Object.FindObjectOfType(ft) ?? Child(null, ft.Name, ft).GetComponent(ft); }
                        else made.Add(c = Child(owner, n, ft).GetComponent(ft));
                        f.SetValue(holder, c);
                    }
                    else if (typeof(ScriptableObject).IsAssignableFrom(ft)) f.SetValue(holder, DataAsset(ft, n));
                }
            return made;
        }

        static bool IsSingleton(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(TPSingleton<>)) return true;
            return false;
        }

        // A blank data asset; a table gets one default row so that its lookups answer.
        static ScriptableObject DataAsset(Type t, string name)
        {
            var so = ScriptableObject.CreateInstance(t);
            so.name = name;
            for (var x = t; x != null && x.Assembly == s_game; x = x.BaseType)
                foreach (var f in x.GetFields(Inst))
                {
                    var ft = f.FieldType;
                    if (ft == typeof(string[])) { if (((string[])f.GetValue(so))?.Length is null or 0) f.SetValue(so, new[] { "" }); continue; }
                    Type e = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
                    if (e == null || !e.IsClass || e.Assembly != s_game || e.GetConstructor(Type.EmptyTypes) == null) continue;
                    var list = (System.Collections.IList)(f.GetValue(so) ?? Activator.CreateInstance(ft));
                    if (list.Count == 0) list.Add(Activator.CreateInstance(e));
                    f.SetValue(so, list);
                }
            return so;
        }

        // ---------------- data tables ----------------
        static DataFloatToIntTable IntTable(params (float threshold, int value)[] rows)
        {
            var t = ScriptableObject.CreateInstance<DataFloatToIntTable>();
            Set(t, "Table", rows.Select(r => new DataFloatToInt { ValueThreshold = r.threshold, IntValue = r.value }).ToList());
            return t;
        }

        static DataFloatToFloatTable FloatTable(params (float threshold, float value)[] rows)
        {
            var t = ScriptableObject.CreateInstance<DataFloatToFloatTable>();
            Set(t, "Table", rows.Select(r => new DataFloatToFloat { ValueThreshold = r.threshold, FloatValue = r.value }).ToList());
            return t;
        }

        static DataFloatToStringTable StringTable(params (float threshold, string value)[] rows)
        {
            var t = ScriptableObject.CreateInstance<DataFloatToStringTable>();
            Set(t, "Table", rows.Select(r => new DataFloatToString { ValueThreshold = r.threshold, StringValue = r.value }).ToList());
            return t;
        }

        static DataFloatToColorTable ColorTable(params (float threshold, Color value)[] rows)
        {
            var t = ScriptableObject.CreateInstance<DataFloatToColorTable>();
            Set(t, "Table", rows.Select(r => new DataFloatToColor { ValueThreshold = r.threshold, ColorValue = r.value }).ToList());
            return t;
        }

        // The camp-entity condition asset: efficiency falls below half condition, gauges and labels by quarter.
        static DataCampEntityCondition ConditionData()
        {
            var d = ScriptableObject.CreateInstance<DataCampEntityCondition>();
            d.name = "DataCampEntityCondition";
            var quarters = new[] { 25f, 50f, 75f, 100f };
            Set(d, "_outputGaugeSpriteNameTable", StringTable(quarters.Select(q => (q, "UI_Gauge_" + q)).ToArray()));
            Set(d, "_outputColorTable", ColorTable((25f, Color.red), (50f, new Color(1f, 0.5f, 0f)), (75f, Color.yellow), (100f, Color.green)));
            Set(d, "_outputMultiplierTable", FloatTable((25f, 0.5f), (50f, 0.75f), (75f, 1f), (100f, 1f)));
            Set(d, "_invertedOutputMultiplierTable", FloatTable((25f, 1.5f), (50f, 1.25f), (75f, 1f), (100f, 1f)));
            Set(d, "_outputSpriteNameTable", StringTable(quarters.Select(q => (q, "UI_Condition_" + q)).ToArray()));
            Set(d, "_outputLocTextTable", StringTable((25f, "Condition_Broken"), (50f, "Condition_Damaged"), (75f, "Condition_Worn"), (100f, "Condition_Good")));
            return d;
        }

        // ---------------- skills ----------------
        static class Skills
        {
            static readonly (string category, string[] states, string[] skills)[] s_table =
            {
                ("Body", new[] { "Fatigue", "Hunger", "Injury" }, new[] { "Constitution", "Strength", "Agility" }),
                ("Mind", new[] { "Depression", "Sickness" }, new[] { "Courage", "Charisma", "Wisdom" }),
                ("Craft", new[] { "Fatigue", "Depression" }, new[] { "Scavenging", "Harvesting", "Hunting", "Fishing", "Crafting", "Medecine", "Exploration", "Stealth", "Forestry", "Gardening", "Mining" }),
            };
            static DataSkillCategory[] s_categories;
            static DataSkill[] s_skills;

            public static DataSkillCategory[] Categories { get { Make(); return s_categories; } }
            public static DataSkill[] All { get { Make(); return s_skills; } }

            static void Make()
            {
                if (s_categories != null && s_categories.All(c => c)) return;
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
                        k._Type = row.category == "Craft" ? E_SkillType.Learnable : (E_SkillType)0;
                        Set(k, "_xpThresholdPerLevelTable", xp);
                        k._Category = c;
                        return k;
                    }).ToArray();
                    skills.AddRange(inCat);
                    Set(c, "_skillsInCategory", inCat);
                    Set(c, "_statesAffectingCategory", row.states);
                    Set(c, "_color", Color.white);
                    return c;
                }).ToArray();
                s_skills = skills.ToArray();
            }
        }

        // ---------------- assets loaded through Resources ----------------
        static void RegisterResources()
        {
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
                    var type = code[0] switch { 'c' => E_RoomType.Camp, 'b' => E_RoomType.Beach, 'm' => E_RoomType.Meadow, 'f' => E_RoomType.Forest, 'l' => E_RoomType.Lake, _ => E_RoomType.Volcano };
                    string name = "Room_" + type + "_" + code[1];
                    if (Resources.Load("Prefabs/Rooms/RoomsTemplates/" + name)) continue;
                    var room = EngineLoop.CreateAsset(name);
                    var r = (Room)room.AddComponent(type == E_RoomType.Camp ? typeof(CampRoom) : typeof(Room));
                    r.RoomType = type;
                    r.Severity = code[1] - '0';
                    r.StartExplored = type == E_RoomType.Camp;
                    r.PossibleRoomContent = new List<string> { "RoomContent_" + type };
                    if (r is CampRoom)
                    {
                        Set(r, "_campEntitiesExecutionOrder", s_campEntities.Select(e => e.name).ToArray());
                        Set(r, "_defaultCampEntities", new[] { "Shelter" });
                    }
                    Asset("Prefabs/Rooms/RoomsTemplates/" + name, room);
                    if (!Resources.Load("Prefabs/Rooms/RoomsContentTemplates/RoomContent_" + type))
                        Asset("Prefabs/Rooms/RoomsContentTemplates/RoomContent_" + type, RoomContentPrefab(type));
                }

            foreach (var id in StartingCharacters)
                Asset("Prefabs/Characters/" + id + "/" + id, CharacterPrefab(id));

            foreach (var id in DataLookup._entitiesDistribution.Keys)
            {
                var e = EngineLoop.CreateAsset(id);
                EntityParts(e);
                e.AddComponent<Entity>();
                Asset("Prefabs/RoomEntities/" + id, e);
            }

            foreach (var (prefab, display) in new (string, Type)[]
            {
                ("DLE_AreaDiscovered", typeof(AreaDiscoverDisplay)), ("DLE_BigCampEntityCondition", typeof(CampEntityConditionDisplay)),
                ("DLE_CampEntityCondition", typeof(CampEntityConditionDisplay)), ("DLE_BigCharacterLvlUp", typeof(CharacterLevelUpDisplay)),
                ("DLE_CharacterLvlUp", typeof(CharacterLevelUpDisplay)), ("DLE_BigCharSkillGauge", typeof(CharacterSkillDisplay)),
                ("DLE_CharSkillGauge", typeof(CharacterSkillDisplay)), ("DLE_BigCharStateGauge", typeof(CharacterStateGauge)),
                ("DLE_CharStateMiniGauge", typeof(CharacterStateGauge)), ("ContaminationDisplay", typeof(ContaminationDisplay)),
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
                go.AddComponent(display);
                Asset("Prefabs/Interface/DynamicLogs/" + prefab, go);
            }
        }

        static void Asset(string path, GameObject prefab)
        {
            Fill(new[] { prefab }, false);
            EngineLoop.RegisterResource(path, prefab);
        }

        // What every Entity looks for among its children: its visual, its context actions and its colliders.
        static void EntityParts(GameObject go)
        {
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
            Set(content, "_screensPositions", Enumerable.Range(0, 3).Select(i =>
            {
                var s = Child(screens, "Screen" + i).transform;
                s.localPosition = new Vector3(i * 38.4f * 10f, 0f, 0f);
                return s;
            }).ToArray());
            var slots = Child(go, "RoomEntities");
            for (int i = 1; i <= 3; i++) Child(slots, "Slot" + i);
            if (type != E_RoomType.Camp) return go;

            Child(go, "NightTimeScreen");
            int n = 0;
            foreach (var e in s_campEntities)
            {
                var ego = Child(go, e.name);
                ego.transform.localPosition = new Vector3((n++ % 3) * 384f, 0f, 0f);
                EntityParts(ego);
                for (int i = 0; i < e.slots; i++)
                {
                    var slot = Child(ego, "Slot" + i, typeof(SpriteRenderer), typeof(BoxCollider2D),
                        e.entity == typeof(ShelterCampEntity) ? typeof(ShelterSlot) : typeof(CampEntitySlot));
                    slot.transform.localPosition = new Vector3(i * 20f, 0f, 0f);
                }
                if (e.action != null)
                {
                    var action = (CampEntityAction)ego.AddComponent(e.action);
                    Set(action, "_effectsListId", e.effects);
                }
                ego.AddComponent(e.entity);
                ego.SetActive(e.built);
            }
            return go;
        }

        // A starting character: CharacterEntity with its skills, opinions and traits data, and its standing pose.
        static GameObject CharacterPrefab(string id)
        {
            var go = EngineLoop.CreateAsset(id);
            EntityParts(go);
            var visuals = Child(go, "Visuals");
            var pose = EngineLoop.CreateAsset(id + "_Standing");
            pose.AddComponent<BoxCollider2D>();
            pose.AddComponent<SpriterDotNetUnity.SpriterDotNetBehaviour>();
            Child(pose, "CHARACTER_UI_ROOT");
            var c = go.AddComponent<CharacterEntity>();
            var skills = ScriptableObject.CreateInstance<DataCharacterSkills>();
            skills.Skills = Skills.All.Select(s => new DataCharacterSkill(s, 30f + (id.GetHashCode() & 15), 0f)).ToList();
            Set(c, "_dataCharacterSkills", skills);
            Set(c, "_dataCharacterOpinions", ScriptableObject.CreateInstance<DataCharacterOpinions>());
            var traits = ScriptableObject.CreateInstance<DataCharacterTraits>();
            Set(traits, "_definedInitialTraits", new List<string>());
            Set(traits, "_randomInitialTraitsPool", new List<string>());
            Set(traits, "_levelUpTraitsPool", new List<string>());
            Set(c, "_traitsData", traits);
            c.PosesGOs = new[] { pose };
            Set(c, "VisualsContainerTR", visuals.transform);
            Set(c, "_mainCharacter", id == "Eirik");
            Set(c, "_isMale", id != "Kari");
            return go;
        }
    }
}
