// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent and UnityAction of arity 0 to 2).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// Holds only listeners added from code at run time; Unity's UnityEventBase also keeps
    /// persistent calls set up in the Inspector and invokes them with the runtime ones, and this
    /// stub has no persistent calls at all.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] List<Delegate> _listeners;
        List<Delegate> L => _listeners ??= new List<Delegate>();
        protected void Add(Delegate d) { if (d != null) L.Add(d); }
        protected void Remove(Delegate d) { L.RemoveAll(x => x.Equals(d)); }
        protected Delegate[] Snapshot() => L.ToArray();
        public void RemoveAllListeners() { L.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (var d in Snapshot()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (var d in Snapshot()) ((UnityAction<T0, T1>)d)(arg0, arg1); }
    }
}
