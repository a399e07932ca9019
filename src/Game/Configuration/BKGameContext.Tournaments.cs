/*
 * Registers the tournament, challenge and trial services and the tournament response handler as
 * singletons, created at their first injection. It shares the score, timer, end, reset and prize
 * signals, binds the two prize-collect popup signals to their commands, and pairs the counter,
 * leaderboard, prize-collect and out-of-service views with their mediators.
 */
using BoardKings.Challenge;
using BoardKings.Challenge.Commands;
using BoardKings.Challenge.Signals;
using BoardKings.GUI.Challenge;
using BoardKings.GUI.Trial;
using BoardKings.GUI.Trial.Tournament.Effects;
using BoardKings.PlayerTrial.Signals;
using BoardKings.Game.Communication.Server;
using BoardKings.RemoteEventService;
using BoardKings.Tournament;
using BoardKings.Tournament.Commands;
using BoardKings.Tournament.Communication.Signals;
using BoardKings.Tournament.Loader;

namespace BoardKings.Game.Configuration
{
	// Tournaments, challenges and trials.
	public partial class BKGameContext
	{
		/// <summary>
		/// Nothing here is resolved while binding and no binding depends on a condition, so the
		/// order of the lines inside this method does not matter.
		/// </summary>
		partial void BindTournaments()
		{
			injectionBinder.Bind<ITournamentBundleProvider>().To<TournamentBundleProvider>().ToSingleton();
			injectionBinder.Bind<ITournamentCampaignService>().To<TournamentCampaignService>().ToSingleton();
			injectionBinder.Bind<IChallengeService>().To<ChallengeService>().ToSingleton();
			// IServerServicesStateModel is bound here as a singleton, so every class that injects
			// it, whatever its area, shares this one model.
			injectionBinder.Bind<IServerServicesStateModel>().To<ServerServicesStateModel>().ToSingleton();
			injectionBinder.Bind<ITrialExceptionHandler>().To<TrialExceptionHandler>().ToSingleton();
			// These score, timer and end signals are singletons, so a dispatch from any class
			// reaches every listener added to the one shared instance, whichever class added it.
			injectionBinder.Bind<ChallengeScoreEarnedSignal>().ToSingleton();
			injectionBinder.Bind<ChallengeEndedSuccessfullySignal>().ToSingleton();
			injectionBinder.Bind<ShowChallengeBarTimerSignal>().ToSingleton();
			injectionBinder.Bind<ShowChallengePrizeCollectPopupSignal>().ToSingleton();
			injectionBinder.Bind<ResetTrialSignal>().ToSingleton();
			injectionBinder.Bind<TournamentScoreEarnedSignal>().ToSingleton();
			injectionBinder.Bind<ShowTournamentBarTimerSignal>().ToSingleton();
			injectionBinder.Bind<TournamentEndedSuccessfullySignal>().ToSingleton();
			injectionBinder.Bind<TournamentPrizeCollectClosedSignal>().ToSingleton();
			injectionBinder.Bind<ITournamentResponseHandler>().To<TournamentResponseHandler>().ToSingleton();
			injectionBinder.Bind<BoardKings.GUI.Trial.Tournament.Signals.TournamentSubViewShownSignal>().ToSingleton();
			injectionBinder.Bind<BoardKings.GUI.Trial.Tournament.Signals.RequestCloseTournamentCampaignUISignal>().ToSingleton();
			injectionBinder.Bind<BoardKings.Tournament.Communication.Signals.TournamentPrizeCollectOpenedSignal>().ToSingleton();
			// Neither prize-collect binding is InSequence or Once, so each signal runs its popup
			// command again on every dispatch.
			commandBinder.Bind<ShowTournamentPrizeCollectPopupSignal>().To<ShowTournamentPrizeCollectPopupCommand>();
			commandBinder.Bind<ShowChallengePrizeCollectPopupSignal>().To<ShowChallengePrizeCollectPopupCommand>();
			injectionBinder.Bind<ChallengeDidResetSignal>().ToSingleton();
			injectionBinder.Bind<BoardKings.Navigation.NavigationShowRelevantChallengeSignal>().ToSingleton();
			// The counter's mediator is written with its full namespace,
			// BoardKings.GUI.Trial.Challenge, because this file has no using for that namespace.
			mediationBinder.Bind<ChallengeCounterView>().To<BoardKings.GUI.Trial.Challenge.ChallengeCounterMediator>();
			mediationBinder.Bind<TrialResourcesAnimationView>().To<TrialResourcesAnimationMediator>();
			mediationBinder.Bind<TrialOutOfServiceView>().To<TrialOutOfServiceMediator>();
			mediationBinder.Bind<DynamicChallengeInfoView>().To<DynamicChallengeInfoMediator>();
			mediationBinder.Bind<BoardKings.GUI.Trial.Tournament.TournamentLeaderboardView>().To<BoardKings.GUI.Trial.Tournament.TournamentLeaderboardMediator>();
			mediationBinder.Bind<BoardKings.GUI.Trial.Tournament.TournamentPrizeCollectView>().To<BoardKings.GUI.Trial.Tournament.TournamentPrizeCollectMediator>();
			mediationBinder.Bind<BoardKings.GUI.Trial.GlobalChallenge.GlobalChallengeLeaderboardView>().To<BoardKings.GUI.Trial.GlobalChallenge.GlobalChallengeLeaderboardMediator>();
			mediationBinder.Bind<ChallengePrizeCollectView>().To<ChallengePrizeCollectMediator>();
		}
	}
}
