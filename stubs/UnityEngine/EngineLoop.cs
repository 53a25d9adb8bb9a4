// Stand-in for the Unity engine: the player loop that the start program and the tests drive, plus the
// engine's object lifecycle (Awake/OnEnable/Start/OnDisable/OnDestroy), coroutines, Invoke, Instantiate and
// the serializer's defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static float FrameStep = 1f / 30f;
        public static bool QuitRequested;
        public static readonly List<string> Errors = new();
        static string s_resourcesFolder;
        public static string ResourcesFolder { get => s_resourcesFolder ??= FindResourcesFolder(); set => s_resourcesFolder = value; }

        internal static readonly Dictionary<string, Action> s_sceneBuilders = new();
        internal static readonly List<string> s_sceneOrder = new();
        static readonly List<GameObject> s_objects = new();
        static readonly List<MonoBehaviour> s_behaviours = new(), s_needStart = new();
        static List<MonoBehaviour> s_deferred = new();
        static readonly List<Coroutine> s_coroutines = new();
        static readonly List<InvokeEntry> s_invokes = new();
        static readonly List<Object> s_pendingDestroy = new(), s_assets = new();
        static readonly List<(Object obj, double due)> s_timedDestroy = new();
        static readonly HashSet<Object> s_destroying = new();
        static int s_deferDepth, s_tick;
        static bool s_inFrame, s_quitSent;

        sealed class InvokeEntry { public MonoBehaviour mb; public string name; public double due; public float repeat; public bool dead; }

        // ---------------- driver ----------------
        public static void Frame()
        {
            s_inFrame = true;
            try
            {
                Input.Latch();
                SceneManager.ProcessQueue();
                for (int i = 0; i < s_needStart.Count; i++)
                {
                    var mb = s_needStart[i];
                    if (!mb || mb._started) { s_needStart.RemoveAt(i--); continue; }
                    if (!mb.isActiveAndEnabled) continue;
                    mb._started = true;
                    s_needStart.RemoveAt(i--);
                    Call(mb, "Start");
                }
                // Each frame sends only Start, Update and LateUpdate. Unlike Unity, which calls
                // FixedUpdate on its physics step, this loop never sends FixedUpdate.
                foreach (var mb in s_behaviours.ToArray()) if (mb._started && mb.isActiveAndEnabled && !mb._destroyed) Call(mb, "Update");
                RunInvokes();
                RunCoroutines(false);
                foreach (var mb in s_behaviours.ToArray()) if (mb._started && mb.isActiveAndEnabled && !mb._destroyed) Call(mb, "LateUpdate");
                RunCoroutines(true);
                for (int i = 0; i < s_timedDestroy.Count; i++)
                    if (s_timedDestroy[i].due <= Time.s_time + 1e-5) { s_pendingDestroy.Add(s_timedDestroy[i].obj); s_timedDestroy.RemoveAt(i--); }
                while (s_pendingDestroy.Count > 0) { var o = s_pendingDestroy[0]; s_pendingDestroy.RemoveAt(0); DestroyNow(o); }
                if (QuitRequested && !s_quitSent)
                {
                    s_quitSent = true;
                    // Only OnApplicationQuit is sent. The objects stay alive and get no OnDisable
                    // or OnDestroy, which Unity sends as it shuts down.
                    foreach (var mb in s_behaviours.ToArray()) if (mb) Call(mb, "OnApplicationQuit");
                }
            }
            finally
            {
                s_inFrame = false;
                // Time moves by the fixed FrameStep, scaled by timeScale, after the frame's work.
                // Unity instead measures the real time between frames. For example, at the default
                // 1/30 and timeScale 0.5, Time.time grows by about 0.0167 a frame.
                Time.deltaTime = FrameStep * Time.timeScale;
                Time.unscaledDeltaTime = FrameStep;
                Time.s_time += Time.deltaTime;
                Time.s_unscaled += FrameStep;
                Time.frameCount++;
                s_behaviours.RemoveAll(b => b._destroyed);
                s_objects.RemoveAll(g => g._destroyed);
                s_coroutines.RemoveAll(c => c.done);
                s_invokes.RemoveAll(e => e.dead);
            }
        }

        // Runs frames for that much time (counted in unscaled frame steps); stops early when Application.Quit was called.
        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FrameStep - 1e-4);
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        public static void RegisterScene(string name, Action builder)
        {
            s_sceneBuilders[name] = builder;
            if (!s_sceneOrder.Contains(name)) s_sceneOrder.Add(name);
        }

        // A prefab/asset GameObject outside every scene: no messages, not found by Find*, kept across scene loads.
        public static GameObject CreateAsset(string name, Transform parent = null)
        {
            var g = new GameObject(name, true);
            if (parent is not null) g.transform.SetParent(parent, false);
            return g;
        }

        public static void RegisterResource(string path, Object asset) => Resources.s_registered[path] = asset;

        public static void PressKey(KeyCode key) => Input.s_nextPress.Add(key);
        public static void HoldKey(KeyCode key, bool held) => Input.s_nextHold[key] = held;
        public static void PressMouseButton(int button) => PressKey(KeyCode.Mouse0 + button);
        public static void SetMouseButton(int button, bool held) => HoldKey(KeyCode.Mouse0 + button, held);
        public static void SetAxis(string axis, float value) => Input.s_axes[axis] = value;
        public static void SetMousePosition(Vector3 position) => Input.mousePosition = position;
        public static void TypeText(string text) => Input.s_nextText += text;

        public static void Reset()
        {
            foreach (var g in s_objects.ToArray()) if (g && g.transform.parent is null) DestroyNow(g);
            foreach (var o in s_assets.ToArray()) DestroyNow(o);
            foreach (var o in Resources.s_registered.Values) if (o) DestroyNow(o);
            s_objects.Clear(); s_behaviours.Clear(); s_needStart.Clear(); s_deferred.Clear(); s_coroutines.Clear(); s_invokes.Clear();
            s_pendingDestroy.Clear(); s_timedDestroy.Clear(); s_assets.Clear(); s_destroying.Clear();
            s_deferDepth = 0; s_inFrame = false; s_quitSent = false; QuitRequested = false;
            s_sceneBuilders.Clear(); s_sceneOrder.Clear(); Resources.Reset();
            SceneManager.Reset(); Time.Reset(); Input.Reset(); GUI.Reset(); PlayerPrefs.Reload(); Errors.Clear();
        }

        static string FindResourcesFolder()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string p = Path.Combine(d.FullName, "src", "Resources");
                    if (Directory.Exists(p)) return p;
                }
            return null;
        }

        // ---------------- registry ----------------
        internal static void Register(GameObject g) => s_objects.Add(g);
        internal static void RegisterBehaviour(MonoBehaviour mb) => s_behaviours.Add(mb);
        internal static void TrackAsset(Object o) => s_assets.Add(o);
        internal static List<GameObject> LiveObjects() => s_objects.FindAll(g => g);

        internal static IEnumerable<Object> FindLive(Type type)
        {
            foreach (var g in LiveObjects())
            {
                var sc = g.Root._scene;
                if (sc == null || !sc.loaded || !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g._components.ToArray()) if (type.IsInstanceOfType(c) && c) yield return c;
            }
            foreach (var o in s_assets.ToArray()) if (type.IsInstanceOfType(o) && o) yield return o;
        }

        // ---------------- lifecycle ----------------
        internal static void BeginDefer() => s_deferDepth++;
        internal static void EndDefer()
        {
            if (--s_deferDepth > 0) return;
            var list = s_deferred;
            s_deferred = new List<MonoBehaviour>();
            foreach (var mb in list) { mb._queued = false; Wake(mb); }
        }

        // Awake (once) then OnEnable, when the behaviour's object is active in the hierarchy.
        internal static void Wake(Component c)
        {
            if (c is not MonoBehaviour mb || !mb || !mb._go.activeInHierarchy) return;
            if (s_deferDepth > 0) { if (!mb._queued) { mb._queued = true; s_deferred.Add(mb); } return; }
            if (!mb._awoken)
            {
                mb._awoken = true;
                s_needStart.Add(mb);
                Call(mb, "Awake");
                if (!mb || !mb._go.activeInHierarchy) return;
            }
            if (mb._enabled && !mb._enableCalled) { mb._enableCalled = true; Call(mb, "OnEnable"); }
        }

        internal static void Disable(Component c, bool stopCoroutines)
        {
            if (c is not MonoBehaviour mb) return;
            if (stopCoroutines) StopWhere(mb, _ => true);
            if (mb._enableCalled) { mb._enableCalled = false; Call(mb, "OnDisable"); }
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            var comps = new List<Component>();
            Gather(g, comps, true);
            foreach (var c in comps) if (nowActive) Wake(c); else Disable(c, true);
        }

        static void Gather(GameObject g, List<Component> comps, bool onlyActiveSelf)
        {
            comps.AddRange(g._components);
            foreach (var ch in g.transform._children.ToArray())
                if (!onlyActiveSelf || ch.gameObject._activeSelf) Gather(ch.gameObject, comps, onlyActiveSelf);
        }

        // ---------------- messages ----------------
        static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new();
        static MethodInfo[] Methods(Type t, string name)
        {
            if (s_methods.TryGetValue((t, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (var x = t; x != null && x != typeof(MonoBehaviour) && x != typeof(ScriptableObject) && x != typeof(object); x = x.BaseType)
                foreach (var m in x.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
                        && !list.Exists(e => e.GetBaseDefinition() == m.GetBaseDefinition() && e.GetParameters().Length == m.GetParameters().Length))
                        list.Add(m);
            return s_methods[(t, name)] = list.ToArray();
        }

        internal static MethodInfo FindMessage(Type t, string name, object value, bool allowArgument = true)
        {
            MethodInfo none = null;
            foreach (var m in Methods(t, name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) { none ??= m; continue; }
                if (!allowArgument) continue;
                var pt = ps[0].ParameterType;
                if (value == null ? !pt.IsValueType : pt.IsInstanceOfType(value)) { if (value != null) return m; none ??= m; }
            }
            return none;
        }

        internal static void Call(Object target, string name)
        {
            var m = FindMessage(target.GetType(), name, null, false);
            if (m != null) Invoke(target, m, null);
        }

        internal static void Invoke(Object target, MethodInfo m, object[] args)
        {
            try
            {
                var r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e, m.Name);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---------------- coroutines ----------------
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!mb || !mb._go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb?.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, routine = routine, methodName = name };
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                bool more;
                try { more = co.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (co.done) return;
                if (!more) { Finish(co); return; }
                if (SetWait(co, co.routine.Current)) return;
            }
        }

        static bool SetWait(Coroutine co, object y)
        {
            co.waitFrame = s_inFrame ? Time.frameCount : Time.frameCount - 1;
            co.tick = s_tick;
            co.kind = 0;
            switch (y)
            {
                case WaitForSeconds w: co.kind = 1; co.waitUntil = Time.s_time + w.seconds; return true;
                // This resumes in the end-of-frame pass right after LateUpdate. Unity resumes it
                // after rendering, but no rendering happens in between here.
                case WaitForEndOfFrame: co.kind = 2; return true;
                case Coroutine c:
                    if (c.done) return false;
                    (c.waiters ??= new List<Coroutine>()).Add(co);
                    co.kind = 3;
                    return true;
                case AsyncOperation op:
                    if (op.isDone) return false;
                    co.kind = 4; co.op = op;
                    return true;
                case IEnumerator e:
                    var child = new Coroutine { owner = co.owner, routine = e };
                    s_coroutines.Add(child);
                    Step(child);
                    if (child.done) return false;
                    co.child = child;
                    co.kind = 3;
                    (child.waiters ??= new List<Coroutine>()).Add(co);
                    return true;
                default: return true;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            var ws = co.waiters;
            co.waiters = null;
            if (ws == null) return;
            foreach (var w in ws)
                if (!w.done && w.kind == 3) { w.child = null; w.kind = 0; Step(w); }
        }

        // As in Unity, a nested coroutine (a yielded IEnumerator or Coroutine) goes on when the one waiting on it is stopped.
        internal static void Stop(Coroutine co)
        {
            co.done = true;
        }

        internal static void StopWhere(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (var co in s_coroutines.ToArray()) if (co.owner == (object)mb && !co.done && match(co)) Stop(co);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            s_tick++;
            foreach (var co in s_coroutines.ToArray())
            {
                if (co.done) continue;
                if (!co.owner) { co.done = true; continue; }
                bool ready = endOfFrame
                    ? co.kind == 2
                    : co.kind == 0 ? co.waitFrame < Time.frameCount
                    : co.kind == 1 ? co.waitFrame < Time.frameCount && Time.s_time + 1e-5 >= co.waitUntil
                    : co.kind == 4 && co.op.isDone;
                if (ready && co.tick < s_tick) Step(co);
            }
        }

        // ---------------- Invoke ----------------
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
        {
            if (mb) s_invokes.Add(new InvokeEntry { mb = mb, name = name, due = Time.s_time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (var e in s_invokes) if (e.mb == (object)mb && (name == null || e.name == name)) e.dead = true;
        }
        internal static bool IsInvoking(MonoBehaviour mb, string name) => s_invokes.Exists(e => !e.dead && e.mb == (object)mb && (name == null || e.name == name));
        static void RunInvokes()
        {
            foreach (var e in s_invokes.ToArray())
            {
                if (e.dead) continue;
                if (!e.mb) { e.dead = true; continue; }
                if (Time.s_time + 1e-5 < e.due) continue;
                if (e.repeat < 0f) e.dead = true; else e.due += e.repeat;
                var m = FindMessage(e.mb.GetType(), e.name, null, false);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.mb.GetType().Name + "." + e.name + " couldn't be called.");
                else Invoke(e.mb, m, null);
            }
        }

        // ---------------- destroy ----------------
        internal static void ScheduleDestroy(Object o, float t)
        {
            if (t > 0f) s_timedDestroy.Add((o, Time.s_time + t));
            else if (!s_pendingDestroy.Contains(o)) s_pendingDestroy.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o || !s_destroying.Add(o)) return;
            try
            {
                switch (o)
                {
                    case GameObject g:
                        var comps = new List<Component>();
                        Gather(g, comps, false);
                        foreach (var c in comps) Disable(c, true);
                        foreach (var c in comps) if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed) Call(mb, "OnDestroy");
                        g.transform.parent?._children.Remove(g.transform);
                        foreach (var c in comps) { c._destroyed = true; c._go._destroyed = true; }
                        break;
                    case Transform:
                        Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                        break;
                    case Component c:
                        Disable(c, true);
                        if (c is MonoBehaviour b && b._awoken) Call(b, "OnDestroy");
                        c._go._components.Remove(c);
                        c._destroyed = true;
                        break;
                    case ScriptableObject so:
                        Call(so, "OnDisable");
                        Call(so, "OnDestroy");
                        so._destroyed = true;
                        break;
                    default:
                        o._destroyed = true;
                        break;
                }
            }
            finally { s_destroying.Remove(o); }
        }

        // ---------------- Instantiate ----------------
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3 pos, Quaternion rot, bool usePos = false)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            if (original is ScriptableObject so)
            {
                var n = (ScriptableObject)Create(so.GetType());
                CopyFields(so, n, so.GetType(), map, 0);
                n.name = so.name + "(Clone)";
                TrackAsset(n);
                Call(n, "Awake");
                Call(n, "OnEnable");
                return n;
            }
            var srcGo = original as GameObject ?? (original as Component)?._go;
            if (srcGo is null) { var c = original.ShallowClone(); c.name = original.name + "(Clone)"; return c; }

            var pairs = new List<(Component src, Component dst)>();
            BeginDefer();
            try
            {
                var root = CloneTree(srcGo, null, map, pairs);
                root.name = srcGo.name + "(Clone)";
                foreach (var (s, d) in pairs)
                {
                    if (s is Transform st)
                    {
                        var dt = (Transform)d;
                        dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
                        continue;
                    }
                    if (s is Behaviour sb) ((Behaviour)d)._enabled = sb._enabled;
                    CopyFields(s, d, s.GetType(), map, 0);
                }
                var rt = root.transform;
                if (usePos) { rt.localPosition = pos; rt.localRotation = rot; }
                else if (parent is null || worldStays) { rt.localPosition = srcGo.transform.position; rt.localRotation = srcGo.transform.rotation; }
                if (parent is not null) rt.SetParent(parent, usePos || worldStays);
                foreach (var (_, d) in pairs) Wake(d);
            }
            finally { EndDefer(); }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name) { layer = src.layer, tag = src.tag, hideFlags = src.hideFlags };
            g._activeSelf = src._activeSelf;
            if (parent is not null) g.transform.Attach(parent);
            map[src] = g;
            map[src.transform] = g.transform;
            pairs.Add((src.transform, g.transform));
            foreach (var c in src._components.ToArray())
            {
                if (c is Transform || !c) continue;
                var nc = g.AddComponentInternal(c.GetType());
                map[c] = nc;
                pairs.Add((c, nc));
            }
            foreach (var ch in src.transform._children.ToArray()) CloneTree(ch.gameObject, g.transform, map, pairs);
            return g;
        }

        // ---------------- serializer ----------------
        static readonly Assembly s_engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new();
        static readonly Dictionary<Type, bool> s_serializable = new();
        const int MaxDepth = 10;

        static bool IsCore(Type t) => t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
            || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(GameObject);

        // Fields the engine serializes: public or [SerializeField] (every field of the engine's own types), not static/[NonSerialized].
        static FieldInfo[] Fields(Type t)
        {
            if (s_fields.TryGetValue(t, out var found)) return found;
            var list = new List<FieldInfo>();
            for (var x = t; x != null && !IsCore(x); x = x.BaseType)
                foreach (var f in x.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsNotSerialized || f.IsLiteral || !IsSerializable(f.FieldType)) continue;
                    bool engine = x.Assembly == s_engine;
                    if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
                    list.Add(f);
                }
            return s_fields[t] = list.ToArray();
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool IsSerializable(Type t)
        {
            if (s_serializable.TryGetValue(t, out bool r)) return r;
            s_serializable[t] = false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) r = true;
            else if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsInterface || t.IsAbstract) r = false;
            else if (t.IsArray) r = t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            else if (IsList(t)) r = IsElement(t.GetGenericArguments()[0]);
            else if ((t.Namespace ?? "").StartsWith("System") || t.ContainsGenericParameters) r = false;
            else r = (t.Attributes & TypeAttributes.Serializable) != 0 || (t.IsValueType && t.Assembly == s_engine);
            return s_serializable[t] = r;
        }
        static bool IsElement(Type e) => !e.IsArray && !IsList(e) && IsSerializable(e);

        static object Create(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        static object NewDefault(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t)) return Activator.CreateInstance(t);
            if (t.IsValueType || typeof(Object).IsAssignableFrom(t) || depth >= MaxDepth) return null;
            object o;
            try { o = Create(t); }
            catch (Exception e) { Debug.LogException(e.InnerException ?? e); return null; }
            ApplyDefaults(o, t, depth + 1);
            return o;
        }

        // The serializer's defaults for a new component / ScriptableObject: no null strings, arrays, lists or [Serializable] objects.
        internal static void ApplyDefaults(object o, Type t, int depth)
        {
            if (depth >= MaxDepth) return;
            foreach (var f in Fields(t))
            {
                if (f.DeclaringType.Assembly == s_engine) continue;
                var ft = f.FieldType;
                var v = f.GetValue(o);
                if (v == null) { v = NewDefault(ft, depth); if (v != null) f.SetValue(o, v); }
                else if (ft.IsValueType ? !ft.IsPrimitive && !ft.IsEnum && ft.Assembly != s_engine : !(v is Object || v is string || ft.IsArray || IsList(ft)))
                {
                    ApplyDefaults(v, v.GetType(), depth + 1);
                    if (ft.IsValueType) f.SetValue(o, v);
                }
            }
        }

        static void CopyFields(object src, object dst, Type t, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(t)) f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
        }

        static object CopyValue(object v, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(declared)) return v is Object o && map.TryGetValue(o, out var m) ? m : v;
            if (v == null) return NewDefault(declared, depth);
            if (v is string || declared.IsPrimitive || declared.IsEnum) return v;
            if (declared.IsArray)
            {
                var a = (Array)v;
                var et = declared.GetElementType();
                var na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), et, map, depth + 1), i);
                return na;
            }
            if (IsList(declared))
            {
                var et = declared.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(declared);
                foreach (var x in (IList)v) nl.Add(CopyValue(x, et, map, depth + 1));
                return nl;
            }
            if (declared.IsValueType && declared.Assembly == s_engine) return v;
            if (depth >= MaxDepth) return null;
            var t = IsSerializable(v.GetType()) ? v.GetType() : declared;
            var n = Create(t);
            CopyFields(v, n, t, map, depth + 1);
            return n;
        }
    }
}
