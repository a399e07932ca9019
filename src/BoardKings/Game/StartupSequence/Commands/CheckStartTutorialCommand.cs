/*
 * Decides during startup whether the player enters the tutorial, and prepares it if so. If the
 * tutorial feature is off, or the player is not on the tutorial and it is not forced, progress is
 * reported at once, and in the second case the tutorial is also marked finished. Otherwise the
 * tutorial state is refreshed from the login responses. A configured skip then finishes it and
 * runs an instant login. If there is no skip, the context is filled, the server communicator
 * binding is swapped for the tutorial one, and an instant login runs before the tutorial starts.
 * Both login paths retain the command and release it from the InstantLoginCompletedSignal
 * listener.
 */
using System.Linq;
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.Session;
using BoardKings.Game.Signals;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Quests;
using BoardKings.Tutorial;
using BoardKings.Tutorial.Server;
using BoardKings.Tutorial.Signals;
using MideRel.Extensions;

namespace BoardKings.Game.StartupSequence.Commands
{
	public class CheckStartTutorialCommand : BaseStartupCommand
	{
		private const string TUTORIAL_MOCK_SERVER_LOG_PREFIX = "TutorialServer";

		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public ITutorialModel TutorialModel { get; private set; }

		[Inject]
		public IQuestModel QuestModel { get; private set; }

		[Inject]
		public IBKLoadingService BkLoadingService { get; private set; }

		[Inject]
		public IBKLoggingService BkLoggingService { get; private set; }

		[Inject]
		public TutorialContext TutorialContext { get; private set; }

		[Inject]
		public StartInstantLoginSignal StartInstantLoginSignal { get; private set; }

		[Inject]
		public InstantLoginCompletedSignal InstantLoginCompletedSignal { get; private set; }

		[Inject]
		public StartTutorialSignal StartTutorialSignal { get; private set; }

		protected override void InternalExecute(bool forceFail)
		{
			if (!FeatureFlagsModel.TutorialFeature)
			{
				QuickSkipStep();
				return;
			}
			// A forced failure retains the command and returns without reporting progress or
			// releasing here.
			if (forceFail)
			{
				Retain();
				return;
			}
			TutorialConfiguration tutorialConfiguration = ConfigurationManager.GetConfiguration<TutorialConfiguration>();
			bool flag = PlayerModel.IsOnTutorial || tutorialConfiguration.ForceTutorial;
			if (!flag)
			{
				TutorialModel.ApplyTutorialFinishedState();
				QuickSkipStep();
				return;
			}
			UpdateTutorialModel();
			if (tutorialConfiguration.SkipTutorial)
			{
				SkipTutorial();
				QuickSkipStep();
				return;
			}
			// Retained so the command stays alive until the instant login completes and
			// OnReloginFinished releases it.
			Retain();
			ReportToAnalytics(willStart: true);
			TutorialContext.CurrentSequenceId = 0;
			TutorialContext.StartSequenceId = GetStartSequenceId(tutorialConfiguration);
			// Uses the board already in the model when one is loaded, otherwise the board from the
			// last login response.
			bool flag2 = BoardModel.BoardData != null;
			BoardData boardData = (flag2 ? BoardModel.BoardData : SessionModel.LastLoginResponse.Board);
			TutorialContext.BoardData = boardData;
			ReplaceToTutorialCommunicator();
			LoginToTutorial();
		}

		private void UpdateTutorialModel()
		{
			TutorialModel.InitializeTutorialState();
			// Login rewards are copied and saved only when the response carries them; tutorial
			// players are applied only when the list is present.
			if (SessionModel.LastLoginResponse.LoginRewards.HasValue)
			{
				TutorialModel.TutorialState.LoginRewards = SessionModel.LastLoginResponse.LoginRewards;
				TutorialModel.SaveTutorialState();
			}
			if (SessionModel.LastLoginResponse.PlayersInTutorial != null)
			{
				TutorialModel.ApplyRandomTutorialPlayers(SessionModel.LastLoginResponse.PlayersInTutorial);
			}
			// Name rules and avatar choices come from the login context's response, not from the
			// session's last login response.
			TutorialModel.TutorialState.ForbiddenWords = LoginContext.LoginResponse.ForbiddenWords;
			TutorialModel.TutorialState.NameRegex = LoginContext.LoginResponse.NameRegex;
			TutorialModel.TutorialState.AvailableAvatarIds = LoginContext.LoginResponse.CurrentSettings.TutorialAvailableIdolz.ToList();
		}

		private void SkipTutorial()
		{
			Retain();
			// Without a selected avatar, the player gets a random id from the tutorial's available
			// avatars, at small size.
			if (TutorialModel.TutorialState == null || !TutorialModel.TutorialState.SelectedAvatar.HasValue)
			{
				PlayerModel.AvatarId = TutorialModel.TutorialState.AvailableAvatarIds.GetRandom();
				PlayerModel.AvatarSize = AvatarSizeType.Small;
			}
			TutorialModel.ApplyTutorialFinishedState();
			// Passing true tells the instant login the tutorial is done; PerformRelease reports
			// progress and releases once the login completes.
			StartInstantLoginProcess(didFinishTutorial: true, PerformRelease);
		}

		private int GetStartSequenceId(TutorialConfiguration configuration)
		{
			// The configured step wins if it is not negative, then the saved step, then 0; for
			// example, configured -1 and saved 3 gives 3.
			if (configuration.StartTutorialStepNumber > -1)
			{
				return configuration.StartTutorialStepNumber;
			}
			int currentStepNumber = TutorialModel.TutorialState.CurrentStepNumber;
			if (currentStepNumber > -1)
			{
				return currentStepNumber;
			}
			return 0;
		}

		private void LoginToTutorial()
		{
			QuestModel.SetBuildingUpgradeData(new BuildingUpgradeData[0]);
			StartInstantLoginProcess(didFinishTutorial: false, OnReloginFinished);
		}

		private void StartInstantLoginProcess(bool didFinishTutorial, System.Action onLoginFinished)
		{
			// The listener is added before dispatch so that a completion fired during Dispatch is
			// not missed; AddOnce drops it after one call.
			InstantLoginCompletedSignal.AddOnce(onLoginFinished);
			StartInstantLoginSignal.Dispatch(didFinishTutorial);
		}

		private void OnReloginFinished()
		{
			StartTutorialSignal.Dispatch();
			PerformRelease();
		}

		private void ReplaceToTutorialCommunicator()
		{
			// Unbinding first lets the new singleton binding replace the server communicator for
			// later injections.
			injectionBinder.Unbind<MideRel.ServerComms.Interfaces.IServerCommunicator>();
			BKServerConfiguration configuration = ConfigurationManager.GetConfiguration<BKServerConfiguration>();
			TutorialGameServerCommunicator tutorialGameServerCommunicator = new TutorialGameServerCommunicator(configuration.ServerUrl);
			tutorialGameServerCommunicator.InternalLogger = BkLoggingService.GetLogger("TutorialServer");
			injectionBinder.Bind<MideRel.ServerComms.Interfaces.IServerCommunicator>().To(tutorialGameServerCommunicator).ToSingleton();
		}

		private void PerformRelease()
		{
			ReportProgressComplete();
			Release();
		}

		/// <summary>
		/// Records a not-starting analytics event and reports step progress; it neither retains nor
		/// releases.
		/// </summary>
		private void QuickSkipStep()
		{
			ReportToAnalytics(willStart: false);
			ReportProgressComplete();
		}

		private void ReportToAnalytics(bool willStart)
		{
			BKAnalyticsEventCheckTutorial preloadAnalyticsEvent = new BKAnalyticsEventCheckTutorial
			{
				TutorialWillStart = willStart
			};
			ReportPreloadingAnalyticsEvent(preloadAnalyticsEvent);
		}

		private void ReportProgressComplete()
		{
			BkLoadingService.ReportProgress<CheckStartTutorialCommand>();
		}
	}
}
