/*
 * Tracks the player's current challenge. InitializeLoginData must run first; InitiailizeChallenge
 * then picks the campaign's active tournament, or else its completed one, hands it to the trial
 * base class, loads the visual bundle when none is held, and derives state, scores and timers from
 * the login data. While the challenge is active, a repeating timer counts RemainingTimeInSeconds
 * down, raises ChallengeTimerTicked and shows the bar timer below a threshold, then switches to
 * the base raffle timer at zero. After the end, TryDisplayPrizeCollectView refreshes prize and
 * leaderboard data. Collecting the prize clears the data, and HandleReset reruns setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Building;
using BoardKings.Challenge.Data;
using BoardKings.Challenge.Signals;
using BoardKings.Game;
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Server;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Popup.SomethingWrong;
using BoardKings.PlayerTrial;
using BoardKings.PlayerTrial.Data;
using BoardKings.PlayerTrial.Signals;
using BoardKings.Promotion;
using BoardKings.Scriptables;
using BoardKings.Timing.Timer;
using BoardKings.Tournament.Communication;
using BoardKings.Tournament.Data;
using BoardKings.Tournament.Loader;
using BoardKings.Trial.Communication;
using BoardKings.Trial.Data;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using BoardKings.Utils.RSGPromiseExtensions;
using MideRel.Extensions;
using RSG;
using UnityEngine;

namespace BoardKings.Challenge
{
	public class ChallengeService : PlayerTrialServiceBase, IChallengeService
	{
		#region Constants
		private const string EXCEPTION_NO_CHALLENGE_AVAILABLE = "No challenge available";
		private const string ERROR_FETCHING_COMPLETED_CHALLENGE = "Error fetching completed challenge";
		#endregion Constants

		[Inject] public IGameServerMediatorService GameServerMediator { get; private set; }
		[Inject] public ITournamentBundleProvider TournamentBundleProvider { get; private set; }
		[Inject] public IPromotionManager PromotionManager { get; private set; }
		[Inject] public ITimerRunner TimerRunner { get; private set; }
		[Inject] public IServerServicesStateModel ServerServicesStateModel { get; private set; }
		[Inject] public ChallengeScoreEarnedSignal ChallengeScoreEarnedSignal { get; private set; }
		[Inject] public ChallengeEndedSuccessfullySignal ChallengeEndedSuccessfullySignal { get; private set; }
		[Inject] public ShowChallengeBarTimerSignal ShowChallengeBarTimerSignal { get; private set; }
		[Inject] public ShowChallengePrizeCollectPopupSignal ShowChallengePrizeCollectPopupSignal { get; private set; }
		[Inject] public ShowPopupSignal ShowPopupSignal { get; private set; }
		[Inject] public OpenUIPanelSignal OpenUIPanelSignal { get; private set; }
		[Inject] public ResetTrialSignal ResetTrialSignal { get; private set; }

		#region Properties
		/// <summary>
		/// NotAvailable from construction until setup, Active or Finished after
		/// InitializeChallengeSettings, and NotAvailable again once the prize is collected.
		/// </summary>
		public TrialStateType TrialState { get; private set; }
		public long ChallengePlayerScore { get; private set; }
		/// <summary>
		/// Highest score the player has reached
		/// </summary>
		public long ChallengeDataScore { get; private set; }
		public ScriptableTournamentBundle TrialVisualConfiguration { get; private set; }
		public BoardKings.Trial.Data.TrialTypes? RunningChallengeType { get; private set; }
		public PromotionPopupData StartPopupData => _loginData != null ? _loginData.StartPopup : null;
		public PromotionPopupData EndPopupData => _loginData != null ? _loginData.EndPopup : null;
		public List<TournamentActionInfo> TrialActionInfo => _campaignData != null ? _campaignData.TournamentActionsInfo : null;
		public TournamentDescriptionData TrialDescriptionData => _campaignData != null ? _campaignData.TournamentDescriptionData : null;
		public bool IsPlayerEligibleForTrial { get; private set; }
		public bool IsBarTimerVisible { get; private set; }
		/// <summary>
		/// _trialCrmTileType is not cleared along with the login data, so this null check is what
		/// hides a stale tile type.
		/// </summary>
		public CrmTileType? TrialCrmTileType => _loginData != null ? (CrmTileType?)_trialCrmTileType : null;
		#endregion Properties

		#region Fields
		private ChallengeLoginData _loginData;
		private TournamentCampaign _campaignData;
		private Timer _challengeTimer;
		/// <summary>
		/// Threshold of remaining seconds at or below which the bar timer is shown.
		/// </summary>
		private long _showBarTimeInSeconds;
		private CrmTileType _trialCrmTileType;
		#endregion Fields

		#region Events
		public event Action ChallengeTimerTicked;
		#endregion Events

		#region IChallengeService implementation

		public ChallengeLoginData ChallengeData => _loginData;

		[PostConstruct]
		public void Initialize()
		{
			TrialState = TrialStateType.NotAvailable;
		}

		public void InitializeLoginData(ChallengeLoginData loginData)
		{
			_loginData = loginData;
			if (_loginData != null)
			{
				_trialCrmTileType = _loginData.CrmTileType;
			}
		}

		/// <summary>
		/// Rejects at once when there is no login or campaign data. Otherwise it resolves
		/// synchronously if a visual bundle is already held, or after the bundle loads.
		/// </summary>
		public IPromise InitiailizeChallenge()
		{
			Promise setupPromise = new Promise();

			if (_loginData == null || _loginData.Campaign == null)
			{
				setupPromise.RejectWithGenericException(EXCEPTION_NO_CHALLENGE_AVAILABLE);
				return setupPromise;
			}

			_campaignData = _loginData.Campaign;

			// Active wins over Complete: for a campaign that lists a completed tournament before
			// an active one, the active one is chosen.
			TrialServiceData trialData = GetChallengeData(_campaignData, TournamentStateType.Active);

			if (trialData == null)
			{
				trialData = GetChallengeData(_campaignData, TournamentStateType.Complete);
			}

			if (trialData == null)
			{
				TrialState = TrialStateType.NotAvailable;
				setupPromise.RejectWithGenericException(EXCEPTION_NO_CHALLENGE_AVAILABLE);
				return setupPromise;
			}

			// The base class gets the chosen tournament before the settings step below reads
			// _serviceData.
			InitializeInternal(GameServerMediator, trialData, ResetTrialSignal);

			GetPrizeData();

			// A bundle loaded by an earlier run is reused; HandleReset clears it to force a
			// reload.
			if (TrialVisualConfiguration != null)
			{
				InitializeChallengeSettings();
				setupPromise.Resolve();
			}
			else
			{
				SetupTrialTheme(setupPromise, _loginData.TournamentBundleData);
			}

			return setupPromise;
		}

		public void SetDataScore(TournamentActionData actionData)
		{
			if (TrialState != TrialStateType.Active)
			{
				return;
			}

			// Keeps the larger value, so a stale action carrying 450 after a stored 500 leaves
			// 500.
			ChallengeDataScore = Math.Max(actionData.TournamentScore, ChallengeDataScore);
		}

		public void SetScore(TournamentActionData actionData, Vector3? scoreOrigin = null)
		{
			if (TrialState != TrialStateType.Active)
			{
				return;
			}

			// The delta is the action's own points, and it is reported even when the running total
			// does not rise.
			int scoreDelta = actionData.TournamentAction.Points;
			ChallengePlayerScore = Math.Max(actionData.TournamentScore, ChallengePlayerScore);
			// Eligibility follows the latest action and overwrites the value taken from login.
			IsPlayerEligibleForTrial = actionData.InTournamentLeaderboard;

			ChallengeScoreEarnedSignalContext context = new ChallengeScoreEarnedSignalContext
			{
				ScoreDelta = scoreDelta,
				Score = ChallengePlayerScore,
				EventOrigin = scoreOrigin ?? Vector3.zero
			};

			ChallengeScoreEarnedSignal.Dispatch(context);
		}

		public IPromise<bool> TryDisplayPrizeCollectView()
		{
			if (TrialState == TrialStateType.NotAvailable || _serviceData == null || RemainingTimeInSeconds > 0)
			{
				return Promise<bool>.Resolved(false);
			}

			// Past the end, but still inside the raffle claim window while
			// RaffleResultIsGetPrizeNow is false, only the calculating popup is shown and the
			// returned promise is not settled by this method.
			if (RemainingTimeInSeconds <= 0 && RemainingTimeForClaimPrizeRaffle > 0 && !RaffleResultIsGetPrizeNow())
			{
				ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CalculatingTrialPrizes, null, PopupPriorityType.Critical));
				return new Promise<bool>();
			}

			// Zeroing the window makes later calls skip the calculating branch.
			RemainingTimeForClaimPrizeRaffle = 0;

			Promise<bool> promise = new Promise<bool>();

			// Prize data is fetched first, then the leaderboard, each step waiting for the one
			// before.
			Promise.Sequence(
				GetPrizeData,
				() => { return RequestLeaderboard(false); })
				.Then(() =>
					{
						// If the refreshed data leaves time on the clock, the countdown restarts
						// and false is reported instead of showing the collect popup.
						if (RemainingTimeInSeconds > 0)
						{
							SetUpTimer();
							promise.Resolve(false);
						}
						else
						{
							ShowCollectPrizePopup();
							StopTimer();
							promise.Resolve(true);
						}
					})
				.Catch(ex => {
					// The caller sees a generic error; the original exception is only checked for
					// an out-of-service status to choose the popup.
					promise.RejectWithGenericException(ERROR_FETCHING_COMPLETED_CHALLENGE);

					int errorCode = ErrorCodeUtils.GetClientErrorCode(ClientReportableEventType.CompletedTournamentForPrizeCollectFetchFailed);

					TrialResponseException trialException = ex as TrialResponseException;

					// Out of service records a status for the tournament service and shows the
					// glitch message; any other failure shows the reconnecting message.
					if (trialException != null && trialException.ResponseStatusType == ServerResponseStatusType.OutOfService)
					{
						ServerServicesStateModel.UpdateServiceStatus(
							ServiceType.TournamentService,
							(ServerResponseStatusType)600);
						ShowPopupSignal.Dispatch(new ShowPopupData(
							PopupType.SomethingWrong,
							new SomethingWrongContext("Oops...\nThere was a small glitch,\nbut we're on it.",
							                          false,
							                          errorCode),
							PopupPriorityType.Critical));
					}
					else
					{
						ShowPopupSignal.Dispatch(new ShowPopupData(
							PopupType.SomethingWrong,
							new SomethingWrongContext("Something went wrong,\nreconnecting...",
							                          true,
							                          errorCode),
							PopupPriorityType.Critical));
					}
				});

			return promise;
		}
		#endregion IChallengeService implementation

		#region PlayerTrialWithPrizeAndLeaderboardServiceBase overrides
		protected override void ProcessLeaderboardResponse(ServerResponseTournamentLeaderboard response)
		{
			base.ProcessLeaderboardResponse(response);
			
			// Stores the response's campaign so TrialActionInfo and TrialDescriptionData reflect
			// the latest data.
			_campaignData = response.Campaign;
		}

		protected override TrialPrize ProcessPrizeCollectResponse(ServerResponseCollectTournamentPrize response)
		{
			// Ends the challenge. With login and campaign data cleared, the popup-data and CRM
			// tile properties return null, and the ended signal fires before the base class
			// processes the response.
			TrialState = TrialStateType.NotAvailable;

			_loginData = null;
			_campaignData = null;

			ChallengeEndedSuccessfullySignal.Dispatch();

			return base.ProcessPrizeCollectResponse(response);
		}
		#endregion PlayerTrialWithPrizeAndLeaderboardServiceBase overrides

		public IPromise HandleReset(ChallengeLoginData loginData)
		{
			if (loginData == null)
			{
				// Without login data the current challenge is left untouched.
				return Promise.Rejected(new Exception("Can't Reset without login data"));
			}

			_loginData = null;
			_campaignData = null;
			
			// Clearing the bundle makes InitiailizeChallenge load it again instead of reusing it.
			TrialVisualConfiguration = null;

			InitializeLoginData(loginData);

			return InitiailizeChallenge();
		}

		private TrialServiceData GetChallengeData(
			TournamentCampaign campaignData,
			TournamentStateType searchedState)
		{
			// Takes the first tournament in list order with the requested state; if none matches,
			// the result is null.
			TournamentState state = campaignData.Tournaments.FirstOrDefault(
					s => s.State == searchedState);

			if (state == null)
			{
				return null;
			}

			// Time, minimum score and description come from the login data rather than from the
			// tournament entry, so _loginData must be set.
			return new TrialServiceData(state.TournamentId, state.TournamentName, state.State)
			{
				TrialRemainingTimeInSeconds = _loginData.TournamentRemainingTimeInSeconds,
				PlayerConditionScore = _loginData.TournamentMinimumScore,
				TrialDescription = _loginData.TournamentDescription
			};
		}

		public void SetupTrialTheme(Promise setupPromise, TournamentBundleData trialBundleData)
		{
			// The provider is initialized with the bundle data before the asset with that id is
			// requested.
			TournamentBundleProvider.Initialize(trialBundleData);
			SetUpVisualConfiguraion(setupPromise, trialBundleData.Id);
		}

		private void SetUpVisualConfiguraion(Promise setupPromise, string bundleId)
		{
			// setupPromise resolves only after the bundle is stored and the settings are applied;
			// a load failure rejects it with the same exception.
			TournamentBundleProvider.GetAsset(bundleId)
				.Then(
					bundle =>
					{
						TrialVisualConfiguration = bundle;
						InitializeChallengeSettings();
						setupPromise.Resolve();
					})
				.Catch(setupPromise.Reject);
		}

		private void InitializeChallengeSettings()
		{
			// No service data gives NotAvailable, an Active tournament gives Active, and any other
			// tournament state gives Finished.
			TrialState = _serviceData == null ? TrialStateType.NotAvailable :
				_serviceData.State == TournamentStateType.Active ? TrialStateType.Active :
				TrialStateType.Finished;

			// Both scores restart from the login score, discarding values from before a reset.
			ChallengePlayerScore = _loginData.TournamentScore;
			ChallengeDataScore = _loginData.TournamentScore;

			IsPlayerEligibleForTrial = _loginData.InTournamentLeaderboard;

			RunningChallengeType = _loginData.ChallengeType;

			RemainingTimeForClaimPrizeRaffle = _loginData.ClaimRaffleRemainingTimeInSeconds;
			ChanceToGetPrizeNow = _loginData.ChanceToRequestPrize;
			_showBarTimeInSeconds = _loginData.ShowTournamentBarTimerInSeconds;

			OpenUIPanelSignal.Dispatch(UIPanelType.ChallengeCounterUI, null);

			// Active starts the countdown. Finished shows the bar timer at most once, since
			// IsBarTimerVisible is only ever set to true, here and in the tick.
			if (TrialState == TrialStateType.Active)
			{
				SetUpTimer();
			}
			else if (TrialState == TrialStateType.Finished && RemainingTimeInSeconds <= 0 && RemainingTimeInSeconds <= _showBarTimeInSeconds && !IsBarTimerVisible)
			{
				IsBarTimerVisible = true;
				ShowChallengeBarTimerSignal.Dispatch(TimeToEnd);
			}
		}

		private void ShowCollectPrizePopup()
		{
			ShowChallengePrizeCollectPopupSignal.Dispatch();
		}

		private void SetUpTimer()
		{
			// Stopping first keeps two timers from decrementing the same counter.
			StopTimer();
			_challengeTimer = TimerRunner.FireTimer(1f, timer => OnChallengeTimerTick(), true, 0f, true);
		}

		private void OnChallengeTimerTick()
		{
			// Each tick takes one second off and clamps at zero; going from 1 to 0 stops this
			// timer and starts the base raffle timer.
			RemainingTimeInSeconds--;
			if (RemainingTimeInSeconds < 0)
			{
				RemainingTimeInSeconds = 0;
			}

			if (RemainingTimeInSeconds == 0)
			{
				StopTimer();
				SetUpPrizeRaffleTimer(TimerRunner);
			}

			// Listeners are notified on every tick, including the final one at zero.
			ChallengeTimerTicked.SafeInvoke();

			// With a 60-second threshold, the tick from 61 to 60 shows the bar with TimeToEnd.
			if (RemainingTimeInSeconds <= _showBarTimeInSeconds && !IsBarTimerVisible)
			{
				IsBarTimerVisible = true;
				ShowChallengeBarTimerSignal.Dispatch(TimeToEnd);
			}
		}

		private void StopTimer()
		{
			// Does nothing when no timer is running, so it can be called at any time.
			if (_challengeTimer == null)
			{
				return;
			}

			_challengeTimer.Stop();
			_challengeTimer = null;
		}
	}
}
