using BoardKings.Analytics;
using BoardKings.Board;
using BoardKings.MiniGames.PiggyBank.Communication.ServerObjects;
using BoardKings.Player.Remote.Signals;
using strange.extensions.command.impl;

namespace BoardKings.MiniGames.PiggyBank.Communication.Commands
{
    public class ResponsePiggyBankReceiveResultCommand : Command
    {
        #region Setters and Getters - IoC

        [Inject]
        public IBoardModel BoardModel { get; private set; }
        
        [Inject]
        public BoardKings.Analytics.IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public ModifyCurrentBoardOwnerResourcesSignal ModifyCurrentBoardOwnerResourcesSignal { get; private set; }
        
        [Inject]
        public ServerRequestPiggyBankMiniGame ParamServerRequestPiggyBankMiniGame { get; private set; }

        [Inject]
        public ServerResponsePiggyBankMiniGame ParamServerResponsePiggyBankMiniGame { get; private set; }
        
        #endregion
        
        public override void Execute()
        {
            // The PiggyBank response holds the new value for the boardOwner Resources, but we dispatch the event to tell the Actions log to change the value too.
            // We are interested in knowing the difference from the current value and the new value,
            // so as not to set the value directly and thus put everything in sync.
            
            var resources = ParamServerResponsePiggyBankMiniGame.BoardOwnerResources - BoardModel.BoardOwner.Resources;
            ModifyCurrentBoardOwnerResourcesSignal.Dispatch(resources);
            
            ReportToTravelAnalytics();
        }

        private void ReportToTravelAnalytics()
        {
            if (!BKAnalyticsManager.IsInTravel)
            {
                return;
            }

            BKAnalyticsManager.TravelStatistics.ApplyPiggyBankPercent(ParamServerRequestPiggyBankMiniGame.PlayerStealPercent);
            BKAnalyticsManager.TravelStatistics.ApplyPiggyBankGains(ParamServerResponsePiggyBankMiniGame.PiggyBankStealGainResources);
        }
    }
}
