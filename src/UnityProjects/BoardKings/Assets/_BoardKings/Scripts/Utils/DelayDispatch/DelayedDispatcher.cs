/*
 * Schedules actions to run after a delay, and builds delay and timeout promises on top of that.
 * Each dispatch starts a coroutine on one shared runner object and records the action under a
 * fresh token in this instance's pending table. The coroutine runs the action only if its token is
 * still pending, so Cancel works by removing the entry and stopping the coroutine. The timeout
 * helpers race a dispatch against another promise, and whichever settles first decides the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BoardKings.Utils.Tokens;
using RSG;
using UnityEngine;

namespace BoardKings.Utils.DelayDispatch
{
    /// <summary>
    /// Runs actions after a delay, by coroutines on a hidden game object that lives across scenes.
    /// </summary>
    public class DelayedDispatcher : IDelayedDispatcher
    {
        /// <summary>
        /// Shared by every dispatcher instance and created on first use by Runner. Unity's
        /// overloaded null check also recreates it if the object was destroyed.
        /// </summary>
        private static DelayedDispatchRunner _runner;

        /// <summary>
        /// Maps each token to its action and coroutine. An entry exists only while its action is
        /// still due; the coroutine and Cancel both remove it before acting.
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<Action, Coroutine>> _pending = new Dictionary<string, KeyValuePair<Action, Coroutine>>();

        private static DelayedDispatchRunner Runner
        {
            get
            {
                if (_runner == null)
                {
                    var runnerObject = new GameObject("DelayedDispatcher");
                    // DontDestroyOnLoad keeps the runner, and so the pending coroutines, alive
                    // through scene loads.
                    UnityEngine.Object.DontDestroyOnLoad(runnerObject);
                    _runner = runnerObject.AddComponent<DelayedDispatchRunner>();
                }
                return _runner;
            }
        }

        public string Dispatch(Action action, float delay = 0f)
        {
            string token = TokenUtils.GenerateRandomToken();
            // The coroutine starts before the entry is stored. This order works because
            // DispatchAfter always yields at least once before it looks up the token.
            Coroutine coroutine = Runner.StartCoroutine(DispatchAfter(token, delay));
            _pending[token] = new KeyValuePair<Action, Coroutine>(action, coroutine);
            return token;
        }

        public string DelayDispatch(Action action)
        {
            return Dispatch(action);
        }

        public void Cancel(string token, bool cancelDispatch = false)
        {
            // Null, unknown or already-run tokens are ignored. With cancelDispatch set, the action
            // runs at once, after its entry is gone.
            if (token == null || !_pending.TryGetValue(token, out var entry))
            {
                return;
            }
            _pending.Remove(token);
            Runner.StopCoroutine(entry.Value);
            if (cancelDispatch)
            {
                entry.Key();
            }
        }

        public IPromise DelayedPromise(float delay)
        {
            var promise = new Promise();
            Dispatch(promise.Resolve, delay);
            return promise;
        }

        public IPromise<T> DelayedPromise<T>(float delay, T value)
        {
            var promise = new Promise<T>();
            Dispatch(() => promise.Resolve(value), delay);
            return promise;
        }

        public IPromise TimeoutPromise(IPromise promise, float timeout)
        {
            var result = new Promise();
            bool settled = false;
            // The settled flag lets only the first of timeout, resolution or rejection reach the
            // result. Example: with a timeout of 2, a promise resolving after 1 second cancels the
            // timer and resolves the result. If it resolves after 3 seconds instead, settled is
            // already true and the resolution is ignored. A timeout resolves the result; it never
            // rejects it.
            string token = Dispatch(() => { settled = true; result.Resolve(); }, timeout);
            promise.Then(() =>
            {
                if (settled) return;
                settled = true;
                Cancel(token);
                result.Resolve();
            }).Catch(ex =>
            {
                if (settled) return;
                settled = true;
                Cancel(token);
                result.Reject(ex);
            });
            return result;
        }

        public IPromise<T> TimeoutPromise<T>(IPromise<T> promise, float timeout, T timeoutValue)
        {
            var result = new Promise<T>();
            bool settled = false;
            // Works the same way as the race above, except that on timeout the result resolves
            // with timeoutValue.
            string token = Dispatch(() => { settled = true; result.Resolve(timeoutValue); }, timeout);
            promise.Then(value =>
            {
                if (settled) return;
                settled = true;
                Cancel(token);
                result.Resolve(value);
            }).Catch(ex =>
            {
                if (settled) return;
                settled = true;
                Cancel(token);
                result.Reject(ex);
            });
            return result;
        }

        private IEnumerator DispatchAfter(string token, float delay)
        {
            // WaitForSeconds counts scaled game time. A zero or negative delay waits one frame
            // instead.
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }
            else
            {
                yield return null;
            }

            if (_pending.TryGetValue(token, out var entry))
            {
                // Removing the entry before calling the action means that a Cancel of this token
                // from inside the action does nothing.
                _pending.Remove(token);
                entry.Key();
            }
        }
    }

    /// <summary>
    /// Hidden component that runs the delayed dispatchers' coroutines.
    /// </summary>
    public class DelayedDispatchRunner : MonoBehaviour
    {
    }
}
