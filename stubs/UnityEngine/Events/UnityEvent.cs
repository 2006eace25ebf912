// Stand-in for UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>): run-time listeners only, called in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase<A> where A : Delegate
    {
        readonly List<A> calls = new List<A>();
        /// <summary>
        /// Listeners stay for good here; Unity also offers RemoveListener and RemoveAllListeners.
        /// </summary>
        public void AddListener(A call) { calls.Add(call); }
        internal int Count { get { return calls.Count; } }
        protected A[] Calls { get { return calls.ToArray(); } }
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { foreach (var c in Calls) c(); }
    }

    public abstract class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (var c in Calls) c(arg0); }
    }
}
