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
    public interface IPendingPromise : IRejectable { void Resolve(); void ReportProgress(float progress); }
    public interface IPendingPromise<T> : IRejectable { void Resolve(T value); void ReportProgress(float progress); }

    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Then(Action onResolved, Action<Exception> onRejected);
        IPromise Then(Func<IPromise> onResolved);
        IPromise Then(Func<IPromise> onResolved, Action<Exception> onRejected);
        IPromise<U> Then<U>(Func<IPromise<U>> onResolved);
        IPromise Catch(Action<Exception> onRejected);
        void Done(Action onResolved);
        IPromise Finally(Action onComplete);
        IPromise Progress(Action<float> onProgress);
    }

    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved);
        IPromise Then(Action<T> onResolved, Action<Exception> onRejected);
        IPromise Then(Func<T, IPromise> onResolved);
        IPromise<U> Then<U>(Func<T, IPromise<U>> onResolved);
        IPromise<U> Then<U>(Func<T, U> transform);
        IPromise<T> Catch(Action<Exception> onRejected);
        IPromise<T> Finally(Action onComplete);
        IPromise<T> Progress(Action<float> onProgress);
    }

    // State, waiting handlers and progress listeners shared by both promise kinds.
    public abstract class PromiseBase
    {
        public PromiseState CurState { get; private set; }
        protected Exception rejection;
        List<Action> waiting = new List<Action>();
        List<Action<float>> progress = new List<Action<float>>();

        protected void Settle(PromiseState state, Exception ex)
        {
            if (CurState != PromiseState.Pending)
                throw new InvalidOperationException("Attempt to settle a promise that is already " + CurState);
            CurState = state;
            rejection = ex;
            var handlers = waiting;
            waiting = null;
            progress = null;
            foreach (var h in handlers) h();
        }

        protected void Subscribe(Action onResolved, Action<Exception> onRejected)
        {
            Action fire = () => { if (CurState == PromiseState.Resolved) onResolved(); else onRejected(rejection); };
            if (CurState == PromiseState.Pending) waiting.Add(fire); else fire();
        }

        public void Reject(Exception ex) { Settle(PromiseState.Rejected, ex ?? new Exception("Promise rejected")); }

        public void ReportProgress(float value)
        {
            if (CurState != PromiseState.Pending)
                throw new InvalidOperationException("Attempt to report progress on a promise that is already " + CurState);
            foreach (var h in progress.ToArray()) h(value);
        }

        protected void AddProgress(Action<float> onProgress) { if (CurState == PromiseState.Pending) progress.Add(onProgress); }

        // Passes this promise's progress on to a promise made from it.
        protected void Forward(PromiseBase next)
        {
            AddProgress(p => { if (next.CurState == PromiseState.Pending) next.ReportProgress(p); });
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

        internal static void RaiseUnhandled(object sender, Exception ex)
        {
            var handler = UnhandledException;
            if (handler != null) handler(sender, new ExceptionEventArgs(ex));
        }

        public void Resolve() { Settle(PromiseState.Resolved, null); }

        public static IPromise Resolved() { var p = new Promise(); p.Resolve(); return p; }

        public static IPromise Rejected(Exception ex) { var p = new Promise(); p.Reject(ex); return p; }

        // The general chain step: onResolved gives the next promise to wait for; onRejected handles a rejection.
        IPromise Chain(Func<IPromise> onResolved, Action<Exception> onRejected)
        {
            var result = new Promise();
            Forward(result);
            Subscribe(() =>
            {
                try { onResolved().Then(result.Resolve, result.Reject); }
                catch (Exception ex) { result.Reject(ex); }
            }, ex =>
            {
                if (onRejected == null) { result.Reject(ex); return; }
                try { onRejected(ex); }
                catch (Exception inner) { result.Reject(inner); return; }
                result.Resolve();
            });
            return result;
        }

        public IPromise Then(Action onResolved) { return Then(onResolved, null); }

        public IPromise Then(Action onResolved, Action<Exception> onRejected)
        {
            var result = new Promise();
            Forward(result);
            Subscribe(() =>
            {
                try { onResolved(); }
                catch (Exception ex) { result.Reject(ex); return; }
                result.Resolve();
            }, ex =>
            {
                if (onRejected == null) { result.Reject(ex); return; }
                try { onRejected(ex); }
                catch (Exception inner) { result.Reject(inner); return; }
                result.Resolve();
            });
            return result;
        }

        public IPromise Then(Func<IPromise> onResolved) { return Chain(onResolved, null); }

        public IPromise Then(Func<IPromise> onResolved, Action<Exception> onRejected) { return Chain(onResolved, onRejected); }

        public IPromise<U> Then<U>(Func<IPromise<U>> onResolved)
        {
            var result = new Promise<U>();
            Forward(result);
            Subscribe(() =>
            {
                try { onResolved().Then(result.Resolve, result.Reject); }
                catch (Exception ex) { result.Reject(ex); }
            }, result.Reject);
            return result;
        }

        public IPromise Catch(Action<Exception> onRejected) { return Then(() => { }, onRejected); }

        public void Done(Action onResolved) { Then(onResolved).Then(() => { }, ex => RaiseUnhandled(this, ex)); }

        public IPromise Finally(Action onComplete)
        {
            var result = new Promise();
            Subscribe(() =>
            {
                try { onComplete?.Invoke(); }
                catch (Exception ex) { result.Reject(ex); return; }
                result.Resolve();
            }, ex =>
            {
                try { onComplete?.Invoke(); }
                catch (Exception inner) { result.Reject(inner); return; }
                result.Reject(ex);
            });
            return result;
        }

        public IPromise Progress(Action<float> onProgress) { AddProgress(onProgress); return this; }

        public static IPromise All(params IPromise[] promises) { return All((IEnumerable<IPromise>)promises); }

        public static IPromise All(IEnumerable<IPromise> promises)
        {
            var list = promises.ToList();
            var result = new Promise();
            int left = list.Count;
            if (left == 0) result.Resolve();
            foreach (var p in list)
                p.Then(() => { if (--left == 0 && result.CurState == PromiseState.Pending) result.Resolve(); },
                       ex => { if (result.CurState == PromiseState.Pending) result.Reject(ex); });
            return result;
        }

        public static IPromise Race(params IPromise[] promises)
        {
            if (promises.Length == 0) throw new InvalidOperationException("Race needs at least one promise");
            var result = new Promise();
            foreach (var p in promises)
                p.Then(() => { if (result.CurState == PromiseState.Pending) result.Resolve(); },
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

        public void Resolve(T result) { if (CurState == PromiseState.Pending) value = result; Settle(PromiseState.Resolved, null); }

        public static IPromise<T> Resolved(T result) { var p = new Promise<T>(); p.Resolve(result); return p; }

        public static IPromise<T> Rejected(Exception ex) { var p = new Promise<T>(); p.Reject(ex); return p; }

        public IPromise Then(Action<T> onResolved) { return Then(onResolved, null); }

        public IPromise Then(Action<T> onResolved, Action<Exception> onRejected)
        {
            var result = new Promise();
            Forward(result);
            Subscribe(() =>
            {
                try { onResolved(value); }
                catch (Exception ex) { result.Reject(ex); return; }
                result.Resolve();
            }, ex =>
            {
                if (onRejected == null) { result.Reject(ex); return; }
                try { onRejected(ex); }
                catch (Exception inner) { result.Reject(inner); return; }
                result.Resolve();
            });
            return result;
        }

        public IPromise Then(Func<T, IPromise> onResolved)
        {
            var result = new Promise();
            Forward(result);
            Subscribe(() =>
            {
                try { onResolved(value).Then(result.Resolve, result.Reject); }
                catch (Exception ex) { result.Reject(ex); }
            }, result.Reject);
            return result;
        }

        public IPromise<U> Then<U>(Func<T, IPromise<U>> onResolved)
        {
            var result = new Promise<U>();
            Forward(result);
            Subscribe(() =>
            {
                try { onResolved(value).Then(result.Resolve, result.Reject); }
                catch (Exception ex) { result.Reject(ex); }
            }, result.Reject);
            return result;
        }

        public IPromise<U> Then<U>(Func<T, U> transform)
        {
            var result = new Promise<U>();
            Forward(result);
            Subscribe(() =>
            {
                U converted;
                try { converted = transform(value); }
                catch (Exception ex) { result.Reject(ex); return; }
                result.Resolve(converted);
            }, result.Reject);
            return result;
        }

        public IPromise<T> Catch(Action<Exception> onRejected)
        {
            var result = new Promise<T>();
            Forward(result);
            Subscribe(() => result.Resolve(value), ex =>
            {
                try { onRejected(ex); }
                catch (Exception inner) { result.Reject(inner); return; }
                result.Resolve(default(T));
            });
            return result;
        }

        public IPromise<T> Finally(Action onComplete)
        {
            var result = new Promise<T>();
            Subscribe(() =>
            {
                try { onComplete?.Invoke(); }
                catch (Exception ex) { result.Reject(ex); return; }
                result.Resolve(value);
            }, ex =>
            {
                try { onComplete?.Invoke(); }
                catch (Exception inner) { result.Reject(inner); return; }
                result.Reject(ex);
            });
            return result;
        }

        public IPromise<T> Progress(Action<float> onProgress) { AddProgress(onProgress); return this; }

        public static IPromise<IEnumerable<T>> All(params IPromise<T>[] promises) { return All((IEnumerable<IPromise<T>>)promises); }

        public static IPromise<IEnumerable<T>> All(IEnumerable<IPromise<T>> promises)
        {
            var list = promises.ToList();
            var values = new T[list.Count];
            var result = new Promise<IEnumerable<T>>();
            int left = list.Count;
            if (left == 0) result.Resolve(values);
            for (int i = 0; i < list.Count; i++)
            {
                int index = i;
                list[i].Then(v =>
                {
                    values[index] = v;
                    if (--left == 0 && result.CurState == PromiseState.Pending) result.Resolve(values);
                }, ex => { if (result.CurState == PromiseState.Pending) result.Reject(ex); });
            }
            return result;
        }

        public static IPromise<T> Race(params IPromise<T>[] promises)
        {
            if (promises.Length == 0) throw new InvalidOperationException("Race needs at least one promise");
            var result = new Promise<T>();
            foreach (var p in promises)
                p.Then(v => { if (result.CurState == PromiseState.Pending) result.Resolve(v); },
                       ex => { if (result.CurState == PromiseState.Pending) result.Reject(ex); });
            return result;
        }
    }
}
