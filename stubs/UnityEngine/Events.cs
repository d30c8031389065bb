// Stand-in of the Unity engine (UnityEngine.Events), written for running the game without Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> m_listeners = new List<Delegate>();
        public void RemoveAllListeners() => m_listeners.Clear();
        internal void Fire(params object[] args)
        {
            foreach (var d in m_listeners.ToArray())
            {
                try { d.DynamicInvoke(args); }
                catch (Exception e) { EngineHost.ReportException(e, "UnityEvent"); }
            }
        }
        // Instantiate: listeners on objects of the copied hierarchy point at the copies.
        internal UnityEventBase CloneRemapped(Dictionary<Object, Object> map)
        {
            // Runtime listeners are carried over to the copy and retargeted to copied objects,
            // whereas Unity's Instantiate copies no listeners added with AddListener.
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var d in m_listeners)
            {
                if (d.Target is Object t && map.TryGetValue(t, out var nt)) copy.m_listeners.Add(Delegate.CreateDelegate(d.GetType(), nt, d.Method));
                else copy.m_listeners.Add(d);
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => m_listeners.Add(call);
        public void RemoveListener(UnityAction call) => m_listeners.Remove(call);
        public void Invoke() => Fire();
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => m_listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => m_listeners.Remove(call);
        public void Invoke(T0 arg0) => Fire(arg0);
    }
}
