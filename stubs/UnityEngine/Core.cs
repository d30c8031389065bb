// Stand-in of the Unity engine (objects, components, behaviours, coroutines), written for running the game without Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        internal int m_id = ++s_nextId;
        internal bool m_destroyed;
        string m_name = "";

        public virtual string name { get { return m_name; } set { m_name = value ?? ""; } }
        public int GetInstanceID() => m_id;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && m_destroyed);
        public override int GetHashCode() => m_id;

        static bool IsNull(Object o) => o is null || o.m_destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        // Copies a plain asset (Material, Sprite, ...) for Instantiate.
        internal virtual Object CloneAsset()
        {
            var c = (Object)MemberwiseClone();
            c.SetFreshId();
            return c;
        }
        internal void SetFreshId() { m_id = ++s_nextId; m_destroyed = false; }

        public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineHost.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => (T)EngineHost.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)EngineHost.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)EngineHost.Clone(original, parent, true, position, rotation);
        public static Object Instantiate(Object original) => EngineHost.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => EngineHost.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => EngineHost.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => EngineHost.Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => EngineHost.Clone(original, parent, true, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineHost.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// allowDestroyingAssets is ignored, so any object is destroyed, unlike Unity, which
        /// refuses to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (!IsNull(obj)) EngineHost.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) => EngineHost.KeepOnLoad(target);

        public static T FindObjectOfType<T>() where T : Object { foreach (var o in EngineHost.FindObjects(typeof(T), false)) return (T)o; return null; }
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object { foreach (var o in EngineHost.FindObjects(typeof(T), includeInactive)) return (T)o; return null; }
        public static Object FindObjectOfType(Type type) { foreach (var o in EngineHost.FindObjects(type, false)) return o; return null; }
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object { var l = new List<T>(); foreach (var o in EngineHost.FindObjects(typeof(T), includeInactive)) l.Add((T)o); return l.ToArray(); }
        public static Object[] FindObjectsOfType(Type type) => new List<Object>(EngineHost.FindObjects(type, false)).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_prefabRoot;
        internal bool m_keepOnLoad;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            // A new object gets a RectTransform here, where Unity gives a plain Transform, so
            // GetComponent<RectTransform> finds one on every object made this way.
            var t = new RectTransform();
            t.m_go = this;
            m_components.Add(t);
            EngineHost.Register(this);
        }

        public Transform transform => (Transform)m_components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept as the layer here, unlike Unity, which accepts only 0 to 31;
        /// Physics.Raycast shifts 1 left by this value to test it against the mask.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is kept as the tag here and null becomes Untagged, unlike Unity, which throws
        /// for a tag not defined in the project.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value ?? "Untagged"; } }
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.m_parent) if (!t.m_go.m_activeSelf) return false;
                return true;
            }
        }
        internal bool IsPrefabPart => transform.root.m_go.m_prefabRoot;

        public void SetActive(bool value) => EngineHost.SetActive(this, value);
        public bool CompareTag(string tag) => m_tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => EngineHost.AddComponent(this, type);

        public T GetComponent<T>() { foreach (var c in m_components) if (c is T t && !c.m_destroyed) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in m_components) if (c is T t && !c.m_destroyed) l.Add(t); return l.ToArray(); }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            var c = GetComponent<T>();
            if (c != null) return c;
            foreach (var child in transform.m_children)
            {
                if (!includeInactive && !child.m_go.m_activeSelf) continue;
                c = child.m_go.GetComponentInChildren<T>(includeInactive);
                if (c != null) return c;
            }
            return default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            CollectInChildren(this, includeInactive, l);
            return l.ToArray();
        }
        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> l)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            l.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform.m_children) CollectInChildren(child.m_go, includeInactive, l);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.m_parent) { var c = t.m_go.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        public static GameObject Find(string name) => EngineHost.FindByName(name);
        /// <summary>
        /// A tag that was never defined gives null here, unlike Unity, which throws for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { foreach (var g in EngineHost.LiveObjects(false)) if (g.m_tag == tag) return g; return null; }
        public static GameObject[] FindGameObjectsWithTag(string tag) { var l = new List<GameObject>(); foreach (var g in EngineHost.LiveObjects(false)) if (g.m_tag == tag) l.Add(g); return l.ToArray(); }
    }

    public class Component : Object
    {
        internal GameObject m_go;
        public GameObject gameObject => m_go;
        public Transform transform => m_go?.transform;
        public override string name { get { return m_go != null ? m_go.name : base.name; } set { if (m_go != null) m_go.name = value; else base.name = value; } }
        public string tag { get { return m_go.tag; } set { m_go.tag = value; } }
        public bool CompareTag(string tag) => m_go.CompareTag(tag);
        public T GetComponent<T>() => m_go.GetComponent<T>();
        public Component GetComponent(Type type) => m_go.GetComponent(type);
        public T[] GetComponents<T>() => m_go.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled { get { return m_enabled; } set { if (m_enabled == value) return; m_enabled = value; EngineHost.EnabledChanged(this); } }
        public bool isActiveAndEnabled => m_enabled && m_go != null && m_go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_enabledState, m_started;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => EngineHost.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => EngineHost.StopCoroutines(this, c => c.m_routine == routine);
        public void StopAllCoroutines() => EngineHost.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time);
        public void CancelInvoke() => EngineHost.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => EngineHost.CancelInvoke(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            EngineHost.SendMessageTo(so, "Awake", null);
            EngineHost.SendMessageTo(so, "OnEnable", null);
            return so;
        }
    }

    // ---- coroutines and yield instructions ----
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal int m_waitKind;           // 0 next frame, 1 seconds, 2 end of frame, 3 another coroutine
        internal int m_waitFrame;
        internal double m_waitUntil;
        internal Coroutine m_waitFor;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // ---- attributes ----
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    public sealed class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() { height = 8; } public SpaceAttribute(float height) { this.height = height; } }
    public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    public sealed class TextAreaAttribute : PropertyAttribute { public readonly int minLines, maxLines; public TextAreaAttribute() { minLines = 3; maxLines = 3; } public TextAreaAttribute(int minLines, int maxLines) { this.minLines = minLines; this.maxLines = maxLines; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } public int order { get; set; } }
}
