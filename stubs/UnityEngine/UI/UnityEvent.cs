// Stand-in for UnityEngine.Events: UnityAction and UnityEvent with runtime and persistent listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>One call wired in the inspector: a method of a target object, with an optional fixed argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        [SerializeField] Object m_Target;
        [SerializeField] string m_MethodName;
        [SerializeField] object m_Argument;
        [SerializeField] bool m_HasArgument;

        public Object target => m_Target;
        public string methodName => m_MethodName;

        internal PersistentCall() { }
        internal PersistentCall(Object target, string methodName, bool hasArgument, object argument)
        {
            m_Target = target;
            m_MethodName = methodName;
            m_HasArgument = hasArgument;
            m_Argument = argument;
        }

        internal void Invoke(object[] eventArgs)
        {
            if (m_Target == null) return;
            var method = Find(m_Target.GetType(), eventArgs, out var args);
            if (method == null)
            {
                Debug.LogError($"Persistent listener: {m_Target.GetType().Name} has no method '{m_MethodName}' that fits.");
                return;
            }
            try { method.Invoke(m_Target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        MethodInfo Find(Type type, object[] eventArgs, out object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var candidates = new List<MethodInfo>();
            for (var t = type; t != null; t = t.BaseType)
                candidates.AddRange(t.GetMethods(flags | BindingFlags.DeclaredOnly).Where(m => m.Name == m_MethodName && !m.IsAbstract));
            var fixedArgs = new[] { m_Argument };
            args = m_HasArgument ? fixedArgs : eventArgs;
            if (m_HasArgument) return candidates.FirstOrDefault(m => Fits(m, fixedArgs));
            var dynamic = eventArgs.Length > 0 ? candidates.FirstOrDefault(m => Fits(m, eventArgs)) : null;
            if (dynamic != null) return dynamic;
            args = new object[0];
            return candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
        }

        static bool Fits(MethodInfo m, object[] args)
        {
            var ps = m.GetParameters();
            if (ps.Length != args.Length) return false;
            for (int i = 0; i < ps.Length; i++)
            {
                var pt = ps[i].ParameterType;
                if (args[i] == null ? pt.IsValueType : !pt.IsInstanceOfType(args[i])) return false;
            }
            return true;
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        // The inspector's wiring: serialized, so Instantiate copies it and remaps targets into the copy.
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        // Listeners added from code: not serialized, so Instantiate does not copy them.
        [NonSerialized] readonly List<Delegate> runtimeCalls = new List<Delegate>();

        /// <summary>Wires a listener as the inspector does: the named method of target, called by reflection
        /// with the event's arguments if it takes them, else with none.</summary>
        public void AddPersistentListener(Object target, string methodName)
            => m_PersistentCalls.Add(new PersistentCall(target, methodName, false, null));

        /// <summary>Wires a listener as the inspector does, with a fixed argument (int, float, string, bool or an Object).</summary>
        public void AddPersistentListener(Object target, string methodName, object argument)
            => m_PersistentCalls.Add(new PersistentCall(target, methodName, true, argument));

        public int GetPersistentEventCount() => m_PersistentCalls.Count;
        public Object GetPersistentTarget(int index) => m_PersistentCalls[index].target;
        public string GetPersistentMethodName(int index) => m_PersistentCalls[index].methodName;

        /// <summary>Removes the listeners added from code; the persistent ones stay, as in Unity.</summary>
        public void RemoveAllListeners() => runtimeCalls.Clear();

        protected void AddCall(Delegate call) { if (call != null) runtimeCalls.Add(call); }
        protected void RemoveCall(Delegate call) => runtimeCalls.RemoveAll(c => c.Equals(call));

        /// <summary>Persistent calls first, then the runtime ones, each on a copy taken before any runs.</summary>
        protected void InvokeAll(object[] args, Action<Delegate> invokeRuntime)
        {
            foreach (var call in m_PersistentCalls.ToArray()) call?.Invoke(args);
            foreach (var call in runtimeCalls.ToArray()) invokeRuntime(call);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() => InvokeAll(new object[0], c => ((UnityAction)c)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 }, c => ((UnityAction<T0>)c)(arg0));
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(new object[] { arg0, arg1 }, c => ((UnityAction<T0, T1>)c)(arg0, arg1));
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => InvokeAll(new object[] { arg0, arg1, arg2 }, c => ((UnityAction<T0, T1, T2>)c)(arg0, arg1, arg2));
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) => InvokeAll(new object[] { arg0, arg1, arg2, arg3 }, c => ((UnityAction<T0, T1, T2, T3>)c)(arg0, arg1, arg2, arg3));
    }
}
