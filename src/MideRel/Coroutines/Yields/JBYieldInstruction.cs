/*
 * Base for steppable instructions that wrap an enumerator and track a lifecycle state. Start takes
 * a fresh enumerator from GetCoroutineFunction and moves NotRunning to Running. Pause, Resume and
 * Stop move between Running, Paused and Stopped, and ignore calls made from any other state.
 * MoveNext first drives a JBYieldInstruction that the wrapped enumerator last yielded, so a nested
 * instruction runs to its end before the outer one goes on. When the enumerator ends it becomes
 * Finished and raises Completed; when it throws it stores the exception, becomes CaughtException
 * and raises CaughtException. Each state change is pushed down to the current child and announced
 * through StateChanged.
 */
using System;
using System.Collections;

using MideRel.Coroutines.Interfaces;

namespace MideRel.Coroutines.Yields
{
    public abstract class JBYieldInstruction : IEnumerator, IJellyYieldInstruction
    {
        private YieldStateType state;
        protected IEnumerator Coroutine;
        
        protected abstract IEnumerator GetCoroutineFunction();

        protected JBYieldInstruction()
        {
            // state already defaults to NotRunning, so this assignment returns at the equality
            // check and never reads the still-null Coroutine.
            State = YieldStateType.NotRunning;
        }

        public event Action<JBYieldInstruction, YieldStateType> StateChanged;

        public YieldStateType State
        {
            get { return state; }
            protected set
            {
                // Equal values return early, so StateChanged fires only on real transitions.
                if (state == value)
                {
                    return;
                }
                state = value;

                // Pushing the state to a yielded child makes it pause, resume or stop together
                // with its parent; the child raises its own StateChanged.
                var child = Coroutine.Current as JBYieldInstruction;
                if (child != null)
                {
                    child.State = State;
                }

                if (StateChanged != null)
                {
                    StateChanged(this, state);
                }
            }
        }

        public event Action Completed;

        protected void CallCompleted()
        {
            if (Completed != null)
            {
                Completed();
            }
        }

        public event Action CaughtException;

        protected void CallCaughtException()
        {
            if (CaughtException != null)
            {
                CaughtException();
            }
        }

        public Exception Exception { get; protected set; }

        public virtual bool MoveNext()
        {
            var child = Coroutine.Current as JBYieldInstruction;
            try
            {
                // While the child yields true, the outer enumerator is not advanced. A child using
                // the base MoveNext catches its own exception and returns false, so the outer
                // enumerator simply resumes.
                if (child != null && child.MoveNext())
                {
                    return true;
                }

                if (Coroutine.MoveNext())
                {
                    return true;
                }
            }
            catch (Exception exception)
            {
                Exception = exception;
                State = YieldStateType.CaughtException;
                if (CaughtException != null)
                {
                    CaughtException();
                }
                return false;
            }

            // Reached only when both the child and the wrapped enumerator are exhausted.
            State = YieldStateType.Finished;
            if (Completed != null)
            {
                Completed();
            }
            return false;
        }

        public void Reset()
        {
            throw new NotImplementedException();
        }

        public object Current { get; protected set; }

        public void Start()
        {
            if (State != YieldStateType.NotRunning)
            {
                return;
            }
            // The guard above lets this run once at most, so one instance is started only once.
            Coroutine = GetCoroutineFunction();
            State = YieldStateType.Running;
        }

        public void Stop()
        {
            if (State != YieldStateType.Paused && State != YieldStateType.Running)
            {
                return;
            }
            State = YieldStateType.Stopped;
        }

        public void Resume()
        {
            if (State != YieldStateType.Paused)
            {
                return;
            }
            State = YieldStateType.Running;
        }

        public void Pause()
        {
            if (State != YieldStateType.Running)
            {
                return;
            }
            State = YieldStateType.Paused;
        }

        /// <summary>
        /// Finished, Stopped and CaughtException are terminal: none of Start, Pause, Resume or Stop
        /// moves out of them.
        /// </summary>
        public enum YieldStateType
        {
            NotRunning,
            Running,
            Paused,
            Finished,
            Stopped,
            CaughtException
        }
    }
}
