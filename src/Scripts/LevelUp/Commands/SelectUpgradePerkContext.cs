/*
 * Applies the server's reply to a chosen level-up perk to the player, board, quest and shop
 * models, the camera and the UI. Execute copies the response and both perks from the injected
 * context; a non-OK status only logs, zooms the camera out and shows the main UI again. On success
 * it applies energy settings, the target building level and the premium shop at once, then runs
 * the camera reset, building upgrade, board expansion, quest sync, quick-expansion cranes, final
 * updates and gain indication strictly one after another through Promise.Sequence. Both paths
 * resolve the context's CallbackPromise in a Finally, so the caller continues whether the steps
 * resolve or reject.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.GameCamera;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Layouts;
using BoardKings.LevelUp.Communication;
using BoardKings.MissonQuest;
using BoardKings.Police;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Police.Signals;
using BoardKings.Progression;
using BoardKings.Quests;
using BoardKings.ResourcesIndication;
using BoardKings.Services;
using BoardKings.Shop;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Audio.SFX;
using MideRel.Logs;
using RSG;
using strange.extensions.command.impl;
using System.Linq;
using UnityEngine;

namespace BoardKings.LevelUp.Commands
{
    public class ResponseSelectUpgradePerkCommand : Command
    {
        [Inject]
        public SelectUpgradePerkContext SelectUpgradePerkContext { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        [Inject]
        public IQuestModel QuestModel { get; private set; }

        [Inject]
        public ILayoutQuestServiceUpdater LayoutQuestServiceUpdater { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IBoardExpansionService BoardExpansionService { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public IGameCameraService CameraService { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public IEnergyModel EnergyModel { get; private set; }

        [Inject]
        public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }

        [Inject]
        public IMultiplierService MultiplierService { get; private set; }

        [Inject]
        public IPlatformersService PlatformersService { get; private set; }

        [Inject]
        public IProgressionService ProgressionService { get; private set; }

        [Inject]
        public IShopModel ShopModel { get; private set; }

        [Inject]
        public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }

        [Inject]
        public DispatchMultiplePoliceToTilesSignal DispatchMultiplePoliceToTilesSignal { get; private set; }

        [Inject]
        public QuickExpansionAvailableSignal QuickExpansionAvailableSignal { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public BuildingDataChangedSignal BuildingDataChangedSignal { get; private set; }

        [Inject]
        public UpgradeAnimationCompleteSignal UpgradeAnimationCompleteSignal { get; private set; }

        [Inject]
        public PlayerHardMovedSignal PlayerHardMovedSignal { get; private set; }

        [Inject]
        public ILocalPlayerPoliceModel PoliceModel { get; private set; }

        private const string SERVER_RESPONSE_ERROR_FORMAT = "Select perk request has failed, error: {0}";
        /// <summary>
        /// Stagger between quick-expansion cranes; the running sum gives the first crane 0.6, the
        /// second 1.2, the third 1.8.
        /// </summary>
        private const float EXPANSION_CRANE_DELAY = 0.6f;

        /// <summary>
        /// Copied from the context at the start of Execute and read by the steps below instead of
        /// the context.
        /// </summary>
        private ServerResponseSelectUpgradePerk _paramServerResponseSelectPerk;
        private PerkData _selectedPerk;
        private PerkData _otherPerk;

        public override void Execute()
        {
            _selectedPerk = SelectUpgradePerkContext.SelectedPerk;
            _otherPerk = SelectUpgradePerkContext.OtherPerk;
            _paramServerResponseSelectPerk = SelectUpgradePerkContext.ParamServerResponseSelectPerk;

            // Any status other than OK leaves all models untouched; the camera still zooms back to
            // its default view and all three main UI flags are set before the callback resolves.
            if (_paramServerResponseSelectPerk.Result != ServerResponseStatusType.OK)
            {
                JellyLogger.Log(string.Format(SERVER_RESPONSE_ERROR_FORMAT, _paramServerResponseSelectPerk.Result),
                    LogLevelType.Error);

                ZoomOutToDefaultView()
                    .Then(() => SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(true, true, true)))
                    .Finally(() => SelectUpgradePerkContext.CallbackPromise.Resolve());

                return;
            }

            // Tutorial players keep their energy settings. The old base maximum is read first so
            // PlayerDataChangedSignal fires only on a real change: FullEnergyBase going from 5 to
            // 6 dispatches, 5 to 5 does not.
            if (!PlayerModel.IsOnTutorial && _paramServerResponseSelectPerk.CurrentEnergySettings != null)
            {
                var currentMaxHearts = PlayerModel.BaseMaxEnergy;
                EnergyModel.UpdatedEnergySettings(_paramServerResponseSelectPerk.CurrentEnergySettings);
                PlayerModel.BaseMaxEnergy = _paramServerResponseSelectPerk.CurrentEnergySettings.FullEnergyBase;
                if (currentMaxHearts != PlayerModel.BaseMaxEnergy)
                {
                    PlayerDataChangedSignal.Dispatch();
                }
            }

            // Applied on every OK response, before any of the sequenced steps run.
            BoardModel.SetTargetBuildingLevel(_paramServerResponseSelectPerk.TargetLevel);

            TryUpdateShop();

            // Each step is called only after the previous one's promise resolves, so the expansion
            // waits for the upgrade animation and the cranes wait for the expansion. Steps with
            // nothing to do return resolved promises and pass straight on; a rejected step skips
            // the rest and goes to the Finally.
            Promise.Sequence(
                    RevertCameraZoom,
                    SyncLevelUpDependency,
                    SyncBoardExpansion,
                    SyncNewQuests,
                    SyncBoardExpansionNewBuildings,
                    SyncFinalizeUpgrade,
                    AnimateResourcesGained)
                .Finally(() => SelectUpgradePerkContext.CallbackPromise.Resolve());
        }

        private void TryUpdateShop()
        {
            if (_paramServerResponseSelectPerk.CurrentPremiumShop != null)
            {
                ShopModel.UpdatePremiumShop(_paramServerResponseSelectPerk.CurrentPremiumShop);
            }
        }

        private IPromise RevertCameraZoom()
        {
            // The zoom-out is left to later steps when the board expands without the NewLayout
            // perk, the same case in which SyncBoardExpansion calls ExpandBoard, or when a
            // building was upgraded, since SyncLevelUpDependency zooms out itself.
            if ((_paramServerResponseSelectPerk.BoardExpansionState != null &&
                 _selectedPerk.PerkType != UpgradePerkType.NewLayout) ||
                _paramServerResponseSelectPerk.UpgradedBuildingIndex != null)
            {
                return Promise.Resolved();
            }

            var promise = ZoomOutToDefaultView();
            return promise;
        }

        /// <summary>
        /// Score is applied before resources; the indications are started but not awaited, so this
        /// last step resolves at once.
        /// </summary>
        private IPromise AnimateResourcesGained()
        {
            SetPlayerScore();
            SetPlayerResources();
            return Promise.Resolved();
        }

        private void SetPlayerResources()
        {
            ResourcesModel.SetPlayerResources(_paramServerResponseSelectPerk.CurrentResources);
            // Totals come straight from the response; only the OneTimeResources perk also shows
            // its bonus from the town hall's position, and keys are shown there without flying to
            // the UI.
            if (_selectedPerk.PerkType == UpgradePerkType.OneTimeResources)
            {
                BuildingTileData townHall = BoardModel.GetFirstBuildingByType(BuildingType.TownHall);
                var bonusResources = BKResourceUtils.GetPurchasedItemResources(_selectedPerk.ItemType, _selectedPerk.Amount);
                ResourcesIndicationService.IndicateResources(bonusResources, new ResourceIndicationContext()
                {
                    AnimateToUI = _selectedPerk.ItemType != PurchaseItemType.Keys,
                    WorldPosition = townHall.Position
                });
            }
        }

        private IPromise SyncLevelUpDependency()
        {
            // Both the new building data and its index are needed; with either absent no upgrade
            // is shown and the step resolves at once.
            if (_paramServerResponseSelectPerk.NewBuildingData == null || _paramServerResponseSelectPerk.UpgradedBuildingIndex == null)
            {
                return Promise.Resolved();
            }

            var buildingIndex = _paramServerResponseSelectPerk.UpgradedBuildingIndex.Value;
            var buildingData = BoardModel.GetBuildingById(buildingIndex);
            // The board entry is updated before the camera moves, so listeners of
            // BuildingDataChangedSignal later read the new level, logical level and damage state.
            buildingData.Level = _paramServerResponseSelectPerk.NewBuildingData.Level;
            buildingData.LogicalLevel = _paramServerResponseSelectPerk.NewBuildingData.LogicalLevel;
            buildingData.IsDamaged = _paramServerResponseSelectPerk.NewBuildingData.IsDamaged;

            var buildingTile = BoardModel.GetBuildingTileByBuildingId(buildingIndex);
            // The returned promise resolves only after the upgrade animation completes, so the
            // board expansion step cannot start while the camera is still on this building.
            return ZoomOutToDefaultView()
                .Then(() => PanToBuilding(buildingTile))
                .Then(() => UpgradeBuilding(buildingIndex));
        }

        private Promise PanToBuilding(BuildingTileData buildingTile)
        {
            Promise promise = new Promise();
            // The listener is added before the pan is dispatched, so a stop raised during the
            // dispatch still resolves the promise; AddOnce drops it after the first stop.
            CameraService.CameraFollowingStopped.AddOnce(promise.Resolve);

            var position = buildingTile.Position;
            CameraService.PanCameraToPosition.Dispatch(position);

            return promise;
        }

        private Promise UpgradeBuilding(int buildingIndex)
        {
            Promise promise = new Promise();
            // Same pattern: the next UpgradeAnimationCompleteSignal after the change broadcast
            // resolves the promise.
            UpgradeAnimationCompleteSignal.AddOnce(promise.Resolve);

            BuildingDataChangedSignal.Dispatch();

            return promise;
        }

        private Promise ZoomOutToDefaultView()
        {
            Promise promise = new Promise();
            // Shared by the failure path and two steps; the promise resolves when the camera
            // service reports the reset finished, while the zoom sound plays right away.
            CameraService.ResetCameraToDefaultFinished.AddOnce(promise.Resolve);
            CameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
            SFXManager.Play("ZoomInOut");
            return promise;
        }

        private IPromise SyncBoardExpansion()
        {
            if (_paramServerResponseSelectPerk.BoardExpansionState == null)
            {
                return Promise.Resolved();
            }

            // The NewLayout perk skips the in-place expansion even when an expansion state is
            // sent.
            if (_selectedPerk.PerkType == UpgradePerkType.NewLayout)
            {
                return Promise.Resolved();
            }

            // A byte tile position such as 17 is passed as int 17; an absent one stays null.
            return BoardExpansionService.ExpandBoard(
                _paramServerResponseSelectPerk.BoardExpansionState,
                _paramServerResponseSelectPerk.NewPlayerTilePosition != null
                    ? (int) _paramServerResponseSelectPerk.NewPlayerTilePosition
                    : (int?) null);
        }

        private IPromise SyncNewQuests()
        {
            // After an expansion, QuickExpansion quests are left out of the bulk update because
            // SyncBoardExpansionNewBuildings adds each one to the quest model only when its crane
            // callback runs.
            var buildingUpgradeData = _paramServerResponseSelectPerk.NewQuests?.ToArray();
            if (buildingUpgradeData != null && _paramServerResponseSelectPerk.BoardExpansionState != null)
            {
                buildingUpgradeData = buildingUpgradeData
                    .Where(quest => quest.QuestType != QuestType.QuickExpansion)
                    .ToArray();
            }

            if (_paramServerResponseSelectPerk.LocalQuestItemTiles != null)
            {
                LayoutQuestServiceUpdater.SetQuestItems(_paramServerResponseSelectPerk.LocalQuestItemTiles, false);
            }

            if (buildingUpgradeData != null)
            {
                QuestModel.SetBuildingUpgradeData(buildingUpgradeData, false);

                // FirstOrDefault gives null when no NewLayout quest is present, and that null is
                // passed on as well.
                var newLayoutQuest = buildingUpgradeData.FirstOrDefault(quest => quest.QuestType == QuestType.NewLayout);

                LayoutQuestServiceUpdater.SetLayoutQuest(newLayoutQuest, false, true);
            }

            PlatformersService.SetQuestItems(_paramServerResponseSelectPerk.MissionEnergyItems, false);

            return Promise.Resolved();
        }

        private IPromise SyncBoardExpansionNewBuildings()
        {
            // Runs only for an expansion whose new quests include at least one QuickExpansion
            // quest, which is exactly the set SyncNewQuests left out.
            if (_paramServerResponseSelectPerk.BoardExpansionState != null && _paramServerResponseSelectPerk.NewQuests != null &&
                ContainsQuickExpansionQuests(_paramServerResponseSelectPerk.NewQuests))
            {
                var orderedExpansionQuests = GetOrderedExpansionQuests();
                var craneDelay = 0f;
                var promises = new List<IPromise>();

                for (int i = 0; i < orderedExpansionQuests.Count; i++)
                {
                    var quest = orderedExpansionQuests[i];
                    // The delay grows per quest, so with three quests the cranes go out at 0.6,
                    // 1.2 and 1.8 in tile order, and Promise.All waits for every crane's callback.
                    craneDelay += EXPANSION_CRANE_DELAY;
                    var expansionData = CreateBuildingExpansionData(quest);
                    promises.Add(SetUpCraneInDelay(expansionData, quest, craneDelay));
                }

                return Promise.All(promises);
            }

            return Promise.Resolved();
        }

        private IPromise SetUpCraneInDelay(BuildingQuickExpansionData expansionData, BuildingUpgradeData quest, float craneDelay)
        {
            Promise cranePromise = new Promise();

            // The quest reaches the quest model only when the expansion handler invokes this
            // callback, and only then does the crane's promise resolve.
            expansionData.Callback = (() =>
            {
                QuestModel.AddBuildingUpdateData(quest);
                cranePromise.Resolve();
            });

            // The delay only postpones the signal; the returned promise still waits for the
            // callback.
            DelayedDispatcher.DelayedPromise(craneDelay)
                .Then(() => { QuickExpansionAvailableSignal.Dispatch(expansionData); });

            return cranePromise;
        }

        private BuildingQuickExpansionData CreateBuildingExpansionData(BuildingUpgradeData quest)
        {
            BuildingQuickExpansionData exapnsionData = new BuildingQuickExpansionData()
            {
                BuildingIndex = quest.BuildingIndexToUpgrade,
                CraneLevel = quest.QuickRecoveryTargetLevel
            };

            return exapnsionData;
        }

        /// <summary>
        /// Sorted by the tile index of each quest's building so cranes appear in board order;
        /// OrderBy is stable, so equal indices keep the server's order.
        /// </summary>
        private List<BuildingUpgradeData> GetOrderedExpansionQuests()
        {
            var questsList = _paramServerResponseSelectPerk.NewQuests
                .Where(quest => quest.QuestType == QuestType.QuickExpansion)
                .OrderBy(quest => BoardModel.GetTileIndexByBuildingId(quest.BuildingIndexToUpgrade))
                .ToList();
            return questsList;
        }
        
        private bool ContainsQuickExpansionQuests(List<BuildingUpgradeData> newQuests)
        {
            return newQuests != null && newQuests.Any(quest => quest.QuestType == QuestType.QuickExpansion);
        }

        /// <summary>
        /// Everything here applies immediately and resolves at once; the main UI dispatch happens
        /// only now, after the upgrade, expansion and crane steps have finished.
        /// </summary>
        private IPromise SyncFinalizeUpgrade()
        {
            CheckNewCops();
            CheckCapacityUpdate();
            CheckNewPlayerPosition();
            UpdatePoliceRefreshOfferPrice();
            ReportAnalyticsLevelUp(_paramServerResponseSelectPerk.NewBuildingData, SelectUpgradePerkContext.UpgradeData);
            ProgressionService.NextLevelPackStyle = _paramServerResponseSelectPerk.LevelUpRewardPackStyleId;
            SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(true, true, true));
            return Promise.Resolved();
        }

        private void UpdatePoliceRefreshOfferPrice()
        {
            if (_paramServerResponseSelectPerk.CopOfferPrice != null)
            {
                PoliceModel.PoliceRefreshOfferPrice = (int) _paramServerResponseSelectPerk.CopOfferPrice;
            }
        }

        private void SetPlayerScore()
        {
            // The delta is taken before the score is overwritten: old 1200 and new 1500 indicate
            // 300 population.
            var scoreDelta = _paramServerResponseSelectPerk.Score - PlayerModel.Score;
            PlayerModel.Score = _paramServerResponseSelectPerk.Score;
            PlayerDataChangedSignal.Dispatch();

            // The score and data-changed signal are applied even when the score stayed equal or
            // dropped; only the indication is skipped.
            if (scoreDelta <= 0)
            {
                return;
            }

            var buildingTile = GetRelevantBuilding();

            var indicationPosition = buildingTile.Position;
            var context = new ResourceIndicationContext
            {
                ResourceType = ResourceType.Population,
                ResourceAmount = scoreDelta,
                WorldPosition = indicationPosition
            };

            ResourcesIndicationService.IndicateResources(context);
        }

        private BuildingTileData GetRelevantBuilding()
        {
            // Gains show at the upgraded building when there is one, otherwise at the first town
            // hall on the board.
            if (_paramServerResponseSelectPerk.UpgradedBuildingIndex != null)
            {
                return BoardModel.GetBuildingTileByBuildingId(_paramServerResponseSelectPerk.UpgradedBuildingIndex.Value);
            }

            return BoardModel.GetFirstBuildingByType(BuildingType.TownHall);
        }

        private void CheckNewCops()
        {
            List<byte> newCopPositions = _paramServerResponseSelectPerk.NewCopPositions;
            if (newCopPositions != null)
            {
                DispatchMultiplePoliceToTilesSignal.Dispatch(newCopPositions);
            }
        }

        private void CheckCapacityUpdate()
        {
            if (_paramServerResponseSelectPerk.CopCapacity != null)
            {
                BoardModel.CopCapacity = (int) _paramServerResponseSelectPerk.CopCapacity;
            }

            if (_paramServerResponseSelectPerk.TownHallGemsCapacity != null)
            {
                BoardModel.TownhallGemCapacity = (int) _paramServerResponseSelectPerk.TownHallGemsCapacity;
            }
        }

        private void CheckNewPlayerPosition()
        {
            // The byte tile index is set directly, and PlayerHardMovedSignal tells listeners the
            // position was set rather than stepped.
            if (_paramServerResponseSelectPerk.NewPlayerTilePosition != null)
            {
                PlayerModel.CurrentOnBoardIndex = (byte) _paramServerResponseSelectPerk.NewPlayerTilePosition;
                PlayerHardMovedSignal.Dispatch();
            }
        }
        private void ReportAnalyticsLevelUp(BuildingData buildingData, BuildingUpgradeRequestData upgradeData)
        {
            long priceKeys = 0;
            long visualPriceKeys = 0;
            int visualPricePremiumCurrencies = 0;
            // Without upgrade request data all three prices are reported as 0; without new
            // building data the building type is null.
            if (upgradeData != null)
            {
                priceKeys = upgradeData.BuildingUpgradeData.Price.Keys;
                visualPriceKeys = upgradeData.VisualPrice.Keys;
                visualPricePremiumCurrencies = upgradeData.VisualPrice.PremiumCurrency;
            }
            BuildingType? buildingType = buildingData == null ? (BuildingType?) null : buildingData.Type;
            // True only on the exact progression level at which the max multiplier unlocks, e.g.
            // unlock level 20 while the player is at 20.
            bool maxMultiplierUnlocked = MultiplierService.MaxMultiplierAvailable.UnlockLevel == BoardModel.OwnProgressionLevel;
            BKAnalyticsEventLevelUp analyticsEventLevelupData = new BKAnalyticsEventLevelUp(buildingType,
                _selectedPerk, _otherPerk, maxMultiplierUnlocked, priceKeys, visualPriceKeys, visualPricePremiumCurrencies);
            BKAnalyticsManager.SendSessionEvent(analyticsEventLevelupData, false);
        }
    }
}
