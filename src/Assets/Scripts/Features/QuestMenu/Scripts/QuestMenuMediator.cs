/*
 * Drives the quest panel. When the view asks to open, it activates the object, builds one item per
 * quest, and listens for clicks and quest-data changes. When the view asks to close, it hides the
 * view, and OnDisable undoes that setup and resolves any pending close promise. The quest list
 * merges the model's quests with extra occupied entries for occupied tiles, then sorts it by quest
 * type and key price. Each item gets a payload with current and upgraded building data, sprite
 * promises, and scores. A click starts a purchase flow chosen by quest type, and _payloadMemory
 * blocks a second purchase until that flow's promise settles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Audio.SFX;
using BoardKings.Back;
using BoardKings.Board;
using BoardKings.Board.Services;
using BoardKings.Building;
using BoardKings.Building.Communication;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Game;
using BoardKings.Game.Communication;
using BoardKings.Game.Signals;
using BoardKings.Landmarks;
using BoardKings.LoginSettings;
using BoardKings.Path.Data;
using BoardKings.PopulationMoral;
using BoardKings.Timing.Timer;
using BoardKings.Layouts;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Population;
using BoardKings.Progression;
using BoardKings.Quests.Signals;
using BoardKings.Analytics;
using BoardKings.Analytics.Events.Layouts;
using BoardKings.Quests;
using BoardKings.Services;
using BoardKings.Utils.GUI;
using BoardKings.Utils;
using MideRel.Logs;
using RSG;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GUI.QuestMenuPanel
{
    public class QuestMenuMediator : Mediator
    {
        /// <summary>
        /// Payload of the purchase in flight. While non-null, OnQuestBuyClick ignores further
        /// clicks. It is cleared when that purchase's promise settles, on disable, and on every
        /// panel rebuild, so a refresh during a pending purchase reopens clicking.
        /// </summary>
        private BaseQuestMenuItem.QuestItemPayload _payloadMemory;
        private BuildingType _previousProgression;
        /// <summary>
        /// Close request whose closedPromise is resolved in OnDisable. It is stored only when a
        /// non-null context arrives while the panel is active.
        /// </summary>
        private QuestMenuView.CloseContext _closeContext;
        /// <summary>
        /// Gates RefreshPanel. Enable sets it to true before the first build.
        /// </summary>
        private bool _isWaitingForRefresh = true;

        [Inject]
        public QuestMenuView QuestMenuView { get; private set; }

        [Inject]
        public IProgressionService ProgressionService { get; private set; }

        [Inject]
        public IPopulationMoralService PopulationMoralService { get; private set; }

        [Inject]
        public IBackManager BackManager { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IQuestModel QuestModel { get; private set; }

        [Inject]
        public IPlayerEngagementService PlayerEngagementService { get; private set; }

        [Inject]
        public IBuildingPhotoBoothService BuildingPhotoBoothService { get; private set; }

        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public ILandmarkService LandmarkService { get; private set; }

        [Inject]
        public IPopulationService PopulationService { get; private set; }
        
        [Inject]
        public ITimerRunner TimerRunner { get; private set; }

        [Inject]
        public ILayoutProvider LayoutProvider { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public ILayoutQuestService LayoutQuestService { get; private set; }

        [Inject]
        public RequestBuildingUpgradeSignal RequestBuildingUpgradeSignal { get; set; }

        [Inject]
        public QuickRecoveryActivatedSignal QuickRecoverSignal { get; private set; }

        [Inject]
        public QuestDataChangedSignal QuestDataChangedSignal { get; set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }

        [Inject]
        public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }

        [Inject]
        public IBKAnalyticsManager AnalyticsManager { get; private set; }

        /// <summary>
        /// Open and close requests stay subscribed for the mediator's whole lifetime. The click and
        /// quest-data listeners are added on each opening in Enable and removed in OnDisable.
        /// </summary>
        public override void OnRegister()
        {
            QuestMenuView.OnOpenRequestedSignal.AddListener(OnOpenRequestedSignal);
            QuestMenuView.OnCloseRequestedSignal.AddListener(OnCloseRequestedSignal);
        }

        /// <summary>
        /// Runs on every open after the game object is activated. It rebuilds the panel from
        /// scratch with the scroll reset, then registers the back handler, flags the menu as open
        /// on the model and loads both mayor portraits.
        /// </summary>
        public void Enable()
        {
            _isWaitingForRefresh = true;

            InitializePanel(false);
            
            QuestMenuView.PressedQuestButtonSignal.AddListener(OnQuestBuyClick);
            QuestDataChangedSignal.AddListener(RefreshPanel);
            
            // The back button routes through the view's Close with no context.
            BackManager.RegisterBack(QuestMenuView, () => { QuestMenuView.Close(null); }, true);

            SFXManager.Play("OpenPopup", false, null);

            QuestModel.QuestMenuOpen = true;

            SetMayorPhotos();

            UIPanelOpenedSignal.Dispatch(UIPanelType.QuestMenuPanel);
        }

        /// <summary>
        /// Unity calls this when the object is deactivated. It reverses each subscription and flag
        /// set in Enable, so the next open starts from an empty view and no pending payload.
        /// </summary>
        public void OnDisable()
        {
            BackManager.UnregisterBack(QuestMenuView);
            
            QuestMenuView.PressedQuestButtonSignal.RemoveListener(OnQuestBuyClick);
            QuestDataChangedSignal.RemoveListener(RefreshPanel);
            
            QuestMenuView.CleanUp();
            _payloadMemory = null;

            SFXManager.Play("ClosePopup", false, null);

            QuestModel.QuestMenuOpen = false;

            // Resolving here rather than in FinalClose means whoever asked for the close continues
            // only after this teardown has run.
            if (_closeContext != null)
            {
                _closeContext.closedPromise?.Resolve();
                _closeContext = null;
            }
        }

        public override void OnRemove()
        {
            QuestMenuView.OnOpenRequestedSignal.RemoveListener(OnOpenRequestedSignal);
            QuestMenuView.OnCloseRequestedSignal.RemoveListener(OnCloseRequestedSignal);
        }

        /// <summary>
        /// Invoked by QuestDataChangedSignal and after successful quest-item purchases or recovery
        /// starts. It rebuilds in refresh mode, so the scroll position is kept.
        /// </summary>
        private void RefreshPanel()
        {
            if (_isWaitingForRefresh)
            {
                InitializePanel(true);
            }
        }

        /// <summary>
        /// Clears the item views and any in-flight payload, then rebuilds the header from
        /// progression, income percentage, income keys and moral. Only a fresh open (isRefresh
        /// false) resets the scroll before the items are recreated.
        /// </summary>
        private void InitializePanel(bool isRefresh)
        {
            _payloadMemory = null;

            QuestMenuView.CleanUp();

            QuestMenuView.InitializePanel(
                ProgressionService,
                PopulationMoralService.CurrentIncomePercentage,
                ResourcesModel.CurrentIncome.Keys,
                PopulationMoralService.PopulationMoral,
                isRefresh);

            if (!isRefresh)
            {
                QuestMenuView.ResetScroll();
            }

            UpdateQuestPanelItems(isRefresh);
        }

        /// <summary>
        /// Both portraits load asynchronously, and a null layout gives a null photo. When there is
        /// no next layout, the next photo is cleared at once instead of being requested.
        /// </summary>
        private void SetMayorPhotos()
        {
            LayoutProvider.GetLayout(BoardModel.LayoutId).Then(layout => { QuestMenuView.SetCurrentMayorPhoto(layout == null ? null : layout.MayorPortrait); });

            string nextLayoutId = LayoutProvider.GetNextLayout(BoardModel.LayoutId);
            if (nextLayoutId == null)
            {
                QuestMenuView.SetNextMayorPhoto(null);
                return;
            }

            LayoutProvider.GetLayout(nextLayoutId).Then(layout => { QuestMenuView.SetNextMayorPhoto(layout == null ? null : layout.MayorPortrait); });
        }

        /// <summary>
        /// Items are created in sorted order, one InitializeQuestItem per quest, and
        /// FinalizeQuestItemsInitialization is called once after the last item, even when the list
        /// is empty.
        /// </summary>
        private void UpdateQuestPanelItems(bool isRefresh)
        {
            IEnumerable<BaseQuestData> quests = GetQuests();
            foreach (BaseQuestData upgradeData in quests)
            {
                BaseQuestMenuItem.QuestItemPayload questPayload = GetQuestPayload(upgradeData);
                QuestMenuView.InitializeQuestItem(questPayload);
            }

            QuestMenuView.FinalizeQuestItemsInitialization(isRefresh);
        }

        /// <summary>
        /// Server quests come first in the combined list, but GetSortedQuests decides the final
        /// order. Enumerable.OrderBy is stable, so equal keys keep this server-then-occupied order.
        /// </summary>
        private IEnumerable<BaseQuestData> GetQuests()
        {
            List<BaseQuestData> validServerQuests = GetValidServerQuests();
            List<BaseQuestData> validOccupyQuests = GetValidOccupyQuests(validServerQuests);

            validServerQuests.AddRange(validOccupyQuests);

            return GetSortedQuests(validServerQuests);
        }

        private List<BaseQuestData> GetValidServerQuests()
        {
            // Works on a copy from the model, so filtering here never alters the model's array.
            BuildingUpgradeData[] rawQuests = QuestModel.CopyBuildingUpgradeData();
            List<BaseQuestData> validQuests = new List<BaseQuestData>();

            foreach (BuildingUpgradeData quest in rawQuests)
            {
                // QuickRecovery quests are kept even on occupied buildings.
                if (quest.QuestType == QuestType.QuickRecovery)
                {
                    validQuests.Add(quest);
                    continue;
                }

                // hasTileCity stays true only when no occupied tile carries this quest's building
                // index. Any other quest type on an occupied building is therefore dropped, and
                // that building appears through the extra occupied entries instead.
                bool hasTileCity = true;
                foreach (BuildingTileData ownedTile in BoardModel.OccupiedBuildingTiles)
                {
                    if (ownedTile.BuildingIndex == quest.BuildingIndexToUpgrade)
                    {
                        hasTileCity = false;
                        break;
                    }
                }

                if (hasTileCity)
                {
                    validQuests.Add(quest);
                }
            }

            return validQuests;
        }

        /// <summary>
        /// For each occupied tile with no surviving server quest on the same building index, this
        /// adds a Regular BuildingOccupiedData. After the previous filter, only a QuickRecovery
        /// quest can suppress that extra entry.
        /// </summary>
        private List<BaseQuestData> GetValidOccupyQuests(List<BaseQuestData> validServerQuests)
        {
            List<BaseQuestData> validQuests = new List<BaseQuestData>();

            foreach (BuildingTileData ownedTile in BoardModel.OccupiedBuildingTiles)
            {
                bool hasSimilarServerQuest = false;
                foreach (BaseQuestData questData in validServerQuests)
                {
                    if (questData.BuildingIndexToUpgrade == ownedTile.BuildingIndex)
                    {
                        hasSimilarServerQuest = true;
                        break;
                    }
                }

                if (!hasSimilarServerQuest)
                {
                    validQuests.Add(new BuildingOccupiedData
                    {
                        BuildingIndexToUpgrade = ownedTile.BuildingIndex,
                        QuestType = QuestType.Regular
                    });
                }
            }

            return validQuests;
        }

        /// <summary>
        /// Sort keys are CityUpgrade 0, QuickRecovery 1, Repair 2 and occupied 3. Every other quest
        /// uses the Keys amount of its price, which shares the same numeric range. For example, a
        /// Regular quest costing 1 key sorts before a Repair (key 2), while one costing 500 sorts
        /// after all the fixed categories.
        /// </summary>
        private IEnumerable<BaseQuestData> GetSortedQuests(IEnumerable<BaseQuestData> quests)
        {
            return quests.OrderBy(quest =>
                                  {
                                      BuildingData currentBuildingData = BoardModel.BuildingTiles[quest.BuildingIndexToUpgrade].BuildingData;
                                      if (quest.QuestType == QuestType.CityUpgrade)
                                      {
                                          return 0L;
                                      }

                                      if (quest.QuestType == QuestType.QuickRecovery)
                                      {
                                          return 1L;
                                      }

                                      if (quest.QuestType == QuestType.Repair)
                                      {
                                          return 2L;
                                      }

                                      if (quest.IsOccupied)
                                      {
                                          return 3L;
                                      }

                                      return quest.Price.Keys;
                                  });
        }

        /// <summary>
        /// isRecovering and noRecovering are both false unless the quest is a QuickRecovery
        /// BuildingUpgradeData. In that case exactly one is true, depending on whether the recovery
        /// timer has started. They are passed as the flag to GetSpriteForBuilding for the current
        /// and upgraded sprite respectively.
        /// </summary>
        private BaseQuestMenuItem.QuestItemPayload GetQuestPayload(BaseQuestData upgradeData)
        {
            BuildingData currentBuildingData = BoardModel.BuildingTiles[upgradeData.BuildingIndexToUpgrade].BuildingData;
            BuildingData upgradedBuildingData = GetUpgradedBuildingData(currentBuildingData, upgradeData);
            bool isRecovering = upgradeData.QuestType == QuestType.QuickRecovery && upgradeData is BuildingUpgradeData && (upgradeData as BuildingUpgradeData).QuickRecoveryStartedTimeStamp != null;
            bool noRecovering = upgradeData.QuestType == QuestType.QuickRecovery && upgradeData is BuildingUpgradeData && (upgradeData as BuildingUpgradeData).QuickRecoveryStartedTimeStamp == null;
            // CityUpgrade items get null sprite promises for both buildings.
            bool forceSetOwned = upgradeData.QuestType == QuestType.CityUpgrade;

            // GainedLandReward is the Keys part of new minus current pass-by value. For example,
            // current 100 and new 150 give 50. Each item receives its own clone of the player's
            // resources.
            return new BaseQuestMenuItem.QuestItemPayload
            {
                UpgradeData = upgradeData,
                BuildingData = currentBuildingData,
                UpgradedBuildingData = upgradedBuildingData,
                CurrentBuildingPromise = forceSetOwned ? null : BuildingPhotoBoothService.GetSpriteForBuilding(currentBuildingData, isRecovering),
                UpgradedBuildingPromise = forceSetOwned ? null : BuildingPhotoBoothService.GetSpriteForBuilding(upgradedBuildingData, noRecovering),
                LoginSettingsModel = LoginSettingsModel,
                ProfilePictureProvider = ProfilePictureProvider,
                TimeRunner = TimerRunner,
                QuestModel = QuestModel,
                PlayerResources = ResourcesModel.GetPlayerResourcesClone(),
                CurrentScore = GetBuildingScore(currentBuildingData, upgradeData),
                GainedScore = GetScoreGainedFromQuest(currentBuildingData, upgradeData),
                CurrentLandReward = upgradeData.CurrentPassByValue.Keys,
                GainedLandReward = (upgradeData.NewPassByValue - upgradeData.CurrentPassByValue).Keys
            };
        }

        /// <summary>
        /// Occupied entries return the same instance unchanged, with no clone. Otherwise a clone is
        /// adjusted: Repair and QuickRecovery restore HighestLevel, QuickExpansion jumps to the
        /// target level (only for BuildingUpgradeData), and CityUpgrade keeps the level. Other
        /// types raise Level and LogicalLevel by one, so a level-3 Regular building becomes level
        /// 4.
        /// </summary>
        private BuildingData GetUpgradedBuildingData(BuildingData currentBuilding, BaseQuestData upgradeData)
        {
            if (upgradeData.IsOccupied)
            {
                return currentBuilding;
            }

            BuildingData upgradedBuilding = currentBuilding.Clone();
            switch (upgradeData.QuestType)
            {
                case QuestType.Repair:
                case QuestType.QuickRecovery:
                    upgradedBuilding.Level = currentBuilding.HighestLevel;
                    break;

                case QuestType.QuickExpansion:
                    if (upgradeData is BuildingUpgradeData buildingUpgradeData)
                    {
                        upgradedBuilding.Level = (byte) buildingUpgradeData.QuickRecoveryTargetLevel;
                    }
                    break;

                case QuestType.CityUpgrade:
                    // the level is not incremented for a city upgrade
                    break;

                default:
                    upgradedBuilding.Level++;
                    upgradedBuilding.LogicalLevel++;
                    break;
            }

            // Every non-occupied preview is shown undamaged, whatever the quest type.
            upgradedBuilding.IsDamaged = false;

            return upgradedBuilding;
        }

        /// <summary>
        /// baseScore is BaseBuildingScore times the building's path tile count. Occupied and Repair
        /// multiply it by the current level, QuickRecovery by HighestLevel, and QuickExpansion by
        /// the target level. Other types, and QuickExpansion without BuildingUpgradeData, gain
        /// baseScore alone. Example: base 10 with 4 tiles gives 40, so repairing a level-3 building
        /// gains 120.
        /// </summary>
        private int GetScoreGainedFromQuest(BuildingData buildingData, BaseQuestData upgradeData)
        {
            PathTileViewData[] pathTileView = BoardModel.GetAllPathTilesByBuildingId(upgradeData.BuildingIndexToUpgrade);
            int baseScore = LoginSettingsModel.LoginSettings.BaseBuildingScore * pathTileView.Length;

            if (upgradeData.IsOccupied)
            {
                return baseScore * buildingData.Level;
            }

            switch (upgradeData.QuestType)
            {
                case QuestType.Repair:
                    return baseScore * buildingData.Level;

                case QuestType.QuickRecovery:
                    return baseScore * buildingData.HighestLevel;

                case QuestType.QuickExpansion:
                    if (upgradeData is BuildingUpgradeData buildingUpgradeData)
                    {
                        return baseScore * buildingUpgradeData.QuickRecoveryTargetLevel;
                    }
                    break;

                default:
                    break;
            }

            return baseScore;
        }

        /// <summary>
        /// Damaged or occupied buildings currently score 0. Otherwise the score is
        /// BaseBuildingScore × level × path tile count, for example 10 × 3 × 4 = 120.
        /// </summary>
        private int GetBuildingScore(BuildingData buildingData, BaseQuestData upgradeData)
        {
            if (buildingData.IsDamaged || upgradeData.IsOccupied)
            {
                return 0;
            }

            PathTileViewData[] pathTileView = BoardModel.GetAllPathTilesByBuildingId(upgradeData.BuildingIndexToUpgrade);
            return LoginSettingsModel.LoginSettings.BaseBuildingScore * buildingData.Level * pathTileView.Length;
        }

        /// <summary>
        /// The object is activated before Enable builds the items, and the entry animation starts
        /// only once they exist.
        /// </summary>
        private void OnOpenRequestedSignal()
        {
            gameObject.SetActive(true);
            Enable();
            QuestMenuView.AnimateQuestItems();
        }

        /// <summary>
        /// A null context closes immediately and stores nothing. If the panel is already inactive,
        /// the context's promise is resolved at once, because no deactivation is coming to run
        /// OnDisable. Otherwise the context is stored for OnDisable, and AfterBonusReached plays
        /// the theme animation before closing.
        /// </summary>
        private void OnCloseRequestedSignal(QuestMenuView.CloseContext context)
        {
            if (context != null)
            {
                if (!gameObject.activeInHierarchy)
                {
                    context.closedPromise.Resolve();
                    return;
                }

                _closeContext = context;
                switch (context.type)
                {
                    case QuestMenuView.CloseType.AfterBonusReached:
                        QuestMenuView.AnimateThemeReached().Then(FinalClose);
                        break;

                    default:
                        FinalClose();
                        break;
                }
            }
            else
            {
                FinalClose();
            }
        }

        /// <summary>
        /// Hides the view and announces the panel closed. The teardown itself happens in Unity's
        /// OnDisable on deactivation.
        /// </summary>
        private void FinalClose()
        {
            QuestMenuView.gameObject.SetActive(false);
            UIPanelClosedSignal.Dispatch(UIPanelType.QuestMenuPanel);
        }

        /// <summary>
        /// Clicks are ignored for Regular items on occupied buildings, and while a purchase is
        /// pending here or in PlayerEngagementService. Otherwise the item is marked accepted, the
        /// payload is locked and a flow is chosen by quest type.
        /// </summary>
        private void OnQuestBuyClick(BaseQuestMenuItem questItem)
        {
            BaseQuestMenuItem.QuestItemPayload payload = questItem.Payload;
            if (payload.BuildingData.OccupiedBy != null &&
                payload.UpgradeData.QuestType == QuestType.Regular)
            {
                // occupied, do nothing
                return;
            }

            if (_payloadMemory != null || PlayerEngagementService.IsProcessingQuest)
            {
                return;
            }
            questItem.ActionAccepted();

            IPromise buyQuestPromise = null;
            _payloadMemory = payload;
            switch (payload.UpgradeData.QuestType)
            {
                case QuestType.Regular:
                // Regular, Repair and CityUpgrade share the resource-or-gem purchase path.
                case QuestType.Repair:
                case QuestType.CityUpgrade:
                    buyQuestPromise = OnQuestBuyClick(payload);
                    break;

                case QuestType.QuickRecovery:
                    BuildingUpgradeData questData = payload.UpgradeData as BuildingUpgradeData;
                    if (questData == null)
                    {
                        buyQuestPromise = Promise.Resolved();
                    }
                    else
                    {
                        // QuickRecovery starts the recovery timer on the first click. Once a start
                        // timestamp exists, it is bought like a normal quest.
                        buyQuestPromise = (questData.QuickRecoveryStartedTimeStamp != null) ? OnQuestBuyClick(payload) : OnStartRebuildClick(payload);
                    }

                    break;

                case QuestType.QuickExpansion:
                    buyQuestPromise = OnQuickExpandQuestClick(payload);
                    break;

                case QuestType.NewLayout:
                    // Example: with 5 items required and 5 held, the layout transition runs. With
                    // 3 held, the missing quest items are bought instead.
                    if (payload.UpgradeData.QuestItemsRequired <= payload.UpgradeData.QuestItemsBalance)
                    {
                        buyQuestPromise = OnLayoutTransition(payload);
                    }
                    else
                    {
                        buyQuestPromise = OnBuyQuestItemsClick(payload);
                    }
                    break;

                default:
                    buyQuestPromise = Promise.Resolved();
                    break;
            }

            // Finally runs on both resolve and reject, so a failed request also releases the click
            // lock.
            buyQuestPromise.Finally(() => { _payloadMemory = null; });
            SFXManager.Play("TapClick", false, null);
        }

        /// <summary>
        /// Logs the failure and rebuilds the panel in refresh mode, which also clears
        /// _payloadMemory.
        /// </summary>
        private void HandleGenericQuestBuyException(Exception exception)
        {
            JellyLogger.Log(exception.Message, LogLevelType.Error);
            InitializePanel(true);
        }

        /// <summary>
        /// The promise is handed to the upgrade request and returned without being settled here, so
        /// the purchase stays in flight until the receiver settles it. Unlike the generic purchase,
        /// this skips any affordability check and shows the quest's Price rather than the payload's
        /// VisualPrice.
        /// </summary>
        private IPromise OnQuickExpandQuestClick(BaseQuestMenuItem.QuestItemPayload payload)
        {
            Promise buySpecialBuildingPromise = new Promise();
            buySpecialBuildingPromise.Catch(HandleGenericQuestBuyException);

            RequestBuildingUpgradeSignal.Dispatch(new BuildingUpgradeRequestContext
            {
                QuestData = payload.UpgradeData,
                VisualPrice = payload.UpgradeData.Price,
                IsFromQuestMenu = true,
                CallbackPromise = buySpecialBuildingPromise
            });

            return buySpecialBuildingPromise;
        }

        /// <summary>
        /// Proceeds when the price is affordable in resources, or when the gem precondition holds
        /// and the gem filler can cover this quest. Otherwise it shows the Ads popup if the player
        /// is eligible for the gem filler, else OutOfCoins.
        /// </summary>
        private IPromise OnQuestBuyClick(BaseQuestMenuItem.QuestItemPayload payload)
        {
            bool canAffordGeneric = ResourcesModel.CanPlayerAffordResource(payload.UpgradeData.Price);
            if (canAffordGeneric || (QuestModel.GemQuestPreconditionMet() && QuestModel.CanPlayerAffordGemFillerQuest(payload.UpgradeData)))
            {
                Promise buyPromise = new Promise();
                // Catch is attached before dispatch, so a rejection reported through
                // CallbackPromise is logged and rebuilds the panel.
                buyPromise.Catch(HandleGenericQuestBuyException);

                RequestBuildingUpgradeSignal.Dispatch(new BuildingUpgradeRequestContext
                {
                    QuestData = payload.UpgradeData,
                    VisualPrice = payload.VisualPrice,
                    IsFromQuestMenu = true,
                    CallbackPromise = buyPromise
                });

                return buyPromise;
            }

            PopupType popupType = QuestModel.IsEligibleForGemFiller(payload.UpgradeData, ResourcesModel.GetPlayerResourcesClone())
                                          ? PopupType.Ads
                                          : PopupType.OutOfCoins;

            ShowPopupSignal.Dispatch(new ShowPopupData(popupType, PurchaseTriggerType.QuestMenu, PopupPriorityType.Critical));
            // The panel closes behind the popup, and the resolved promise releases the click lock
            // at once.
            OnCloseRequestedSignal(null);

            return Promise.Resolved();
        }

        /// <summary>
        /// When the price is affordable, quest items are requested, and only after success is
        /// analytics sent with the premium currency spent and the panel refreshed. A rejected
        /// request propagates to the caller's Finally. Otherwise OutOfGems is shown and the panel
        /// closes.
        /// </summary>
        private IPromise OnBuyQuestItemsClick(BaseQuestMenuItem.QuestItemPayload payload)
        {
            if (ResourcesModel.CanPlayerAffordResource(payload.UpgradeData.Price))
            {
                return LayoutQuestService.RequestBuyQuestItems().Then(response =>
                {
                    AnalyticsManager.SendSessionEvent(new BKAnalyticsEventLayoutQuestCompleted(true, payload.UpgradeData.Price.PremiumCurrency));
                    RefreshPanel();
                    return Promise.Resolved();
                });
            }

            ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.OutOfGems, PurchaseTriggerType.QuestMenu, PopupPriorityType.Critical));
            OnCloseRequestedSignal(null);

            return Promise.Resolved();
        }

        /// <summary>
        /// The panel closes only after the transition request succeeds. A rejection leaves it open
        /// and just releases the click lock.
        /// </summary>
        private IPromise OnLayoutTransition(BaseQuestMenuItem.QuestItemPayload payload)
        {
            return LayoutQuestService.RequestLayoutTransition(BKAnalyticsEventLayoutMoved.LayoutMovedSourceType.Quest_Panel).Then(response =>
            {
                OnCloseRequestedSignal(null);
                return Promise.Resolved();
            });
        }

        /// <summary>
        /// Writes the server's start timestamp onto the quest data itself. The following refresh
        /// then draws the quest as recovering, and a later click buys it instead of starting it
        /// again. The caller reaches this only with a non-null BuildingUpgradeData.
        /// </summary>
        private IPromise OnStartRebuildClick(BaseQuestMenuItem.QuestItemPayload payload)
        {
            return GameServerMediatorService.RequestStartQuickRecoveryQuest(payload.UpgradeData.BuildingIndexToUpgrade).Then(response =>
            {
                (payload.UpgradeData as BuildingUpgradeData).QuickRecoveryStartedTimeStamp = response.QuickRecoveryStartedTimeStamp;
                QuickRecoverSignal.Dispatch(payload.UpgradeData as BuildingUpgradeData);
                RefreshPanel();
                return Promise.Resolved();
            });
        }
    }
}
