// The start program: does the engine's part for the game. It registers the scenes, loads the first one, runs the player
// loop and feeds it the player's input, one command a line, from standard input or from a file named as argument:
//   key <KeyCode>[+<KeyCode>] the key (or keys together, e.g. LeftShift+B) is pressed for one frame
//   click [<button>]         a mouse click on the button (by name, Parent/name, handler or caption; an OnGUI button by its
//                            text, an OnGUI text field by its control name); alone: on nothing
//   rclick <button>          the same with the right mouse button (picks a character up to drop it on a slot)
//   drag <from> <to>         a left-button drag from one control onto another (a character onto a slot, a ration, food)
//   type <text>              typed into the selected input field (or the focused OnGUI text field, else the debug console's)
//   set <control> <value>    a slider's value (0..1), a toggle's (on/off), a popup list's or an input's
//   wait <seconds>           game time passes
//   show                     what the screen shows: the visible labels, then the controls with their state
//   quit                     the application quits
// A few frames run after each command so that the game reacts. `--scene <name>` starts in another scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = Scenes.First, file = null;
            for (int i = 0; i < args.Length; i++)
                if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
                else file = args[i];
            TextReader input = file != null ? File.OpenText(file) : Console.In;
            bool echo = file != null || Console.IsInputRedirected;
            Scenes.RegisterAll();
            var player = new Player(Console.Out);
            player.Start(scene);
            for (string line; (line = input.ReadLine()) != null;)
            {
                if (echo) Console.WriteLine("> " + line);
                if (!player.Do(line)) break;
            }
            return 0;
        }
    }

    // The player at the keyboard and mouse, and the engine's frame (the player loop, then OnGUI).
    public class Player
    {
        public static int FramesPerCommand = 10;
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<Type, MethodInfo> s_onGui = new();
        static readonly Regex s_markup = new(@"\[(?:-|[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|/?[bicus]|/?sub|/?sup|url=[^\]]*|/url)\]");
        readonly TextWriter _out;
        string _scene;

        public Player(TextWriter output) { _out = output; }

        public void Start(string scene)
        {
            SceneManager.LoadScene(scene);
            Run(2f);
        }

        // Runs one command line; false when the session is over (quit, or the game quit).
        public bool Do(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            switch (cmd.ToLowerInvariant())
            {
                case "key":
                    var keys = arg.Split('+');
                    if (keys.All(k => Enum.TryParse(k, true, out KeyCode _))) foreach (var k in keys) EngineLoop.PressKey(Enum.Parse<KeyCode>(k, true));
                    else _out.WriteLine("no such key: " + arg);
                    break;
                case "click": Click(arg); break;
                case "rclick": UICamera.currentTouchID = -2; Click(arg); UICamera.currentTouchID = -1; break;
                case "drag": Drag(arg); break;
                case "type": TypeText(arg); break;
                case "set": SetValue(arg); break;
                case "wait":
                    if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float s)) Run(s);
                    else _out.WriteLine("wait <seconds>");
                    return !Quitted();
                case "show": Show(); return true;
                case "quit":
                    Application.Quit();
                    Frame();
                    return false;
                default:
                    _out.WriteLine("unknown command " + cmd + " (key, click, rclick, drag, type, set, wait, show, quit)");
                    return true;
            }
            for (int i = 0; i < FramesPerCommand && !EngineLoop.QuitRequested; i++) Frame();
            return !Quitted();
        }

        bool Quitted()
        {
            if (EngineLoop.QuitRequested) _out.WriteLine("[the application quit]");
            return EngineLoop.QuitRequested;
        }

        // ---------------- frames ----------------
        public void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / EngineLoop.FrameStep - 1e-4);
            for (int i = 0; i < n && !EngineLoop.QuitRequested; i++) Frame();
        }

        public void Frame()
        {
            EngineLoop.Frame();
            foreach (var mb in Object.FindObjectsOfType<MonoBehaviour>())
            {
                var m = OnGui(mb.GetType());
                if (m == null || !mb.isActiveAndEnabled) continue;
                try { m.Invoke(mb, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
            string scene = SceneManager.GetActiveScene().name;
            if (scene != _scene) _out.WriteLine("[scene " + (_scene = scene) + "]");
        }

        static MethodInfo OnGui(Type t)
        {
            if (!s_onGui.TryGetValue(t, out var m)) s_onGui[t] = m = t.GetMethod("OnGUI", Inst, null, Type.EmptyTypes, null);
            return m;
        }

        // ---------------- finding what is on screen ----------------
        static IEnumerable<GameObject> Controls() => Object.FindObjectsOfType<MonoBehaviour>()
            .Where(m => m is UIButton || m is UIToggle || m is UIProgressBar || m is UIInput || m is UIPopupList)
            .Select(m => m.gameObject).Distinct();

        // Active, and no panel or widget on the way up is transparent.
        public static bool Visible(GameObject go)
        {
            if (!go.activeInHierarchy) return false;
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var r in t.GetComponents<UIRect>())
                    if (r.alpha < 0.01f) return false;
            return true;
        }

        static bool Enabled(GameObject go)
        {
            var c = go.GetComponent<Collider>();
            var c2 = go.GetComponent<Collider2D>();
            return (c == null || c.enabled) && (c2 == null || c2.enabled);
        }

        static bool IsUnder(GameObject go, GameObject parent)
        {
            for (var t = go.transform; t != null; t = t.parent) if (t.gameObject == parent) return true;
            return false;
        }

        static bool IsPopup(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(TweeningPopup<>)) return true;
            return false;
        }

        // What stops a click from reaching the control: an open popup it is not on, or the overlay of a fade.
        static string Blocker(GameObject go)
        {
            var popups = Object.FindObjectsOfType<MonoBehaviour>()
                .Where(m => IsPopup(m.GetType()) && (bool)m.GetType().GetProperty("_Visible").GetValue(m)).ToList();
            if (popups.Count > 0) return popups.Any(p => IsUnder(go, p.gameObject)) ? null : "the popup " + popups[^1].name + " is open";
            var overlay = Object.FindObjectOfType<TPOverlay>();
            var col = overlay != null ? overlay.GetComponent<Collider>() : null;
            return col != null && col.enabled ? "the screen overlay is up (a fade or a popup)" : null;
        }

        static string Path(GameObject go)
        {
            string p = go.name;
            for (var t = go.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
            return p;
        }

        static IEnumerable<string> Handlers(GameObject go)
        {
            var lists = new List<List<EventDelegate>>();
            foreach (var b in go.GetComponents<UIButton>()) lists.Add(b.onClick);
            foreach (var t in go.GetComponents<UIToggle>()) lists.Add(t.onChange);
            foreach (var s in go.GetComponents<UIProgressBar>()) lists.Add(s.onChange);
            foreach (var i in go.GetComponents<UIInput>()) { lists.Add(i.onChange); lists.Add(i.onSubmit); }
            foreach (var p in go.GetComponents<UIPopupList>()) lists.Add(p.onChange);
            foreach (var list in lists)
                foreach (var d in list)
                    if (d != null && d.target != null) yield return d.target.GetType().Name + "." + d.methodName;
        }

        static bool Matches(GameObject go, string name)
        {
            var cmp = StringComparison.OrdinalIgnoreCase;
            return go.name.Equals(name, cmp) || Path(go).EndsWith("/" + name, cmp)
                || Handlers(go).Any(h => h.Equals(name, cmp) || h.EndsWith("." + name, cmp))
                || go.GetComponentsInChildren<UILabel>().Any(l => s_markup.Replace(l.text, "").Equals(name, cmp));
        }

        // The visible, reachable control of that name or handler (the first if several), or null with the reason said
        // (nothing is said when no control has that name and `quiet`).
        GameObject Find(string name, bool quiet = false)
        {
            var matches = Controls().Where(g => Matches(g, name)).ToList();
            var visible = matches.Where(Visible).ToList();
            var reachable = visible.Where(g => Blocker(g) == null).ToList();
            if (reachable.Count > 1) _out.WriteLine("(" + reachable.Count + " controls match; using " + Path(reachable[0]) + ")");
            if (reachable.Count > 0) return reachable[0];
            if (matches.Count == 0) { if (!quiet) _out.WriteLine("no control named " + name); }
            else if (visible.Count == 0) _out.WriteLine(name + " is not on screen");
            else _out.WriteLine("refused: " + Blocker(visible[0]));
            return null;
        }

        // ---------------- commands ----------------
        void Click(string name)
        {
            EngineLoop.PressMouseButton(0);
            if (name.Length == 0) return;
            bool gui = Object.FindObjectsOfType<MonoBehaviour>().Any(m => m.isActiveAndEnabled && OnGui(m.GetType()) != null);
            var go = Find(name, gui);
            if (go == null)
            {
                if (!gui || Controls().Any(g => Matches(g, name) && Visible(g))) return;
                GUI.pressedButton = GUI.clickedField = name;
                Frame();
                _out.WriteLine(GUI.pressedButton == null ? "pressed the GUI button " + name
                    : GUI.clickedField == null ? "clicked the GUI field " + name : "no button or field named " + name);
                GUI.pressedButton = GUI.clickedField = null;
                return;
            }
            if (!Enabled(go)) { _out.WriteLine("refused: " + go.name + " is disabled"); return; }
            UICamera.Notify(go, "OnClick", null);
        }

        // NGUI's events for a drag: the press, the drag's start and a move (up and to the right), the target under the mouse,
        // the drag's end, the release. Names may hold spaces: the dragged control is the longest start of the line naming one
        // on screen; the target may show only once the drag has started (camp slots) or lie outside an open popup.
        void Drag(string arg)
        {
            var (from, to) = Enumerable.Range(1, Math.Max(0, arg.Length - 2)).Reverse().Where(i => arg[i] == ' ')
                .Select(i => (arg.Substring(0, i), arg.Substring(i + 1))).FirstOrDefault(s => Controls().Any(g => Matches(g, s.Item1) && Visible(g)));
            if (from == null) { _out.WriteLine("drag <from> <to>: nothing on screen to drag in " + arg); return; }
            var go = Find(from);
            if (go == null) return;
            if (!Enabled(go)) { _out.WriteLine("refused: " + go.name + " is disabled"); return; }
            EngineLoop.PressMouseButton(0);
            UICamera.Notify(go, "OnPress", true);
            UICamera.Notify(go, "OnDragStart", null);
            UICamera.Notify(go, "OnDrag", new Vector2(4f, 3f));
            Frame();
            var target = Controls().FirstOrDefault(g => Matches(g, to) && Visible(g) && Enabled(g));
            if (target != null) UICamera.Notify(target, "OnDragOver", go);
            else _out.WriteLine(to + " is not on screen: dropped on nothing");
            // At the release the mouse is over the target, whatever the game's hover handlers notified meanwhile.
            if (target != null) UICamera.hoveredObject = target;
            UICamera.currentTouch = new UICamera.MouseOrTouch { current = target, last = target, pressed = go };
            UICamera.Notify(go, "OnDragEnd", null);
            UICamera.Notify(go, "OnPress", false);
            UICamera.currentTouch = null;
        }

        void TypeText(string text)
        {
            var sel = UICamera.selectedObject;
            var input = sel != null && Visible(sel) ? sel.GetComponent<UIInput>() : null;
            if (input == null)
            {
                var inputs = Object.FindObjectsOfType<UIInput>().Where(i => Visible(i.gameObject) && Blocker(i.gameObject) == null).ToList();
                if (inputs.Count != 1 && Object.FindObjectsOfType<MonoBehaviour>().Any(m => m.isActiveAndEnabled && OnGui(m.GetType()) != null))
                {
                    // Into the focused OnGUI field; with none, a click first on the unnamed one (the debug console's).
                    if (GUI.focusedField == null) GUI.clickedField = "";
                    EngineLoop.TypeText(text);
                    Frame();
                    if (GUI.focusedField == null) _out.WriteLine("no input field selected");
                    GUI.clickedField = null;
                    return;
                }
                if (inputs.Count != 1) { _out.WriteLine("no input field selected"); return; }
                input = inputs[0];
            }
            UICamera.selectedObject = input.gameObject;
            EngineLoop.TypeText(text);
            input.value += text;
        }

        void SetValue(string arg)
        {
            int sp = arg.LastIndexOf(' ');
            if (sp < 0) { _out.WriteLine("set <control> <value>"); return; }
            string value = arg.Substring(sp + 1);
            var go = Find(arg.Substring(0, sp));
            if (go == null) return;
            if (!Enabled(go)) { _out.WriteLine("refused: " + go.name + " is disabled"); return; }
            var slider = go.GetComponent<UIProgressBar>();
            var toggle = go.GetComponent<UIToggle>();
            var list = go.GetComponent<UIPopupList>();
            var input = go.GetComponent<UIInput>();
            if (slider != null && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) slider.value = f;
            else if (toggle != null) toggle.value = value is "on" or "true" or "1";
            else if (list != null) list.value = value;
            else if (input != null) input.value = value;
            else _out.WriteLine("can't set " + go.name + " to " + value);
        }

        public void Show()
        {
            _out.WriteLine("== " + string.Join(" + ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name)) + " ==");
            var controls = Controls().Where(Visible).ToList();
            foreach (var l in Object.FindObjectsOfType<UILabel>())
                if (l.enabled && l.text.Length > 0 && Visible(l.gameObject) && !controls.Any(c => IsUnder(l.gameObject, c)))
                    _out.WriteLine("  " + l.name + ": " + s_markup.Replace(l.text, ""));
            foreach (var t in Object.FindObjectsOfType<UITexture>())
                if (t.enabled && t.mainTexture is MovieTexture movie && movie.isPlaying && Visible(t.gameObject))
                    _out.WriteLine("  (the movie " + movie.name + " is playing)");
            foreach (var c in controls)
            {
                string caption = string.Join(" | ", c.GetComponentsInChildren<UILabel>().Where(l => l.enabled && l.text.Length > 0 && Visible(l.gameObject)).Select(l => s_markup.Replace(l.text, "")));
                string state = "";
                var toggle = c.GetComponent<UIToggle>();
                var slider = c.GetComponent<UIProgressBar>();
                var input = c.GetComponent<UIInput>();
                var list = c.GetComponent<UIPopupList>();
                if (toggle != null) state += toggle.value ? " [on]" : " [off]";
                if (slider != null) state += " = " + slider.value.ToString("0.00", CultureInfo.InvariantCulture);
                if (input != null) state += " = \"" + input.value + "\"";
                if (list != null) state += " = " + list.value;
                if (!Enabled(c)) state += " (disabled)";
                else if (Blocker(c) != null) state += " (unreachable)";
                string handlers = string.Join(", ", Handlers(c));
                _out.WriteLine("  [" + c.name + "]" + (caption.Length > 0 ? " \"" + caption + "\"" : "") + state + (handlers.Length > 0 ? "  -> " + handlers : ""));
            }
            if (Object.FindObjectsOfType<MonoBehaviour>().Any(m => m.isActiveAndEnabled && OnGui(m.GetType()) != null))
                _out.WriteLine("  (an OnGUI box is drawn: click its buttons by their text, its fields by their name)");
        }
    }
}
