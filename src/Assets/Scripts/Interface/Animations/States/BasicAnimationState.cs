/*
 * Animator callbacks become signals, an event and one-shot promises. On each state enter the first
 * call resolves LoadedPromise, then EnterSignal fires and the promises waiting for that state
 * resolve; on exit ExitSignal, Exited and the exit promises follow. Promises are kept per state
 * hash, and each resolves at most once because its list is removed before resolving.
 */
using System;
using System.Collections.Generic;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Utils.Animation {

    /// <summary>
    /// Animator state behaviour that reports entering and leaving its states by signals and promises.
    /// </summary>
    public class BasicAnimationState : StateMachineBehaviour {

        public readonly Signal<Animator, AnimatorStateInfo, int> EnterSignal = new Signal<Animator, AnimatorStateInfo, int>();
        public readonly Signal<Animator, AnimatorStateInfo, int> ExitSignal = new Signal<Animator, AnimatorStateInfo, int>();

        /// <summary>
        /// Raised when the animator leaves a state of this behaviour.
        /// </summary>
        public event Action Exited;

        /// <summary>
        /// Keyed by the state's short name hash; each list holds promises asked for before the
        /// matching callback.
        /// </summary>
        private readonly Dictionary<int, List<Promise>> _enterPromises = new Dictionary<int, List<Promise>>();
        private readonly Dictionary<int, List<Promise>> _exitPromises = new Dictionary<int, List<Promise>>();
        private readonly Promise _loadedPromise = new Promise();
        private bool _isLoaded;

        /// <summary>
        /// Resolves when the animator first enters a state of this behaviour.
        /// </summary>
        public IPromise LoadedPromise {
            get { return _loadedPromise; }
        }

        /// <summary>
        /// stateHash must be the short name hash, e.g. Animator.StringToHash("Idle"), since it is
        /// matched against stateInfo.shortNameHash; a full path hash never matches. A promise asked
        /// for while already in the state waits for the next entry.
        /// </summary>
        public IPromise GetEnterPromise(int stateHash) {
            return AddPromise(_enterPromises, stateHash);
        }

        public IPromise GetExitPromise(int stateHash) {
            return AddPromise(_exitPromises, stateHash);
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            // The flag makes LoadedPromise resolve only on the first entry of any state.
            if (!_isLoaded) {
                _isLoaded = true;
                _loadedPromise.Resolve();
            }
            EnterSignal.Dispatch(animator, stateInfo, layerIndex);
            ResolvePromises(_enterPromises, stateInfo.shortNameHash);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            base.OnStateExit(animator, stateInfo, layerIndex);
            ExitSignal.Dispatch(animator, stateInfo, layerIndex);
            if (Exited != null) {
                Exited();
            }
            ResolvePromises(_exitPromises, stateInfo.shortNameHash);
        }

        private static IPromise AddPromise(Dictionary<int, List<Promise>> promises, int stateHash) {
            var promise = new Promise();
            if (!promises.TryGetValue(stateHash, out var list)) {
                promises[stateHash] = list = new List<Promise>();
            }
            list.Add(promise);
            return promise;
        }

        private static void ResolvePromises(Dictionary<int, List<Promise>> promises, int stateHash) {
            // No promise is waiting for this state, so there is nothing to resolve.
            if (!promises.TryGetValue(stateHash, out var list)) {
                return;
            }
            // Removing the list first means a promise requested for the same hash from inside a
            // resolve callback goes into a fresh list and waits for the next callback instead of
            // joining this loop.
            promises.Remove(stateHash);
            foreach (var promise in list) {
                promise.Resolve();
            }
        }
    }
}
