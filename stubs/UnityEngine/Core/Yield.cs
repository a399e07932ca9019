// Stand-in for Unity's engine (UnityEngine): coroutine handles and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal string m_method;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal int m_readyFrame;
        internal float m_resumeAt;
        internal bool m_done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_seconds;
        float m_until = -1f;
        public WaitForSecondsRealtime(float time) { m_seconds = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_until < 0f) m_until = Time.realtimeSinceStartup + m_seconds;
                if (Time.realtimeSinceStartup < m_until) return true;
                m_until = -1f;
                return false;
            }
        }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => !m_predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => m_predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        bool m_allow = true;
        public bool isDone => m_done;
        /// <summary>
        /// Progress stays at a fixed 0.5 while loading with activation allowed, at 0.9 while
        /// activation is held back, and at 1 once done; Unity instead reports progress that grows
        /// from 0.
        /// </summary>
        public float progress => m_done ? 1f : m_allow ? 0.5f : 0.9f;
        public int priority { get; set; }
        public bool allowSceneActivation { get => m_allow; set => m_allow = value; }
        Action<AsyncOperation> m_completed;
        // a handler added after the operation completed runs at once
        public event Action<AsyncOperation> completed { add { if (m_done) value(this); else m_completed += value; } remove { m_completed -= value; } }
        internal void Complete()
        {
            m_done = true;
            try { m_completed?.Invoke(this); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
