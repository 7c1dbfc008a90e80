// Stand-in for UnityEngine.Events: UnityAction and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners added from code: not serialized, so Instantiate does not copy them.
        [NonSerialized] readonly List<Delegate> runtimeCalls = new List<Delegate>();

        /// <summary>Removes the listeners added from code.</summary>
        public void RemoveAllListeners() => runtimeCalls.Clear();

        protected void AddCall(Delegate call) { if (call != null) runtimeCalls.Add(call); }
        protected void RemoveCall(Delegate call) => runtimeCalls.RemoveAll(c => c.Equals(call));

        /// <summary>The runtime calls, on a copy taken before any runs.</summary>
        protected void InvokeAll(Action<Delegate> invokeRuntime)
        {
            foreach (var call in runtimeCalls.ToArray()) invokeRuntime(call);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() => InvokeAll(c => ((UnityAction)c)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) => InvokeAll(c => ((UnityAction<T0>)c)(arg0));
    }
}
