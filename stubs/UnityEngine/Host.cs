// Stand-in of the Unity engine (the player loop, life cycle, Instantiate, scenes, triggers), written for running the game without Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The stand-in's host API: scenes, frames, prefabs (not part of Unity).</summary>
    public static class EngineHost
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly List<(Object obj, double time)> s_toDestroy = new List<(Object, double)>();
        static readonly HashSet<(int, int)> s_overlaps = new HashSet<(int, int)>();
        static string s_pendingScene;
        internal static bool s_building, s_inFrame, s_resetting;
        internal static string s_activeScene = "";

        class InvokeEntry { public MonoBehaviour mb; public string method; public double time; }
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();

        /// <summary>Exceptions thrown by game code inside engine callbacks (Unity logs them and carries on).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>When true, exceptions from game callbacks are rethrown instead of being logged.</summary>
        public static bool ThrowExceptions;

        // ------------------------------------------------------------------ host API
        public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }
        /// <summary>
        /// Game time advances by this fixed step each frame, not by measured wall-clock time as in
        /// Unity. The step is one over targetFrameRate, or a thirtieth of a second when that is
        /// unset, so at a targetFrameRate of 60 every frame adds 1/60 s to the unscaled clock.
        /// </summary>
        public static float FrameStep => Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 30f;

        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            go.m_prefabRoot = true;
            return go;
        }

        public static IEnumerable<GameObject> SceneObjects => s_objects.Where(g => !g.m_destroyed && !g.IsPrefabPart).ToList();

        public static void Run(float seconds)
        {
            // Counted on the unscaled clock, so that a paused game (timeScale 0) does not hang the host.
            double end = Time.s_realtime + seconds - 1e-6;
            do RunFrame(); while (Time.s_realtime < end);
        }

        public static void RunFrame()
        {
            if (s_inFrame) throw new InvalidOperationException("RunFrame called from inside a frame");
            s_inFrame = true;
            try
            {
                float step = FrameStep;
                Time.unscaledDeltaTime = step;
                Time.s_realtime += step;
                Time.s_delta = step * Time.timeScale;
                Time.s_time += Time.s_delta;
                Time.frameCount++;
                Input.BeginFrame();

                // FixedUpdate is never sent. Triggers are checked once per frame, between Start
                // and Update, rather than on Unity's fixed physics step.
                foreach (var mb in s_behaviours.ToArray()) if (mb.m_enabledState && !mb.m_started && !mb.m_destroyed) RunStart(mb);
                Triggers();
                foreach (var mb in s_behaviours.ToArray())
                    if (mb.m_enabledState && !mb.m_destroyed) { if (!mb.m_started) RunStart(mb); if (mb.m_enabledState) SendMessageTo(mb, "Update", null); }
                foreach (var mb in s_behaviours.ToArray())
                    if (mb.m_enabledState && mb.m_started && !mb.m_destroyed) SendMessageTo(mb, "LateUpdate", null);
                // Coroutines waiting on null, WaitForSeconds or another coroutine resume here,
                // after LateUpdate, whereas Unity resumes them after Update and before LateUpdate.
                StepCoroutines(false);
                RunInvokes();
                StepCoroutines(true);
                RunDestroys();
                PlayerPrefs.Flush();
            }
            finally { s_inFrame = false; }
            Input.EndFrame();
            if (s_pendingScene != null) { var n = s_pendingScene; s_pendingScene = null; LoadSceneNow(n); }
        }

        public static void Reset()
        {
            s_resetting = true;
            try { foreach (var g in s_objects.ToArray()) if (!g.m_destroyed && g.transform.m_parent == null) DestroyNow(g); }
            finally { s_resetting = false; }
            s_objects.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_toDestroy.Clear(); s_overlaps.Clear();
            s_pendingScene = null; s_activeScene = ""; s_building = false;
            Time.Reset(); Input.Reset(); PlayerPrefs.Flush(); PlayerPrefs.Invalidate(); AudioSource.History.Clear(); Errors.Clear(); Application.targetFrameRate = -1;
        }

        // ------------------------------------------------------------------ errors and messages
        internal static void ReportException(Exception e, string where)
        {
            if (e is TargetInvocationException tie && tie.InnerException != null) e = tie.InnerException;
            if (s_resetting) return; // game code failing in OnDisable/OnDestroy while Reset tears everything down
            Errors.Add(e);
            if (ThrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
            Console.Error.WriteLine((where.Length > 0 ? where + ": " : "") + e);
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (s_methods.TryGetValue(key, out var m)) return m;
            m = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object) && m == null; t = t.BaseType)
            {
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
                    int pc = mi.GetParameters().Length;
                    if (pc == argCount || (argCount == 1 && pc == 0 && m == null)) { m = mi; if (pc == argCount) break; }
                }
            }
            s_methods[key] = m;
            return m;
        }

        /// <summary>Calls a message method (most derived, public or private), starting a coroutine if it returns IEnumerator.</summary>
        internal static bool SendMessageTo(Object target, string name, object arg)
        {
            var m = FindMethod(target.GetType(), name, arg == null ? 0 : 1);
            if (m == null) return false;
            try
            {
                var args = m.GetParameters().Length == 0 ? null : new[] { arg };
                var r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (Exception e) { ReportException(e, target.GetType().Name + "." + name); }
            return true;
        }

        static void RunStart(MonoBehaviour mb) { mb.m_started = true; SendMessageTo(mb, "Start", null); }

        // ------------------------------------------------------------------ registry and life cycle
        // List.Remove would use Object.Equals, under which every destroyed object equals every other.
        internal static void RemoveRef<T>(List<T> list, T item) where T : class { int i = list.FindIndex(x => ReferenceEquals(x, item)); if (i >= 0) list.RemoveAt(i); }
        internal static void Register(GameObject go) => s_objects.Add(go);
        internal static bool IsRunning(GameObject go) => go != null && !go.m_destroyed && !s_building && go.activeInHierarchy && !go.IsPrefabPart;

        internal static IEnumerable<GameObject> LiveObjects(bool includeInactive)
        {
            foreach (var g in s_objects.ToArray())
                if (!g.m_destroyed && !g.IsPrefabPart && (includeInactive || g.activeInHierarchy)) yield return g;
        }
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var g in LiveObjects(includeInactive))
                foreach (var c in g.m_components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.m_destroyed) yield return c;
            if (type == typeof(GameObject)) foreach (var g in LiveObjects(includeInactive)) yield return g;
        }
        internal static GameObject FindByName(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var g in LiveObjects(false))
                    if (g.transform.m_parent == null && g.name == parts[0])
                    {
                        var t = parts.Length > 1 ? g.transform.Find(parts[1]) : g.transform;
                        if (t != null && t.m_go.activeInHierarchy) return t.m_go;
                    }
                return null;
            }
            foreach (var g in LiveObjects(false)) if (g.name == name) return g;
            return null;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.m_destroyed) throw new InvalidOperationException("AddComponent on a destroyed GameObject");
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) throw new ArgumentException("AddComponent: " + type + " is not a concrete Component");
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            if (type.GetCustomAttribute<DisallowMultipleComponent>(true) != null && go.GetComponent(type) != null) return null;
            foreach (var rc in type.GetCustomAttributes<RequireComponent>(true))
                foreach (var t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
            var c = AddRaw(go, type);
            if (IsRunning(go)) Wake(c);
            return c;
        }
        static Component AddRaw(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_go = go;
            go.m_components.Add(c);
            if (c is MonoBehaviour mb) s_behaviours.Add(mb);
            return c;
        }

        static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_destroyed) return;
            if (!mb.m_awoken) { mb.m_awoken = true; SendMessageTo(mb, "Awake", null); }
            if (mb.m_enabled && !mb.m_enabledState && !mb.m_destroyed && IsRunning(mb.m_go))
            {
                mb.m_enabledState = true;
                SendMessageTo(mb, "OnEnable", null);
            }
        }
        static void WakeTree(GameObject root)
        {
            foreach (var g in Subtree(root))
                foreach (var c in g.m_components.ToArray())
                    if (IsRunning(g)) Wake(c);
        }
        static List<GameObject> Subtree(GameObject root)
        {
            var l = new List<GameObject>();
            void Walk(Transform t) { l.Add(t.m_go); foreach (var c in t.m_children.ToArray()) Walk(c); }
            Walk(root.transform);
            return l;
        }
        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_enabledState) return;
            mb.m_enabledState = false;
            SendMessageTo(mb, "OnDisable", null);
        }
        static void Sleep(List<GameObject> objects)
        {
            foreach (var g in objects)
                foreach (var c in g.m_components.ToArray())
                    if (c is MonoBehaviour mb) { Disable(mb); StopCoroutines(mb, x => true); }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_activeSelf == value) return;
            if (!value)
            {
                var running = IsRunning(go) ? Subtree(go).Where(g => g.activeInHierarchy).ToList() : null;
                go.m_activeSelf = false;
                if (running != null) Sleep(running);
            }
            else
            {
                go.m_activeSelf = true;
                if (IsRunning(go)) WakeTree(go);
            }
        }
        internal static void RunningChanged(GameObject go, bool wasRunning)
        {
            bool now = IsRunning(go);
            if (wasRunning && !now)
            {
                // The objects of the subtree that were active in hierarchy before the move.
                var l = new List<GameObject>();
                void Walk(Transform t) { if (!t.m_go.m_activeSelf) return; l.Add(t.m_go); foreach (var c in t.m_children.ToArray()) Walk(c); }
                Walk(go.transform);
                Sleep(l);
            }
            else if (!wasRunning && now) WakeTree(go);
        }
        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb)) return;
            if (mb.m_enabled) { if (IsRunning(mb.m_go)) Wake(mb); }
            else Disable(mb);
        }

        internal static void KeepOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.m_go;
            if (go == null) return;
            if (go.transform.m_parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.m_keepOnLoad = true;
        }

        // ------------------------------------------------------------------ destruction
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (!s_inFrame && t <= 0f && !(obj is GameObject) && !(obj is Component)) { DestroyNow(obj); return; }
            s_toDestroy.Add((obj, Time.s_time + t));
        }
        static void RunDestroys()
        {
            for (int guard = 0; guard < 8 && s_toDestroy.Count > 0; guard++)
            {
                var due = s_toDestroy.Where(d => d.time <= Time.s_time + 1e-5).ToList();
                if (due.Count == 0) break;
                s_toDestroy.RemoveAll(d => d.time <= Time.s_time + 1e-5);
                foreach (var d in due) if (!d.obj.m_destroyed) DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_destroyed) return;
            if (obj is GameObject go)
            {
                var tree = Subtree(go);
                if (IsRunning(go)) Sleep(tree.Where(g => g.activeInHierarchy).ToList());
                foreach (var g in tree)
                    foreach (var c in g.m_components.ToArray())
                        if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); if (mb.m_awoken && !mb.m_destroyed) SendMessageTo(mb, "OnDestroy", null); }
                go.transform.AttachRaw(null);
                foreach (var g in tree)
                {
                    foreach (var c in g.m_components) { c.m_destroyed = true; if (c is MonoBehaviour mb) { RemoveRef(s_behaviours, mb); CancelInvoke(mb, null); } }
                    g.m_destroyed = true;
                    RemoveRef(s_objects, g);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject.");
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    Disable(mb);
                    StopCoroutines(mb, x => true);
                    CancelInvoke(mb, null);
                    if (mb.m_awoken) SendMessageTo(mb, "OnDestroy", null);
                    RemoveRef(s_behaviours, mb);
                }
                comp.m_destroyed = true;
                if (comp.m_go != null) RemoveRef(comp.m_go.m_components, comp);
            }
            else
            {
                if (obj is ScriptableObject so) { SendMessageTo(so, "OnDisable", null); SendMessageTo(so, "OnDestroy", null); }
                obj.m_destroyed = true;
            }
        }

        // ------------------------------------------------------------------ coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!IsRunning(mb.m_go) && !(s_building && mb.m_go.activeInHierarchy && !mb.m_go.IsPrefabPart))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_owner = mb, m_routine = routine };
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (var c in s_coroutines) if (c.m_owner == (object)mb && !c.m_done && which(c)) c.m_done = true;
        }

        static void Step(Coroutine co)
        {
            while (!co.m_done)
            {
                if (co.m_stack.Count == 0) { co.m_done = true; break; }
                var top = co.m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { co.m_done = true; ReportException(e, "Coroutine " + co.m_owner.GetType().Name); break; }
                if (co.m_done) break;
                if (!moved) { co.m_stack.Pop(); if (co.m_stack.Count == 0) { co.m_done = true; ResumeWaiters(co); } continue; }
                var y = top.Current;
                co.m_waitFrame = Time.frameCount;
                switch (y)
                {
                    case null: co.m_waitKind = 0; return;
                    case WaitForSeconds w: co.m_waitKind = 1; co.m_waitUntil = Time.s_time + w.m_seconds; return;
                    case WaitForEndOfFrame _: co.m_waitKind = 2; return;
                    case Coroutine other: if (other.m_done) continue; co.m_waitKind = 3; co.m_waitFor = other; return;
                    case IEnumerator nested: co.m_stack.Push(nested); continue;
                    // A yielded value not matched above only waits one frame, whereas Unity gives
                    // some other instructions, such as an AsyncOperation, a wait of their own.
                    default: co.m_waitKind = 0; return;
                }
            }
        }
        // A coroutine waiting on another (yield return StartCoroutine(...)) resumes in the frame the other one ends.
        static void ResumeWaiters(Coroutine done)
        {
            foreach (var w in s_coroutines.ToArray())
                if (!w.m_done && w.m_waitKind == 3 && w.m_waitFor == done) { w.m_waitKind = 0; w.m_waitFor = null; Step(w); }
        }
        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                if (co.m_owner.m_destroyed || co.m_owner.m_go == null || co.m_owner.m_go.m_destroyed) { co.m_done = true; continue; }
                bool ready;
                if (endOfFrame) ready = co.m_waitKind == 2 && co.m_waitFrame <= Time.frameCount;
                else switch (co.m_waitKind)
                    {
                        case 0: ready = Time.frameCount > co.m_waitFrame; break;
                        case 1: ready = Time.frameCount > co.m_waitFrame && Time.s_time + 1e-5 >= co.m_waitUntil; break;
                        case 3: ready = co.m_waitFor.m_done; break;
                        default: ready = false; break;
                    }
                if (ready) Step(co);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        // ------------------------------------------------------------------ Invoke
        internal static void AddInvoke(MonoBehaviour mb, string method, float time)
        {
            if (FindMethod(mb.GetType(), method, 0) == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called."); return; }
            s_invokes.Add(new InvokeEntry { mb = mb, method = method, time = Time.s_time + time });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method) => s_invokes.RemoveAll(i => i.mb == (object)mb && (method == null || i.method == method));
        static void RunInvokes()
        {
            foreach (var inv in s_invokes.OrderBy(i => i.time).ToArray())
            {
                if (!s_invokes.Contains(inv) || inv.time > Time.s_time + 1e-5) continue;
                if (inv.mb.m_destroyed) { s_invokes.Remove(inv); continue; }
                s_invokes.Remove(inv);
                SendMessageTo(inv.mb, inv.method, null);
            }
        }

        // ------------------------------------------------------------------ scenes
        internal static void LoadScene(string name)
        {
            if (!s_scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings (EngineHost.RegisterScene)."); return; }
            // Outside a frame the scene is built before this returns, whereas Unity never loads a
            // scene immediately. Inside a frame the load runs once the frame has ended.
            if (s_inFrame) s_pendingScene = name; else LoadSceneNow(name);
        }
        static void LoadSceneNow(string name)
        {
            var build = s_scenes[name];
            foreach (var g in s_objects.ToArray())
                if (!g.m_destroyed && g.transform.m_parent == null && !g.m_keepOnLoad && !g.m_prefabRoot) DestroyNow(g);
            s_toDestroy.RemoveAll(d => d.obj.m_destroyed);
            s_overlaps.Clear();
            s_activeScene = name;
            s_building = true;
            try { build?.Invoke(); }
            finally { s_building = false; }
            foreach (var g in s_objects.ToArray())
                if (IsRunning(g)) foreach (var c in g.m_components.ToArray()) if (IsRunning(g)) Wake(c);
        }

        // ------------------------------------------------------------------ Instantiate
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (original is null || original.m_destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject root = original as GameObject ?? (original as Component)?.m_go;
            if (root == null)
            {
                if (original is ScriptableObject so)
                {
                    var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                    CopyFields(so, copy, new Dictionary<Object, Object>());
                    copy.name = so.name + "(Clone)";
                    SendMessageTo(copy, "Awake", null); SendMessageTo(copy, "OnEnable", null);
                    return copy;
                }
                var a = original.CloneAsset();
                a.name = original.name + "(Clone)";
                return a;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject CopyGo(GameObject src, Transform newParent)
            {
                var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer };
                dst.m_activeSelf = src.m_activeSelf;
                map[src] = dst;
                var st = (RectTransform)src.transform; var dt = (RectTransform)dst.transform;
                map[st] = dt;
                dt.m_localPosition = st.m_localPosition; dt.m_localRotation = st.m_localRotation; dt.m_localScale = st.m_localScale;
                dt.sizeDelta = st.sizeDelta; dt.anchorMin = st.anchorMin; dt.anchorMax = st.anchorMax; dt.pivot = st.pivot;
                dt.AttachRaw(newParent);
                foreach (var c in src.m_components)
                {
                    if (c is Transform || c.m_destroyed) continue;
                    var nc = AddRaw(dst, c.GetType());
                    if (c is Behaviour b) ((Behaviour)nc).m_enabled = b.m_enabled;
                    map[c] = nc; pairs.Add((c, nc));
                }
                foreach (var child in st.m_children.ToArray()) CopyGo(child.m_go, dt);
                return dst;
            }
            var rootCopy = CopyGo(root, null);
            foreach (var (c, nc) in pairs) CopyFields(c, nc, map);
            rootCopy.name = root.name + "(Clone)";
            var rt = rootCopy.transform;
            Vector3 wp = root.transform.position; Quaternion wr = root.transform.rotation;
            if (parent != null) rt.AttachRaw(parent);
            if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot ?? Quaternion.identity; }
            else if ((parent != null && worldSpace) || (parent == null && root.transform.m_parent != null)) { rt.position = wp; rt.rotation = wr; }
            if (IsRunning(rootCopy)) WakeTree(rootCopy);
            return original is GameObject ? rootCopy : map[original];
        }

        static readonly HashSet<Type> s_engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(ScriptableObject) };
        static bool IsEngineType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
#pragma warning disable SYSLIB0050
        static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !typeof(Delegate).IsAssignableFrom(f.FieldType) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
#pragma warning restore SYSLIB0050

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (var t = src.GetType(); t != null && t != typeof(object) && !s_engineBases.Contains(t); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsStatic || f.IsLiteral || (!engine && !Serialized(f))) continue;
                    var v = CopyValue(f.GetValue(src), map, engine, depth, out bool skip);
                    if (!skip) f.SetValue(dst, v);
                }
            }
        }
        static object CopyValue(object v, Dictionary<Object, Object> map, bool engine, int depth, out bool skip)
        {
            skip = false;
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, engine, depth + 1, out _), i);
                return na;
            }
            if (v is UnityEventBase ev) return ev.CloneRemapped(map);
            if (v is Delegate d)
            {
                if (d.Target is Object to && map.TryGetValue(to, out var nt)) return Delegate.CreateDelegate(d.GetType(), nt, d.Method);
                return d;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map, engine, depth + 1, out _));
                return nl;
            }
            if (engine && v is IDictionary dict)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) nd[e.Key] = e.Value;
                return nd;
            }
            if (!engine && depth < 10 && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal))
            {
                object copy;
                try { copy = Activator.CreateInstance(t, true); } catch { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            if (engine) return v;
            skip = true;
            return null;
        }

        // ------------------------------------------------------------------ physics
        internal static bool Box(Collider c, out Vector3 min, out Vector3 max)
        {
            // The box is the collider's centre and size placed at the transform's world position.
            // The transform's rotation and scale are not applied, unlike a Unity BoxCollider,
            // whose box turns and scales with its object.
            var centre = c.transform.position + c.center;
            var half = c.size * 0.5f;
            half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
            min = centre - half; max = centre + half;
            return true;
        }
        internal static List<Collider> ActiveColliders()
        {
            var l = new List<Collider>();
            foreach (var g in s_objects.ToArray())
            {
                if (g.m_destroyed || !g.activeInHierarchy || g.IsPrefabPart) continue;
                foreach (var c in g.m_components) if (c is Collider col && col.enabled && !col.m_destroyed) l.Add(col);
            }
            return l;
        }
        static bool Overlap(Collider a, Collider b)
        {
            Box(a, out var amin, out var amax); Box(b, out var bmin, out var bmax);
            return amin.x < bmax.x && amax.x > bmin.x && amin.y < bmax.y && amax.y > bmin.y && amin.z < bmax.z && amax.z > bmin.z;
        }
        static bool Usable(Collider c) => !c.m_destroyed && c.enabled && c.m_go != null && IsRunning(c.m_go);
        /// <summary>
        /// Only OnTriggerEnter is sent here, never OnTriggerStay or OnTriggerExit. Any two enabled
        /// colliders on running objects count, unless they share an object or one is the child of
        /// the other. Unity requires a trigger and a Rigidbody and applies the layer matrix, but
        /// none of these is checked here.
        /// </summary>
        static void Triggers()
        {
            var cols = ActiveColliders();
            var now = new HashSet<(int, int)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    var a = cols[i]; var b = cols[j];
                    if (a.m_go == b.m_go || a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform)) continue;
                    if (!Overlap(a, b)) continue;
                    var key = a.m_id < b.m_id ? (a.m_id, b.m_id) : (b.m_id, a.m_id);
                    now.Add(key);
                    if (!s_overlaps.Contains(key)) entered.Add((a, b));
                }
            s_overlaps.Clear();
            s_overlaps.UnionWith(now);
            foreach (var (a, b) in entered)
            {
                if (!Usable(a) || !Usable(b)) continue;
                foreach (var c in a.m_go.m_components.ToArray()) if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed && Usable(b)) SendMessageTo(mb, "OnTriggerEnter", b);
                if (!Usable(a) || !Usable(b)) continue;
                foreach (var c in b.m_go.m_components.ToArray()) if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed && Usable(a)) SendMessageTo(mb, "OnTriggerEnter", a);
            }
        }
    }
}
