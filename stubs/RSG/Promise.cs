// Replaces RSG's promise library (C-Sharp-Promise): promises whose handlers run synchronously when they settle.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
    public enum PromiseState { Pending, Rejected, Resolved }

    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; private set; }
    }

    public interface IRejectable { void Reject(Exception ex); }
    public interface IPendingPromise : IRejectable { void Resolve(); }
    public interface IPendingPromise<T> : IRejectable { void Resolve(T value); }

    /// <summary>
    /// ThenAll and ThenRace are not offered, unlike the library's IPromise.
    /// </summary>
    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Then(Func<IPromise> onResolved);
        IPromise<U> Then<U>(Func<IPromise<U>> onResolved);
        IPromise Catch(Action<Exception> onRejected);
        void Done(Action onResolved);
        IPromise Finally(Action onComplete);
    }

    public interface IPromise<T>
    {
        IPromise<T> Then(Action<T> onResolved);
        IPromise Then(Func<T, IPromise> onResolved);
        IPromise<U> Then<U>(Func<T, IPromise<U>> onResolved);
        IPromise<U> Then<U>(Func<T, U> transform);
        IPromise<T> Catch(Action<Exception> onRejected);
        IPromise Finally(Action onComplete);
    }

    // State and waiting handlers shared by both kinds of promise.
    public abstract class PromiseBase
    {
        public PromiseState CurState { get; private set; }
        Exception rejection;
        List<Action> waiting = new List<Action>();

        protected void Settle(PromiseState state, Exception ex)
        {
            if (CurState != PromiseState.Pending)
                throw new InvalidOperationException("Attempt to settle a promise that is already " + CurState);
            CurState = state;
            rejection = ex;
            var handlers = waiting;
            waiting = null;
            foreach (var h in handlers) h();
        }

        // Runs one of the handlers when this promise settles, or at once when it already has.
        internal void Subscribe(Action onResolved, Action<Exception> onRejected)
        {
            Action fire = () => { if (CurState == PromiseState.Resolved) onResolved(); else onRejected(rejection); };
            if (CurState == PromiseState.Pending) waiting.Add(fire); else fire();
        }

        public void Reject(Exception ex) { Settle(PromiseState.Rejected, ex ?? new Exception("Promise rejected")); }

        // Makes next follow this promise: an exception in a handler rejects it.
        protected P Follow<P>(P next, Action onResolved, Action<Exception> onRejected) where P : PromiseBase
        {
            Subscribe(() => Guard(next, onResolved), ex => Guard(next, () => onRejected(ex)));
            return next;
        }

        static void Guard(PromiseBase next, Action handler)
        {
            try { handler(); }
            catch (Exception ex)
            {
                if (next.CurState != PromiseState.Pending) throw;
                next.Reject(ex);
            }
        }

        // Runs onComplete either way, then passes the outcome on.
        public IPromise Finally(Action onComplete)
        {
            var next = new Promise();
            Subscribe(() => Guard(next, () => { onComplete?.Invoke(); next.Resolve(); }),
                      ex => Guard(next, () => { onComplete?.Invoke(); next.Reject(ex); }));
            return next;
        }
    }

    public class Promise : PromiseBase, IPromise, IPendingPromise
    {
        public static event EventHandler<ExceptionEventArgs> UnhandledException;

        public Promise() { }

        public Promise(Action<Action, Action<Exception>> resolver)
        {
            try { resolver(Resolve, Reject); }
            catch (Exception ex) { Reject(ex); }
        }

        public void Resolve() { Settle(PromiseState.Resolved, null); }

        public static IPromise Resolved() { var p = new Promise(); p.Resolve(); return p; }

        public static IPromise Rejected(Exception ex) { var p = new Promise(); p.Reject(ex); return p; }

        /// <summary>
        /// The library accepts any IPromise a handler returns. Here from must be one of these
        /// promise classes, or the cast throws, which rejects the next promise.
        /// </summary>
        internal static void Pipe(IPromise from, Promise to) { ((PromiseBase)from).Subscribe(to.Resolve, to.Reject); }

        public IPromise Then(Action onResolved)
        {
            var next = new Promise();
            return Follow(next, () => { onResolved(); next.Resolve(); }, next.Reject);
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            var next = new Promise();
            return Follow(next, () => Pipe(onResolved(), next), next.Reject);
        }

        public IPromise<U> Then<U>(Func<IPromise<U>> onResolved)
        {
            var next = new Promise<U>();
            return Follow(next, () => Promise<U>.Pipe(onResolved(), next), next.Reject);
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var next = new Promise();
            return Follow(next, next.Resolve, ex => { onRejected(ex); next.Resolve(); });
        }

        // A rejection that reaches Done is raised as UnhandledException.
        public void Done(Action onResolved)
        {
            Then(onResolved).Catch(ex => UnhandledException?.Invoke(this, new ExceptionEventArgs(ex)));
        }

        public static IPromise All(params IPromise[] promises) { return All((IEnumerable<IPromise>)promises); }

        public static IPromise All(IEnumerable<IPromise> promises)
        {
            var list = promises.ToList();
            var result = new Promise();
            int left = list.Count;
            if (left == 0) result.Resolve();
            // The foreach cast throws out of All for a promise not derived from PromiseBase, where
            // the library accepts any IPromise.
            foreach (PromiseBase p in list)
                p.Subscribe(() => { if (--left == 0 && result.CurState == PromiseState.Pending) result.Resolve(); },
                            ex => { if (result.CurState == PromiseState.Pending) result.Reject(ex); });
            return result;
        }

        public static IPromise Race(params IPromise[] promises)
        {
            if (promises.Length == 0) throw new InvalidOperationException("Race needs at least one promise");
            var result = new Promise();
            foreach (PromiseBase p in promises)
                p.Subscribe(() => { if (result.CurState == PromiseState.Pending) result.Resolve(); },
                            ex => { if (result.CurState == PromiseState.Pending) result.Reject(ex); });
            return result;
        }

        public static IPromise Sequence(params Func<IPromise>[] steps) { return Sequence((IEnumerable<Func<IPromise>>)steps); }

        public static IPromise Sequence(IEnumerable<Func<IPromise>> steps)
        {
            return steps.Aggregate(Resolved(), (chain, step) => chain.Then(step));
        }
    }

    public class Promise<T> : PromiseBase, IPromise<T>, IPendingPromise<T>
    {
        T value;

        public Promise() { }

        public Promise(Action<Action<T>, Action<Exception>> resolver)
        {
            try { resolver(Resolve, Reject); }
            catch (Exception ex) { Reject(ex); }
        }

        public void Resolve(T result)
        {
            if (CurState == PromiseState.Pending) value = result;
            Settle(PromiseState.Resolved, null);
        }

        public static IPromise<T> Resolved(T result) { var p = new Promise<T>(); p.Resolve(result); return p; }

        public static IPromise<T> Rejected(Exception ex) { var p = new Promise<T>(); p.Reject(ex); return p; }

        /// <summary>
        /// As in Promise.Pipe, from must be a Promise&lt;T&gt; here, while the library takes any
        /// IPromise&lt;T&gt;.
        /// </summary>
        internal static void Pipe(IPromise<T> from, Promise<T> to)
        {
            var p = (Promise<T>)from;
            p.Subscribe(() => to.Resolve(p.value), to.Reject);
        }

        // Passes the value on.
        public IPromise<T> Then(Action<T> onResolved)
        {
            var next = new Promise<T>();
            return Follow(next, () => { onResolved(value); next.Resolve(value); }, next.Reject);
        }

        public IPromise Then(Func<T, IPromise> onResolved)
        {
            var next = new Promise();
            return Follow(next, () => Promise.Pipe(onResolved(value), next), next.Reject);
        }

        public IPromise<U> Then<U>(Func<T, IPromise<U>> onResolved)
        {
            var next = new Promise<U>();
            return Follow(next, () => Promise<U>.Pipe(onResolved(value), next), next.Reject);
        }

        public IPromise<U> Then<U>(Func<T, U> transform)
        {
            var next = new Promise<U>();
            return Follow(next, () => next.Resolve(transform(value)), next.Reject);
        }

        // A handled rejection resolves the next promise with the default value.
        public IPromise<T> Catch(Action<Exception> onRejected)
        {
            var next = new Promise<T>();
            return Follow(next, () => next.Resolve(value), ex => { onRejected(ex); next.Resolve(default(T)); });
        }

        public static IPromise<IEnumerable<T>> All(params IPromise<T>[] promises) { return All((IEnumerable<IPromise<T>>)promises); }

        public static IPromise<IEnumerable<T>> All(IEnumerable<IPromise<T>> promises)
        {
            // ToList forces the cast, so All throws at once for any IPromise<T> not made by this
            // class, unlike the library, which takes any implementation.
            var list = promises.Cast<Promise<T>>().ToList();
            var values = new T[list.Count];
            var result = new Promise<IEnumerable<T>>();
            int left = list.Count;
            if (left == 0) result.Resolve(values);
            for (int i = 0; i < list.Count; i++)
            {
                int index = i;
                var p = list[i];
                p.Subscribe(() =>
                {
                    values[index] = p.value;
                    if (--left == 0 && result.CurState == PromiseState.Pending) result.Resolve(values);
                }, ex => { if (result.CurState == PromiseState.Pending) result.Reject(ex); });
            }
            return result;
        }

        public static IPromise<T> Race(params IPromise<T>[] promises)
        {
            if (promises.Length == 0) throw new InvalidOperationException("Race needs at least one promise");
            var result = new Promise<T>();
            foreach (Promise<T> p in promises)
                p.Subscribe(() => { if (result.CurState == PromiseState.Pending) result.Resolve(p.value); },
                            ex => { if (result.CurState == PromiseState.Pending) result.Reject(ex); });
            return result;
        }
    }
}
