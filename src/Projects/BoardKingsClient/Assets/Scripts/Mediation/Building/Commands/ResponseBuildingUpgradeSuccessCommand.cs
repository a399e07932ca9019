/*
 * Applies a successful building-upgrade server response to the client models and drives the
 * follow-up feedback: energy cap, resource and score indicators, player position, building level,
 * quests, news, sounds and analytics. Execute runs the whole sequence. When the response carries a
 * board expansion state, finishing the upgrade is deferred through a chain of callbacks: camera
 * reset, pre-expand animation, board reload, then post-expand animation. Only after that chain
 * does FinalizeUpgrade run and the main UI come back. Resource deltas are taken before the player
 * model is overwritten. The quest entry for the building is captured first because FinalizeUpgrade
 * replaces the quest lists.
 */
namespace BoardKings.Building.Commands
{
	using System;
	using System.Linq;

	using Analytics;
	using Analytics.Events;
	using Analytics.Events.Data;
	using Audio.SFX;
	using Board;
	using Board.Data;
	using Path.Data;
	using Board.Signals;
	using Building.Signals;
	using Communication;
	using DataObjects.Player.Data.News;
	using Economy;
	using GameCamera;
	using GUI.MainPanel.Signals;
	using GUI.News.Signals;
	using GUI.ResourceChangeIndicator;
	using GUI.ResourceChangeIndicator.Signals;
	using Logs;
	using Player;
	using Player.Signals;
	using Quests;
	using Quests.Signals;
	using Timing;
	using UnityEngine;
	using MideRel.Extensions;
	using MideRel.Logs;
	using LoginSettings;
	using strange.extensions.command.impl;

	public class ResponseBuildingUpgradeSuccessCommand : Command
	{
		/// <summary>
		/// Used as the population indicator's delay only when a bonus-keys indicator is shown at
		/// the same spot, so the two appear one after the other.
		/// </summary>
		private const float RECOVERY_POPULATION_INDICATOR_DELAY = 2f;
		/// <summary>
		/// Scale passed with the bonus-keys indicator only.
		/// </summary>
		private const float UPGRADE_BONUS_SCALE = 1.5f;

		/// <summary>
		/// Quest entry for the upgraded building, captured at the start of Execute before quest
		/// data is replaced. It is read later by FinalizeUpgrade, the sound choice and the discount
		/// percentage.
		/// </summary>
		private BuildingUpgradeData _originalUpgradeData;

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public IQuestModel QuestModel { get; private set; }

		[Inject]
		public ISFXManager SFXManager { get; private set; }

		[Inject]
		public IServerTimeTranslator ServerTimeTranslator { get; private set; }

		[Inject]
		public IGameCameraService GameCameraService { get; private set; }

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		[Inject]
		public ILoginSettingsModel LoginSettingsModel { get; private set; }

		[Inject]
		public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }

		[Inject]
		public PlayPreExpandAnimationSignal PlayPreExpandAnimationSignal { get; private set; }

		[Inject]
		public PlayPostExpandAnimationSignal PlayPostExpandAnimationSignal { get; private set; }

		[Inject]
		public BoardExpandAnimationsFinishedSignal BoardExpandAnimationsFinishedSignal { get; private set; }

		[Inject]
		public BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }

		[Inject]
		public BoardCreationFinishedSignal BoardCreationFinished { get; private set; }
		
		[Inject]
		public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

		[Inject]
		public PlayerHardMovedSignal PlayerHardMovedSignal { get; private set; }

		[Inject]
		public QuestDataChangedSignal QuestDataChangedSignal { get; private set; }

		[Inject]
		public BuildingDataChangedSignal BuildingDataChangedSignal { get; private set; }

		[Inject]
		public BuildingFixedSignal BuildingFixedSignal { get; private set; }

		[Inject]
		public LoadNewsSignal LoadNewsSignal { get; set; }

		[Inject]
		public DependencyUpgradedSignal DependencyUpgradedSignal { get; set; }

		[Inject]
		public TrainLevelUpMaxEnergyUpdatedSignal TrainLevelUpMaxEnergyUpdatedSignal { get; set; }

		[Inject]
		public ShowResourceChangeIndicatorSignal ShowResourceChangeIndicatorSignal { get; set; }

		[Inject]
		public ShowBKResourceChangeIndicatorSignal ShowBKResourceChangeIndicatorSignal { get; private set; }

		/// <summary>
		/// Server reply being applied; every later step reads from it.
		/// </summary>
		[Inject]
		public ServerResponseBuildingUpgrade ParamServerResponseBuildingUpgrade { get; private set; }

		/// <summary>
		/// Request data sent with the upgrade. Its upgrade data may be replaced below with a
		/// gem-adjusted copy that analytics then reports.
		/// </summary>
		[Inject]
		public BuildingUpgradeRequestData ParamBuildingUpgradeRequestData { get; private set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		public override void Execute()
		{
			// Airport upgrades outside the tutorial change the energy cap. The old cap is read
			// before the update so the signal can carry current energy, the previous max and the
			// new max.
			if (ParamServerResponseBuildingUpgrade.NewBuildingData.Type == BuildingType.Airport && !PlayerModel.IsOnTutorial)
			{
				int previousMaxEnergy = PlayerModel.MaxEnergy;
				int newMaxEnergy = UpdatePlayerModelMaxEnergy(ParamServerResponseBuildingUpgrade.MaxEnergy);
				int currentEnergy = PlayerModel.Energy;
				TrainLevelUpMaxEnergyUpdatedSignal.Dispatch(currentEnergy, previousMaxEnergy, newMaxEnergy);
			}

			// Read before quests are replaced, so analytics gets the count from before this
			// upgrade.
			int originalAffordableQuests = QuestModel.AffordableQuestsCount;

			// Must run before FinalizeUpgrade swaps the quest lists. It throws if no quest entry
			// matches the responding building index.
			_originalUpgradeData = GetOriginalUpgradeData();

			byte playerOwnedBoardLevel = BoardModel.BoardData.Level;
			// The server sends a short; it is narrowed to byte for the tile array and board
			// lookups.
			byte upgradedBuildingIndex = (byte) ParamServerResponseBuildingUpgrade.BuildingIndex;			

			// display "reward indicators"
			if (ParamBuildingUpgradeRequestData.NumberOfGemsUsed > 0)
			{
				// With gems spent, the price kept for analytics is rewritten. keysUsed is the key
				// price minus the keys the player still holds in the model, so the new key price
				// equals those held keys. Example: price 100, player holds 70, keysUsed is 30,
				// recorded Keys is 70, and the gems used become PremiumCurrency.
				long keysUsed = ParamBuildingUpgradeRequestData.BuildingUpgradeData.Price.Keys - PlayerModel.Keys;
				// A clone is taken before Price is replaced, so the earlier upgrade data object
				// keeps its own price.
				ParamBuildingUpgradeRequestData.BuildingUpgradeData = ParamBuildingUpgradeRequestData.BuildingUpgradeData.Clone();
				ParamBuildingUpgradeRequestData.BuildingUpgradeData.Price = new BKResource
				{
					Keys = ParamBuildingUpgradeRequestData.BuildingUpgradeData.Price.Keys - keysUsed,
					PremiumCurrency = ParamBuildingUpgradeRequestData.NumberOfGemsUsed,
					Cash = ParamBuildingUpgradeRequestData.BuildingUpgradeData.Price.Cash,
					Energy = ParamBuildingUpgradeRequestData.BuildingUpgradeData.Price.Energy
				};
			}

			// calculate player keys diff before setting his resources
			BKResource bkResourceChanges = ParamServerResponseBuildingUpgrade.CurrentResources - PlayerModel.GetPlayerResourcesClone();
			// Server resources minus the pre-update clone. Example: 50 keys before and 80 returned
			// gives a delta of 30, shown as bonus keys. A zero or negative key delta shows no
			// bonus indicator.
			bool shouldDisplayBonusKeysIndication = bkResourceChanges.Keys > 0;

			/// fetch building tile world position
			BuildingTileData fetchedBuildingTile = BoardModel.BuildingTiles[upgradedBuildingIndex];
			// Both indicators are anchored at the world position of the building tile's first grid
			// cell.
			var firstGridCell = fetchedBuildingTile.GridCells.GetFirstOrDefault();
			Vector3 bonusTextWorldPosition = firstGridCell.WorldPosition;

			// display bonus keys
			if (shouldDisplayBonusKeysIndication)
			{
				ShowBKResourceChangeIndicatorSignal.Dispatch(new BKResourceChangeIndicatorSignalContext
					{
						Resource = new BKResource
						{
							Keys		= bkResourceChanges.Keys
						},
						WorldPosition = bonusTextWorldPosition,
						Scale		  = UPGRADE_BONUS_SCALE
					});
			}

			// set keys and score before score/people indicator so the progressbar will be updates as well
			PlayerModel.SetPlayerResources(ParamServerResponseBuildingUpgrade.CurrentResources);
			// The server's absolute score replaces the local one; BoardOwnerScoreDelta is used
			// only for the indicator below.
			PlayerModel.Score = ParamServerResponseBuildingUpgrade.Score;

			// display score/people change indicator with delay for the bonus key indication
			var populationIndicatorArgs = new ResourceChangeIndicatorSignalContext
				{
					ResourceType   	= ResourceChangeType.Population,
					ResourceAmount 	= ParamServerResponseBuildingUpgrade.BoardOwnerScoreDelta,
					WorldPosition	= bonusTextWorldPosition,
					Delay			= shouldDisplayBonusKeysIndication ? RECOVERY_POPULATION_INDICATOR_DELAY : 0f
				};

			// When bonus keys were shown, this indicator waits
			// RECOVERY_POPULATION_INDICATOR_DELAY; otherwise it shows at once.
			ShowResourceChangeIndicatorSignal.Dispatch(populationIndicatorArgs);

			// move player back to target building
			if (ParamServerResponseBuildingUpgrade.NewPlayerTilePosition != null)
			{
				// A null position leaves the player where they are, and no hard-move signal is
				// sent.
				PlayerModel.CurrentOnBoardIndex = ParamServerResponseBuildingUpgrade.NewPlayerTilePosition.Value;
			
				PlayerHardMovedSignal.Dispatch();
			}

			// Dispatched after resources, score and position are all written, so listeners see the
			// final values.
			PlayerDataChangedSignal.Dispatch();

			// set new building data
			BuildingData buildingById = BoardModel.GetBuildingById(upgradedBuildingIndex);
			// Updates the board model's building entry for this index, then
			// BuildingDataChangedSignal notifies listeners.
			buildingById.Level = ParamServerResponseBuildingUpgrade.NewBuildingData.Level;
			buildingById.IsDamaged = ParamServerResponseBuildingUpgrade.NewBuildingData.IsDamaged;

			// After this, FinalizeUpgrade runs either now or at the end of the expansion callback
			// chain. Sound, analytics and the dependency signal below run right away in both
			// cases, so during an expansion they come before quests and news are updated.
			BuildingDataChangedSignal.Dispatch();
			
			// detect if expansion occurred and add
			if (ParamServerResponseBuildingUpgrade.BoardExpansionState != null)
				StartBoardExpansionProcess();
			else
				FinalizeUpgrade();

			// sound
			string upgradeByQuestTypeSFX = ChooseQuestSFX(_originalUpgradeData.QuestType);
			// A null result means the quest type has no mapped sound; a warning has already been
			// logged.
			if (upgradeByQuestTypeSFX != null)
				SFXManager.Play(upgradeByQuestTypeSFX);

			BKAnalyticsManager.ApplyServerSessionCommonProperties(ParamServerResponseBuildingUpgrade.AnalyticsProperties);

			// Passes the request's upgrade data, which holds the gem-adjusted price when gems were
			// spent.
			ReportAnalyticsUpgradeBuilding(ParamBuildingUpgradeRequestData.BuildingUpgradeData, originalAffordableQuests);
			ReportAnalyticsPersonData();

			bool isDependency = BuildingUtils.IsDependency(ParamServerResponseBuildingUpgrade.NewBuildingData.Type);
			if (isDependency)
				DependencyUpgradedSignal.Dispatch(ParamServerResponseBuildingUpgrade);
		}

		/// <summary>
		/// Final model updates for an upgrade: level-up analytics for dependency buildings, the new
		/// quest lists, news when there is any, and the fixed signal for repair quests. It relies
		/// on _originalUpgradeData set in Execute.
		/// </summary>
		void FinalizeUpgrade()
		{
			if (BuildingUtils.IsDependency(ParamServerResponseBuildingUpgrade.NewBuildingData.Type))
				ReportAnalyticsLevelUp(ParamServerResponseBuildingUpgrade.NewBuildingData);

			// set all new quest data lists
			QuestModel.SetBuildingUpgradeData(ParamServerResponseBuildingUpgrade.NewQuests.ToArray(), false);

			// load news
			if (!ParamServerResponseBuildingUpgrade.News.IsNullOrEmpty())
				LoadNewsSignal.Dispatch(ParamServerResponseBuildingUpgrade.News, false);

			/*
			 Fire A fixed signal
			 */
			if (_originalUpgradeData.QuestType == QuestType.Repair)
				BuildingFixedSignal.Dispatch(_originalUpgradeData.BuildingIndexToUpgrade);
		}

		/// <summary>
		/// Hides the main UI and resets the camera. The one-shot listener is added before the reset
		/// is dispatched so the expansion animation starts even if the reset completes during the
		/// dispatch.
		/// </summary>
		private void StartBoardExpansionProcess()
		{
			// hide main ui
			SetMainUIVisibilitySignal.Dispatch(false);

			GameCameraService.ResetCameraToDefaultFinished.AddOnce(StartBoardExpansionAnimation);
			GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
		}

		/// <summary>
		/// The pre-expand animation gets the tile count of the expanded board;
		/// OnFinishBoardPreExpansionAnimation is its completion callback.
		/// </summary>
		private void StartBoardExpansionAnimation()
		{
			int tileCount = ParamServerResponseBuildingUpgrade.BoardExpansionState.Tiles.Count;
			PlayPreExpandAnimationSignal.Dispatch(tileCount, OnFinishBoardPreExpansionAnimation);
		}

		/// <summary>
		/// Loads the expanded board for a building upgrade. The creation-finished listener is added
		/// before the load is dispatched, for the same ordering reason as the camera reset.
		/// </summary>
		private void OnFinishBoardPreExpansionAnimation()
		{
			BoardData boardData = ParamServerResponseBuildingUpgrade.BoardExpansionState;

			BoardCreationFinished.AddOnce(OnExtendedBoardCreationFinished);
			BoardDataLoadedSignal.Dispatch(boardData, true, BoardInitializationType.BuildingUpgrade);
		}

		/// <summary>
		/// Last step of the expansion chain. Quests and news are applied here, and only then are
		/// the UI and the expansion-finished signal restored.
		/// </summary>
		private void OnFinishBoardPostExpansionAnimation()
		{
			FinalizeUpgrade();

			SetMainUIVisibilitySignal.Dispatch(true);

			BoardExpandAnimationsFinishedSignal.Dispatch();
		}

		/// <summary>
		/// Starts the post-expand animation, with the finishing step as its callback, and
		/// re-initializes the camera for the new board at once.
		/// </summary>
		private void OnExtendedBoardCreationFinished()
		{
			PlayPostExpandAnimationSignal.Dispatch(OnFinishBoardPostExpansionAnimation);

			GameCameraService.InitializeCamera.Dispatch();
			GameCameraService.ResetCameraToDefaultPositionImmediate.Dispatch();
		}
		
		/// <summary>
		/// Maps the quest type to a sound name. Random.Range with int arguments excludes the
		/// maximum, so repair returns 0 or 1, picking either clip about half the time. Any type not
		/// listed logs a warning and returns null.
		/// </summary>
		private string ChooseQuestSFX(QuestType questType)
		{
			switch (questType)
			{
				case QuestType.Repair:
					return UnityEngine.Random.Range(0, 2) == 1 ? "RepairBuilding1" : "RepairBuilding2";

				case QuestType.Regular:
					return "RegularUpgrade";

				case QuestType.Dependency:
					return "DependencyUpgrade";

				default:
					BKLoggingService.Log(string.Concat("Could not find SFX for QuestType ", questType), LogLevelType.Warn);
					return null;
			}
		}

		/// <summary>
		/// Linear scan of the current quest upgrade data; the first entry whose building index
		/// matches the response is returned.
		/// </summary>
		private BuildingUpgradeData GetOriginalUpgradeData()
		{
			foreach (BuildingUpgradeData upgradeData in QuestModel.IterateBuildingUpgradeData())
			{
				if (upgradeData.BuildingIndexToUpgrade == ParamServerResponseBuildingUpgrade.BuildingIndex)
					return upgradeData;
			}

			throw new InvalidOperationException("Cannot fetch quest BuildingUpgradeData for building " + 	ParamServerResponseBuildingUpgrade.BuildingIndex);
		}

		/// <summary>
		/// Builds and sends the upgrade analytics event, then adds the recorded price to the
		/// session's used resources. The quick-recovery check runs second, so a quick-recovery
		/// entry with a start timestamp overrides a valid discount as the reported quest type.
		/// </summary>
		private void ReportAnalyticsUpgradeBuilding(BuildingUpgradeData oldUpgradeData, int originalAffordableQuests)
		{
			BuildingData upgradedBuildingData = ParamServerResponseBuildingUpgrade.NewBuildingData;
			byte buildingId = (byte) ParamServerResponseBuildingUpgrade.BuildingIndex;
			PathTileViewData pathTileData = BoardModel.GetPathTileByBuildingId(buildingId);
			byte tileIndex = (byte) pathTileData.PathTileIndex;

			BKAnalyticsEventUpgradeBuilding.TriggerType upgradeTriggerType = ParamBuildingUpgradeRequestData.IsFiredFromQuestMenu
				? BKAnalyticsEventUpgradeBuilding.TriggerType.QuestsMenu
				: BKAnalyticsEventUpgradeBuilding.TriggerType.OnBoard;

			UpgradeQuestType? upgradeQuestType = null;
			int? discountedQuestOffPercentage = null;
			if (oldUpgradeData.DiscountedPrice != null && QuestModel.IsDiscountQuestValid(oldUpgradeData))
			{
				upgradeQuestType = UpgradeQuestType.DiscountQuest;
				discountedQuestOffPercentage = GetDiscountAnalyticsValues();
			}

			int? timerRecoveryQuestTimeLeft = null;
			int? timerRecoveryQuestTimePassed = null;
			if (oldUpgradeData.QuickRecoveryStartedTimeStamp != null && oldUpgradeData.QuestType == QuestType.QuickRecovery)
			{
				upgradeQuestType = UpgradeQuestType.TimerRecovery;
				timerRecoveryQuestTimeLeft = GetRebuildTimeLeft(oldUpgradeData);
				timerRecoveryQuestTimePassed = GetRebuildTimePassed(oldUpgradeData);
			}

			var gateUpgradeEvent = new BKAnalyticsEventUpgradeBuilding(
				tileIndex,
				buildingId,
				upgradedBuildingData,
				oldUpgradeData,
				upgradeTriggerType,
				originalAffordableQuests,
				upgradeQuestType,
				discountedQuestOffPercentage,
				timerRecoveryQuestTimeLeft,
				timerRecoveryQuestTimePassed
			);
			
			BKAnalyticsManager.SendSessionEvent(gateUpgradeEvent);
			BKAnalyticsManager.SessionStatistics.AddUsedResources(oldUpgradeData.Price);
		}

		/// <summary>
		/// Percent off, computed from key prices only. Example: a discounted price of 75 keys on a
		/// full price of 100 gives a ratio of 0.75 and returns 25. Convert.ToInt32 rounds halves to
		/// even.
		/// </summary>
		private int? GetDiscountAnalyticsValues()
		{
			if (_originalUpgradeData.DiscountedPrice == null)
				return null;

			double keysRatio = _originalUpgradeData.DiscountedPrice.Value.Keys / (double) _originalUpgradeData.Price.Keys;
			int discountedQuestOffPercentage = Convert.ToInt32((1 - keysRatio) * 100);
			return discountedQuestOffPercentage;
		}

		/// <summary>
		/// Seconds left: start ticks plus the full recovery ticks, minus current server ticks,
		/// rounded and clamped at 0. Example: 60 s per level, target level 3 and a start 100 s ago
		/// give 180 - 100 = 80.
		/// </summary>
		private int? GetRebuildTimeLeft(BuildingUpgradeData upgradeData)
		{
			if (upgradeData.QuickRecoveryStartedTimeStamp == null)
				return null;

			long fullTicksToRecover = upgradeData.QuickRecoveryStartedTimeStamp.Value + GetFullTicksToRecover(upgradeData);
			DateTime currentUtcTime = ServerTimeTranslator.CurrentUtcServerTime;
			long currentTicksTime = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(currentUtcTime);
			double leftToRecoverSeconds = TimestampUtil.GetSecondsFromTicks(fullTicksToRecover - currentTicksTime);

			int wholeValueSeconds = Convert.ToInt32(leftToRecoverSeconds);
			return wholeValueSeconds > 0 ? wholeValueSeconds : 0;
		}

		/// <summary>
		/// Seconds elapsed since the start, truncated by the int cast and capped at the full
		/// duration. Example: 200 s elapsed against a 180 s recovery reports 180.
		/// </summary>
		private int? GetRebuildTimePassed(BuildingUpgradeData upgradeData)
		{
			if (upgradeData.QuickRecoveryStartedTimeStamp == null)
				return null;
			
			DateTime currentUtcTime = ServerTimeTranslator.CurrentUtcServerTime;
			long currentTicksTime = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(currentUtcTime);
			int passedTicked = (int) TimestampUtil.GetSecondsFromTicks(currentTicksTime - upgradeData.QuickRecoveryStartedTimeStamp.Value);

			double fullToRecoverTicks = TimestampUtil.GetSecondsFromTicks(GetFullTicksToRecover(upgradeData));
			return Math.Min(passedTicked, (int) fullToRecoverTicks);
		}

		/// <summary>
		/// The full recovery time grows linearly with the target level. The int times long product
		/// is computed in long.
		/// </summary>
		private long GetFullTicksToRecover(BuildingUpgradeData upgradeData)
		{
			int secondsPerLevel = LoginSettingsModel.LoginSettings.BuildingFormula.QuickRecoverySecondsPerLevel;
			long ticksPerLevel = TimestampUtil.GetTicksFromSeconds(secondsPerLevel);
			int buildingTargetLevel = upgradeData.QuickRecoveryTargetLevel;
			long fullTicksToRecover = buildingTargetLevel * ticksPerLevel;
			
			return fullTicksToRecover;
		}

		/// <summary>
		/// Sends the board's progression level as the people property PLevel, using the set action.
		/// </summary>
		private void ReportAnalyticsPersonData()
		{
			var requestEvent = new BKAnalyticsComplexPeopleUpdateEvent();
			requestEvent.RegisterPersonData(PersonProperty.PLevel, BoardModel.ProgressionLevel, MixPanelPeopleActionType.set);
			BKAnalyticsManager.SendPeopleUpdate(requestEvent);
		}

		private void ReportAnalyticsLevelUp(BuildingData buildingData)
		{
			var levelUpEvent = new BKAnalyticsEventLevelUp(buildingData.Type);
			BKAnalyticsManager.SendSessionEvent(levelUpEvent);
		}

		/// <summary>
		/// A server-sent max wins. Without one, the cap rises by the configured train station bonus
		/// energy. Returns the value now held in the model.
		/// </summary>
		private int UpdatePlayerModelMaxEnergy(int? serverMaxEnergy)
		{
			if (serverMaxEnergy != null)
				PlayerModel.MaxEnergy = serverMaxEnergy.Value;
			else
				PlayerModel.MaxEnergy = PlayerModel.MaxEnergy + LoginSettingsModel.LoginSettings.TrainStationUpgradeBonus.Energy;

			return PlayerModel.MaxEnergy;
		}
	}
}
