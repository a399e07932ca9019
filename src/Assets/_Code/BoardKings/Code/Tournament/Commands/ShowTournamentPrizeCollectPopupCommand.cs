/*
 * Opens the tournament prize collect panel only after the popup queue has emptied. Execute asks
 * the display manager for the popup displayer, passing itself as borrower, and the callback
 * subscribes to the displayer's queue-emptied event. When that event fires, the handler
 * unsubscribes and dispatches OpenUIPanelSignal for the prize collect view; Deconstruct also
 * unsubscribes when still attached.
 */
using BoardKings.GUI.Popup;
using BoardKings.GUI.Trial.Tournament;
using BoardKings.Game.DisplayManager;
using BoardKings.Utils.GUI;
using strange.extensions.command.impl;

namespace BoardKings.Tournament.Commands
{
    public class ShowTournamentPrizeCollectPopupCommand : Command, IDisplayBorrower
    {
        /// <summary>
        /// Kept so both the handler and Deconstruct unsubscribe from the same displayer the command
        /// subscribed to.
        /// </summary>
        private IPopupManagerDisplayer _displayer;

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public OpenUIPanelSignal OpenUIPanelSignal { get; private set; }

        [Deconstruct]
        public void Deconstruct()
        {
            if (_displayer == null)
            {
                return;
            }
            _displayer.PopupQueueEmptiedAction -= TournamentPrizeCollectOpen;
            _displayer = null;
        }

        private void PopupManagerDisplayer(IPopupManagerDisplayer displayer)
        {
            _displayer = displayer;
            _displayer.PopupQueueEmptiedAction += TournamentPrizeCollectOpen;
        }

        private void TournamentPrizeCollectOpen()
        {
            if (_displayer != null)
            {
                 // Unsubscribing first means a later emptying of the queue does not open the panel
                 // a second time.
                 _displayer.PopupQueueEmptiedAction -= TournamentPrizeCollectOpen;
            }
       
            OpenUIPanelSignal.Dispatch(UIPanelType.TournamentCampaignUI, TournamentCampaignViewType.PrizeCollect);
        }

        public override void Execute()
        {
            DisplayManager.UseDisplayer<IPopupManagerDisplayer>(this, PopupManagerDisplayer);
        }
    }
}
