/*
 * Tournament version of the shared player trial service. It sets itself up through
 * InitializeInternal with the server mediator, trial data and reset signal, and adds two signals
 * on top of the base processing. After the base handles a prize collect response it dispatches
 * that response with the prize theme id from the service data; after a leaderboard response it
 * dispatches the response's campaign.
 */
using BoardKings.Game.Communication;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.PlayerTrial;
using BoardKings.PlayerTrial.Data;
using BoardKings.PlayerTrial.Signals;
using BoardKings.Tournament.Communication;
using BoardKings.Tournament.Communication.Signals;
using strange.extensions.signal.impl;

namespace BoardKings.Tournament.Data
{
    public class TournamentService : PlayerTrialServiceBase
    {
        public readonly Signal<TournamentCampaign> TournamentCampaignDataUpdatedSignal = new Signal<TournamentCampaign>();
        /// <summary>
        /// The second argument is the nullable prize theme id, read from _serviceData at dispatch
        /// time.
        /// </summary>
        public readonly Signal<ServerResponseCollectTournamentPrize,byte?> TournamentPrizeCollectedSignal = new Signal<ServerResponseCollectTournamentPrize, byte?>();

        public TournamentService(IGameServerMediatorService gameServerMediatorService,
            TrialServiceData trialServiceData, ResetTrialSignal resetTrialSignal)
        {
            InitializeInternal(gameServerMediatorService, trialServiceData, resetTrialSignal);
        }

        protected override TrialPrize ProcessPrizeCollectResponse(ServerResponseCollectTournamentPrize response)
        {
            // Listeners are called only after the base processing has returned, and the base
            // result is passed back unchanged.
            TrialPrize result = base.ProcessPrizeCollectResponse(response);
            TournamentPrizeCollectedSignal.Dispatch(response, _serviceData.PrizeThemeId);
            return result;
        }

        protected override void ProcessLeaderboardResponse(ServerResponseTournamentLeaderboard response)
        {
            base.ProcessLeaderboardResponse(response);
            TournamentCampaignDataUpdatedSignal.Dispatch(response.Campaign);
        }
    }
}
