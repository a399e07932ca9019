/*
 * Runs the quest menu panel. The open signal plays a sound and opens the view. The view's Opened
 * event then subscribes to quest, player and board signals, rebuilds the list and registers a back
 * handler, and Closed undoes all of these. Each rebuild walks a copy of the quest model's upgrade
 * data and skips buildings occupied by someone else. For each remaining building it builds
 * dependency, regular or repair row data with a price mode, reward or score figures and avatar
 * promises, and hands that to the view. It then removes rows whose quest is gone and sorts the
 * list. Clicking a row closes the panel and dispatches an upgrade request.
 */
using BoardKings.Audio.SFX;
using BoardKings.Board; 
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.GUI.QuestMenuPanel.ListItems.Data;
using BoardKings.GUI.QuestMenuPanel.ListItems.PartialViews;
using BoardKings.LoginSettings;
using BoardKings.Path;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Quests;
using BoardKings.Quests.Signals;
using RSG;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BoardKings.Back;

namespace BoardKings.GUI.QuestMenuPanel
{
	public class QuestMenuPanelMediator : strange.extensions.mediation.impl.Mediator
	{
		/// <summary>
		/// World id given to every avatar request made while updating rows. PrecacheBuildingImages
		/// is called with the literal 1, which is the same value.
		/// </summary>
		private const int BASIC_WORLD_NUMBER = 1;
		[Inject]
		public ISFXManager SFXManager { get; set; }
		[Inject]
		public IBuildingResourceProvider BuildingResourceProvider { get; private set; }
		[Inject]
		public IBuildingPhotoBoothService BuildingPhotoBoothService { get; private set; }
		[Inject]
		public RequestBuildingUpgradeSignal RequestBuildingUpgradeSignal { get; private set; }
		[Inject]
		public QuestDataChangedSignal QuestDataChangedSignal { get; private set; }
		[Inject]
		public Player.Signals.PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }
		[Inject]
		public Board.Signals.BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }
		[Inject]
		public OpenQuestMenuPanelSignal OpenQuestMenuPanelSignal { get; private set; }
		[Inject]
		public ILoginSettingsModel LoginSettingsModel { get; private set; }
		[Inject]
		public IBoardModel BoardModel { get; private set; }
		[Inject]
		public IQuestModel QuestModel { get; private set; }
		[Inject]
		public IPlayerModel PlayerModel { get; private set; }
		[Inject]
		public IEconomyModel EconomyModel { get; private set; }
		[Inject]
		public IBackManager BackManager { get; private set; }
		[Inject]
		public QuestMenuPanelView MediatedQuestPanelView { get; private set; }

		/// <summary>
		/// False until the first quest data change. Player and board changes trigger a refresh only
		/// after it is set.
		/// </summary>
		private bool _isInitialized;
		private Dictionary<byte, BuildingData> _buildingDataCache;
		/// <summary>
		/// Built in OnRegister with four keys. UpdateDependencyQuestPanelItem indexes it by
		/// building type, so a dependency of any other type makes that lookup throw
		/// KeyNotFoundException. Airport maps to the view's train icon.
		/// </summary>
		private Dictionary<BuildingType, Sprite> DependencyIconMap;

		/// <summary>
		/// Subscribes only to the open signal and the view's events here. The quest, player and
		/// board signals are subscribed in OnOpen, so the list is rebuilt only while the panel is
		/// shown.
		/// </summary>
		public override void OnRegister()
		{
			base.OnRegister();
			OpenQuestMenuPanelSignal.AddListener(OnOpenRequest);
			MediatedQuestPanelView.ListItemClicked += OnListItemClicked;
			MediatedQuestPanelView.Opened += OnOpen;
			MediatedQuestPanelView.Closed += OnClose;

			DependencyIconMap = new Dictionary<BuildingType, Sprite>
			{
				[BuildingType.Police] = MediatedQuestPanelView.DependencyPoliceIcon,
				[BuildingType.TownHall] = MediatedQuestPanelView.DependencyTownhallIcon,
				[BuildingType.PiggyBank] = MediatedQuestPanelView.DependencyPiggyBankIcon,
				[BuildingType.Airport] = MediatedQuestPanelView.DependencyTrainIcon
			};
		}

		public override void OnRemove()
		{
			base.OnRemove();
			OpenQuestMenuPanelSignal.RemoveListener(OnOpenRequest);
			MediatedQuestPanelView.ListItemClicked -= OnListItemClicked;
			MediatedQuestPanelView.Opened -= OnOpen;
			MediatedQuestPanelView.Closed -= OnClose;
		}

		private void OnOpenRequest()
		{
			SFXManager.Play("OpenPopup", false);
			MediatedQuestPanelView.Open();
		}

		/// <summary>
		/// The data signals are listened to only between OnOpen and OnClose, so changes made while
		/// closed cause no rebuild. The direct UpdateQuestPanelItems call here brings the list up
		/// to date. The back registration makes the back action call the view's Close.
		/// </summary>
		private void OnOpen()
		{
			QuestDataChangedSignal.AddListener(OnQuestDataChanged);
			PlayerDataChangedSignal.AddListener(OnPlayerDataChanged);
			BoardDataLoadedSignal.AddListener(OnBoardDataChanged);
			UpdateQuestPanelItems();
			BackManager.RegisterBack(MediatedQuestPanelView, MediatedQuestPanelView.Close, true);
		}

		/// <summary>
		/// Reverses every subscription and registration made in OnOpen.
		/// </summary>
		private void OnClose()
		{
			SFXManager.Play("ClosePopup", false);
			QuestDataChangedSignal.RemoveListener(OnQuestDataChanged);
			PlayerDataChangedSignal.RemoveListener(OnPlayerDataChanged);
			BoardDataLoadedSignal.RemoveListener(OnBoardDataChanged);
			BackManager.UnregisterBack(MediatedQuestPanelView);
		}

		/** Pregenerate the sprites for all the buildings in the current battle pass. This is
		 *	so we won't have to do this each sim step. Makes for a more fluid UI.
		 */
		private void PrecacheBuildingImages(int worldId)
		{
			// Walks the quest model's data directly rather than a copy, and asks for the avatar of
			// each building's current data and of a clone of it.
			foreach (var buildingUpgradeData in QuestModel.IterateBuildingUpgradeData())
			{
				var upgradedData = BoardModel.GetBuildingById(buildingUpgradeData.BuildingIndexToUpgrade);
				var upgradedDataCloned = upgradedData.Clone();
				// Ensure these images are cached by requesting the ones we will need
				GetSpriteForBuilding(worldId, buildingUpgradeData.BuildingIndexToUpgrade, upgradedData);
				GetSpriteForBuilding(worldId, buildingUpgradeData.BuildingIndexToUpgrade, upgradedDataCloned);
			}
		}

		/// <summary>
		/// The index comes from the per-row click delegate that the view registered. If the quest
		/// vanished in the meantime this throws NotSupportedException. The panel is closed, which
		/// runs OnClose and drops the data listeners, before the upgrade request is dispatched.
		/// </summary>
		private void OnListItemClicked(byte buildingIndex)
		{
			BuildingUpgradeData result;
			bool hasQuest = QuestModel.TryGetBuildingUpgradeData(buildingIndex, out result);

			if (!hasQuest)
			{
				throw new NotSupportedException("Cannot request to upgrade non-existant building upgrade data for building index " + buildingIndex);
			}

			MediatedQuestPanelView.Close();
			RequestBuildingUpgradeSignal.Dispatch(result, true);
		}

		/// <summary>
		/// A non-dependency building at level 0 gets an already resolved promise holding the view's
		/// level-zero sprite. Anything else is cloned and photographed. Example: a level 2
		/// non-dependency building with 4 path tiles gets Tall4Tile. A dependency always gets
		/// Dependency4Tile, whatever its tile count.
		/// </summary>
		private IPromise<Sprite> GetSpriteForBuilding(int worldId, byte buildingIndex, BuildingData buildingData)
		{
			bool isDependency = BuildingUtils.IsDependency(buildingData.Type);
			if (!isDependency && buildingData.Level == 0)
			{
				var promise = new Promise<Sprite>();
				promise.Resolve(MediatedQuestPanelView.LevelZeroBuildingSprite);
				return promise;
			}

			// If we don't clone this data then the data from the BoardModel gets changed
			// because the data persists and by the time we get to painting the data won't be correct
			buildingData = buildingData.Clone();

			var allTiles 		= BoardModel.GetAllPathTilesByBuildingId(buildingIndex);
			// True for any tile count above one, not only for exactly four.
			bool isTileSize4 	= allTiles.Length > 1;

			BuildingPhotoType buildingPhotoType;

			if (isDependency)
			{
				buildingPhotoType = BuildingPhotoType.Dependency4Tile;
			}
			else if (isTileSize4)
			{
				buildingPhotoType = BuildingPhotoType.Tall4Tile;
			}
			else
			{
				buildingPhotoType = BuildingPhotoType.Regular1Tile;
			}

			return BuildingPhotoBoothService.CreateAvatar(
				buildingPhotoType,
				BuildingResourceProvider,
				worldId,
				buildingData);
		}

		/// <summary>
		/// A dependency row is ConditionsUnmet while current progress is below the target, whatever
		/// the player can afford. Once the target is reached, affordability of the price picks
		/// Enabled or CannotAfford. Example: progress 40 of 50 gives ConditionsUnmet even with
		/// enough resources.
		/// </summary>
		private void UpdateDependencyQuestPanelItem(BuildingUpgradeData buildingUpgradeData, int preUpgradeLevel)
		{
			// Its a dependency, so we know the building data must be available
			var currentBuildingData	= BoardModel.GetBuildingById(buildingUpgradeData.BuildingIndexToUpgrade);
			DependencyQuestListItemPricingSection.Mode mode;
			var upgradedBuildingData = currentBuildingData.Clone();
			// Only the clone is raised one level, so the board's own building data is left as it
			// is while the post-upgrade avatar and reward are derived.
			upgradedBuildingData.Level++;
			int minProgress = buildingUpgradeData.MinimumProgress;
			int currentProgress = buildingUpgradeData.CurrentProgress;
			int maxProgress = buildingUpgradeData.TargetProgress;

			if (currentProgress < maxProgress)
			{
				mode = DependencyQuestListItemPricingSection.Mode.ConditionsUnmet;
			}
			else if (PlayerModel.CanPlayerAffordResource(buildingUpgradeData.Price))
			{
				mode = DependencyQuestListItemPricingSection.Mode.Enabled;
			}
			else
			{
				mode = DependencyQuestListItemPricingSection.Mode.CannotAfford;
			}

			var preUpgradeAvatarPromise		= GetSpriteForBuilding(BASIC_WORLD_NUMBER, buildingUpgradeData.BuildingIndexToUpgrade, currentBuildingData);
			var postUpgradeAvatarPromise	= GetSpriteForBuilding(BASIC_WORLD_NUMBER, buildingUpgradeData.BuildingIndexToUpgrade, upgradedBuildingData);

			// Calculate reward amount
			int currentRewardAmount = GetDependencyRewardAmount(currentBuildingData.Type, currentBuildingData.Level);
			int upgradedRewardAmount = GetDependencyRewardAmount(currentBuildingData.Type, upgradedBuildingData.Level);
			// Example: if the town hall grants 3 tiles at level 2 and 5 at level 3, the row shows
			// a current reward of 3 and a gain of 2. Types other than TownHall and Police give 0
			// and 0.
			int rewardGain = upgradedRewardAmount - currentRewardAmount;
			// Determine reward icon
			QuestMenuPanelView.QuestRewardIconType rewardType;
			// Every type other than Police, PiggyBank and Airport included, shows the tile reward
			// icon.
			if (currentBuildingData.Type == BuildingType.Police)
			{
				rewardType = QuestMenuPanelView.QuestRewardIconType.Cop;
			}
			else
			{
				rewardType = QuestMenuPanelView.QuestRewardIconType.Tile;
			}

			var listItemData = new DependencyQuestListItemData()
			{
				UpgradeCost					= buildingUpgradeData.Price,
				MinScoreProgress			= minProgress,
				CurrentScore				= currentProgress,
				RequiredScoreToUpgrade		= maxProgress,
				PreUpgradeLevel				= preUpgradeLevel,
				PostUpgradeLevel			= preUpgradeLevel + 1,
				PricingMode					= mode,
				CurrentRewardAmount			= currentRewardAmount,
				RewardAmountGainedFromUpgrade = rewardGain,
				RewardSprite				= MediatedQuestPanelView.GetIconForReward(rewardType),
				PreUpgradeAvatarPromise		= preUpgradeAvatarPromise,
				PostUpgradeAvatarPromise	= postUpgradeAvatarPromise,
				PlayerResources				= PlayerModel.GetPlayerResourcesClone(),
				DependencyColor				= ProgressionDependencyColorConsts.Map[currentBuildingData.Type],
				IconSprite					= DependencyIconMap[currentBuildingData.Type]
			};

			MediatedQuestPanelView.UpdateDependencyQuest(buildingUpgradeData.BuildingIndexToUpgrade, listItemData);
		}

		/// <summary>
		/// Only TownHall and Police read values from the login settings. Every other type yields 0.
		/// </summary>
		private int GetDependencyRewardAmount(BuildingType buildingType, int buildingLevel)
		{
			switch (buildingType)
			{
				case BuildingType.TownHall:
					return LoginSettingsModel.GetTileCountForTownHallLevel(buildingLevel);
				case BuildingType.Police:
					return LoginSettingsModel.GetPoliceCarLimitForPoliceStationLevel(buildingLevel);
				default:
					return 0;
			}
		}

		/// <summary>
		/// isFix is true for Repair quests. Then the level is not incremented, so pre and post
		/// avatars show the same level, and the view uses the fix prefab. The shown cost is the
		/// discounted price when the quest model reports it affordable only with the sale. The
		/// display mode comes from whether the player can afford that shown cost.
		/// </summary>
		private void UpdateRegularQuestPanelItem(BuildingUpgradeData buildingUpgradeData, int preUpgradeLevel, bool isFix)
		{
			BasePricingSection.DisplayMode mode;
			var upgradeCost	= buildingUpgradeData.Price;
			var buyType		= QuestModel.CanPlayerAffordBuildingUpgrade(buildingUpgradeData);

			if (buyType == BuildingAffordableType.AffordableWithSale)
			{
				// DiscountedPrice is read only in the AffordableWithSale case.
				upgradeCost = buildingUpgradeData.DiscountedPrice.Value;
			}

			if (PlayerModel.CanPlayerAffordResource(upgradeCost))
			{
				mode = BasePricingSection.DisplayMode.Enabled;
			}
			else
			{
				mode = BasePricingSection.DisplayMode.CannotAfford;
			}

			var currentBuildingData	= BoardModel.GetBuildingById(buildingUpgradeData.BuildingIndexToUpgrade);
			int currentScore		= EconomyModel.GetScoreGainedBySingleBuilding(currentBuildingData.Level);
			var upgradedBuildingData = currentBuildingData.Clone();

			if (!isFix) 
			{
				// Simulate how the building will look when upgraded by incrementing its level
				upgradedBuildingData.Level++;
			}

			var allTiles 			= BoardModel.GetAllPathTilesByBuildingId(buildingUpgradeData.BuildingIndexToUpgrade);
			// The gain depends only on the tile count. Example: a base score of 10 and 4 path
			// tiles gives 40, whatever the building's level.
			int scoreGainedFromUpgrade = EconomyModel.BaseBuildingScore * allTiles.Length;
			var preUpgradeAvatarPromise	= GetSpriteForBuilding(BASIC_WORLD_NUMBER, buildingUpgradeData.BuildingIndexToUpgrade, currentBuildingData);
			var postUpgradeAvatarPromise	= GetSpriteForBuilding(BASIC_WORLD_NUMBER, buildingUpgradeData.BuildingIndexToUpgrade, upgradedBuildingData);
			// Only the Keys part of the pass-by values reaches the row, cast to int, both for the
			// current value and for the gain.
			var stepOnGain				= buildingUpgradeData.NewPassByValue - buildingUpgradeData.CurrentPassByValue;

			var listItemData = new RegularUpgradeQuestListItemData()
			{
				UpgradeCost					= upgradeCost,
				CurrentScore				= currentScore,
				ScoreGainedFromUpgrade   	= scoreGainedFromUpgrade,
				PreUpgradeLevel				= preUpgradeLevel,
				PostUpgradeLevel			= upgradedBuildingData.Level,
				DisplayMode					= mode,
				CurrentStepOnGain			= (int)buildingUpgradeData.CurrentPassByValue.Keys,
				StepOnGainedFromUpgrade		= (int)stepOnGain.Keys,
				PreUpgradeAvatarPromise		= preUpgradeAvatarPromise,
				PostUpgradeAvatarPromise	= postUpgradeAvatarPromise,
				PlayerResources				= PlayerModel.GetPlayerResourcesClone()
			};

			MediatedQuestPanelView.UpdateRegularQuest(buildingUpgradeData.BuildingIndexToUpgrade, listItemData, isFix);
		}

		/// <summary>
		/// Board loads refresh the list only for the player's own board and only after the first
		/// quest data change.
		/// </summary>
		private void OnBoardDataChanged(BoardData data, bool isReload, Board.BoardInitializationType reason)
		{
			if (BoardModel.IsOwnBoard && _isInitialized)
			{
				UpdateQuestPanelItemsIfOpen();
			}
		}

		private void OnPlayerDataChanged()
		{
			if (_isInitialized)
			{
				UpdateQuestPanelItemsIfOpen();
			}
		}

		private void OnQuestDataChanged()
		{
			// This is the only place that sets _isInitialized. It runs on the first quest change
			// received while the panel is open, since the listener exists only then.
			if (!_isInitialized)
			{
				// One time cache of building icons
				PrecacheBuildingImages(1);
				_isInitialized = true;
			}
			UpdateQuestPanelItemsIfOpen();
		}

		/** Update the UI of all the quest panel items if the view is actually opened. We don't want to
		 *	do this so often when the UI isn't visible.
		 */
		private void UpdateQuestPanelItemsIfOpen()
		{
			if (MediatedQuestPanelView.IsOpened)
			{
				UpdateQuestPanelItems();
			}
		}

		/// <summary>
		/// Returns without changes when the board has no building tiles yet. Each Update call
		/// replaces any existing row for that building index. A row from an earlier rebuild whose
		/// building has since become occupied is skipped here, and it stays because its quest still
		/// exists in the model.
		/// </summary>
		private void UpdateQuestPanelItems()
		{
			if (BoardModel.BuildingTiles == null) return;

			var availableBuildingUpgradeData = QuestModel.CopyBuildingUpgradeData();

			foreach (var buildingUpgradeData in availableBuildingUpgradeData)
			{
				// Don't count upgrade data for buildings occupied by someone else
				var buildingTileData = BoardModel.BuildingTiles[buildingUpgradeData.BuildingIndexToUpgrade];
				if (buildingTileData.BuildingData.OccupiedBy != null)
				{
					continue;
				}
				byte preUpgradeLevel = buildingTileData.BuildingData.Level;

				// Quest types other than these three produce no row.
				if (buildingUpgradeData.QuestType == QuestType.Dependency)
				{
					UpdateDependencyQuestPanelItem(buildingUpgradeData, preUpgradeLevel);					
				}
				else if (buildingUpgradeData.QuestType == QuestType.Regular)
				{
					UpdateRegularQuestPanelItem(buildingUpgradeData, preUpgradeLevel, false);
				}
				else if (buildingUpgradeData.QuestType == QuestType.Repair)
				{
					UpdateRegularQuestPanelItem(buildingUpgradeData, preUpgradeLevel, true);
				}
			}

			/* Destroy any quest list items that are no longer available */
			BuildingUpgradeData placeholder;
			// GetItemBuildingIndexes returns a fresh array, so RemoveQuest can change the view's
			// dictionaries during this loop.
			foreach (var buildingIndex in MediatedQuestPanelView.GetItemBuildingIndexes())
			{
				if (!QuestModel.TryGetBuildingUpgradeData(buildingIndex, out placeholder))
				{
					MediatedQuestPanelView.RemoveQuest(buildingIndex);
				}
			}

			/* By sorting the list items, we finally get the correct list order */
			MediatedQuestPanelView.SortListItems();
		}
	}
}
