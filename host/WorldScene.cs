// The world's part of the Game scene: what Unity holds as assets for the map, the rooms' entities and their context
// actions, dialogues (faces, backgrounds, music), quests, the weather, the tribute,
// music and ambience, and the debug tools (console, custom battle and dialogue popups), in plainest working form.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObdeVo;
using UnityEngine;
using static Host.SceneKit;
using Object = UnityEngine.Object;

namespace Host
{
    // A map tile's caption: what the tile's sprites show (room type, explored or explorable, where the party is).
    public class TileCaption : MonoBehaviour
    {
        /// <summary>
        /// Created lazily by the first Update that finds a room under the tile, so tiles without a
        /// room never get a caption label.
        /// </summary>
        UILabel _label;

        /// <summary>
        /// Rebuilds the caption every frame from the room under this tile. It returns early,
        /// leaving the text as it was, while no level is loaded or no room sits at the tile's
        /// position.
        /// </summary>
        void Update()
        {
            var tile = GetComponent<MapTile>();
            // The level check comes first, so the room lookup is only made once level data exists.
            var room = LevelData.Get(true) != null ? Room.GetRoomAtPos(tile._Pos) : null;
            if (room == null) return;
            if (_label == null) _label = Label(gameObject, "Caption", "");
            // Four cases: an explored room reads "explored", or "explored, new" if it has not been
            // visited once; an explorable one shows its explored value floored, so 42.9 gives
            // "explorable 42%"; anything else reads "unknown".
            string state = room._IsExplored ? (room._HasBeenVisitedOnce ? "explored" : "explored, new") : room._IsExplorable ? "explorable " + Mathf.FloorToInt(room._ExploredValuePercentage) + "%" : "unknown";
            // These two suffixes are independent and both may apply, e.g. "explored, being
            // explored, you are here".
            if (Logic.Get().CurrentlyExploredRoom == room) state += ", being explored";
            if (Logic.Get().CurrentRoom == room) state += ", you are here";
            // Reads "<room type> <severity> (<state>)", for example a type and severity followed
            // by "(explorable 42%)".
            _label.text = string.Format("{0} {1} ({2})", room.RoomType, room.Severity, state);
        }
    }

    // A prefab label's text (the NGUI stand-in's UILabel keeps its text out of Instantiate's copy): set when the copy starts.
    public class Caption : MonoBehaviour
    {
        /// <summary>
        /// A public field, so Unity serializes it and Instantiate carries it into each copy, where
        /// Start writes it back into the label.
        /// </summary>
        public string text;

        /// <summary>
        /// Runs once on every instance, the prefab's copies included, after the copy is made.
        /// </summary>
        void Start() { GetComponent<UILabel>().text = text; }

        /// <summary>
        /// Makes a label through SceneKit's Label and records its text in a Caption on the same
        /// object, so copies of the prefab show the same text.
        /// </summary>
        public static UILabel On(GameObject parent, string name, string text)
        {
            var l = Label(parent, name, text);
            l.gameObject.AddComponent<Caption>().text = text;
            return l;
        }
    }

    // The mouse's press and release before the click NGUI sends: buttons that act on release (OnPress(false)) get it.
    public class PressOnClick : MonoBehaviour
    {
        void OnClick()
        {
            // The press is sent and then released within the one click, so a handler that acts on
            // OnPress(false) runs. DontRequireReceiver keeps objects with no OnPress handler from
            // raising an error.
            gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        }
    }

    // An animator whose "Show" plays for a while before the state "Displayed" (a HUD banner that stays up `hold` seconds).
    [RequireComponent(typeof(Animator))]
    public class BannerAnimator : MonoBehaviour
    {
        /// <summary>
        /// Seconds between the "Show" trigger and the switch to the Displayed state.
        /// </summary>
        public float hold = 3f;
        /// <summary>
        /// A negative value means no switch to Displayed is pending.
        /// </summary>
        float _until = -1f;

        void Update()
        {
            var anim = GetComponent<Animator>();
            // Each trigger is reset as soon as it is seen, so it acts only once. If both triggers
            // are set in the same frame, Show wins through the else. Example: Show seen at
            // Time.time 10 with hold 3 sets _until to 13.
            if (anim.GetBool("Show")) { anim.ResetTrigger("Show"); anim.Play("Appear"); _until = Time.time + hold; }
            else if (anim.GetBool("Hide")) { anim.ResetTrigger("Hide"); anim.Play(ShowHideAnimator.Hidden); }
            // At the first frame with Time.time at or past _until (13 in the example), Displayed
            // plays. _until goes back to -1, so this happens once per Show.
            if (_until >= 0f && Time.time >= _until) { _until = -1f; anim.Play(ShowHideAnimator.Displayed); }
            int state = anim.GetCurrentAnimatorStateInfo(0).shortNameHash;
            // The panel is fully transparent only in the Hidden state; Appear, Displayed and any
            // other state show it at full alpha.
            GetComponent<UIPanel>().alpha = state == Animator.StringToHash(ShowHideAnimator.Hidden) ? 0f : 1f;
        }
    }

    /// <summary>
    /// Wires the world's popups, HUD pieces, prefabs and data objects of the Game scene. Much of
    /// this is done through private fields, set with SceneKit's Set and read with Get below.
    /// </summary>
    public static class WorldScene
    {
        /// <summary>
        /// The playable characters plus "Freyja", in that order. Resources registers one Neutral
        /// face for each of them.
        /// </summary>
        public static readonly string[] Faces = BattleAssets.PlayableCharacters.Concat(new[] { "Freyja" }).ToArray();
        // Room entities with a conversation of their own in the database; the others share VALIDATED/RoomEntities/Entity_Generic/0.
        public static readonly string[] TalkingEntities = { "Entity_Wheat", "Entity_StrandedBarrels", "Entity_Grave", "Entity_Chest",
            "Entity_Tomoe", "Entity_Angelico", "Entity_YaghoubParvaneh", "Entity_KnutSolveig", "Entity_Eustache", "Entity_Cisse", "Entity_Gudrun", "Entity_Shanaw" };
        /// <summary>
        /// Covers instance and static, public and non-public members. Get adds DeclaredOnly so each
        /// type on the hierarchy is searched on its own.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        // Adds the world's objects and data to the Game scene; called by its builder before the placeholders are filled.
        public static void Build(Logic logic)
        {
            var p = logic.PopupsRef;
            var ui = logic.UIRoot.gameObject;
            var hud = logic.ButtonsRef.MapBtn.transform.parent.gameObject;
            // The popups container is read by reflection; Quests places the quests popup in it.
            var popups = (GameObject)Get(logic, "_popupsContainer");
            var roots = logic.gameObject.scene.GetRootGameObjects();
            // Returns the first component of type T found on a root object of the scene. The
            // predicate uses Unity's bool conversion, so destroyed components are skipped; the
            // result is null when no root carries T.
            T Single<T>() where T : Component => roots.Select(r => r.GetComponent<T>()).FirstOrDefault(c => c);

            // Resources runs first: it patches the loaded prefabs and registers the generated
            // assets before any popup is wired.
            Resources();
            Map(p.Map);
            ContextActions(p.CActionsPopup);
            ActorsChoice(p.ActionActorsChoicePopup);
            // Music must run before Dialogue, because the dialogue popup gets the dialogue
            // playlist's BgMusicPicker that Music returns.
            var music = Music(Single<SoundManager>());
            Dialogue(p.DialoguePopup, music);
            Quests(logic, hud, popups);
            // One DayManager feeds both the weather and the tribute setup.
            var day = Single<DayManager>();
            Weather(day, p.WeatherPopup, hud);
            Tribute(day, hud);
            Readout.Add(hud, "Sound", () => SoundNow(logic));
            DebugTools(logic, ui);
        }

        /// <summary>
        /// Walks from the object's runtime type up through its base types. A private field declared
        /// on a base class is not returned by GetField on the derived type, so each level is asked
        /// separately. A null result means either no such field or a field holding null.
        /// </summary>
        static object Get(object o, string field)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, Any | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(o);
            }
            return null;
        }

        // ---------------- assets loaded through Resources ----------------
        static void Resources()
        {
            // Room entities: "Inspect" starts the entity's conversation (and lets the entity go when it is the last action
            // left); "Scavenge" runs ENTITY_Scavenge once, after which the entity has nothing left and dies.
            foreach (var id in DataLookup._entitiesDistribution.Keys)
            {
                // The cast keeps a missing prefab as null, which the next two lines turn into a
                // skip.
                var e = (GameObject)UnityEngine.Resources.Load("Prefabs/RoomEntities/" + id);
                var actions = e != null ? e.transform.Find("CActions") : null;
                // Skips entities without a prefab or without a "CActions" child. It also skips one
                // that already carries a CAction, so the actions below are added to a prefab only
                // once.
                if (actions == null || actions.GetComponent<CAction>() != null) continue;
                var inspect = actions.gameObject.AddComponent<CA_StartDialogue>();
                // The inspect action is the one that removes the entity once it is its last
                // remaining action.
                inspect.IfLastOneDestroyEntity = true;
                // Entities outside TalkingEntities are pointed at the shared generic conversation
                // instead of a title of their own.
                if (!TalkingEntities.Contains(id)) Set(inspect, "_dialogueTitleOverride", "VALIDATED/RoomEntities/Entity_Generic/0");
                var scavenge = actions.gameObject.AddComponent<CA_ApplyEffectsList>();
                scavenge.EffectsListId = "ENTITY_Scavenge";
                // One use, after which the entity dies (see the comment above the loop).
                scavenge.NbUses = 1;
                var colliders = e.transform.Find("Colliders").gameObject;
                // The colliders get a UIButton so the entity reacts as a clickable NGUI widget;
                // the caption shows the localized name under the key "Entity_Name_<id>".
                colliders.AddComponent<UIButton>();
                Caption.On(colliders, "Name", Localization.Get("Entity_Name_" + id));
            }

            // Rooms' ambience: a loop for the room type and one for each weather (Sun, Rain, Drought, Storm).
            foreach (E_RoomType type in Enum.GetValues(typeof(E_RoomType)))
            {
                var content = (GameObject)UnityEngine.Resources.Load("Prefabs/Rooms/RoomsContentTemplates/RoomContent_" + type);
                // Skips room types with no content template and templates that already have an
                // AudioSource, so each template is patched once.
                if (content == null || content.GetComponent<AudioSource>() != null) continue;
                var source = content.AddComponent<AudioSource>();
                source.loop = true;
                var weatherSource = Child<AudioSource>(content, "WeatherAmbience");
                // The room type loop and the weather loop both repeat for as long as they play.
                weatherSource.loop = true;
                var rc = content.GetComponent<RoomContent>();
                Set(rc, "_ambientSource", source);
                // Clip gives a two-minute clip named "Ambience_<room type>", which SoundNow later
                // reports by name.
                Set(rc, "AmbientSfxClip", Clip("Ambience_" + type));
                Set(rc, "_weatherAmbientSource", weatherSource);
                // One DataWeatherVisuals per E_Weather name, in the enum's declared order, each
                // holding the loop "Ambience_<weather>".
                Set(rc, "_weatherVisuals", Enum.GetNames(typeof(E_Weather)).Select(w =>
                {
                    var v = ScriptableObject.CreateInstance<DataWeatherVisuals>();
                    Set(v, "_ambientLoop", Clip("Ambience_" + w));
                    return v;
                }).ToArray());
            }

            // Map tiles: what a tile shows, in words.
            var tile = (GameObject)UnityEngine.Resources.Load("Prefabs/Minimap/Tile");
            // The caption is added to the tile prefab once; tiles made from it afterwards show
            // their room in words.
            if (tile != null && tile.GetComponent<TileCaption>() == null) tile.AddComponent<TileCaption>();

            // Dialogue faces (one "Neutral" expression each), a background and a piece of music.
            foreach (var id in Faces)
            {
                string path = "Prefabs/Interface/Dialogues/Faces/" + id + "/" + id + "_Neutral";
                // A face that already loads from this path is left alone; only missing ones are
                // generated.
                if (UnityEngine.Resources.Load(path)) continue;
                var face = EngineLoop.CreateAsset(id + "_Neutral");
                face.AddComponent<UIWidget>();
                var anim = face.AddComponent<DialogExpressionAnim>();
                Set(anim, "_mouth2dSprt", Child<UI2DSprite>(face, "Mouth"));
                Caption.On(face, "Face", "(" + id + "'s face)");
                // The generated face is registered under the same path that the check above loads.
                EngineLoop.RegisterResource(path, face);
            }
            // The beach background and the tension music are registered together, and only when
            // the background does not already load.
            if (!UnityEngine.Resources.Load("Dialogues/Backgrounds/Beach"))
            {
                // The texture's name "Beach" is what the dialogue popup's background readout
                // prints, as "(background: Beach)".
                EngineLoop.RegisterResource("Dialogues/Backgrounds/Beach", Sprite.Create(new Texture2D(4, 4) { name = "Beach" }, new Rect(0, 0, 4, 4), Vector2.zero));
                // 44100 * 60 samples per channel at 44100 Hz: a 60-second stereo clip.
                EngineLoop.RegisterResource("Musics/Dialogue_Tension", AudioClip.Create("Dialogue_Tension", 44100 * 60, 2, 44100, false));
            }
        }

        // ---------------- the map ----------------
        static void Map(Map map)
        {
            map.TilesContainer = Child(map.gameObject, "Tiles");
            map.CurrentTileOverlay = Child<UIWidget>(map.gameObject, "ExploringHere");
            map.CurrentTileOverlayDontDisplayWhenBeingExplored = Child(map.CurrentTileOverlay.gameObject, "NotStarted");
            // The map's Close button is given the map and its "Hide" method.
            Button(map.gameObject, "Close", "Close the map", map, "Hide");
        }

        // ---------------- context actions of an entity ----------------
        static void ContextActions(CActionsPopup popup)
        {
            // The reference button is assigned last, at the end of this method, so a popup that
            // already has one is taken as built and left untouched.
            if (popup.CActionsButtonRightRefGO != null) return;
            var go = popup.gameObject;
            popup.DeactivateOnHidden = false;   // its buttons stay active, so that ClearCActions finds and removes the last ones
            var buttons = Animated(go, "Buttons");
            Set(popup, "_animatorController", buttons.AddComponent<TPAnimatedDisplay>());
            popup.CActionsContainerTR = buttons.transform;
            // Four slots, "Slot0" to "Slot3", in that order.
            popup.CActionsSlots = Enumerable.Range(0, 4).Select(i => Child(buttons, "Slot" + i).transform).ToArray();
            popup.BgSprite = Child<UISprite>(go, "Bg");
            popup.NoCActionDisplayGO = Label(popup.BgSprite.gameObject, "NoAction", "Nothing to do here").gameObject;

            // One button prefab serves both sides: it is assigned as the right and the left
            // reference at the end.
            var b = EngineLoop.CreateAsset("CActionButton");
            b.AddComponent<BoxCollider>();
            var button = b.AddComponent<CActionButton>();
            button.Button = b.AddComponent<UIButton>();
            button.Lbl = Label(b, "Name", "");
            Set(button, "_nbUsesLbl", Label(b, "Uses", ""));
            button.Icon = Child<UISprite>(b, "Icon");
            Set(button, "_overlaySprt", Child<UISprite>(b, "Overlay"));
            Set(button, "_conditionNotMetIcon", Caption.On(b, "ConditionNotMet", "(conditions not met)").gameObject);
            Set(button, "_labelBg", Child<UIWidget>(b, "LabelBg").gameObject);
            // Actions marked destructive use red through a DataColor asset.
            Set(button, "_destructiveActionColor", ColorAsset(Color.red));
            popup.CActionsButtonRightRefGO = popup.CActionsButtonLeftRefGO = b;
        }

        /// <summary>
        /// Wraps a color in a new DataColor by writing its private "_color" field; each call makes
        /// a new instance.
        /// </summary>
        static DataColor ColorAsset(Color c)
        {
            var d = ScriptableObject.CreateInstance<DataColor>();
            Set(d, "_color", c);
            return d;
        }

        // ---------------- who does the action ----------------
        static void ActorsChoice(ActionActorsChoicePopup popup)
        {
            var go = popup.gameObject;
            Set(popup, "_title", Label(go, "Title", ""));
            Set(popup, "_description", Label(go, "Description", ""));
            var grid = Child<UIGrid>(go, "Characters");
            Set(popup, "_grid", grid);
            // Six choices, "Choice1" to "Choice6", each a collider with a UIButton so it can be
            // clicked.
            for (int i = 1; i <= 6; i++)
            {
                var c = Child(grid.gameObject, "Choice" + i, typeof(BoxCollider), typeof(UIButton));
                var choice = c.AddComponent<ActionActorChoice>();
                Set(choice, "_nameLbl", Label(c, "Name", ""));
                var selected = Child(c, "Selected", typeof(UIToggle));
                Label(selected, "Label", "selected");
                Set(choice, "_selectToggle", selected.GetComponent<UIToggle>());
                // Skill displays and state gauges are given as empty arrays rather than left
                // unset, so each choice shows only its name and selection toggle.
                Set(choice, "_skillDisplays", new CharacterSkillDisplay[0]);
                Set(choice, "_stateGauges", new CharacterStateGauge[0]);
                // Clicking the choice calls its own OnClicked.
                Wire(c.GetComponent<UIButton>().onClick, choice, "OnClicked");
            }
            // Button returns the created button, which is kept as the popup's validate button and
            // targets OnValidateBtnClicked.
            Set(popup, "_validateButton", Button(go, "Validate", "Go", popup, "OnValidateBtnClicked"));
            Button(go, "Cancel", "Cancel", popup, "Hide");
        }

        // ---------------- music ----------------
        // The playlists SoundManager switches between: 0 day, 1 night by the fire, 2 new game, 3 battle, 4 dialogue.
        static BgMusicPicker Music(SoundManager sound)
        {
            Set(sound, "_masterMixer", new UnityEngine.Audio.AudioMixer { name = "MasterMixer" });
            // The order here gives the playlist indices named above; index 4, "Dialogue", is the
            // one returned at the end.
            var names = new[] { "Day", "NightFireCamp", "NewGame", "Battle", "Dialogue" };
            sound.MusicAudioSources = names.Select(n =>
            {
                var src = Child<AudioSource>(sound.gameObject, "Music_" + n);
                // The dialogue source gets a BgMusicPicker bound to it. Every other source gets a
                // BgMusicRotation over two clips, "Music_<name>_1" and "Music_<name>_2".
                if (n == "Dialogue") Set(src.gameObject.AddComponent<BgMusicPicker>(), "_source", src);
                else Set(src.gameObject.AddComponent<BgMusicRotation>(), "MusicClips", new[] { Clip("Music_" + n + "_1"), Clip("Music_" + n + "_2") });
                return src;
            }).ToArray();
            // Index 4 is "Music_Dialogue", the only source given a BgMusicPicker.
            return sound.MusicAudioSources[4].GetComponent<BgMusicPicker>();
        }

        /// <summary>
        /// 44100 * 120 samples per channel at 44100 Hz in stereo gives a 120-second clip named
        /// after the argument.
        /// </summary>
        static AudioClip Clip(string name) => AudioClip.Create(name, 44100 * 120, 2, 44100, false);

        // What plays: the music playlist and clip, and the ambience sources of the room on screen.
        static string SoundNow(Logic logic)
        {
            var sound = SoundManager.Get(true);
            // With no sound manager or no current music source, the readout is empty.
            if (sound == null || sound.MusicAudioSource == null) return "";
            var m = sound.MusicAudioSource;
            // Shows the clip name, or "silence" if nothing plays, followed by the source's object
            // name, e.g. "Music: Music_Day_1 (Music_Day)".
            string s = string.Format("Music: {0} ({1})", m.isPlaying ? m.clip.name : "silence", m.name);
            var room = logic.CurrentRoom;
            if (room != null)
            {
                // Lists every playing source with a clip under the current room, e.g. "; ambience:
                // Ambience_<type>, Ambience_<weather>". If none is playing it says "none"; with no
                // current room the ambience part is left out.
                var playing = room.GetComponentsInChildren<AudioSource>().Where(a => a.isPlaying && a.clip != null).Select(a => a.clip.name).ToList();
                s += "; ambience: " + (playing.Count > 0 ? string.Join(", ", playing) : "none");
            }
            return s;
        }

        // ---------------- dialogues ----------------
        static void Dialogue(DialoguePopup popup, BgMusicPicker music)
        {
            var go = popup.gameObject;
            Set(popup, "_leftActorContainer", ActorContainer(go, "LeftActor"));
            Set(popup, "_rightActorContainer", ActorContainer(go, "RightActor"));
            Set(popup, "_backgroundSpriteLineCurrent", Child<UI2DSprite>(go, "Background"));
            Set(popup, "_backgroundSpriteLineNext", Child<UI2DSprite>(go, "NextBackground"));
            // Seconds for moving from the current background sprite to the next one.
            Set(popup, "_backgroundTransitionDuration", 0.3f);
            Readout.Add(go, "BackgroundName", () =>
            {
                // Reads back by reflection the sprite just assigned to
                // "_backgroundSpriteLineCurrent". The readout is empty while it has no sprite.
                var bg = (UI2DSprite)Get(popup, "_backgroundSpriteLineCurrent");
                return bg.sprite2D != null ? "(background: " + bg.sprite2D.texture.name + ")" : "";
            });

            var speaker = Animated(go, "Speaker");
            Set(popup, "_speakerNameAnim", speaker.AddComponent<TPAnimatedDisplay>());
            Set(popup, "_speakerNameContainer", speaker);
            Set(popup, "_speakerNameLbl", Label(speaker, "Name", ""));
            Set(popup, "_speakerNameBgSprt", Child<UI2DSprite>(speaker, "Bg"));

            var textBox = Animated(go, "TextBox");
            Set(popup, "_textContainerAnim", textBox.AddComponent<TPAnimatedDisplay>());
            var text = Label(textBox, "Text", "");
            var typewriter = text.gameObject.AddComponent<TypewriterEffect>();
            // At 60 characters per second, a 120-character line takes two seconds to type out.
            typewriter.charsPerSecond = 60;
            // When the typewriter finishes a line, the popup's OnFinishTypewriter is called.
            Wire(typewriter.onFinished, popup, "OnFinishTypewriter");
            Set(popup, "_textLbl", text);
            Set(popup, "_textLblTypewriter", typewriter);
            Set(popup, "_clickToContinueLbl", Label(textBox, "ClickToContinue", "(click to continue)"));
            // The Continue button calls OnClickOverlay, the same method an overlay click uses.
            Button(go, "Continue", "Continue", popup, "OnClickOverlay");

            var responses = Animated(go, "Responses");
            Set(popup, "_responsesContainerAnim", responses.AddComponent<TPAnimatedDisplay>());
            var grid = Child<UIGrid>(responses, "Choices");
            Set(popup, "_choicesAndBonusBtnsGrid", grid);
            // Four choice buttons, "Choice1" to "Choice4", kept as a list in the popup.
            Set(popup, "_choicesBtns", Enumerable.Range(1, 4).Select(i => ChoiceButton(grid.gameObject, "Choice" + i)).ToList());

            var check = Animated(go, "SkillCheck");
            var display = check.AddComponent<SkillCheckDisplay>();
            Set(display, "_skillCheckSkillLbl", Label(check, "Skill", ""));
            Set(display, "_skillCheckChancesLbl", Label(check, "Chances", ""));
            // Success and failure are shown by their own labels, which the skill check display
            // gets as game objects.
            Set(display, "_successGo", Label(check, "Success", "Success!").gameObject);
            Set(display, "_failGo", Label(check, "Failure", "Failure...").gameObject);
            Set(popup, "_skillCheckDisplay", display);
            Set(popup, "_dlContainer", Child(go, "DynamicLogs").transform);
            // The picker returned by Music, on the "Music_Dialogue" source.
            Set(popup, "_musicPicker", music);
        }

        /// <summary>
        /// Builds an actor slot: a "Slide" child with a position and a scale tween, holding the
        /// content transform and the actor's image.
        /// </summary>
        static DialogueActorContainer ActorContainer(GameObject parent, string name)
        {
            var c = Child<DialogueActorContainer>(parent, name);
            var slide = Child(c.gameObject, "Slide", typeof(TweenPosition), typeof(TweenScale));
            // Both tweens last 0.2 s and start disabled, so neither plays until one is started.
            foreach (var t in slide.GetComponents<UITweener>()) { t.duration = 0.2f; t.enabled = false; }
            Set(c, "_tweenPosition", slide.GetComponent<TweenPosition>());
            Set(c, "_tweenScale", slide.GetComponent<TweenScale>());
            Set(c, "_contentContainer", Child(slide, "Content").transform);
            Set(c, "_spriteContentHolder", Child<UI2DSprite>(slide, "Image"));
            return c;
        }

        /// <summary>
        /// Builds one response button with a skill check badge and a conditions note.
        /// </summary>
        static DialogueChoiceButton ChoiceButton(GameObject parent, string name)
        {
            // PressOnClick turns each click into an OnPress true and false pair, for buttons that
            // act on OnPress(false).
            var go = Child(parent, name, typeof(BoxCollider), typeof(UIButton), typeof(PressOnClick));
            var b = go.AddComponent<DialogueChoiceButton>();
            Set(b, "_titleLbl", Label(go, "Text", ""));
            var badge = Child(go, "SkillCheck");
            Set(b, "_successBadge", badge);
            Set(b, "_skillcheckSkillLbl", Label(badge, "Skill", ""));
            Set(b, "_skillcheckChancesLbl", Label(badge, "Chances", ""));
            Set(b, "_conditionsNotMetInfo", Label(go, "Conditions", "(conditions)").gameObject);
            return b;
        }

        // ---------------- quests ----------------
        static void Quests(Logic logic, GameObject hud, GameObject popups)
        {
            // A single quest entry asset serves two uses: the entry prefab of the popup's category
            // prefab, and the entry prefab of the banner's category.
            var quest = EngineLoop.CreateAsset("Quest");
            QuestEntryOn(quest);
            var popup = Popup<QuestsPopup>(popups, "QuestsPopup");
            Label(popup.gameObject, "Title", "Quests");
            // The toggle is given the popup's OnHideCompletedValueChanged method.
            Set(popup, "_hideCompletedToggle", Toggle(popup.gameObject, "HideCompleted", "Hide completed quests", popup, "OnHideCompletedValueChanged"));
            Set(popup, "_questCategoryEntryPrefab", CategoryEntry(EngineLoop.CreateAsset("QuestCategory"), quest).gameObject);
            Set(popup, "_questCategoriesTable", Child<UITable>(popup.gameObject, "Categories"));
            Set(popup, "_questCategoriesScrollView", Child<UIScrollView>(popup.gameObject, "Scroll"));
            var empty = Child<UISprite>(popup.gameObject, "Empty");
            Label(empty.gameObject, "Label", "No quest yet");
            Set(popup, "_emptySprt", empty);
            Button(popup.gameObject, "Close", "Close", popup, "Hide");
            // The HUD's quest log button opens this popup through its Display method.
            Wire(logic.ButtonsRef.QuestsLogBtn.onClick, popup, "Display");

            // The HUD banner showing each quest change for a few seconds.
            var banner = Child(hud, "QuestChange", typeof(UIPanel), typeof(BannerAnimator));
            banner.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = "QuestChange" };
            // The banner starts in the Hidden state at alpha 0, so it stays invisible until a
            // quest change shows it.
            banner.GetComponent<Animator>().Play(ShowHideAnimator.Hidden);
            banner.GetComponent<UIPanel>().alpha = 0f;
            var display = banner.AddComponent<QuestHudDisplay>();
            Set(display, "_anim", banner.AddComponent<TPAnimatedDisplay>());
            var category = CategoryEntry(Child(banner, "Category"), quest);
            ((UIGrid)Get(category, "_questsGrid")).gameObject.SetActive(false);
            Set(display, "_questCatDisplay", category);
            Set(display, "_questDisplay", QuestEntryOn(Child(banner, "Quest")));
            // The HUD display is handed to Logic through its private "_questHudDisplay" field.
            Set(logic, "_questHudDisplay", display);
        }

        /// <summary>
        /// Adds a QuestEntry to the given object with its name label, its "(done)" checkmark and
        /// its background. The name and background each get a two-color table, white then gray.
        /// </summary>
        static QuestEntry QuestEntryOn(GameObject go)
        {
            var q = go.AddComponent<QuestEntry>();
            Set(q, "_nameLbl", Label(go, "Text", ""));
            var done = Child<UISprite>(go, "Done");
            Caption.On(done.gameObject, "Label", "(done)");
            Set(q, "_checkmarkSprt", done);
            Set(q, "_bgSprt", Child<UISprite>(go, "Bg"));
            Set(q, "_nameLblColors", new[] { ColorAsset(Color.white), ColorAsset(Color.gray) });
            Set(q, "_bgSprtColors", new[] { ColorAsset(Color.white), ColorAsset(Color.gray) });
            return q;
        }

        /// <summary>
        /// Adds a QuestCategoryEntry with its name, portrait, background and "(completed)"
        /// checkmark. questPrefab is used for its quests, which go in the "Quests" grid.
        /// </summary>
        static QuestCategoryEntry CategoryEntry(GameObject go, GameObject questPrefab)
        {
            var c = go.AddComponent<QuestCategoryEntry>();
            Set(c, "_nameLbl", Label(go, "Name", ""));
            Set(c, "_contentSprt", Child<UISprite>(go, "Portrait"));
            Set(c, "_bgSprt", Child<UISprite>(go, "Bg"));
            var done = Child<UISprite>(go, "Done");
            Caption.On(done.gameObject, "Label", "(completed)");
            Set(c, "_checkmarkSprt", done);
            Set(c, "_questEntryPrefab", questPrefab);
            Set(c, "_questsGrid", Child<UIGrid>(go, "Quests"));
            return c;
        }

        // ---------------- weather ----------------
        // Day-to-day changes by today's weather (Sun, Rain, Drought, Storm: rolls up to each threshold), fixed until day 2;
        // daytime multipliers; water, night and fire effect lists; the popup's rows and the HUD button.
        static void Weather(DayManager day, WeatherPopup popup, GameObject hud)
        {
            Set(day, "_nightRoomTypeAmbientClip", Clip("Ambience_Night"));
            Set(day, "_nightWeatherAmbientClips", Enum.GetNames(typeof(E_Weather)).Select(n => Clip("Ambience_Night_" + n)).ToArray());
            var w = day._WeatherManager;
            // Four tables, one per current weather. In the first, a roll up to 0.6 gives 0, up to
            // 0.85 gives 1, up to 0.95 gives 2 and up to 1 gives 3. That is 60%, 25%, 10% and 5%,
            // so a roll of 0.9 gives 2.
            Set(w, "_probabilities", new[]
            {
                GameScene.FloatTable((0.6f, 0f), (0.85f, 1f), (0.95f, 2f), (1f, 3f)),
                GameScene.FloatTable((0.4f, 0f), (0.8f, 1f), (0.85f, 2f), (1f, 3f)),
                GameScene.FloatTable((0.5f, 0f), (0.6f, 1f), (0.95f, 2f), (1f, 3f)),
                GameScene.FloatTable((0.3f, 0f), (0.8f, 1f), (0.85f, 2f), (1f, 3f)),
            });
            // Keyed by weather value 0 to 3: fatigue gains are multiplied by 1, 1.1, 1.25 and 1.2,
            // and depression gains below by 1, 1.2, 1.1 and 1.25.
            Set(w, "_fatigueGainMultipliers", GameScene.FloatTable((0f, 1f), (1f, 1.1f), (2f, 1.25f), (3f, 1.2f)));
            Set(w, "_depressionGainMultipliers", GameScene.FloatTable((0f, 1f), (1f, 1.2f), (2f, 1.1f), (3f, 1.25f)));
            // Only weather values 1 and 3 name a water effect; the other two keys map to empty
            // ids.
            Set(w, "_waterEffectsIDs", GameScene.StringTable((0f, ""), (1f, "Weather_RainGivesWater"), (2f, ""), (3f, "Weather_StormGivesWater")));
            Set(w, "_nightFatigueEffectsIDs", GameScene.StringTable((0f, ""), (1f, "Weather_Night_Fatigue_Effects_Rain"), (2f, "Weather_Night_Fatigue_Effects_Drought"), (3f, "Weather_Night_Fatigue_Effects_Storm")));
            Set(w, "_nightDepressionEffectsIDs", GameScene.StringTable((0f, ""), (1f, "Weather_Night_Depression_Effects_Rain"), (2f, "Weather_Night_Depression_Effects_Drought"), (3f, "Weather_Night_Depression_Effects_Storm")));
            // The storm's damage to a camp entity is drawn from between -10 and -5.
            Set(w, "_campEntityDamageDueToStormRange", new Vector2(-10f, -5f));
            Set(w, "_fireOverNightEffectsIDs", GameScene.StringTable((0f, ""), (1f, "Weather_Night_DecreaseFire_Rain"), (2f, "Weather_Night_DecreaseFire_Drought"), (3f, "Weather_Night_DecreaseFire_Storm")));
            var colors = ScriptableObject.CreateInstance<DataFloatToColorTable>();
            // The index of each color becomes its threshold: 0 yellow, 1 blue, 2 orange (1, 0.5,
            // 0), 3 gray.
            Set(colors, "Table", new[] { Color.yellow, Color.blue, new Color(1f, 0.5f, 0f), Color.gray }.Select((c, i) => new DataFloatToColor { ValueThreshold = i, ColorValue = c }).ToList());
            Set(w, "_weatherToColor", colors);
            // The weather button is made with no text and no target, and the same button fills
            // both the button and the icon field.
            var btn = Button(hud, "Weather", null, null, null);
            Set(w, "_weatherBtn", btn);
            Set(w, "_weatherBtnIcon", btn);
            Readout.Add(btn.gameObject, "Now", () => w._WeatherName);

            var go = popup.gameObject;
            Label(go, "Title", "Today's weather");
            Set(popup, "_weatherName", Label(go, "Name", ""));
            Set(popup, "_weatherIcon", Child<UISprite>(go, "Icon"));
            // Fatigue and depression multipliers share one grid, with a sign for a day without
            // multipliers.
            Section(popup, go, "_stateGainMultiplierHolder", "_noStateMultiplier", "No change to fatigue or depression today", "_fatigueGainMultiplier", "_depressionGainMultiplier");
            Section(popup, go, null, "_noWaterGain", "No water from the sky today", "_waterGains");
            Section(popup, go, "_weatherChangeHolder", "_noNightWeatherEffects", "No weather effect tonight", "_weatherFatigueChange", "_weatherDepressionChange", "_weatherFireDecrease");
            // The normal changes have no "none" sign, so Section stops after creating their rows.
            Section(popup, go, "_normalChangeHolder", null, null, "_normalFatigueChange", "_normalDepressionChange", "_normalFireDecrease");
            Section(popup, go, "_campEntityEffectsHolder", "_noSpecialEffect", "No effect on the camp", "_gardenEffect", "_dryerEffect", "_conditionEffects");
            Button(go, "Close", "Close", popup, "Hide");
        }

        // A group of the popup's rows: each label in a row of its own (the popup hides the row), and the "none" sign.
        static void Section(WeatherPopup popup, GameObject go, string grid, string none, string noneText, params string[] labels)
        {
            // The grid's object is named after the grid field or, when that is null, after the
            // first label, with underscores trimmed from both ends; "_waterGains" gives
            // "waterGains".
            var holder = Child<UIGrid>(go, (grid ?? labels[0]).Trim('_'));
            // Sections called without a grid field keep the holder in the scene but do not hand it
            // to the popup.
            if (grid != null) Set(popup, grid, holder);
            // Each label gets its own child, named after the trimmed field, that holds a "Text"
            // label.
            foreach (var l in labels) Set(popup, l, Label(Child(holder.gameObject, l.Trim('_')), "Text", ""));
            if (none == null) return;
            var sign = Child<UISprite>(holder.gameObject, none.Trim('_'));
            Label(sign.gameObject, "Text", noneText);
            Set(popup, none, sign);
        }

        // ---------------- tribute ----------------
        static void Tribute(DayManager day, GameObject hud)
        {
            var t = day._TributeManager;
            var box = Child(hud, "Tribute");
            Label(box, "Title", "Next tribute");
            Set(t, "_tributeHudContainer", box);
            var left = Label(box, "DaysLeft", "");
            Set(t, "_tributeDaysLeftLbl", left);
            // A scale tween on the days-left label, disabled at creation; the tribute manager gets
            // it through "_tributeDaysLeftTween".
            var pulse = left.gameObject.AddComponent<TweenScale>();
            pulse.enabled = false;
            Set(t, "_tributeDaysLeftTween", pulse);
            var item = Child<ItemQuantityDisplay>(box, "Item");
            // The wanted amount is shown as the negated lower bound of the quantity range, so x =
            // -3 reads "x3".
            Readout.Add(item.gameObject, "Wanted", () => string.Format("{0} x{1}", item.AssignedItemId, -item.ItemQuantityRange.x));
            Set(t, "_tributeItemDisplay", item);
            var water = Child<WaterQuantityDisplay>(box, "Water");
            Readout.Add(water.gameObject, "Wanted", () => string.Format("{0} x{1}", water.WaterType, -water.WaterQuantityRange.x));
            Set(t, "_tributeWaterDisplay", water);
            // The tribute box starts hidden.
            box.SetActive(false);
        }

        // ---------------- debug tools ----------------
        // The debug panel with the version label, and the console it shows while open (the Game scene's and the main menu's).
        internal static GameObject DebugPanel(GameObject ui)
        {
            // Builds the panel, its version label and the console readout, and returns the panel.
            var panel = Child(ui, "DebugPanel");
            var version = Child(panel, "Version", typeof(UILabel));
            Set(version.AddComponent<TPGameVersion>(), "_lbl", version.GetComponent<UILabel>());
            // The console is created with a null parent.
            var console = Child<DebugConsole>(null, "DebugConsole");
            // While the console is displayed, the readout shows the header, then the log, then ">
            // " followed by the command typed so far; otherwise it is empty.
            Readout.Add(panel, "Console", () => console.Display ? "Console (type a command ending with ';'):\n" + Get(console, "_log") + "> " + Get(console, "_currentCommand") : "");
            return panel;
        }

        // The debug panel with the version label, the console (F2 in debug mode), the custom battle (Shift+B) and custom
        // dialogue (Shift+D) popups: each shows its first child while open.
        static void DebugTools(Logic logic, GameObject ui)
        {
            // The custom debug tools get the panel built by DebugPanel.
            logic.CustomDebug.DebugPanelGo = DebugPanel(ui);

            var battle = Child<CustomBattlePopup>(ui, "CustomBattlePopup");
            var bw = Child(battle.gameObject, "Window");
            Label(bw, "Title", "Custom battle");
            var ids = Child<UIScrollablePopupList>(bw, "BattleID");
            // Shows at most the first eight battle ids and always ends with ", ...".
            Readout.Add(bw, "Battles", () => "battles: " + string.Join(", ", ids.items.Take(8)) + ", ...");
            Set(battle, "_battleIDList", ids);
            Set(battle, "_battleCharacterIDLists", Enumerable.Range(1, 4).Select(i => Child<UIPopupList>(bw, "Enemy" + i)).ToArray());
            // The popup's buttons are made with no target here and handed to the popup through its
            // fields.
            Set(battle, "_okButton", Button(bw, "Fight", "Fight", null, null));
            Set(battle, "_cancelButton", Button(bw, "Cancel", "Cancel", null, null));

            var dialogue = Child<CustomDialoguePopup>(ui, "CustomDialoguePopup");
            var dw = Child(dialogue.gameObject, "Window");
            Label(dw, "Title", "Custom dialogue");
            Set(dialogue, "_currentPathDisplay", Label(dw, "Path", ""));
            var titles = Child<UIScrollablePopupList>(dw, "Folder");
            // Unlike the battle readout, this lists every title in the current folder.
            Readout.Add(dw, "Choices", () => "in this folder: " + string.Join(", ", titles.items));
            Set(dialogue, "_dialogueIDList", titles);
            // The folder opener is a collider and button created directly rather than through
            // Button, so it has no caption.
            Set(dialogue, "_uiPopupListButton", Child(dw, "FolderOpen", typeof(BoxCollider), typeof(UIButton)).GetComponent<UIButton>());
            Set(dialogue, "_goBackButton", Button(dw, "Back", "Back", null, null));
            Set(dialogue, "_clearButton", Button(dw, "Clear", "Clear", null, null));
            Set(dialogue, "_okButton", Button(dw, "StartDialogue", "Start the dialogue", null, null));
            Set(dialogue, "_cancelButton", Button(dw, "Cancel", "Cancel", null, null));
            Set(dialogue, "_currentActorDisplay", Label(dw, "Actor", ""));
            // The actor choice is a plain popup list, shown next to the current actor label.
            Set(dialogue, "_currentActorUiPopupList", Child<UIPopupList>(dw, "ActorChoice"));
        }
    }
}
