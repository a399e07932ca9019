// Stand-in for Unity's engine (UnityEngine.Events): UnityEvent and UnityAction; listeners are called for real. The persistent
// calls that a prefab or scene file links (a target object's method by name: no argument, the event's own argument, or a fixed
// one) are called first, as Unity does, and go with the event into Instantiate's copy, their targets remapped.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal sealed class PersistentCall
        {
            internal Object target;
            internal string methodName;
            internal bool hasArgument;
            internal object argument;
        }

        readonly List<Delegate> m_calls = new List<Delegate>();
        internal List<PersistentCall> m_persistentCalls = new List<PersistentCall>();
        protected void Add(Delegate d) { if (d != null) m_calls.Add(d); }
        /// <summary>
        /// Only the last matching entry is removed, so a listener added twice is still called once
        /// after one RemoveListener; Unity removes every matching runtime listener in a single
        /// call.
        /// </summary>
        protected void Remove(Delegate d) { int i = m_calls.LastIndexOf(d); if (i >= 0) m_calls.RemoveAt(i); }
        protected Delegate[] Calls => m_calls.ToArray();
        public void RemoveAllListeners() => m_calls.Clear();

        internal void AddPersistentCall(Object target, string methodName, bool hasArgument, object argument) =>
            m_persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, hasArgument = hasArgument, argument = argument });

        protected void InvokePersistent(params object[] arguments)
        {
            foreach (var call in m_persistentCalls.ToArray())
            {
                if (call.target == null) continue;
                int count = call.hasArgument ? 1 : arguments.Length;
                var method = Engine.FindMethod(call.target.GetType(), call.methodName, count) ?? Engine.FindMethod(call.target.GetType(), call.methodName, 0);
                if (method == null) { Debug.LogError("Missing method " + call.target.GetType().Name + "." + call.methodName); continue; }
                object[] values = method.GetParameters().Length == 0 ? null
                    : call.hasArgument ? new[] { Convert.ChangeType(call.argument, method.GetParameters()[0].ParameterType) } : arguments;
                try { method.Invoke(call.target, values); }
                catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { InvokePersistent(); foreach (UnityAction c in Calls) c(); }
    }
    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (UnityAction<T0> c in Calls) c(arg0); }
    }
    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1) { InvokePersistent(arg0, arg1); foreach (UnityAction<T0, T1> c in Calls) c(arg0, arg1); }
    }
    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { InvokePersistent(arg0, arg1, arg2); foreach (UnityAction<T0, T1, T2> c in Calls) c(arg0, arg1, arg2); }
    }
}
