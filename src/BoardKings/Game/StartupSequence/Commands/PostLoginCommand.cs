/*
 * Loads the server's login response into the client's models, sets up server time and the energy
 * timer, then builds the board and resumes any interrupted flows. InternalExecute retains the
 * command and fills the player, resources and login settings. If the player is on the tutorial
 * without a pre-tutorial login, it releases early. Otherwise it subscribes once to
 * BoardCreationFinishedSignal, sets up the inventory, preloads theme bundles, and then sets up the
 * board and each subsystem. The command is released once billing initialization settles. When
 * board creation finishes, OpeningSequence resumes pending flows, shows the startup popups and
 * dispatches LoginContext.OpeningSequencePromise. LoginContext is the state shared by every step.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using JBMonoHelper = MideRel.Utils.JBMonoHelper;

using MideRel.Extensions;
using MideRel.Logs;

using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.Promotion;

using BoardKings.Building;
using BoardKings.Building.Signals;

using BoardKings.Themes;
using BoardKings.Themes.ContentData;
using BoardKings.Themes.Signals;

using BoardKings.Timing;
using BoardKings.Timing.Timer;

using BoardKings.Quests;

using BoardKings.Police;

using BoardKings.Analytics;
using BoardKings.Analytics.Events.Preloading;

using BoardKings.Inventory;
using BoardKings.Inventory.Signals;

using BoardKings.Economy;

using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Server;

using BoardKings.Game.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;

using BoardKings.LoginSettings;

using BoardKings.Game;
using BoardKings.Game.StartupSequence;
using BoardKings.Gatcha;
using BoardKings.Gatcha.Signals;

using BoardKings.Tutorial;


using BoardKings.GameCamera;

using BoardKings.GUI;
using BoardKings.GUI.News;
using BoardKings.GUI.News.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Invite;
using BoardKings.GUI.Invite.Signals;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.GUI.SelectTheme;

using BoardKings.Steal;
using BoardKings.Steal.Signals;

using BoardKings.TrainSystem;
using BoardKings.TrainSystem.Signals;

using BoardKings.Shop;
using BoardKings.Dice.Signals;

using BoardKings.Logs;

using BoardKings.GameSettings;

using BoardKings.Twitter;
using BoardKings.Twitter.Popup;

using BoardKings.External.Facebook;
using DataObjects.Player.Data.News;
using Fabric.Crashlytics;
using RSG;

namespace BoardKings.Game.StartupSequence.Commands
{
	/// <summary>
	/// This is executed on the first login.
	/// </summary>
	public class PostLoginCommand : BaseStartupCommand
	{
		/// <summary>
		/// Created in Initialize after injection, so it is null until PostConstruct has run;
		/// InternalExecute and the billing failure handler both depend on it.
		/// </summary>
		private IJellyLogger _logger;

		/// <summary>
		/// Crashlytics custom key that ApplyCrashlyticsData stores the player's public id under.
		/// </summary>
		private const string CRASHLYTICS_PUBLIC_ID_KEY = "PlayerPublicId";
		/// <summary>
		/// Name passed to BKLoggingService.GetLogger, so messages from this command share one
		/// logger.
		/// </summary>
		private const string LOGGER_PREFIX = "PostLoginCommand";
	
		[Inject]
		public ILocalPlayerPoliceModel LocalPlayerPoliceModel { get; private set; }

		[Inject]
		public ITutorialModel TutorialModel { get; private set; }

		[Inject]
		public IServerTimeTranslator ServerTimeTranslator { get; private set; }

		[Inject]
		public ITrainSystemService TrainSystemService { get; private set; }

		[Inject]
		public IBKLoadingService LoadingService { get; private set; }

		[Inject]
		public IPlayerModel PlayerModel { get; set; }

		[Inject]
		public IInvitableFriendsModel InvitableFriendsModel { get; private set; }

		[Inject]
		public IBoardModel BoardModel { get; set; }

		[Inject]
		public IQuestModel QuestModel { get; set; }

		[Inject]
		public IInventoryModel InventoryModel { get; private set; }

		[Inject]
		public ILoginSettingsModel LoginSettingsModel { get; private set; }

		[Inject]
		public IKingStealModel KingStealModel { get; private set; }

		[Inject]
		public IVendingMachineModel VendingMachineModel { get; private set; }

		[Inject]
		public IGameSettingsModel GameSettingsModel { get; private set; }

		[Inject]
		public IBKFacebookService BKFaceBookService { get; private set; }

		[Inject]
		public JailPlayerInstantSignal JailPlayerInstantSignal { get; set; }

		[Inject]
		public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; set; }

		[Inject]
		public IOverlayManager LoadingOverlayManager { get; private set; }

		[Inject]
		public PiggyBankAttackedSignal PiggyBankAttackedSignal { get; set; }

		[Inject]
		public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }

		[Inject]
		public BoardDataLoadedSignal BoardDataLoadedSignal { get; set; }

		[Inject]
		public PresentThemeSelectionSignal PresentThemeSelectionSignal { get; private set; }

		[Inject]
		public InventoryDataChangedSignal InventoryDataChangedSignal { get; private set; }

		[Inject]
		public DiceIdChangedSignal DiceIdChangedSignal { get; set; }

		[Inject]
		public IGameCameraService GameCameraService { get; private set; }

		[Inject]
		public StartStealFlowSignal StartStealFlowSignal { get; private set; }

		[Inject]
		public ShowGatchaSignal ShowGatchaSignal { get; private set; }

		[Inject]
		public LoadNewsSignal LoadNewsSignal { get; set; }

		[Inject]
		public LoadInvitableFriendsSignal LoadInvitableFriendsSignal { get; private set; }

		[Inject]
		public StartTravelToRemoteBoardTrainSequenceSignal StartTravelToRemoteBoardTrainSequenceSignal { get; private set; }

		[Inject]
		public DisplayLoginRewardsSignal DisplayLoginRewardsSignal { get; private set; }

		[Inject]
		public SelfFocusPlayerSignal SelfFocusPlayerSignal { get; private set; }

		[Inject]
		public IShopModel ShopModel { get; set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; set; }

		[Inject]
		public IGameServerMediatorService GameServerMediatorService { get; set; }

		[Inject]
		public IPromotionManager PromotionManager { get; set; }

		[Inject]
		public ILandingQuestManager LandingQuestManager { get; set; }

		[Inject]
		public ITwitterShareFlowManager TwitterShareFlowManager { get; set; }

		[Inject]
		public IThemeAssetsProvider ThemeAssetsProvider { get; set; }

		[Inject]
		public BoardKings.Services.IMultiplierService MultiplierService { get; set; }

		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; set; }

		[Inject]
		public IResourcesModel ResourcesModel { get; set; }

		/// <summary>
		/// Runs after all [Inject] properties are set, which is why the logger is built here and
		/// not in a constructor.
		/// </summary>
		[PostConstruct]
		public void Initialize()
		{
			_logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
		}

		/// <summary>
		/// Set to Time.realtimeSinceStartup at the start of every execution; being static, each run
		/// overwrites the single shared value.
		/// </summary>
		public static float timeOfPostLoginCommandExecute;

		protected override void InternalExecute(bool forceFail)
		{
			timeOfPostLoginCommandExecute = Time.realtimeSinceStartup;
			// Retain keeps the command alive across the asynchronous steps; the matching Release
			// is either the tutorial early return or the billing promise handlers in
			// PostBoardCreationFlow.
			Retain();
			// Reported before the forceFail check, so a forced failure is still counted as a
			// started post-login process.
			ReportStartToAnalytics();

			if(forceFail)
			{
				return;
			}

			ApplyCrashlyticsData();

			// Set the server timestamp.
			double serverTimestampInSeconds = TimestampUtil.GetSecondsFromTicks(LoginContext.LoginResponse.ServerTimestamp);
			// By default both energy and server times come straight from the response's tick
			// fields.
			long lastReceivedEnergyTimestampInTicks = LoginContext.LoginResponse.Player.LastReceivedEnergyTimestamp;
			long serverTimestampInTicks = LoginContext.LoginResponse.ServerTimestamp;

			// Legacy Mode Start.
			bool isUsingLegacyMode = LoginContext.LoginResponse.ServerTimestamp == 0;

			// A ServerTimestamp of zero selects legacy mode, where all three values are rebuilt
			// from the DateTime fields converted to UTC so that they share one time base.
			if(isUsingLegacyMode)
			{
				_logger.Log("Running in DateTime legacy mode!", LogLevelType.Warn);

				DateTime serverTimeUtc = LoginContext.LoginResponse.ServerTime.ToUniversalTime();
				serverTimestampInSeconds = TimestampUtil.GetUnixTimestampInSecondsFromUtcDateTime(serverTimeUtc);
				lastReceivedEnergyTimestampInTicks = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(LoginContext.LoginResponse.Player.LastReceivedEnergyTime);
				serverTimestampInTicks = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(serverTimeUtc);
			}
			// Legacy Mode End.

			ServerTimeTranslator.SetCurrentServerTimestamp(serverTimestampInSeconds);

			// A fresh promise per execution; OpeningSequence dispatches it as its very last step,
			// so anything chained on it waits for the resumed flows and popups.
			LoginContext.OpeningSequencePromise = new strange.extensions.promise.impl.Promise();

			// Player data is applied first because later steps read PlayerModel, for example
			// AvatarId in InitializeInventory and IsOnTutorial in the popup and quest checks.
			PlayerModel.SetPlayerData(LoginContext.LoginResponse.Player);
			ResourcesModel.InitPlayerResources(LoginContext.LoginResponse.Player);
			PlayerModel.SetHighestScore(LoginContext.LoginResponse.HighestPlayerScore);

			// Activate passive timer for energy refilling.
			double passedSecondsSinceEnergyReceived = TimestampUtil.GetSecondsFromTicks(serverTimestampInTicks - lastReceivedEnergyTimestampInTicks);
			// The elapsed time is computed as a tick difference before converting to seconds, so
			// both timestamps must come from the same branch above.
			int energyRefillTickDurationInSeconds = LoginContext.LoginResponse.CurrentSettings.EnergyRefillTickDurationInSeconds;
			// The passive timer starts with the time already elapsed since the last energy grant
			// and cycles at the server-configured tick duration.
			PlayerModel.EnergyTimer = new PassiveCyclicTimer(passedSecondsSinceEnergyReceived, energyRefillTickDurationInSeconds);

			// Runs before the tutorial check, so login settings are available on both the
			// early-return path and the board path.
			InitializeLoginSettingsModel();

			// Prepare level map for later on activating the tutorial map.
			if(LoginContext.LoginResponse.Player.IsOnTutorial && !LoginContext.PreTutorialLoginOccured)
			{
				_logger.Log("Skipping board creation, Tutorial login will follow soon.", LogLevelType.Log);
				// Progress is reported complete and the command released here because this path
				// skips CreateBoardFlow and therefore the Release in PostBoardCreationFlow.
				LoadingService.ReportProgress<PostLoginCommand>(1f);

				// Tutorial logins will be handled later.
				Release();
				return;
			}

			// Creating the map now.
			BoardCreationFinishedSignal.AddOnce(OnBoardCreationFinished);
			// The one-shot subscription above is added before board creation starts, so
			// OnBoardCreationFinished starts the opening sequence once per execution.
			CreateBoardFlow();
			// Starts synchronously, before the bundle preload in CreateBoardFlow has finished.
			BeginAnalyticsSession();
		}

		/// <summary>
		/// Guarded by IsInSession so a repeated login does not begin a second analytics session.
		/// </summary>
		private void BeginAnalyticsSession()
		{
			if(BKAnalyticsManager.IsInSession)
			{
				return;
			}

			BKAnalyticsManager.BeginSession();
		}

		/// <summary>
		/// Tags crash reports with the player's name and public id from the login response.
		/// </summary>
		private void ApplyCrashlyticsData()
		{
			ServerResponseLogin data = LoginContext.LoginResponse;

			Crashlytics.SetUserName(data.Player.Name);
			Crashlytics.SetKeyValue(CRASHLYTICS_PUBLIC_ID_KEY, data.Player.PublicPlayerId);
		}

		/// <summary>
		/// The inventory is initialized before the preload because PreloadRequiredBundles looks up
		/// theme data through InventoryModel.InventoryData.
		/// </summary>
		private void CreateBoardFlow()
		{
			InitializeInventory();

			PreloadRequiredBundles()
				.Then(() =>
				{
					// The board is loaded before the other subsystems; PlayerDataChangedSignal and
					// full progress come last, after every model in this block has been filled. An
					// exception in any step stops the remaining ones and is only logged.
					InitializeBoard();
					PostBoardCreationFlow();
					InventoryDataChangedSignal.Dispatch();
					InitializeQuests();
					InitializeNews();
					InitializeSteal();
					InitializeVendingMachine();
					InitializeInvitableFriends();
					InitializeLandingQuest();
					InitializeMultipliers();
					ApplyGameSettings();
					DisplayLoginRewards();
					UseRemoteDice();
					InitializeLeaderboards();
					PlayerDataChangedSignal.Dispatch();
					LoadingService.ReportProgress<PostLoginCommand>(1f);
				})
				.Catch(exception => Debug.LogException(exception));
		}

		/// <summary>
		/// The nullable id is cast to byte, so a value above 255 wraps, e.g. 258 becomes 2; with no
		/// remote dice nothing is dispatched.
		/// </summary>
		private void UseRemoteDice()
		{
			int? remotePlayerDice = LoginContext.LoginResponse.RemotePlayerDice;

			if(remotePlayerDice.HasValue)
			{
				DiceIdChangedSignal.Dispatch((byte)remotePlayerDice.Value);
			}
		}

		/// <summary>
		/// Requests global, regional and friends leaderboards, but only for players who are not on
		/// the tutorial.
		/// </summary>
		private void InitializeLeaderboards()
		{
			if(!LoginContext.LoginResponse.Player.IsOnTutorial)
			{
				GameServerMediatorService.RequestLeaderboard(LeaderBoardType.Global);
				GameServerMediatorService.RequestLeaderboard(LeaderBoardType.Regional);
				GameServerMediatorService.RequestLeaderboard(LeaderBoardType.Friends);
			}
		}

		/// <summary>
		/// The Twitter configuration is overwritten at most once, guarded by WasOverwritten, and
		/// only when the response carries a post URL or text.
		/// </summary>
		private void HandleStartupPopups()
		{
			TwitterConfiguration twitterConfiguration = ConfigurationManager.GetConfiguration<TwitterConfiguration>();

			bool shouldUpdateTweetData = !twitterConfiguration.WasOverwritten() &&
			                             (!string.IsNullOrEmpty(LoginContext.LoginResponse.TwitterPostUrl) ||
			                              !string.IsNullOrEmpty(LoginContext.LoginResponse.TwitterPostText));

			if(shouldUpdateTweetData)
			{
				twitterConfiguration.MarkAsOverwritten();

				// We only want to overwrite non empty/null data.
				twitterConfiguration.TweetText = LoginContext.LoginResponse.TwitterPostText;
				twitterConfiguration.TweetURL = LoginContext.LoginResponse.TwitterPostUrl;
			}

			// A missing popup mode falls back to None.
			TwitterPopupModeType twitterPopupMode = LoginContext.LoginResponse.MetaData.TwitterPopupMode ?? TwitterPopupModeType.None;

			TwitterShareFlowManager.Initialize(LoginContext.LoginResponse.TwitterPopupGemsReward, twitterPopupMode);

			// The Twitter popup and the promotion popup are mutually exclusive per login: the
			// promotion is considered only when the Twitter popup is not chosen for the login
			// event.
			bool shouldInitializeTwitterPopup = TwitterShareFlowManager.ShouldShowPopupOnEvent(TwitterPopupModeType.OnLogin);

			// Prioritize twitter popup over other popups.
			if(shouldInitializeTwitterPopup)
			{
				ShowTwitterSharePopup();
			}
			else
			{
				InitializeAndShowPromotionPopup();
			}
		}

		/// <summary>
		/// Suppressed while the player is on the tutorial.
		/// </summary>
		private void ShowTwitterSharePopup()
		{
			if(PlayerModel.IsOnTutorial)
			{
				return;
			}

			TwitterShareFlowManager.DisplayPopup();
		}

		/// <summary>
		/// Skipped during the tutorial or when the response has no promotional popup; the popup is
		/// shown with a loading indicator.
		/// </summary>
		private void InitializeAndShowPromotionPopup()
		{
			if(PlayerModel.IsOnTutorial)
			{
				return;
			}

			if(LoginContext.LoginResponse.PromotionalPopup == null)
			{
				return;
			}

			PromotionManager.ShowPromotionPopup(LoginContext.LoginResponse.PromotionalPopup, showLoading: true);
		}

		/// <summary>
		/// Skipped during the tutorial or when the response carries no landing quest.
		/// </summary>
		private void InitializeLandingQuest()
		{
			if(PlayerModel.IsOnTutorial)
			{
				return;
			}

			if(LoginContext.LoginResponse.LandingQuest == null)
			{
				return;
			}

			LandingQuestManager.UpdateLandingQuest(LoginContext.LoginResponse.LandingQuest);
		}

		/// <summary>
		/// Hands the multiplier settings, the selected multiplier id and MultiplierOORStrategy from
		/// the response to the service in one call.
		/// </summary>
		private void InitializeMultipliers()
		{
			ServerResponseLogin response = LoginContext.LoginResponse;
			MultiplierService.Initialize(response.AvailableMultiplierSettings, response.MultiplierId, response.MultiplierOORStrategy);
		}

		/// <summary>
		/// The server push flag is written to both the server and the local visitor-notification
		/// setting, so each login resets the local value to the server's.
		/// </summary>
		private void ApplyGameSettings()
		{
			bool shouldEnablePush = LoginContext.LoginResponse.MetaData.IsPushEnabled;

			GameSettingsModel.ServerVisitorNotificationsEnabled = shouldEnablePush;
			GameSettingsModel.VisitorNotificationsEnabled = shouldEnablePush;
		}

		/// <summary>
		/// The camera is initialized before the optional self-focus, which only happens when the
		/// MaxCamera feature flag is on. A player logging in while jailed is jailed instantly.
		/// </summary>
		private void PostBoardCreationFlow()
		{
			GameCameraService.InitializeCamera.Dispatch();
			if(FeatureFlagsModel.MaxCamera)
			{
				SelfFocusPlayerSignal.Dispatch();
			}

			// Adjust login on jail board.
			if(PlayerModel.IsInJail)
			{
				JailPlayerInstantSignal.Dispatch();
			}

			// The command stays retained until billing initialization settles and is released on
			// either success or failure, so one Release balances the Retain.
			ShopModel.BillingInitializationPromise
				.Then(() => Release())
				.Catch(e =>
				{
					_logger.Log(e.Message, LogLevelType.Exception);
					Release();
				});
		}

		/// <summary>
		/// Rewards are skipped only when both the tutorial feature flag is on and the player is on
		/// the tutorial. Any present reward also sets RecivedFacebookReward.
		/// </summary>
		private void DisplayLoginRewards()
		{
			BKResource? loginRewards = LoginContext.LoginResponse.LoginRewards;

			if(FeatureFlagsModel.TutorialFeature && PlayerModel.IsOnTutorial)
			{
				return;
			}

			if(loginRewards.HasValue)
			{
				LoginContext.RecivedFacebookReward = true;
				DisplayLoginRewardsSignal.Dispatch(loginRewards.Value);
			}
		}

		/// <summary>
		/// Requires both a Facebook login and the invitable-friends permission; then it sets the
		/// invite-all reward before loading friends with the user data.
		/// </summary>
		private void InitializeInvitableFriends()
		{
			if(!BKFaceBookService.IsLoggedIn || !BKFaceBookService.IsRequestInvitableFriendsPermission)
			{
				return;
			}

			InvitableFriendsModel.SetInviteAllFriendsReward(LoginContext.LoginResponse.CurrentSettings.InviteAllRewardSettings.RewardForInviteAll);
			LoadInvitableFriendsSignal.Dispatch(BKFaceBookService.UserData);
		}

		/// <summary>
		/// Copies the current carrot king and the rolls needed to unlock it into the steal model.
		/// </summary>
		private void InitializeSteal()
		{
			KingStealModel.UpdateKing(LoginContext.LoginResponse.CarrotKingPlayer);
			KingStealModel.UpdateRollsToUnlock(LoginContext.LoginResponse.RollsToUnlockKing);
		}

		/// <summary>
		/// Copies the unlock flag and the minimum score for the vending machine into its model.
		/// </summary>
		private void InitializeVendingMachine()
		{
			VendingMachineModel.IsGatchaUnlocked = LoginContext.LoginResponse.MetaData.IsVendingMachineUnlocked;
			VendingMachineModel.BunniesToUnlockAmount = LoginContext.LoginResponse.CurrentSettings.VendingMachineSettings.MinScoreToUnlockVendingMachine;
		}

		private void InitializeLoginSettingsModel()
		{
			LoginSettingsModel.Initialize(LoginContext.LoginResponse.CurrentSettings, LoginContext.LoginResponse.PassByBonuses);
		}

		/// <summary>
		/// News is dispatched only when the response list is non-empty.
		/// </summary>
		private void InitializeNews()
		{
			if(LoginContext.LoginResponse.News.IsNullOrEmpty())
			{
				return;
			}

			LoadNewsSignal.Dispatch(LoginContext.LoginResponse.News, true);
		}

		private void InitializeQuests()
		{
			// the local player may have turned off the piggybank attack,
			// but when visiting someone else's board, we must allow attacks
			bool skipPiggyBanks = !BoardModel.IsOwnBoard;

			QuestModel.SetGemQuestStart(LoginContext.LoginResponse.CurrentSettings.UpgradeWithGemsSettings);
			QuestModel.SetBuildingUpgradeData(LoginContext.LoginResponse.Quests.ToArray(), skipPiggyBanks);
		}

		/// <summary>
		/// Collects the theme ids needed first: board skin, avatar, dice (the remote dice if
		/// present, else the player's current dice), then any theme selection ids.
		/// </summary>
		private IPromise PreloadRequiredBundles()
		{
			List<int> themeIdList = new List<int>();

			int remotePlayerDice = LoginContext.LoginResponse.RemotePlayerDice ?? LoginContext.LoginResponse.MetaData.CurrentDice;

			ThemeData remoteBoardTheme = InventoryModel.InventoryData.GetThemeData(LoginContext.LoginResponse.Board.Skin);
			themeIdList.Add(remoteBoardTheme.ThemeId);

			ThemeData playerAvatarTheme = InventoryModel.InventoryData.GetAvatarTheme(LoginContext.LoginResponse.Player.Avatar);
			themeIdList.Add(playerAvatarTheme.ThemeId);

			ThemeData playerTouchDiceTheme = InventoryModel.InventoryData.GetDiceTheme(remotePlayerDice);
			themeIdList.Add(playerTouchDiceTheme.ThemeId);

			if(!LoginContext.LoginResponse.ThemeSelectionList.IsNullOrEmpty())
			{
				foreach(byte themeId in LoginContext.LoginResponse.ThemeSelectionList)
				{
					themeIdList.Add(themeId);
				}
			}

			// Distinct keeps the first occurrence of each id, so priority order is preserved: skin
			// 4, avatar 4, dice 7 and selection [7, 9] give themes 4, 7, 9.
			ThemeData[] orderedThemeList = themeIdList.Distinct()
				.Select((int themeId) => InventoryModel.InventoryData.GetThemeData((byte)themeId))
				.ToArray();

			// A failed preload shows a critical SomethingWrong popup whose error code marks theme
			// bundle loading.
			return ThemeAssetsProvider.PrioritizeThemes(orderedThemeList)
				.Catch(exception => {
					ShowPopupData popupData = new ShowPopupData(PopupType.SomethingWrong, ErrorCodeUtils.GetClientErrorCode(ClientReportableEventType.ThemeBundlesLoadingFailed, 0), PopupPriorityType.Critical);
					ShowPopupSignal.Dispatch(popupData);
				});
		}

		/// <summary>
		/// Sets the board owner and tile distribution before dispatching the board data.
		/// </summary>
		private void InitializeBoard()
		{
			BoardModel.BoardOwner = LoginContext.LoginResponse.RemoteBoardOwner;
			BoardModel.CurrenMingleTileTypeDistribution = LoginContext.LoginResponse.RemoteBoardTileData;

			BoardInitializationType initializationType = BoardInitializationType.Login;

			// The flag is cleared after use, so only the first board load after the tutorial uses
			// the PostTutorialLogin type.
			if(LoginContext.JustFinishedTutorial)
			{
				initializationType = BoardInitializationType.PostTutorialLogin;
				LoginContext.JustFinishedTutorial = false;
			}

			BoardDataLoadedSignal.Dispatch(LoginContext.LoginResponse.Board, false, initializationType);
			InitializeOwnBoardData();
		}

		/// <summary>
		/// On the player's own board the current Board is the owned board; otherwise OwnedBoard is
		/// used. With no board data, the owned-board and police setup is skipped.
		/// </summary>
		private void InitializeOwnBoardData()
		{
			BoardData boardData = BoardModel.IsOwnBoard ? LoginContext.LoginResponse.Board : LoginContext.LoginResponse.OwnedBoard;

			if(boardData == null)
			{
				return;
			}

			BoardModel.ApplyOwnedBoard(boardData);
			LocalPlayerPoliceModel.SetPoliceCount(boardData.GetPoliceCount());
			// The offer price is only overwritten when the response includes one; otherwise the
			// model keeps its previous value.
			if(LoginContext.LoginResponse.CopOfferPrice.HasValue)
			{
				LocalPlayerPoliceModel.PoliceRefreshOfferPrice = LoginContext.LoginResponse.CopOfferPrice.Value;
			}
		}

		/// <summary>
		/// The owned board's skin is preferred and the current board's skin used when OwnedBoard is
		/// null.
		/// </summary>
		private void InitializeInventory()
		{
			BoardData ownedBoardData = LoginContext.LoginResponse.OwnedBoard ?? LoginContext.LoginResponse.Board;

			InventoryModel.ApplyPlayerInventoryState(
				LoginContext.LoginResponse.MetaData,
				LoginContext.LoginResponse.CurrentSettings.VendingMachineSettings.Themes.ThemesData,
				ownedBoardData.Skin
			);

			InventoryModel.SelectedAvatarId = PlayerModel.AvatarId;
			InventoryModel.NextThemeUnlockScore = LoginContext.LoginResponse.NextThemeUnlockScore;
		}

		/// <summary>
		/// The coroutine is started through the helper object's StartCoroutine, so it runs there
		/// rather than on the command.
		/// </summary>
		private void OnBoardCreationFinished()
		{
			JBMonoHelper.HelperGameObject.StartCoroutine(OpeningSequence());
		}

		/// <summary>
		/// Returns the index of the first piggy bank building on the current board.
		/// </summary>
		private byte GetPiggyBankBuildingIndex()
		{
			IBoardModel boardModel = BoardModel;
			BuildingTileData piggyBankBuilingData = boardModel.GetFirstBuilding(BuildingType.PiggyBank);
			return piggyBankBuilingData.BuildingIndex;
		}

		/// <summary>
		/// Gets executed after normal login and after post tutorial login.
		/// </summary>
		private IEnumerator OpeningSequence()
		{
			// Describes how long the screen effect during PostLogin e.g. flower press animation.
			// In this current animation 60 frames are needed with 30 fps we wait two seconds.
			// Animation is synced with character travelling to a houses.
			yield return new WaitForSeconds(2f);
			
			// StateFlags is a bitmask; a nonzero AND with WAITING_FOR_PIG_MINIGAME means the piggy
			// bank minigame was left unfinished.
			bool hasUnfinishedPiggyBankMiniGame =
				(LoginContext.LoginResponse.Player.StateFlags & ServerGameState.WAITING_FOR_PIG_MINIGAME) > 0;

			if(hasUnfinishedPiggyBankMiniGame)
			{
				byte piggyBankBuildingIndex = GetPiggyBankBuildingIndex();
				PiggyBankAttackedSignal.Dispatch(piggyBankBuildingIndex, true);
			}

			VendingMachineState vendingMachineState = LoginContext.LoginResponse.VendingMachineState;
			bool hasVendingMachineState = vendingMachineState != null;
			// The vending machine is resumed only when the response has machine state and the
			// building attached to the player's current tile is a Gatcha building; it opens with
			// the Relog source.
			bool isOnVendingTile = BoardModel.GetAttachedBuilding(PlayerModel.CurrentOnBoardIndex).BuildingData.Type == BuildingType.Gatcha;
			bool inProgressOfVendingMachine = hasVendingMachineState && isOnVendingTile;

			if(inProgressOfVendingMachine)
			{
				VendingMachineModel.HandleLoggedInOnMachine(
					vendingMachineState.VendingMachineBoxes,
					vendingMachineState.TicksToNextVendingMachineRefresh,
					vendingMachineState.IsFirstBoxPriceAllowed,
					vendingMachineState.FirstBoxPrice,
					vendingMachineState.VendingMachineId
				);

				ShowGatchaSignal.Dispatch(OpenVendingMachineSourceType.Relog);
			}

			// Is the local player in the middle of a carrot king steal session?
			if(LoginContext.LoginResponse.CarrotKingSkins != null)
			{
				StartStealFlowSignal.Dispatch(LoginContext.LoginResponse.CarrotKingSkins);
			}

			// Is the local player in the middle of a theme selection session?
			bool inProgressOfSelectingTheme = !LoginContext.LoginResponse.ThemeSelectionList.IsNullOrEmpty();

			// Theme selection is reopened whenever the response still lists selectable themes.
			if(inProgressOfSelectingTheme)
			{
				var presentSelectionData = new PresentThemeSelectionData
				{
					ThemeSelectionList = LoginContext.LoginResponse.ThemeSelectionList,
					IsSelectionRefreshable = LoginContext.LoginResponse.IsSelectionRefreshable,
					RefreshPrice = LoginContext.LoginResponse.RefreshPrice,
					NextThemeUnlockScore = LoginContext.LoginResponse.NextThemeUnlockScore
				};

				// Let's see theme selection immediately. No fancy animations for now.
				PresentThemeSelectionSignal.Dispatch(presentSelectionData);
			}

			// Did the local player log in at a remote board?
			if(LoginContext.LoginResponse.Player.CanTravelToOtherBoard)
			{
				// The travel data carries the revenge list and a random attack target from the
				// response metadata.
				var travelToRemoteBoardData = new TravelToRemoteBoardData
				{
					RevengeList = LoginContext.LoginResponse.MetaData.RevengeList,
					RandomTarget = LoginContext.LoginResponse.MetaData.RandomAttackTarget
				};

				StartTravelToRemoteBoardTrainSequenceSignal.Dispatch(travelToRemoteBoardData);
			}
			
			// Startup popups come after all resumed flows, and the opening sequence promise is
			// dispatched last.
			HandleStartupPopups();
			LoginContext.OpeningSequencePromise.Dispatch();
		}

		/// <summary>
		/// Sends the start-of-post-login event through the base command's preloading analytics
		/// reporter.
		/// </summary>
		private void ReportStartToAnalytics()
		{
			BKAnalyticsEventStartPostLoginProcess analyticsEventPreloadDevPanelStarted = new BKAnalyticsEventStartPostLoginProcess();
			ReportPreloadingAnalyticsEvent(analyticsEventPreloadDevPanelStarted);
		}
	}
}
