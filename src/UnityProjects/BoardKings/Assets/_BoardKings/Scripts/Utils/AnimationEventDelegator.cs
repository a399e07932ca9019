/*
 * Promises wait in lists keyed by event name until OnAnimationEvent fires that name. The call
 * first dispatches the signal, then resolves and forgets every promise waiting on that name.
 */
using System.Collections.Generic;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Utils
{
    /// <summary>
    /// Receives the animation events of the animator on its game object and hands them on by signal and promises.
    /// </summary>
    public class AnimationEventDelegator : MonoBehaviour
    {
        public readonly Signal<string> AnimationEventFiredSignal = new Signal<string>();

        private readonly Dictionary<string, List<Promise>> _pendingPromises = new Dictionary<string, List<Promise>>();

        public IPromise GetPromiseToAnimationEvent(string eventName)
        {
            var promise = new Promise();
            // Several callers may wait for the same event; each gets its own promise in that
            // event's list.
            if (!_pendingPromises.TryGetValue(eventName, out var promises))
            {
                _pendingPromises[eventName] = promises = new List<Promise>();
            }
            promises.Add(promise);
            return promise;
        }

        // Called by the animation clips' events
        public void OnAnimationEvent(string eventName)
        {
            AnimationEventFiredSignal.Dispatch(eventName);

            if (!_pendingPromises.TryGetValue(eventName, out var promises))
            {
                return;
            }
            // The list is removed before resolving, so each promise resolves only once. A promise
            // requested from inside a callback goes into a new list and waits for the next firing
            // of that event.
            _pendingPromises.Remove(eventName);
            foreach (var promise in promises)
            {
                promise.Resolve();
            }
        }

        public void Cleanup()
        {
            // Waiting promises are dropped without being resolved or rejected, so their callbacks
            // never run.
            _pendingPromises.Clear();
            AnimationEventFiredSignal.RemoveAllListeners();
        }
    }
}
