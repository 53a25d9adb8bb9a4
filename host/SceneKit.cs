// The start program's scene kit: what Unity's scene files, prefabs and assets hand the game, made in code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Host
{
    // The build settings: a builder for every scene the game loads.
    public static class Scenes
    {
        // The first scene: the main menu. (From the loading screen, the game would go back to the last scene it loaded, and
        // to a new game's Game scene after a new game, starting it again over the profile's save.)
        public const string First = "MainMenu";

        public static void RegisterAll()
        {
            MenuScenes.Register();
            FightScene.Register();
            GameScene.Register();
            GameOverScene.Register();
        }
    }

    public static class SceneKit
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_game = typeof(TPBehavior).Assembly;

        // ---------------- objects and widgets ----------------
        public static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            foreach (var t in components) go.AddComponent(t);
            return go;
        }

        public static T Child<T>(GameObject parent, string name) where T : Component => (T)Child(parent, name, typeof(T)).GetComponent(typeof(T));

        // The NGUI root every scene's interface hangs from (2D camera with UICamera, root panel).
        public static GameObject UiRoot()
        {
            var root = Child(null, "UI Root", typeof(UIRoot), typeof(UIPanel));
            Child(root, "Camera", typeof(Camera), typeof(UICamera));
            return root;
        }

        public static UILabel Label(GameObject parent, string name, string text)
        {
            var l = Child<UILabel>(parent, name);
            l.text = text;
            return l;
        }

        // A clickable widget carries a collider, as NGUI's raycast needs; a disabled button switches it off.
        static GameObject Clickable(GameObject parent, string name, string caption, params Type[] components)
        {
            var go = Child(parent, name, typeof(BoxCollider));
            foreach (var t in components) go.AddComponent(t);
            if (caption != null) Label(go, "Label", caption);
            return go;
        }

        public static void Wire(List<EventDelegate> list, MonoBehaviour target, string method)
        {
            if (target != null) list.Add(new EventDelegate(target, method));
        }

        public static UIButton Button(GameObject parent, string name, string caption, MonoBehaviour target, string method)
        {
            var b = Clickable(parent, name, caption, typeof(UIButton)).GetComponent<UIButton>();
            Wire(b.onClick, target, method);
            return b;
        }

        public static UIToggle Toggle(GameObject parent, string name, string caption, MonoBehaviour target, string method, int group = 0)
        {
            var t = Clickable(parent, name, caption, typeof(UIToggle)).GetComponent<UIToggle>();
            t.group = group;
            Wire(t.onChange, target, method);
            return t;
        }

        public static UISlider Slider(GameObject parent, string name, MonoBehaviour target, string method)
        {
            var s = Clickable(parent, name, null, typeof(UISlider)).GetComponent<UISlider>();
            Wire(s.onChange, target, method);
            return s;
        }

        public static UIInput Input(GameObject parent, string name, MonoBehaviour target, string onChange, string onSubmit)
        {
            var i = Clickable(parent, name, null, typeof(UIInput)).GetComponent<UIInput>();
            i.label = Label(i.gameObject, "Text", "");
            Wire(i.onChange, target, onChange);
            Wire(i.onSubmit, target, onSubmit);
            return i;
        }

        // A page shown and hidden by its animator (TPAnimatedDisplay): it starts hidden.
        public static T Page<T>(GameObject parent, string name) where T : Component
        {
            var go = Animated(parent, name);
            return (T)go.AddComponent(typeof(T));
        }

        public static GameObject Animated(GameObject parent, string name)
        {
            var go = Child(parent, name, typeof(UIPanel), typeof(ShowHideAnimator));
            var anim = go.GetComponent<Animator>();
            anim.runtimeAnimatorController = new RuntimeAnimatorController { name = name + "Controller" };
            anim.Play(ShowHideAnimator.Hidden);
            go.GetComponent<UIPanel>().alpha = 0f;
            return go;
        }

        // A popup faded in and out by its TweenAlpha (FadingPopup): it starts transparent and closes with Escape.
        public static T Popup<T>(GameObject parent, string name) where T : Component
        {
            var go = Child(parent, name, typeof(UIPanel));
            go.GetComponent<UIPanel>().alpha = 0f;
            var popup = (T)go.AddComponent(typeof(T));
            var tween = go.GetComponent<TweenAlpha>();
            tween.from = 0f;
            tween.to = 1f;
            tween.duration = 0.2f;
            tween.enabled = false;
            Set(popup, "CloseOnEscapeKeyDown", true);
            return popup;
        }

        // The full-screen overlay behind popups and fades (TPOverlay): a sprite with a blocking collider under a panel.
        public static TPOverlay Overlay(GameObject uiRoot)
        {
            var panel = Child(uiRoot, "OverlayPanel", typeof(UIPanel));
            var go = Child(panel, "Overlay", typeof(UISprite), typeof(BoxCollider));
            go.GetComponent<UISprite>().alpha = 0f;
            go.GetComponent<BoxCollider>().enabled = false;
            return go.AddComponent<TPOverlay>();
        }

        // Plays the serializer: sets a field (public or not) declared on the object's class or a base class.
        public static T Set<T>(T obj, string field, object value)
        {
            for (var t = obj.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, Fields);
                if (f == null) continue;
                f.SetValue(obj, value);
                return obj;
            }
            throw new MissingFieldException(obj.GetType().Name, field);
        }

        // ---------------- placeholders ----------------
        static bool IsSingleton(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(TPSingleton<>)) return true;
            return false;
        }

        static IEnumerable<FieldInfo> SerializedObjectFields(Type type)
        {
            for (var t = type; t != null && t.Assembly == s_game; t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (typeof(Object).IsAssignableFrom(f.FieldType) && !f.IsNotSerialized && !f.IsInitOnly
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        yield return f;
        }

        // Gives each null serialized reference of the game's components in the scene a blank object of the field's type:
        // a child object carrying the component (one scene-wide instance for TPSingleton types), a child GameObject,
        // or a new asset. The placeholders' own references are filled too, two levels deep.
        public static void FillPlaceholders(Scene scene)
        {
            var singletons = new Dictionary<Type, Component>();
            var work = new List<(MonoBehaviour mb, int depth)>();
            foreach (var root in scene.GetRootGameObjects())
                foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    work.Add((mb, 0));
                    if (IsSingleton(mb.GetType())) singletons.TryAdd(mb.GetType(), mb);
                }
            for (int i = 0; i < work.Count; i++)
            {
                var (mb, depth) = work[i];
                if (mb.GetType().Assembly != s_game || depth > 2) continue;
                foreach (var f in SerializedObjectFields(mb.GetType()))
                {
                    if ((Object)f.GetValue(mb)) continue;
                    var ph = Placeholder(f.FieldType, mb.gameObject, f.Name.TrimStart('_'), singletons);
                    if (ph is null) continue;
                    f.SetValue(mb, ph);
                    if (ph is Component c)
                        foreach (var n in c.GetComponents<MonoBehaviour>())
                            if (!work.Exists(w => w.mb == n)) work.Add((n, depth + 1));
                }
            }
        }

        static Object Placeholder(Type t, GameObject owner, string name, Dictionary<Type, Component> singletons)
        {
            if (t.IsAbstract || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
            if (t == typeof(GameObject)) return Child(owner, name);
            if (t == typeof(Transform)) return Child(owner, name).transform;
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (!IsSingleton(t)) return Child(owner, name, t).GetComponent(t);
                if (!singletons.TryGetValue(t, out var s)) singletons[t] = s = Child(null, t.Name, t).GetComponent(t);
                return s;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return ScriptableObject.CreateInstance(t);
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var o = (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }
    }

    // The scene's Show/Hide animator controller in plainest form: the "Show" trigger leads to the state "Displayed", "Hide"
    // to "Hidden" (what TPAnimatedDisplay waits for); the page's panel is opaque while displayed, `inverse` the other way.
    [RequireComponent(typeof(Animator))]
    public class ShowHideAnimator : MonoBehaviour
    {
        public const string Displayed = "Displayed", Hidden = "Hidden";
        public UIRect inverse;

        void Update()
        {
            var anim = GetComponent<Animator>();
            if (anim.GetBool("Show")) { anim.ResetTrigger("Show"); anim.Play(Displayed); }
            else if (anim.GetBool("Hide")) { anim.ResetTrigger("Hide"); anim.Play(Hidden); }
            bool shown = anim.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash(Displayed);
            GetComponent<UIPanel>().alpha = shown ? 1f : 0f;
            if (inverse != null) inverse.alpha = shown ? 0f : 1f;
        }
    }

    // An animation event: calls a method of a behaviour when a clip of that length has played (e.g. the credits roll).
    public class TimedEvent : MonoBehaviour
    {
        public float seconds;
        public MonoBehaviour target;
        public string method;

        IEnumerator Start()
        {
            yield return new WaitForSeconds(seconds);
            if (target != null) target.gameObject.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
    }

    // Assets shared by several scenes, made once (and again after EngineLoop.Reset destroyed them).
    public static class GameAssets
    {
        static DifficultySettings s_difficulty;

        // The DifficultySettings asset: the same list of effects for every difficulty's new game, no difficulty trait,
        // and modifiers for easy/normal/hard (normal = no change).
        public static DifficultySettings Difficulty
        {
            get
            {
                if (s_difficulty) return s_difficulty;
                s_difficulty = ScriptableObject.CreateInstance<DifficultySettings>();
                s_difficulty.name = "DifficultySettings";
                var mods = new List<DifficultyModifier>
                {
                    Modifier(E_DifficultyModifierID.DehydrationChance, 0.75f, 1f, 1.25f),
                    Modifier(E_DifficultyModifierID.DiseaseChanceMultiplier, 0.75f, 1f, 1.25f),
                    Modifier(E_DifficultyModifierID.ItemGainMultiplier, 1.25f, 1f, 0.75f),
                    Modifier(E_DifficultyModifierID.EntityConditionLossMultiplier, 0.75f, 1f, 1.25f),
                    Modifier(E_DifficultyModifierID.AnimosityGainMultiplier, 0.75f, 1f, 1.25f),
                };
                SceneKit.Set(s_difficulty, "_modifiers", mods);
                SceneKit.Set(s_difficulty, "_newGameEffectsListIds", new[] { "NewGameEffects", "NewGameEffects", "NewGameEffects" });
                SceneKit.Set(s_difficulty, "_characterTrait", new[] { "", "", "" });
                return s_difficulty;
            }
        }

        static DifficultyModifier Modifier(E_DifficultyModifierID id, params float[] values)
        {
            var m = new DifficultyModifier();
            SceneKit.Set(m, "_id", id);
            SceneKit.Set(m, "_values", values);
            return m;
        }
    }
}
