// Stand-in for Unity's engine (UnityEngine.Events): UnityEvent and UnityAction; listeners are called for real. Persistent
// listeners (a target object's method, as a prefab's or scene's event holds them) are called before the runtime ones; they
// are the ones Instantiate copies (onto the copied targets).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> m_calls = new List<Delegate>();
        readonly List<(Object target, string method)> m_persistentCalls = new List<(Object, string)>();
        protected void Add(Delegate d) { if (d != null) m_calls.Add(d); }
        protected void Remove(Delegate d) { int i = m_calls.LastIndexOf(d); if (i >= 0) m_calls.RemoveAt(i); }
        protected Delegate[] Calls => m_calls.ToArray();
        public void RemoveAllListeners() => m_calls.Clear();

        internal void AddPersistentListener(Object target, string method) => m_persistentCalls.Add((target, method));

        // a copy with the persistent listeners only, their targets mapped (Instantiate)
        internal UnityEventBase CopyPersistent(Func<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var (target, method) in m_persistentCalls) copy.m_persistentCalls.Add((map(target), method));
            return copy;
        }

        // the target's public method of that name taking the event's arguments, or none
        protected void InvokePersistent(params object[] args)
        {
            foreach (var (target, method) in m_persistentCalls.ToArray())
            {
                if (target == null) continue;
                var methods = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == method).ToArray();
                var withArgs = methods.FirstOrDefault(m => m.GetParameters().Length == args.Length && args.Length > 0);
                try
                {
                    if (withArgs != null) withArgs.Invoke(target, args);
                    else methods.First(m => m.GetParameters().Length == 0).Invoke(target, null);
                }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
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
