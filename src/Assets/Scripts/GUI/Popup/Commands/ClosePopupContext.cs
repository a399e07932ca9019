/*
 * Holds a promise created at construction; OutOfRollsCommand chains Finally on it to react once it
 * settles.
 */
using strange.extensions.promise.api;
using strange.extensions.promise.impl;

namespace BoardKings.GUI.Popup
{
    public class ClosePopupContext
    {
        public ClosePopupContext()
        {
            ClosedPromise = new Promise();
        }

        public IPromise ClosedPromise { get; private set; }
    }
}
