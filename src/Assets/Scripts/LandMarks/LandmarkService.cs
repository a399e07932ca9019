/*
 * Keeps the client's catalogue of landmarks with their owned and placed flags, and runs the buy,
 * place, remove, auto-place and reward-collection calls against the game server. The settings
 * Initialize builds the id dictionary and the sorted list, and the second Initialize then reads
 * the own board's buildings to mark placed landmarks, so it must come after. On an OK reply each
 * server call updates the landmark, re-sorts the list, writes building, resource, income and quest
 * data into the injected models, dispatches signals and sends analytics; any other status is
 * logged and becomes a rejected promise. Signal listeners track the cap, the landmark bar's open
 * state and page transitions.
 */
namespace BoardKings.Landmarks
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Analytics;
	using Analytics.Events.Landmarks;
	using BoardKings.Building;
	using BoardKings.Board;
	using BoardKings.Board.Data;
	using BoardKings.Game.Communication;
	using BoardKings.LayoutTransition.Signals;
	using BoardKings.Landmarks.Data;
	using BoardKings.LayoutTransition;
	using BoardKings.Logs;
	using BoardKings.LoginSettings;
	using BoardKings.Player;
	using BoardKings.Police;
	using BoardKings.Police.Signals;
	using BoardKings.Path.Data;
	using BoardKings.Player.Signals;
	using BoardKings.Quests;
	using BoardKings.Services;
	using BoardKings.TrainSystem;
	using BoardKings.Utils.GUI;
	using Economy;
	using Landmarks.Signals;
	using RSG;
	using MideRel.Extensions;
	using MideRel.Logs;
	using Object = System.Object;

	public class LandmarkService : ILandmarkService
	{
		[Inject]
		public IGameServerMediatorService GameServerMediatorService { get; private set; }

		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public IResourcesModel ResourcesModel { get; set; }

		[Inject]
		public IQuestModel QuestModel { get; set; }

		[Inject]
		public IBKAnalyticsManager AnalyticsManager { get; private set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		[Inject]
		public IPlayerEngagementService PlayerEngagementService { get; private set; }

		[Inject]
		public LandmarkActionPerformedSignal LandmarkActionPerformedSignal { get; private set; }

		[Inject]
		public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

		[Inject]
		public LandmarksCapUpdatedSignal LandmarksCapUpdatedSignal { get; private set; }

		[Inject]
		public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }

		[Inject]
		public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }

		[Inject]
		public ITrainSystemService TrainSystemService { get; private set; }

		[Inject]
		public DispatchPoliceToTileSignal DispatchPoliceToTileSignal { get; private set; }

		[Inject]
		public TransitionHasBegunSignal TransitionHasBegunSignal { get; private set; }

		[Inject]
		public IAutoPlaceLandmarksService AutoPlaceLandmarksService { get; private set; }
		
		/// <summary>
		/// Returns the sorted list itself, not a copy; SetLandmarks and SetLandmarkAsOwned replace
		/// the list object, so a reference held from before stays on the old list.
		/// </summary>
		public ICollection<Landmark> Landmarks
		{ 
			get { return _sortedLandmarks; }
		}

		/// <summary>
		/// Builds a new list on each read, with ids in the current sorted order; it is empty when
		/// nothing is owned or before Initialize.
		/// </summary>
		public List<int> OwnedLandmarks
		{
			get
			{
				var ownedLandmarkIds = new List<int>();
				foreach (var landmark in _sortedLandmarks)
				{
					if (landmark.IsOwned)
					{
						ownedLandmarkIds.Add(landmark.Data.Id);
					}
				}
				return ownedLandmarkIds;
			}
		}

		public int NumberOfOwnedLandmarks
		{
			get { return _sortedLandmarks.Count(x => x.IsOwned); }
		}

		/// <summary>
		/// Set from settings in Initialize and reported as the removal cost in the remove
		/// analytics.
		/// </summary>
		public BKResource RevertPrice { get; private set; }

		/// <summary>
		/// Zero when the server sent no cap; OnLandmarkCapUpdate only overwrites it when an update
		/// carries a value.
		/// </summary>
		public byte LandmarksCap { get; private set; }

		public int? NextLandmarksCapScore { get; private set; }
		
		/// <summary>
		/// True whenever any nonzero cap has been received, whatever its size.
		/// </summary>
		public bool IsLandmarksFeatureCapReached { get { return LandmarksCap != 0; } }

		/// <summary>
		/// Landmark actions are locked on any board other than the player's own, during the
		/// tutorial, or while on the train.
		/// </summary>
		public bool IsLandmarksFeatureLock { get { return !BoardModel.IsOwnBoard || PlayerModel.IsOnTutorial || TrainSystemService.IsOnTrain; } }
		
		/// <summary>
		/// Driven by the panel opened and closed signals, which react only to the LandmarkBar panel
		/// type.
		/// </summary>
		public bool IsLandmarksBarOpen { get; private set; }

		private const string LOGGER_PREFIX = "LandmarkService";

		private const string PLACE_ERROR = "Couldn't complete place operation for landmark {0}";
		private const string AUTO_PLACE_ERROR = "Couldn't complete auto place operation for landmarks";
		private const string REMOVE_ERROR = "Couldn't complete remove operation for landmark {0}";
		private const string BUY_ERROR = "Couldn't complete buy operation for landmark {0}";
		private const string COLLECT_REWARD_ERROR = "Couldn't complete collect reward operation for landmark {0}";
		
		/// <summary>
		/// Assigned in PostConstruct; the failure branches of the server calls log through it.
		/// </summary>
		private IJellyLogger _logger;
		/// <summary>
		/// Keyed by landmark data id; holds every landmark from settings plus any that
		/// SetLandmarkAsOwned adds.
		/// </summary>
		private Dictionary<int, Landmark> _landmarksDictionary = new Dictionary<int, Landmark>();
		/// <summary>
		/// Holds the same Landmark objects as the dictionary, ordered by Landmark's own comparison;
		/// it is re-sorted after the buy, place, remove and auto-place replies.
		/// </summary>
		private List<Landmark> _sortedLandmarks = new List<Landmark>();

		/// <summary>
		/// Registers the listeners and creates the logger once after injection, so the injected
		/// signals and the logging service must already be set.
		/// </summary>
		[PostConstruct]
		public void PostConstruct()
		{
			LandmarksCapUpdatedSignal.AddListener(OnLandmarkCapUpdate);
			UIPanelOpenedSignal.AddListener(OnUIPanelOpened);
			UIPanelClosedSignal.AddListener(OnUIPanelClosed);
			TransitionHasBegunSignal.AddListener(OnTransitionBegan);
			_logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
		}

		/// <summary>
		/// When a layout transition starts, every landmark's placed flag is cleared; building data
		/// and the sort order are left as they are.
		/// </summary>
		private void OnTransitionBegan()
		{
			foreach (var landmark in Landmarks)
			{
				landmark.IsPlaced = false;
			}
		}

		private void OnUIPanelOpened(UIPanelType panelType)
		{
			if (panelType == UIPanelType.LandmarkBar)
			{
				IsLandmarksBarOpen = true;
			}		
		}
		
		private void OnUIPanelClosed(UIPanelType panelType)
		{
			if (panelType == UIPanelType.LandmarkBar)
			{
				IsLandmarksBarOpen = false;
			}
		}

		/// <summary>
		/// Returns null for an unknown id rather than throwing; buy, place and remove check for
		/// this and reject at once.
		/// </summary>
		public Landmark GetLandmarkData(int landmarkId)
		{
			Landmark landmark;
			_landmarksDictionary.TryGetValue(landmarkId, out landmark);
			return landmark;
		}

		/// <summary>
		/// The engagement lock is taken only once the id is known, and Finally releases it whether
		/// the reply is OK, an error status or a failed request.
		/// </summary>
		public IPromise BuyLandmark(int landmarkId)
		{
			var landmark = GetLandmarkData(landmarkId);
			if (landmark == null)
			{
				return Promise.Rejected(new Exception(string.Format(BUY_ERROR, landmarkId)));
			}

			var engagementLock = PlayerEngagementService.RetainEngagement();
			return GameServerMediatorService.BuyLandmark(landmarkId)
				.Then(response =>
				      {
					      if (response.Result == ServerResponseStatusType.OK)
					      {
						      // Owned must be set before the sort and before the analytics, whose
						      // first-purchase check counts owned landmarks.
						      landmark.IsOwned = true;
						      _sortedLandmarks.Sort(); // making sure the purchased landmark goes to the correct place
						      ResourcesModel.SetPlayerResources(response.CurrentResources);
						      PlayerDataChangedSignal.Dispatch();
						      SendLandmarkBoughtAnalytics(landmark);
						      return Promise.Resolved();
					      }
					      
					      // Any status other than OK is logged and becomes a rejection carrying
					      // the same message.
					      var errorMessage = string.Format(BUY_ERROR, landmarkId);
					      _logger.Log(errorMessage,LogLevelType.Error);
					      return Promise.Rejected(new Exception(errorMessage));
				      })
				.Finally(() => PlayerEngagementService.ReleaseEngagement(engagementLock));
		}

		public IPromise RemoveLandmark(int landmarkId, byte buildingIndex, BKAnalyticsLandmarkRemoveTriggerType removeTrigger)
		{
			var landmark = GetLandmarkData(landmarkId);
			if (landmark == null)
			{
				return Promise.Rejected(new Exception(string.Format(REMOVE_ERROR, landmarkId)));
			}

			var engagementLock = PlayerEngagementService.RetainEngagement();
			return GameServerMediatorService.RemoveLandmark(landmarkId, buildingIndex)
				.Then(response =>
				      {
					      if (response.Result == ServerResponseStatusType.OK)
					      {
						      landmark.IsPlaced = false;
						      _sortedLandmarks.Sort(); // making sure the purchased landmark goes back to the correct place
						      // Single throws unless exactly one building holds this landmark id.
						      // The HasValue test stops buildings with no landmark from matching
						      // id 0: for such a building GetValueOrDefault gives 0.
						      var buildingData = BoardModel.BoardData.Buildings.Single(
							      building => building.LandmarkId.GetValueOrDefault() == landmarkId && building.LandmarkId.HasValue
						      );
						      buildingData.LandmarkId = null;

						      // The action type here is Revert, while PlaceLandmark sends Build
						      // for the same signal.
						      var landmarkActionPerformedSignalContext = new LandmarkActionPerformedSignalContext
						      {
							      BuildingId = buildingIndex,
							      ActionType = LandmarkActionType.Revert,
							      LandmarkId = landmarkId
						      };
						      LandmarkActionPerformedSignal.Dispatch(landmarkActionPerformedSignalContext);
						      // Removal replies carry player resources and income; the quest list
						      // is applied only when the server sent one.
						      ResourcesModel.SetPlayerResources(response.CurrentResources);
						      ResourcesModel.UpdateIncome(response.RoundIncome, response.MaxRoundIncome);
						      PlayerDataChangedSignal.Dispatch();
						      
						      if (response.NewQuests != null)
						      {
							      QuestModel.SetBuildingUpgradeData(response.NewQuests);
						      }

						      SendLandmarkRemovedAnalytics(landmark, buildingIndex, removeTrigger);
						      return Promise.Resolved();
					      }

					      var errorMessage = string.Format(REMOVE_ERROR, landmarkId);

					      _logger.Log(errorMessage,LogLevelType.Error);
					      return Promise.Rejected(new Exception(errorMessage));
				      })
				.Finally(() => PlayerEngagementService.ReleaseEngagement(engagementLock));
		}

		/// <summary>
		/// Placing does not touch player resources; it stores the landmark's next collection time
		/// and interval from the reply.
		/// </summary>
		public IPromise PlaceLandmark(int landmarkId, byte buildingIndex)
		{
			var landmark = GetLandmarkData(landmarkId);
			if (landmark == null)
			{
				return Promise.Rejected(new Exception(string.Format(PLACE_ERROR, landmarkId)));
			}

			var engagementLock = PlayerEngagementService.RetainEngagement();
			return GameServerMediatorService.PlaceLandmark(landmarkId, buildingIndex)
				.Then(response =>
				      {
					      if (response.Result == ServerResponseStatusType.OK)
					      {
						      landmark.IsPlaced = true;
						      landmark.Data.NextCollectionUnixTimestamp = response.NextCollectionUnixTimestamp;
						      landmark.Data.CollectionIntervalInSeconds = response.CollectionIntervalInSeconds;
						      _sortedLandmarks.Sort(); // making sure the placed landmark goes to the correct place
						      // Unlike removal, which searches by landmark id, buildingIndex is
						      // used directly as an array index, so it must lie within the board's
						      // building array.
						      var buildingData = BoardModel.BoardData.Buildings[buildingIndex];
						      buildingData.LandmarkId = landmarkId;

						      var landmarkActionPerformedSignalContext = new LandmarkActionPerformedSignalContext
						      {
							      BuildingId = buildingIndex,
							      ActionType = LandmarkActionType.Build,
							      LandmarkId = landmarkId
						      };
						      LandmarkActionPerformedSignal.Dispatch(landmarkActionPerformedSignalContext);
						      PlayerDataChangedSignal.Dispatch();
						      ResourcesModel.UpdateIncome(response.RoundIncome, response.MaxRoundIncome);

						      if (response.NewQuests != null)
						      {
							      QuestModel.SetBuildingUpgradeData(response.NewQuests);
						      }

						      SendLandmarkPlacedAnalytics(landmark, buildingIndex);
						      return Promise.Resolved();
					      }

					      var errorMessage = string.Format(PLACE_ERROR, landmarkId);
					      _logger.Log(errorMessage,LogLevelType.Error);
					      return Promise.Rejected(new Exception(errorMessage));
				      })
				.Finally(() => PlayerEngagementService.ReleaseEngagement(engagementLock));
		}

		/// <summary>
		/// Asks the server to choose the placements, mirrors each returned placement into the
		/// landmark and board models, then hands off to AutoPlaceLandmarksService.
		/// </summary>
		public IPromise PlaceAllLandmarks()
		{
			var engagementLock = PlayerEngagementService.RetainEngagement();
			return GameServerMediatorService.AutoPlaceLandmarks()
				.Then(response =>
				      {
					      if (response.Result == ServerResponseStatusType.OK)
					      {
						      if (response.NewQuests != null)
						      {
							      QuestModel.SetBuildingUpgradeData(response.NewQuests);
						      }

						      // With no placements the promise resolves once the quest data is
						      // applied; no signal, income update or analytics is sent.
						      if (response.PlaceLandmarks.IsNullOrEmpty())
						      {
							      return Promise.Resolved();	
						      }

						      var placedLandmarks = new List<Landmark>();
						      for (var i = 0; i < response.PlaceLandmarks.Length; i++)
						      {
							      var placeLandmark = response.PlaceLandmarks[i];
							      // There is no null check here, so each returned id must already
							      // be in the dictionary.
							      var landmarkData = GetLandmarkData(placeLandmark.LandmarkId);
							      landmarkData.IsPlaced = true;
							      landmarkData.Data.NextCollectionUnixTimestamp = placeLandmark.NextCollectionUnixTimestamp;
						      	landmarkData.Data.CollectionIntervalInSeconds = placeLandmark.CollectionIntervalInSeconds;

							      BoardModel.BoardData.Buildings[placeLandmark.BuildingIndex].LandmarkId = placeLandmark.LandmarkId;

							      placedLandmarks.Add(landmarkData);
						      }

						      _sortedLandmarks.Sort(); // making sure the placed landmarks go to the correct place

						      PlayerDataChangedSignal.Dispatch();
						      ResourcesModel.UpdateIncome(response.RoundIncome, response.MaxRoundIncome);

						      if (response.NewQuests != null)
						      {
							      QuestModel.SetBuildingUpgradeData(response.NewQuests);
						      }

						      // Because this promise is returned from Then, the caller's chain and
						      // the Finally that releases the engagement lock wait for it; the
						      // analytics below are sent before it settles.
						      var autoPlaceLandmarksPromise = AutoPlaceLandmarksService.PlaceAllLandmarks();

						      // FindAll returns a new list of every owned landmark, placed or not,
						      // in sorted order.
						      var ownedLandmarks = _sortedLandmarks.FindAll(landmarkFromList => landmarkFromList.IsOwned);

						      SendLandmarkAutoPlacedAnalytics(placedLandmarks, ownedLandmarks, placedLandmarks.Count, LandmarksCap);
						      return autoPlaceLandmarksPromise;
					      }

					      _logger.Log(AUTO_PLACE_ERROR, LogLevelType.Error);
					      return Promise.Rejected(new Exception(AUTO_PLACE_ERROR));
				      })
				.Finally(() => PlayerEngagementService.ReleaseEngagement(engagementLock));
		}

		/// <summary>
		/// Takes no engagement lock and does no local id check; if the server accepts an id unknown
		/// here, ProcessLandmarkRewardResponse ignores it.
		/// </summary>
		public IPromise CollectLandmarkReward(int landmarkId)
		{
			return GameServerMediatorService.CollectLandmarkReward(landmarkId)
				.Then(response =>
				      {
					      if (response.Result == ServerResponseStatusType.OK)
					      {
						      ProcessLandmarkRewardResponse(response, landmarkId);
						      return Promise.Resolved();
					      }

					      var errorMessage = string.Format(COLLECT_REWARD_ERROR, landmarkId);

					      _logger.Log(errorMessage, LogLevelType.Error);
					      return Promise.Rejected(new Exception(errorMessage));
				      });
		}

		private void ProcessLandmarkRewardResponse(ServerResponseCollectLandmarkReward response, int landmarkId)
		{
			var landmark = GetLandmarkData(landmarkId);
			if (landmark == null)
			{
				return;
			}

			landmark.Data.NextCollectionUnixTimestamp = response.NextCollectionUnixTimestamp;
			landmark.Data.CollectionIntervalInSeconds = response.CollectionIntervalInSeconds;

			// Only cop-generating landmarks react to a cop position, and the signal carries just
			// the tile index, cast to byte.
			if (landmark.Data.BonusType == LandmarkBonusType.CopGeneration)
			{
				if (response.NewCopPosition.HasValue)
				{
					var dispatchPoliceToTileSignalContext = new DispatchPoliceToTileSignalContext
					{
						PathTileIndex = response.NewCopPosition.Value,
						CopType = CopType.LandmarkCop
					};
				
					DispatchPoliceToTileSignal.Dispatch((byte)dispatchPoliceToTileSignalContext.PathTileIndex);
				}
			}
		}
		
		/// <summary>
		/// Replaces the dictionary on every call. With null settings or a null landmark list it
		/// stays empty, and the method returns before RevertPrice or the sorted list is set.
		/// Duplicate ids in settings make Add throw.
		/// </summary>
		public void Initialize(IList<int> ownedLandmarkIds, LandmarkSettings settings)
		{
			_landmarksDictionary = new Dictionary<int, Landmark>();
			if (settings == null || settings.Landmarks == null)
			{
				return;
			}

			foreach (var landmarkData in settings.Landmarks)
			{
				var landmarkInfo = new Landmark(landmarkData);

				_landmarksDictionary.Add(landmarkInfo.Data.Id, landmarkInfo);
			}

			RevertPrice = settings.RevertPrice;
			SetLandmarks(ownedLandmarkIds);
		}

		/// <summary>
		/// A null cap is stored as 0. This must run after the settings Initialize, because placed
		/// flags are set only on landmarks already in the dictionary.
		/// </summary>
		public void Initialize(byte? cap, int? nextCapScore, BoardData ownBoardData)
		{
			LandmarksCap = cap ?? 0;
			NextLandmarksCapScore = nextCapScore;

			CheckForPlacedLandmarks(ownBoardData);
		}

		/// <summary>
		/// Adds the landmark if its id is new, marks it owned, and rebuilds the sorted list from
		/// the whole dictionary so any newly added landmark is included.
		/// </summary>
		public void SetLandmarkAsOwned(LandmarkData landmarkData)
		{
			if (!_landmarksDictionary.ContainsKey(landmarkData.Id))
			{
				var landmarkInfo = new Landmark(landmarkData);

				_landmarksDictionary.Add(landmarkInfo.Data.Id, landmarkInfo);
			}

			var storedLandmark = GetLandmarkData(landmarkData.Id);
			if (storedLandmark == null)
			{
				BKLoggingService.Log("landmark id unknown", LogLevelType.Error, landmarkData.Id);
				return;
			}

			storedLandmark.IsOwned = true;

			_sortedLandmarks = _landmarksDictionary.Values.ToList();
			_sortedLandmarks.Sort();
		}

		private void SendLandmarkBoughtAnalytics(Landmark landmark)
		{
			// Sale example: a regular price of 100 and a sale price of 80 give a cost of 80 and a
			// reference of 100; off sale they give 100 and null.
			int landmarkPremiumCurrencyBuyCost = landmark.Data.IsOnSale ? landmark.Data.SalePrice.PremiumCurrency : landmark.Data.Price.PremiumCurrency;
			int? landmarkPremiumCurrencySaleReferencePrice = landmark.Data.IsOnSale ? landmark.Data.Price.PremiumCurrency : (int?)null;

			var landmarkItemBuyEvent = new BKAnalyticsEventLandmarkItemBuy(landmark.Data.AnalyticsName, landmark.Data.BonusType, landmark.Data.NumberOfTiles,
			                                                               landmarkPremiumCurrencyBuyCost, landmarkPremiumCurrencySaleReferencePrice);
			AnalyticsManager.SendSessionEvent(landmarkItemBuyEvent);
			AnalyticsManager.SessionStatistics.IncrementTotalLandmarksBought();
			// BuyLandmark has already set the owned flag, so a count of 1 means this purchase was
			// the first.
			if (NumberOfOwnedLandmarks == 1)
			{
				var firstLandmarkBoughtEvent = new BKAnalyticsEventFirstLandmarkBought();
				AnalyticsManager.SendAnonymousEvent(firstLandmarkBoughtEvent);
			}
		}

		private void SendLandmarkRemovedAnalytics(Landmark landmark, byte buildingId, BKAnalyticsLandmarkRemoveTriggerType removeTrigger)
		{
			PathTileViewData pathTileViewData = BoardModel.GetPathTileByBuildingId(buildingId);

			var landmarkItemRemoveEvent = new BKAnalyticsEventLandmarkItemRemove(landmark.Data.AnalyticsName, landmark.Data.BonusType, removeTrigger,
			                                                                     landmark.Data.NumberOfTiles, pathTileViewData.PathTileIndex, buildingId,
			                                                                     RevertPrice.PremiumCurrency);
			AnalyticsManager.SendSessionEvent(landmarkItemRemoveEvent);
			AnalyticsManager.SessionStatistics.IncrementTotalLandmarksRemoved();
		}

		private void SendLandmarkPlacedAnalytics(Landmark landmark, byte buildingId)
		{
			PathTileViewData pathTileViewData = BoardModel.GetPathTileByBuildingId(buildingId);

			var landmarkItemUseEvent = new BKAnalyticsEventLandmarkItemUse(landmark.Data.AnalyticsName, landmark.Data.BonusType, landmark.Data.NumberOfTiles,
			                                                               pathTileViewData.PathTileIndex, buildingId);
			AnalyticsManager.SendSessionEvent(landmarkItemUseEvent);
			AnalyticsManager.SessionStatistics.IncrementTotalLandmarksUsed();
		}

		/// <summary>
		/// Both dictionaries are keyed by analytics name, so two landmarks sharing a name in one
		/// list make Add throw. landmarkSlots receives LandmarksCap.
		/// </summary>
		private void SendLandmarkAutoPlacedAnalytics(List<Landmark> placedLandmarks, List<Landmark> ownedLandmarks, int totalAmountOfPlacedLandmarks, int landmarkSlots)
		{
			var placedLandmarksAndTheirBonusType = new Dictionary<string, string>();
			var ownedLandmarksAndTheirGemPrice = new Dictionary<string, long>();

			placedLandmarks.ForEach(landmark => { placedLandmarksAndTheirBonusType.Add(landmark.Data.AnalyticsName, landmark.Data.BonusType.ToString());});
			ownedLandmarks.ForEach(landmark => { ownedLandmarksAndTheirGemPrice.Add(landmark.Data.AnalyticsName, landmark.Data.Price.PremiumCurrency); });

			var landmarkItemAutoUseEvent = new BKAnalyticsEventAutoPlaceLandmark(totalAmountOfPlacedLandmarks, landmarkSlots, placedLandmarksAndTheirBonusType,
				ownedLandmarksAndTheirGemPrice);
			AnalyticsManager.SendSessionEvent(landmarkItemAutoUseEvent);
			// An auto-place run counts as one use in session statistics, however many landmarks it
			// placed.
			AnalyticsManager.SessionStatistics.IncrementTotalLandmarksUsed();
		}

		/// <summary>
		/// A null cap leaves the current cap unchanged, while the next cap score is always
		/// overwritten, even with null.
		/// </summary>
		private void OnLandmarkCapUpdate(LandmarksCapUpdateData capUpdate)
		{
			if (capUpdate.LandmarksCap != null && capUpdate.LandmarksCap.Value != LandmarksCap)
			{
				LandmarksCap = capUpdate.LandmarksCap.Value;
			}

			NextLandmarksCapScore = capUpdate.NextLandmarksCapScore;
		}
		
		/// <summary>
		/// Owned flags are set before the list is rebuilt and sorted, so the order reflects them.
		/// </summary>
		private void SetLandmarks(IList<int> ownedLandmarkIds)
		{
			CheckForOwnedLandmarks(ownedLandmarkIds);
			_sortedLandmarks = _landmarksDictionary.Values.ToList();
			_sortedLandmarks.Sort();
		}

		/// <summary>
		/// A null list marks nothing, and ids missing from the dictionary are skipped. Flags are
		/// only set here, never cleared.
		/// </summary>
		private void CheckForOwnedLandmarks(IList<int> ownedLandmarkIds)
		{
			if (ownedLandmarkIds == null)
			{
				return;
			}

			foreach (var ownedLandmarkId in ownedLandmarkIds)
			{
				Landmark storedLandmarkData;
				if (_landmarksDictionary.TryGetValue(ownedLandmarkId, out storedLandmarkData))
				{
					storedLandmarkData.IsOwned = true;
				}
			}
		}
		
		/// <summary>
		/// Only sets placed flags; landmarks found on no building keep whatever flag they had.
		/// </summary>
		private void CheckForPlacedLandmarks(BoardData ownBoardData)
		{
			foreach (var building in ownBoardData.Buildings)
			{
				if (building.LandmarkId.HasValue)
				{
					Landmark storedLandmarkData;
					if (_landmarksDictionary.TryGetValue(building.LandmarkId.Value, out storedLandmarkData))
					{
						storedLandmarkData.IsPlaced = true;
					}
				}
			}
		}
	}
}
