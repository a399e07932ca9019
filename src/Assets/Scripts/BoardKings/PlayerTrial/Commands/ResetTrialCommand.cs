/*
 * Applies a collect-tournament-prize server response. It stores the CRM tile type and landmark on
 * the board model, then resets whichever trial the response carries new login data for, with
 * challenge data taking precedence over tournament data. Once the reset promise resolves, it
 * dispatches the matching reset signal, TrialInitializedSignal with the new trial state, and
 * ResetCRMTileSignal.
 */
using BoardKings.Board;
using BoardKings.Challenge;
using BoardKings.Challenge.Signals;
using BoardKings.Promotion;
using BoardKings.Tournament;
using BoardKings.Tournament.Communication;
using BoardKings.Tournament.Communication.Signals;
using strange.extensions.command.impl;

namespace BoardKings.PlayerTrial.Commands
{
    public class ResetTrialCommand : Command
    {
        [Inject]
        public ITournamentCampaignService TournamentCampaignService { get; private set; }

        [Inject]
        public IChallengeService ChallengeService { get; private set; }

        [Inject]
        public IPromotionManager PromotionManager { get; set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public ServerResponseCollectTournamentPrize ParamServerResponseCollectTournamentPrize { get; private set; }

        [Inject]
        public TournamentDidResetSignal TournamentDidResetSignal { get; private set; }

        [Inject]
        public ChallengeDidResetSignal ChallengeDidResetSignal { get; private set; }
        
        [Inject]
        public PlayerTrial.Signals.TrialInitializedSignal TrialInitializedSignal { get; private set; }
        
        [Inject]
        public PlayerTrial.Signals.ResetCRMTileSignal ResetCRMTileSignal { get; private set; }

        public override void Execute()
        {
            // Without a response, nothing is changed and no signal fires.
            if (ParamServerResponseCollectTournamentPrize == null)
            {
                return;
            }

            // Board settings are applied synchronously before any reset, so they are already in
            // place when the later signals fire.
            BoardModel.SetDefaultCrmTileType(ParamServerResponseCollectTournamentPrize.CrmTileType);
            BoardModel.SetCrmBuildingLandmark(ParamServerResponseCollectTournamentPrize.LandmarkId);

            if (ParamServerResponseCollectTournamentPrize.ChallengeLoginData != null)
            {
                // ResetCRMTileSignal fires last and only after the reset completes; if the promise
                // never resolves, none of these three signals fire.
                ChallengeService.HandleReset(ParamServerResponseCollectTournamentPrize.ChallengeLoginData)
                    .Then(() =>
                    {
                        ChallengeDidResetSignal.Dispatch();
                        TrialInitializedSignal.Dispatch(ChallengeService.TrialState);
                        ResetCRMTileSignal.Dispatch();
                    });
            }
            else if (ParamServerResponseCollectTournamentPrize.TournamentLoginData != null)
            {
                // Reached only when there is no challenge data; the tournament state is read once
                // its reset finishes.
                TournamentCampaignService.HandleReset(ParamServerResponseCollectTournamentPrize.TournamentLoginData)
                    .Then(() =>
                    {
                        TournamentDidResetSignal.Dispatch();
                        TrialInitializedSignal.Dispatch(TournamentCampaignService.TrialState);
                        ResetCRMTileSignal.Dispatch();
                    });
            }
            else
            {
                // With no new trial data, only the CRM tile reset is signalled, and it is
                // signalled immediately.
                ResetCRMTileSignal.Dispatch();
            }
        }
    }
}
