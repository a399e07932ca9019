/*
 * Starts the tournament and challenge trial services at login, each only when the login response
 * has data for it and the trial service is not marked down. Each service that finishes
 * initializing dispatches TrialInitializedSignal with its own trial state, so listeners may get
 * zero, one or two dispatches.
 */
using BoardKings.Challenge;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.PlayerTrial.Data;
using BoardKings.PlayerTrial.Signals;
using BoardKings.Tournament;
using strange.extensions.command.impl;

namespace BoardKings.PlayerTrial.Commands
{
    public class InitializeTrialCommand : Command
    {
        [Inject]
        public TrialInitializedSignal TrialInitializedSignal { get; private set; }

        [Inject]
        public ITournamentCampaignService TournamentCampaignService { get; private set; }

        [Inject]
        public IChallengeService ChallengeService { get; private set; }

        [Inject]
        public IServerServicesStateModel ServerServicesStateModel { get; private set; }

        [Inject]
        public LoginContext LoginContext { get; private set; }

        public override void Execute()
        {
            // Both services are attempted independently; neither waits for the other, so their
            // signals can arrive in either order.
            InitializeTournament();
            InitializeChallenge();
        }

        private void InitializeTournament()
        {
            if (LoginContext.LoginResponse.TournamentLoginData == null || ServerServicesStateModel.IsTrialServiceDown)
            {
                return;
            }

            // The trial state is read when the promise resolves, not at call time, so it reflects
            // the finished initialization.
            TournamentCampaignService.InitializeTournament()
                .Then(() => OnTrialInitialized(TournamentCampaignService.TrialState));
        }

        private void InitializeChallenge()
        {
            if (LoginContext.LoginResponse.ChallengeLoginData == null || ServerServicesStateModel.IsTrialServiceDown)
            {
                return;
            }

            ChallengeService.InitiailizeChallenge()
                .Then(() => OnTrialInitialized(ChallengeService.TrialState));
        }

        private void OnTrialInitialized(TrialStateType trialStateType)
        {
            TrialInitializedSignal.Dispatch(trialStateType);
        }        
    }
}
