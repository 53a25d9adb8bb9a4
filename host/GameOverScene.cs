// The GameOver scene (loaded by Logic.GameOver_Coroutine): GameOverManager with its BadEndPopup and CharactersEndingPopup,
// the end videos as blank movies that end, and the face prefabs the ending popup shows. The GameOverSave.dis it reads is
// written in the Game scene; the dev scenes "GameOver:BadEnd|GoodEnd|NeutralEnd" write a sample one first (as
// SaveManager.SaveGameOver writes it) and then load GameOver, to run the scene on its own.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using static Host.SceneKit;

namespace Host
{
    public static class GameOverScene
    {
        public static float EndVideoSeconds = 4f;

        // The game's characters, each with a face prefab under Prefabs/Interface/Dialogues/Faces/{id}/{id}_Neutral.
        public static readonly string[] Characters =
        {
            "Eirik", "Blodeuwedd", "Moira", "Kari", "Yaghoub", "Parvaneh", "LadyTomoe", "Eustache", "Angelico", "Shanaw",
            "Cisse", "Gudrun", "Solveig", "Knut", "Egill", "Njall", "Gwendolen", "Grim", "Bjorn",
        };

        public static void Register()
        {
            EngineLoop.RegisterScene("GameOver", Build);
            foreach (var type in new[] { E_GameOverType.BadEnd, E_GameOverType.GoodEnd, E_GameOverType.NeutralEnd })
                EngineLoop.RegisterScene("GameOver:" + type, () =>
                {
                    WriteSave(Sample(type));
                    SceneManager.LoadScene("GameOver");
                });
        }

        // What SaveManager.SaveGameOver writes (it reads the infos from Logic, which only the Game scene has).
        public static void WriteSave(DataGameOverInfos infos)
        {
            string prefix = SaveManager.GetGameOverSavePrefix();
            ES2.Save(infos, prefix + "GameOverInfos");
            SaveManager.SaveVersion(prefix);
        }

        // A sample end on day 25: Eirik and Blodeuwedd alive, Kari dead of fatigue; a bad end is Bjorn's fight.
        public static DataGameOverInfos Sample(E_GameOverType type)
        {
            var infos = type == E_GameOverType.BadEnd ? DataGameOverInfos.CreateBadGameOverInfos(25, DataGameOverInfos.__BADENDINGCAUSE_BJORNFIGHT)
                                                       : DataGameOverInfos.CreateGoodGameOverInfos(25, type == E_GameOverType.NeutralEnd);
            infos.CharactersSavedData = new Dictionary<string, SavedData_Character>
            {
                ["Eirik"] = Character(Color.red, true, 25, 1, ""),
                ["Blodeuwedd"] = Character(Color.blue, false, 25, 0, ""),
                ["Kari"] = Character(Color.green, false, 12, 0, "Fatigue"),
            };
            return infos;
        }

        static SavedData_Character Character(Color color, bool male, int days, int ending, string deathCause)
        {
            var c = new SavedData_Character();
            c.Statistics.Color = color;
            c.Statistics.Male = male;
            c.Statistics.DaysSurvived = days;
            c.Statistics.EndingIndex = ending;
            c.Statistics.DeathCause = deathCause;
            c.Statistics.TotalStateIncrease = new Dictionary<string, float>();
            c.Statistics.MaxStateValue = new Dictionary<string, float>();
            return c;
        }

        public static void Build()
        {
            foreach (var id in Characters) RegisterFace(id);
            var ui = UiRoot();
            Overlay(ui);
            Audio();

            // Steam's achievements (internal to the game): without a running Steam client they unlock nothing.
            Child(null, "SteamStatsAndAchievements", typeof(GameOverManager).Assembly.GetType("SteamStatsAndAchievements"));
            var manager = Child<GameOverManager>(null, "GameOverManager");
            Set(manager, "_difficultySettings", GameAssets.Difficulty);
            Set(manager, "_badEndBgSprite", new Sprite { name = "BadEndBackground" });
            Set(manager, "_goodEndBgSprite", new Sprite { name = "GoodEndBackground" });
            Set(manager, "_background", Child<UI2DSprite>(ui, "Background"));
            Set(manager, "_videoPlayerHolder", Child(ui, "Videos"));
            Set(manager, "_goodEndVideoPlayerPrefab", Video("GoodEndVideo"));
            Set(manager, "_neutralEndSecondVideoPlayerPrefab", Video("NeutralEndSecondVideo"));

            var infos = Child<UIGrid>(ui, "Infos");
            Set(manager, "_infosHolder", infos);
            Set(manager, "_ironManBadEndInfos", Label(infos.gameObject, "IronManInfos", "Iron Man: this profile's saves are gone.").gameObject);
            var buyHolder = Child(infos.gameObject, "BuyGameHolder");
            var buy = Child(buyHolder, "BuyGame");
            Button(buy, "BuyGame", "Buy the game", manager, "OnBuyGameBtnClicked");
            Set(manager, "_buyGameHolderHolder", buyHolder);
            Set(manager, "_buyGameHolder", buy);

            // Bad end: "You survived X days" and the cause.
            var bad = Popup<BadEndPopup>(ui, "BadEndPopup");
            var days = Child<UITable>(bad.gameObject, "DaysSurvived");
            Set(bad, "_daySurvivedDisplayHolder", days);
            Set(bad, "_daySurvivedLabelPart1", Label(days.gameObject, "Part1", ""));
            Set(bad, "_daySurvivedDisplay", Label(days.gameObject, "Days", ""));
            Set(bad, "_daySurvivedLabelPart2", Label(days.gameObject, "Part2", ""));
            Set(bad, "_badEndDescriptionDisplay", Label(bad.gameObject, "Description", ""));
            Button(bad.gameObject, "Continue", "Continue", bad, "Hide");
            Set(manager, "_badEndPopup", bad);

            Set(manager, "_charactersEndingPopup", EndingPopup(ui));
            FillPlaceholders(ui.scene);
        }

        // The settings and the sound manager with its two playlists (the general one and the end popup's).
        public static SoundManager Audio()
        {
            var settings = Child<SettingsManager>(null, "SettingsManager");
            Set(settings, "_dleSpeedMultRange", new Vector2(0.5f, 2f));
            Set(settings, "_battleFeedbacksSpeedMultRange", new Vector2(0.5f, 2f));
            Set(settings, "_sequenceSpeedMultRange", new Vector2(0.1f, 1f));
            Set(settings, "_scrollSpeedMultRange", new Vector2(0.1f, 1f));
            var sound = Child<SoundManager>(null, "SoundManager");
            sound.MusicAudioSources = new[] { Child<AudioSource>(sound.gameObject, "Music"), Child<AudioSource>(sound.gameObject, "EndPopupMusic") };
            return sound;
        }

        // The characters' endings: a bio page and a stats page side by side, slid by the tabs; arrows change the character.
        static CharactersEndingPopup EndingPopup(GameObject ui)
        {
            var p = Popup<CharactersEndingPopup>(ui, "CharactersEndingPopup");
            var go = p.gameObject;
            Set(p, "_titleBar", Child<UI2DSprite>(go, "TitleBar"));
            Set(p, "_titleBarSprites", new[] { new Sprite { name = "BadEndTitle" }, new Sprite { name = "GoodEndTitle" }, new Sprite { name = "NeutralEndTitle" } });
            Set(p, "_titleDisplay", Label(go, "Title", ""));
            Set(p, "_secondaryTitleDisplay", Label(go, "SecondaryTitle", ""));
            Set(p, "_characterPortraitRoot", Child(go, "Portrait"));
            Set(p, "_deadColor", Color.gray);
            var pages = Child(go, "Pages");
            Set(p, "_pagesHolder", pages.transform);

            var bio = Page(pages, "BioPage", 0f);
            Set(p, "_bioPage", bio);
            Set(p, "_bioCharacterNameDisplay", Label(bio, "Name", ""));
            Set(p, "_bioCharacterNameDisplayBg", Child<UI2DSprite>(bio, "NameBg"));
            Set(p, "_bioText", Label(bio, "Bio", ""));

            var stats = Page(pages, "StatsPage", 1000f);
            Set(p, "_statsPage", stats);
            Set(p, "_statsCharacterNameDisplay", Label(stats, "Name", ""));
            Set(p, "_statsCharacterNameDisplayBg", Child<UI2DSprite>(stats, "NameBg"));
            var table = Child<UITable>(stats, "Stats");
            Set(p, "_statsHolder", table);
            for (int i = 0; i < 12; i++) IntStat(table.gameObject, "Stat" + i);
            for (int i = 0; i < 7; i++)
            {
                var multi = Child<CharacterMultipleFloatStatisticsDisplay>(table.gameObject, "Stats" + i);
                Set(multi, "_stateNameDisplay", Label(multi.gameObject, "Name", ""));
                IntStat(Child(multi.gameObject, "Children"), "Child");
            }

            Set(p, "_bioTab", Tab(go, "BioTab", "Bio", p, bio, 6));
            Set(p, "_statsTab", Tab(go, "StatsTab", "Stats", p, stats, 6));
            Button(go, "Previous", "<", p, "PreviousCharacter");
            Button(go, "Next", ">", p, "NextCharacter");
            Button(go, "Continue", "Continue", p, "Hide");
            return p;
        }

        static void IntStat(GameObject parent, string name)
        {
            var s = Child<CharacterIntStatisticDisplay>(parent, name);
            Set(s, "_stateNameDisplay", Label(s.gameObject, "Name", ""));
            Set(s, "_valueDisplay", Label(s.gameObject, "Value", ""));
            var rank = Child(s.gameObject, "Ranking");
            Set(s, "_rankingHolder", rank);
            Set(s, "_rankingDisplay", Label(rank, "Rank", ""));
        }

        static GameObject Page(GameObject pages, string name, float x)
        {
            var page = Child(pages, name, typeof(UIPanel), typeof(ClippedPage));
            page.transform.localPosition = new Vector3(x, 0f, 0f);
            return page;
        }

        // A page tab: a button (disabled while its page shows) and a toggle whose change slides to its page.
        static UIButton Tab(GameObject parent, string name, string caption, CharactersEndingPopup popup, GameObject page, int group)
        {
            var tab = Button(parent, name, caption, null, null);
            var toggle = tab.gameObject.AddComponent<UIToggle>();
            toggle.group = group;
            toggle.onChange.Add(new EventDelegate(() => popup.MoveToPage(page.transform, tab)));
            return tab;
        }

        // An end video prefab: a MovieTexturePlayer over a blank movie of EndVideoSeconds (Escape skips it).
        static MovieTexturePlayer Video(string name)
        {
            var go = EngineLoop.CreateAsset(name);
            go.AddComponent<UITexture>();
            go.AddComponent<AudioSource>();
            go.AddComponent<BlankMovie>().seconds = EndVideoSeconds;
            var player = go.AddComponent<MovieTexturePlayer>();
            Set(player, "_movieTextureHolder", go.GetComponent<UITexture>());
            Set(player, "_playOnStart", false);
            Set(player, "_stopOnEscapeKey", true);
            return player;
        }

        // A character's neutral face with the parts the expression animator stops (mouth animation, eyebrows, blinking
        // eyes): made blank, or completed if the Game scene registered a simpler one.
        internal static void RegisterFace(string id)
        {
            string path = "Prefabs/Interface/Dialogues/Faces/" + id + "/" + id + "_Neutral";
            var face = Resources.Load(path) as GameObject;
            if (face == null)
            {
                face = EngineLoop.CreateAsset(id + "_Neutral");
                face.AddComponent<UI2DSprite>().sprite2D = new Sprite { name = id + "_Face" };
                Caption.On(face, "Face", "(" + id + "'s face)");
                EngineLoop.RegisterResource(path, face);
            }
            var anim = face.GetComponent<DialogExpressionAnim>() ?? face.AddComponent<DialogExpressionAnim>();
            if (face.GetComponent<Animator>() == null) face.AddComponent<Animator>();
            var mouth = (UI2DSprite)Get(anim, "_mouth2dSprt");
            if (mouth == null)
            {
                mouth = EngineLoop.CreateAsset("Mouth", face.transform).AddComponent<UI2DSprite>();
                mouth.sprite2D = new Sprite { name = id + "_Mouth" };
                Set(anim, "_mouth2dSprt", mouth);
            }
            if ((Object)Get(anim, "_mouthAnimation") == null) Set(anim, "_mouthAnimation", mouth.gameObject.AddComponent<UI2DSpriteAnimation>());
            if ((Object)Get(anim, "_eyebrowsAnimator") == null) Set(anim, "_eyebrowsAnimator", EngineLoop.CreateAsset("Eyebrows", face.transform).AddComponent<Animator>());
            if (face.GetComponentInChildren<EyesBlink>() == null)
            {
                var eyes = EngineLoop.CreateAsset("Eyes", face.transform);
                eyes.AddComponent<UI2DSprite>();
                var blink = eyes.AddComponent<EyesBlink>();
                Set(blink, "_sprites", new[] { new Sprite { name = id + "_EyesOpen" }, new Sprite { name = id + "_EyesClosed" } });
                Set(blink, "_blinksDelayRange", new Vector2(2f, 5f));
                Set(blink, "_blinksDurationRange", new Vector2(0.1f, 0.2f));
            }
        }

        static object Get(object obj, string field)
            => obj.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(obj);
    }

    // The movie clip of an end video prefab, given to its UITexture when the prefab is instantiated.
    public class BlankMovie : MonoBehaviour
    {
        public float seconds = 1f;

        void Awake() => GetComponent<UITexture>().mainTexture = new MovieTexture(seconds) { name = name + "Movie" };
    }

    // The clipping of a page under a sliding holder: the page shows only while the holder has slid it into view.
    public class ClippedPage : MonoBehaviour
    {
        void Update()
        {
            var offset = transform.parent.localPosition + transform.localPosition;
            GetComponent<UIPanel>().alpha = offset.sqrMagnitude < 1f ? 1f : 0f;
        }
    }
}
