/*
 * When the post-login sequencer has queued items, waits for the popup manager's queue-emptied
 * promise and then runs the sequence; with nothing queued, it does nothing. The promise is
 * captured inside the UseDisplayer callback, so the sequence is scheduled only if that callback
 * has already run when the field is checked.
 */
using RSG;
using strange.extensions.command.impl;
using BoardKings.GUI.Popup;
using BoardKings.Game.DisplayManager;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class KickstartPostLoginSequenceCommand : Command, IDisplayBorrower
    {
        [Inject]
        public IPostLoginSequencer PostLoginSequencer { get; private set; }

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        private IPromise _popupPromise;

        public override void Execute() 
        {
            if (PostLoginSequencer.PendingSequenceItems == 0)
            {
                return;
            }

            WaitForPopup();
        }

        private void WaitForPopup()
        {
            // Borrows the popup displayer, with this command as the borrower, only to read its
            // PopupQueueEmptied promise.
            DisplayManager.UseDisplayer<IPopupManagerDisplayer>(this, (displayer) =>{
                _popupPromise = displayer.PopupQueueEmptied;
            });

            if(_popupPromise != null)
            {
                _popupPromise.Then(PlayPostLoginSequence);
            }
        }

        void PlayPostLoginSequence()
        {
            PostLoginSequencer.RunSequence();
        }
    }
}
