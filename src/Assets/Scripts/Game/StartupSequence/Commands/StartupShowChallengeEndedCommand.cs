/*
 * Startup step that shows the challenge prize collection view once the popup queue has emptied.
 * When a trial is available and no raffle time remains, it retains itself, borrows the popup
 * manager displayer and subscribes to its queue-emptied event. The first time the queue empties,
 * it unsubscribes, asks the challenge service to show the prize view and releases when that
 * promise settles.
 */
using BoardKings.Challenge;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.Popup;
using BoardKings.PlayerTrial.Data;
using strange.extensions.command.impl;

namespace BoardKings.Game.StartupSequence.Commands
{
	public class StartupShowChallengeEndedCommand : Command, IDisplayBorrower
    {
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        
        [Inject]
        public IChallengeService ChallengeService { get; private set; }
        
        private IPopupManagerDisplayer _displayer;

        public override void Execute()
        {
            if (ChallengeService.TrialState == TrialStateType.NotAvailable)
            {
                return;
            }

            // A positive remaining time ends the command without showing anything; zero or less
            // continues.
            if (ChallengeService.RemainingTimeForClaimPrizeRaffle > 0)
            {
                return;
            }

            Retain();
            DisplayManagerExecute();
        }

        /// <summary>
        /// Removes the handler if the command is torn down while still subscribed; removing a
        /// handler that is already gone is a no-op in C#.
        /// </summary>
        [Deconstruct]
        public void Deconstructor()
        {
            // unsubscribe from displayer
            if (_displayer == null)
            {
                return;
            }

            _displayer.PopupQueueEmptiedAction -= TryDisplayPrizeCollectViewDispatch;
            _displayer = null;
        }

        void PopupManagerDisplayer(IPopupManagerDisplayer displayer)
        {
            _displayer = displayer;
            _displayer.PopupQueueEmptiedAction += TryDisplayPrizeCollectViewDispatch;
        }

        void TryDisplayPrizeCollectViewDispatch()
        {
            if (_displayer != null)
            {
	            _displayer.PopupQueueEmptiedAction -= TryDisplayPrizeCollectViewDispatch;
            }
			ChallengeService.TryDisplayPrizeCollectView().Finally(()=>
			{
                Release();
            });
        }

        void DisplayManagerExecute()
        {
				this.DisplayManager.UseDisplayer<IPopupManagerDisplayer>(this, PopupManagerDisplayer);
        }
    }
}
