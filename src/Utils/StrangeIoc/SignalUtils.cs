using System;
using strange.extensions.signal.api;
using strange.extensions.signal.impl;

namespace BoardKings.Utils.StrangeIoc
{
    public static class SignalUtils
    {
        /// <summary>
        /// Calls the action once, when the first of the signals is dispatched; then it listens to none of them.
        /// </summary>
        public static void OnFirstOnce(BaseSignal[] signals, Action action)
        {
            Action<IBaseSignal, object[]> listener = null;
            listener = (signal, arguments) =>
            {
                foreach (var each in signals)
                {
                    each.RemoveListener(listener);
                }

                action();
            };

            foreach (var each in signals)
            {
                each.AddListener(listener);
            }
        }
    }
}
