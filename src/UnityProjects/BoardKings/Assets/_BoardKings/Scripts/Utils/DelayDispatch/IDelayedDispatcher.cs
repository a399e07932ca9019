using System;
using RSG;

namespace BoardKings.Utils.DelayDispatch
{
    public interface IDelayedDispatcher
    {
        /// <summary>
        /// Calls the action after the delay (seconds of game time; 0: on the next frame).
        /// </summary>
        /// <returns>Token to cancel the dispatch with</returns>
        string Dispatch(Action action, float delay = 0f);

        /// <summary>
        /// Calls the action on the next frame.
        /// </summary>
        string DelayDispatch(Action action);

        /// <summary>
        /// Cancels a pending dispatch; with cancelDispatch the action is called at once instead of after its delay.
        /// </summary>
        void Cancel(string token, bool cancelDispatch = false);

        IPromise DelayedPromise(float delay);
        IPromise<T> DelayedPromise<T>(float delay, T value);

        /// <summary>
        /// Settles as the promise does, or resolves when the timeout passes first.
        /// </summary>
        IPromise TimeoutPromise(IPromise promise, float timeout);

        /// <summary>
        /// Settles as the promise does, or resolves with the timeout value when the timeout passes first.
        /// </summary>
        IPromise<T> TimeoutPromise<T>(IPromise<T> promise, float timeout, T timeoutValue);
    }
}
