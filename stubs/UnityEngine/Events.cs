// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners.
// As in Unity: listeners run in the order added; Invoke works on a snapshot, so a listener added
// during an Invoke is first called by the next one; a listener whose target is a destroyed
// UnityEngine.Object is skipped. Runtime listeners are not serialized (Instantiate does not copy them).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] List<Delegate> m_Calls;

        List<Delegate> Calls { get { return m_Calls ?? (m_Calls = new List<Delegate>()); } }

        internal void Add(Delegate call) { if (call != null) Calls.Add(call); }

        internal void Remove(Delegate call) { Calls.RemoveAll(d => d.Equals(call)); }

        public void RemoveAllListeners() { Calls.Clear(); }

        // The listeners to call now: a snapshot, without those bound to a destroyed Object.
        internal List<T> Snapshot<T>() where T : class
        {
            var list = new List<T>();
            foreach (var d in Calls)
            {
                var o = d.Target as Object;
                if (d.Target is Object && o == null) continue;
                list.Add(d as T);
            }
            return list;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { foreach (var c in Snapshot<UnityAction>()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { foreach (var c in Snapshot<UnityAction<T0>>()) c(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (var c in Snapshot<UnityAction<T0, T1>>()) c(arg0, arg1); }
    }
}
