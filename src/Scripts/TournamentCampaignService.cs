/*
 * Tracks the player's tournament campaign from login data. It builds TournamentService objects for
 * the active and completed tournaments, loads the tournament's visual bundle, keeps score and
 * eligibility, and runs a one-second countdown. InitializeLoginData must come before
 * InitializeTournament, which rejects without login data and otherwise resolves once the bundle is
 * loaded and InternalInitializeTournament has set the Running state and started the timer. When
 * the countdown reaches zero, the active service is handed to CompletedTournamentService so the
 * prize-collect flow can pick it up. HandleReset drops listeners and state and runs the same setup
 * again with new login data.
 */
using BoardKings.Building;
using BoardKings.Game;
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Server;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.SomethingWrong;
using BoardKings.GUI.Trial;
using BoardKings.GUI.Trial.Tournament;
using BoardKings.Inventory;
using BoardKings.Inventory.Data;
using BoardKings.Inventory.Signals;
using BoardKings.PlayerTrial;
using BoardKings.PlayerTrial.Data;
using BoardKings.PlayerTrial.Signals;
using BoardKings.Tournament;
using BoardKings.Tournament.Communication;
using BoardKings.Tournament.Communication.Attributes;
using BoardKings.Tournament.Communication.Signals;
using BoardKings.Tournament.Data;
using BoardKings.Trial.Communication;
using BoardKings.Services;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using BoardKings.Utils.GUI;
using BoardKings.DownloadingStats;
using BoardKings.Scriptables;
using RSG;
using System;
using System.Collections.Generic;
using System.Linq;
using MideRel.SaveManger;
using MideRel.Extensions;
using UnityEngine;
using ShowPopupSignal = BoardKings.GUI.Popup.Signals.ShowPopupSignal;
using ShowPopupData = BoardKings.GUI.Popup.Signals.ShowPopupData;
using BoardKings.Themes.Signals;
using BoardKings.Utils.RSGPromiseExtensions;
using BoardKings.Types;
using BoardKings.Themes;
using BoardKings.Tournament.Loader;
using BoardKings.GUI.Popup.Signals;

namespace BoardKings.Tournament
{
	public class TournamentCampaignService : ITournamentCampaignService, IPlayerTrialData, IBasicTournamentCampaignService, ITrialScoreSetter
	{
		/// <summary>
		/// This key and the next are read and written together, so the help flag counts only for
		/// the tournament whose id was saved alongside it.
		/// </summary>
		private const string PLAYERPREFS_IS_TOURNAMENT_ALREADY_SHOWN = "TournamentHelpAlreadyShown";
		private const string PLAYERPREFS_LAST_TOURNAMENT_ID = "LastTournamentID";
		private const string EXCEPTION_NO_TOURNAMENT_AVAILABLE = "No tournament available";
		private const string ERROR_FETCHING_COMPLETED_TOURNAMENT_AVAILABLE = "Error fetching completed tournament";

		private CrmTileType _trialCrmTileType;

		/// <summary>
		/// Remaining-seconds threshold at or below which the bar timer is shown; it is clamped to
		/// zero or more.
		/// </summary>
		private int _showBarTimeInSeconds;

		/// <summary>
		/// When true, UpdateTimer hands an ended active service over to CompletedTournamentService.
		/// It is set on reset, on a trial init that is not NotAvailable, and when a fetched
		/// completed tournament still has time left; it is cleared after the handoff.
		/// </summary>
		private bool _registeredToShowPrizeCollectPopup;
		private Timer _tournamentTimer;

		/// <summary>
		/// Null means the saved values have not been read yet.
		/// </summary>
		private bool? _tournamentHelpAlreadyShown;

		private TournamentLoginData _loginData;
		/// <summary>
		/// First assigned in InitializeTournament from the login data, then replaced whenever a
		/// service raises its campaign-data-updated signal.
		/// </summary>
		private TournamentCampaign _tournamentCampaignData;

		public event Action ActiveTournamentTimerUpdated;


		[Inject]
		public IGameServerMediatorService GameServerMediatorService { get; private set; }

		[Inject]
		public ITimerRunner TimerRunner { get; private set; }

		[Inject]
		public IInventoryModel InventoryModel { get; private set; }

		[Inject]
		public IServerTimeTranslator ServerTimeTranslator { get; private set; }

		[Inject]
		public ITournamentBundleProvider TournamentBundleProvider { get; private set; }

		[Inject]
		public IServerServicesStateModel ServerServicesStateModel { get; private set; }

		[Inject]
		public TournamentScoreEarnedSignal TournamentScoreEarnedSignal { get; private set; }

		[Inject]
		public ShowTournamentBarTimerSignal ShowTournamentBarTimerSignal { get; private set; }

		[Inject]
		public TournamentEndedSuccessfullySignal TournamentEndedSuccessfullySignal { get; private set; }

		[Inject]
		public OpenUIPanelSignal OpenUIPanelSignal { get; private set; }

		[Inject]
		public CloseUIPanelSignal CloseUIPanelSignal { get; private set; }

		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; private set; }

		[Inject]
		public TrialInitializedSignal TrialInitializedSignal { get; private set; }

        [Inject]
        public ShowTournamentPrizeCollectPopupSignal ShowTournamentPrizeCollectPopupSignal { get; private set; }

        [Inject]
        public TournamentPrizeCollectClosedSignal TournamentPrizeCollectClosedSignal { get; private set; }

        [Inject]
        public ResetTrialSignal ResetTrialSignal { get; private set; }

		public TournamentLoginData TournamentData
		{
			get
			{
				return _loginData;
			}
		}

		public bool IsPlayerEligibleForTrial { get; private set; }

		public DateTime CampaignEndDate
		{
			get
			{
				// EndEventTime is a Unix timestamp in seconds; it becomes a UTC DateTime and is
				// then shifted into server time.
				return ServerTimeTranslator.UtcClientToServerTime(TimestampUtil.GetUtcDateTimeFromUnixTimestampInSeconds(_tournamentCampaignData.EndEventTime));
			}
		}

		public List<TournamentActionInfo> TrialActionInfo
		{
			get
			{
				return _tournamentCampaignData.TournamentActionsInfo;
			}
		}

		public int TournamentCampaignDamageType
		{
			get
			{
				// Falls back to 0 while no login data is held.
				return _loginData == null ? 0 : _loginData.DamageType;
			}
		}

		public int TournamentCampaignOccupyType
		{
			get
			{
				return _loginData == null ? 0 : _loginData.OccupyType;
			}
		}

		public TournamentDescriptionData TrialDescriptionData
		{
			get
			{
				return _tournamentCampaignData.TournamentDescriptionData;
			}
		}

		public long ActiveTournamentPlayerScore { get; private set; }

		/// <summary>
		/// Raised only by SetDataScore, separately from ActiveTournamentPlayerScore; both start
		/// from the login score.
		/// </summary>
		public long ActiveTournamenDataScore { get; private set; }

		public TournamentService ActiveTournamentService { get; private set; }

		public ScriptableTournamentBundle TrialVisualConfiguration { get; private set; }

		/// <summary>
		/// This property and the three after it expose the trial-named members under tournament
		/// names.
		/// </summary>
		public ScriptableTournamentBundle TournamentVisualConfiguration { get { return TrialVisualConfiguration; } }

		public bool IsPlayerEligibleForTournament { get { return IsPlayerEligibleForTrial; } }

		public List<TournamentActionInfo> TournamentActionInfo { get { return TrialActionInfo; } }

		public TournamentDescriptionData TournamentDescriptionData { get { return TrialDescriptionData; } }

		public TournamentService CompletedTournamentService { get; private set; }

		public TournamentState FutureTournamentState
		{
			get
			{
				return GetFirstStateByType(TournamentStateType.Coming);
			}
		}

		public bool IsBarTimerVisible { get; private set; }

		public TrialStateType TrialState { get; private set; }

		public int TournamentCount
        {
			get
            {
				return _tournamentCampaignData.Tournaments.Count;
            }
        }

		public bool TournamentCampaignHelpAlreadyShown
		{
			get
			{
				if (_tournamentHelpAlreadyShown == null)
				{
					// The help counts as shown only if the saved tournament id equals the active
					// service's TrialId and the saved flag is 1. The result is cached, and both
					// the getter and the setter need ActiveTournamentService to be set.
					bool isSavedTournament = ActiveTournamentService.TrialId.Equals(JellySaveManager.Load<string>(PLAYERPREFS_LAST_TOURNAMENT_ID, string.Empty));
					bool isTournamentHelpAlreadyShown = JellySaveManager.Load<int>(PLAYERPREFS_IS_TOURNAMENT_ALREADY_SHOWN, 0) == 1;
					_tournamentHelpAlreadyShown = isSavedTournament && isTournamentHelpAlreadyShown;
				}

				return _tournamentHelpAlreadyShown.Value;
			}

			set
			{
				JellySaveManager.SaveString(PLAYERPREFS_LAST_TOURNAMENT_ID, ActiveTournamentService.TrialId);
				JellySaveManager.SaveInt(PLAYERPREFS_IS_TOURNAMENT_ALREADY_SHOWN, value ? 1 : 0);
				_tournamentHelpAlreadyShown = value;
			}
		}

		public CrmTileType? TrialCrmTileType
		{
			get
			{
				// Returns null while no login data is held, even though _trialCrmTileType keeps
				// its last value.
				return _loginData == null ? (CrmTileType?)null : _trialCrmTileType;
			}
		}

		[PostConstruct]
		public void Initialize()
		{
			// Stays NotAvailable until InternalInitializeTournament switches it to Running.
			TrialState = TrialStateType.NotAvailable;
            TournamentPrizeCollectClosedSignal.AddListener(OnTournamentPrizeCollectClosed);
			TrialInitializedSignal.AddListener(OnTrialInitialized);
		}

		public void InitializeLoginData(TournamentLoginData loginData)
		{
			// Null is accepted and clears the login data; the CRM tile type is only copied from
			// non-null data.
			_loginData = loginData;

			if (_loginData != null)
			{
				_trialCrmTileType = _loginData.CrmTileType;
			}
		}

		public IPromise InitializeTournament()
		{
			Promise setupPromise = new Promise();

			if (_loginData == null || _loginData.TournamentBundleData == null)
			{
				setupPromise.RejectWithGenericException(EXCEPTION_NO_TOURNAMENT_AVAILABLE);
				return setupPromise;
			}

			_tournamentCampaignData = _loginData.Campaign;

			// Fails when the campaign has neither an Active nor a Complete tournament state.
			if (!TryInitTournamentLeaderboardData())
			{
				setupPromise.RejectWithGenericException(EXCEPTION_NO_TOURNAMENT_AVAILABLE);
				return setupPromise;
			}

			// An already loaded bundle skips the download. ResetCampaignService clears it, so a
			// reset loads the bundle again.
			if (TrialVisualConfiguration != null)
			{
				InternalInitializeTournament();
				setupPromise.Resolve();

				return setupPromise;
			}

			SetupTrialTheme(setupPromise, _loginData.TournamentBundleData);

			return setupPromise;
		}

		public void SetupTrialTheme(Promise setupPromise, TournamentBundleData trialBundleData)
		{
			// The provider must know the active bundle data before GetAsset, because its remote
			// lookup only matches that tournament's id.
			TournamentBundleProvider.Initialize(trialBundleData);
			SetUpVisualConfiguraion(setupPromise, trialBundleData.Id);
		}

		private void SetUpVisualConfiguraion(Promise setupPromise, string bundleId)
		{
			TournamentBundleProvider.GetAsset(bundleId)
				.Then((bundle) =>
				{
					TrialVisualConfiguration = bundle;
					InternalInitializeTournament();
					setupPromise.Resolve();
				})
				.Catch(setupPromise.Reject);
		}

        public IPromise<bool> TryDisplayPrizeCollectView()
        {
            Promise<bool> promise = new Promise<bool>();

            // An active tournament whose time has run out becomes the completed candidate.
            if (ActiveTournamentService != null && ActiveTournamentService.RemainingTimeInSeconds <= 0)
            {
                CompletedTournamentService = ActiveTournamentService;
            }

            // Resolves false when there is no completed tournament or its prize is already
            // claimed.
            if (CompletedTournamentService == null || CompletedTournamentService.PrizeClaimed)
            {
                promise.Resolve(false);
                return promise;
            }

            // Prize data is fetched first; the leaderboard request starts only after that
            // resolves.
            Promise.Sequence(new Func<IPromise>[]
            {
                CompletedTournamentService.GetPrizeData,

                () =>
                {
                    return CompletedTournamentService.RequestLeaderboard(false);
                }
            }
            ).Then(() =>
            {
                // The popup is shown and true is returned only if the tournament is still over
                // after the fetch.
                if (CompletedTournamentService.RemainingTimeInSeconds <= 0)
                {
                    ShowCollectPrizePopup();

                    promise.Resolve(true);
                    return;
                }

                // If time remains, the service is treated as active again and the popup is
                // deferred; UpdateTimer hands it back once the countdown ends.
                ActiveTournamentService = CompletedTournamentService;
                _registeredToShowPrizeCollectPopup = true;
                promise.Resolve(false);

            }).Catch((ex) =>
            {
                // On failure, the promise is rejected and an error popup is shown.
                promise.RejectWithGenericException<bool>(ERROR_FETCHING_COMPLETED_TOURNAMENT_AVAILABLE);
                HandleTournamentActionException(ex);
            });

            return promise;
        }

        public void SetDataScore(TournamentActionData actionData)
		{
			// Score updates are ignored unless the tournament is Running.
			if (TrialState != TrialStateType.Running)
			{
				return;
			}

			// Taking the maximum keeps a late, smaller value from lowering the score: a current
			// score of 120 with an incoming 90 stays 120.
			ActiveTournamenDataScore = Math.Max(actionData.TournamentScore, ActiveTournamenDataScore);
		}

		public void SetScore(TournamentActionData actionData, Vector3? scoreOrigin = null)
		{
			if (TrialState != TrialStateType.Running)
			{
				return;
			}

			// The delta comes from the action's points, independent of the maximum taken below.
			int scoreDelta = actionData.TournamentAction.Points;

			ActiveTournamentPlayerScore = Math.Max(actionData.TournamentScore, ActiveTournamentPlayerScore);
			IsPlayerEligibleForTrial = actionData.InTournamentLeaderboard;

			// Prizes are fetched when none are loaded yet and the player is now on the leaderboard
			// while time remains.
			if (ActiveTournamentService.Prizes.IsNullOrEmpty() && actionData.InTournamentLeaderboard && ActiveTournamentService.RemainingTimeInSeconds > 0)
			{
				GetPrizesDataForService(ActiveTournamentService);
			}

			TournamentScoreEarnedSignalContext signalContext = new TournamentScoreEarnedSignalContext
			{
				ScoreDelta = scoreDelta,
				Score = ActiveTournamentPlayerScore,
				EventLocation = scoreOrigin.HasValue ? scoreOrigin.Value : Vector3.zero
			};

			TournamentScoreEarnedSignal.Dispatch(signalContext);
		}

		private void InternalInitializeTournament()
		{
			TrialState = TrialStateType.Running;
			ActiveTournamentPlayerScore = _loginData.TournamentScore;
			ActiveTournamenDataScore = _loginData.TournamentScore;
			IsPlayerEligibleForTrial = _loginData.InTournamentLeaderboard;
			_showBarTimeInSeconds = _loginData.ShowTournamentBarTimerInSeconds;

			// A negative threshold from the server is treated as zero.
			if (_showBarTimeInSeconds < 0)
			{
				_showBarTimeInSeconds = 0;
			}

			OpenUIPanelSignal.Dispatch(UIPanelType.TournamentCounterUI, null);
			SetUpTimer();
		}

		private bool TryInitTournamentLeaderboardData()
		{
			TournamentState activeTournamentState = GetFirstStateByType(TournamentStateType.Active);
			// The active service starts with the remaining time, minimum score, theme, description
			// and raffle values from the login data.
			ActiveTournamentService = activeTournamentState == null ?
				null :
				new TournamentService(GameServerMediatorService, new TrialServiceData(activeTournamentState.TournamentId, activeTournamentState.TournamentName, activeTournamentState.State)
				{
					TrialRemainingTimeInSeconds = _loginData.TournamentRemainingTimeInSeconds,
					PlayerConditionScore = _loginData.TournamentMinimumScore,
					PrizeThemeId = _loginData.ThemeId,
					TrialDescription = _loginData.TournamentDescription,
					RemainingTimeForClaimPrizeRaffle = _loginData.ClaimRaffleRemainingTimeInSeconds,
					ChanceToGetPrizeNow = _loginData.ChanceToRequestPrize

				}, ResetTrialSignal);

			TournamentState completedTournamentState = GetFirstStateByType(TournamentStateType.Complete);
			// The completed service carries only its claimed flag and the raffle values.
			CompletedTournamentService = completedTournamentState == null ?
				null :
				new TournamentService(GameServerMediatorService, new TrialServiceData(completedTournamentState.TournamentId, completedTournamentState.TournamentName, completedTournamentState.State)
				{
					PrizeClaimed = completedTournamentState.PrizeClaimed,
					RemainingTimeForClaimPrizeRaffle = _loginData.ClaimRaffleRemainingTimeInSeconds,
					ChanceToGetPrizeNow = _loginData.ChanceToRequestPrize

				}, ResetTrialSignal);

			if (ActiveTournamentService == null && CompletedTournamentService == null)
			{
				return false;
			}

			// Falls back to the completed service, so ActiveTournamentService is non-null from
			// here on.
			if (ActiveTournamentService == null)
			{
				ActiveTournamentService = CompletedTournamentService;
			}

			if (ActiveTournamentService.RemainingTimeInSeconds <= 0)
			{
				ActiveTournamentService.RemainingTimeInSeconds = 0;
			}

			AddTournamentServiceListeners(ActiveTournamentService);
			AddTournamentServiceListeners(CompletedTournamentService);

			// Prize data is requested for both services without waiting for the results.
			InitSeviceConstatData();

			return true;
		}

		private void AddTournamentServiceListeners(TournamentService tournamentService)
		{
			if (tournamentService == null)
			{
				return;
			}

			tournamentService.TournamentCampaignDataUpdatedSignal.AddListener(UpdateCampaignData);
			tournamentService.TournamentPrizeCollectedSignal.AddListener(HandleCollectPrizeResponse);
		}

		private void RemoveTournamentServiceListeners(TournamentService tournamentService)
		{
			if (tournamentService == null)
			{
				return;
			}

			tournamentService.TournamentCampaignDataUpdatedSignal.RemoveListener(UpdateCampaignData);
			tournamentService.TournamentPrizeCollectedSignal.RemoveListener(HandleCollectPrizeResponse);
		}

		private void InitSeviceConstatData()
		{
			if (ActiveTournamentService != null)
			{
				GetPrizesDataForService(ActiveTournamentService);
			}

			if (CompletedTournamentService != null)
			{
				GetPrizesDataForService(CompletedTournamentService);
			}
		}

		private void GetPrizesDataForService(TournamentService tournamentService)
		{
			// Fetch errors are routed to the shared error handler.
			tournamentService.GetPrizeData().Catch(HandleTournamentActionException).Finally(null);
		}

		private void HandleTournamentActionException(Exception ex)
		{
			// The same client error code is reported for both popup variants.
			int clientErrorCode = ErrorCodeUtils.GetClientErrorCode(ClientReportableEventType.CompletedTournamentForPrizeCollectFetchFailed);

			// An OutOfService response marks the tournament service as out of service and shows
			// the glitch popup. Any other error shows the popup whose text says it is
			// reconnecting, with the flag set to true.
			if (ex is TrialResponseException && ((TrialResponseException)ex).ResponseStatusType == ServerResponseStatusType.OutOfService)
			{
				ServerServicesStateModel.UpdateServiceStatus(ServiceType.TournamentService, ServerResponseStatusType.OutOfService);

				ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.SomethingWrong, new SomethingWrongContext("Oops...\nThere was a small glitch,\nbut we're on it.", false, (int?)clientErrorCode), PopupPriorityType.Critical));
			}
			else
			{
				ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.SomethingWrong, new SomethingWrongContext("Something went wrong,\nreconnecting...", true, (int?)clientErrorCode), PopupPriorityType.Critical));
			}
		}

		private void UpdateCampaignData(TournamentCampaign campaign)
		{
			_tournamentCampaignData = campaign;
		}

		private void HandleCollectPrizeResponse(ServerResponseCollectTournamentPrize response, byte? prizeThemeId)
		{
			// With no new login data in the response and no time left, the campaign ends: state,
			// login data and the timer are cleared.
			if (response.TournamentLoginData == null && ActiveTournamentService.RemainingTimeInSeconds <= 0)
			{
				TrialState = TrialStateType.NotAvailable;
				_loginData = null;
				TournamentEndedSuccessfullySignal.Dispatch();
				StopTimer();
			}

			// Theme handling runs only when a prize theme was passed and the response has no
			// ThemeId but does have a CurrentThemeId. Only AddThemeToInventoryAndPopup acts: it
			// applies the current theme locally without a server call and locks the prize theme.
			if (prizeThemeId.HasValue && !response.ThemeId.HasValue && response.CurrentThemeId.HasValue)
			{
				switch (response.TournamentThemeActionType)
				{
					case (int)ThemeActionType.AddThemeToInventoryAndPopup:

						ChangeAppearanceData change = new ChangeAppearanceData { AvatarId = null, BoardThemeId = response.CurrentThemeId, DiceId = null };
						InventoryModel.ChangeAppearenceNoServer(change, ChangeAppearanceSourceType.Tournament);
						InventoryModel.InventoryData.LockTheme(prizeThemeId.Value);
						break;

					default:
						break;

				}
				
			}
		}

        public IPromise HandleReset(TournamentLoginData loginData)
        {
			// Rejects without touching any existing state.
			if (loginData == null)
            {
				return Promise.Rejected(new Exception("Can't Reset without login data"));
            }

			// Order matters: the old listeners and state are cleared before the new login data is
			// stored and setup runs again.
			ResetCampaignService();
			InitializeLoginData(loginData);
			return InitializeTournament();
		}

		private void ResetCampaignService()
        {
			RemoveTournamentServiceListeners(ActiveTournamentService);
			RemoveTournamentServiceListeners(CompletedTournamentService);

			ActiveTournamentService = null;
			CompletedTournamentService = null;
			_loginData = null;

			// Re-arms the handoff so the next countdown end moves the active service to completed.
			_registeredToShowPrizeCollectPopup = true;
			TrialVisualConfiguration = null;
		}

		private void SetUpTimer()
		{
			// Stopping first ensures only one countdown timer runs.
			StopTimer();

			_tournamentTimer = TimerRunner.FireTimer(1.0f, (timer) =>
			{
				// Each tick removes one second through UpdateTimer.
				UpdateTimer();
			}, true, 0f, true);
		}

		private void UpdateTimer()
		{
			if (ActiveTournamentService == null)
			{
				return;
			}

			// Trace from 1 second left: the next tick gives 0, and the handoff runs if armed. The
			// tick after that gives -1, which stops the timer, clamps to 0 and starts the prize
			// raffle timer.
			ActiveTournamentService.RemainingTimeInSeconds--;

			if (ActiveTournamentService.RemainingTimeInSeconds < 0)
			{
				StopTimer();
				ActiveTournamentService.RemainingTimeInSeconds = 0;
				ActiveTournamentService.SetUpPrizeRaffleTimer(TimerRunner);
			}

			ActiveTournamentTimerUpdated.SafeInvoke();

			// The bar timer signal is sent only once per initialization.
			if (ActiveTournamentService.RemainingTimeInSeconds <= _showBarTimeInSeconds && !IsBarTimerVisible)
			{
				IsBarTimerVisible = true;
				ShowTournamentBarTimerSignal.Dispatch(ActiveTournamentService.TimeToEnd);
			}

            if (ActiveTournamentService.RemainingTimeInSeconds <= 0 && _registeredToShowPrizeCollectPopup)
            {
                bool hadNoCompletedTournament = CompletedTournamentService == null;
                CompletedTournamentService = ActiveTournamentService;

                // Listeners are added only when the completed slot was empty before.
                if (hadNoCompletedTournament)
                {
                    AddTournamentServiceListeners(CompletedTournamentService);
                }

                _registeredToShowPrizeCollectPopup = false;
            }
        }

        private void StopTimer()
        {
            // Safe to call repeatedly; a second call does nothing.
            if(_tournamentTimer == null)
            {
                return;
            }

            _tournamentTimer.Stop();
            _tournamentTimer = null;
        }

        private void ShowCollectPrizePopup()
		{
            ShowTournamentPrizeCollectPopupSignal.Dispatch();
		}

        private void OnTrialInitialized(TrialStateType trialState)
        {
            // Any trial state other than NotAvailable re-arms the handoff.
            if(trialState != TrialStateType.NotAvailable)
            {
                _registeredToShowPrizeCollectPopup = true;
            }

            // Once the raffle time is over, the prize view is attempted; its result is not
            // awaited.
            if (ActiveTournamentService != null && ActiveTournamentService.RemainingTimeForClaimPrizeRaffle <= 0)
            {
                TryDisplayPrizeCollectView();
            }
        }

        private void OnTournamentPrizeCollectClosed()
        {
            // Reopens the current campaign view while a tournament is still available, and
            // otherwise closes the completed view.
            if (ActiveTournamentService != null && TrialState != TrialStateType.NotAvailable)
            {
                OpenUIPanelSignal.Dispatch(UIPanelType.TournamentCampaignUI, TournamentCampaignViewType.Current);
                return;
            }

            CloseUIPanelSignal.Dispatch(UIPanelType.TournamentCampaignUI, TournamentCampaignViewType.Completed);
        }

        private TournamentState GetFirstStateByType(TournamentStateType stateType)
		{
			// Returns the first state with a matching type, or null if none matches; campaign data
			// must already be set.
			return _tournamentCampaignData.Tournaments.FirstOrDefault(state => state.State == stateType);
		}
	}
}
