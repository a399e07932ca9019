/*
 * Applies a server's reply to a building-upgrade request to the local game state, then plays the
 * visual follow-up as one chained sequence. Execute first updates the models directly: resources,
 * score, the building, income, population, landmark timers and progression level. It also sends
 * analytics, deciding on the way which popups will be needed. It then runs a fixed series of steps
 * through Promise.Sequence; each step returns a promise, and the next step starts only when it
 * resolves. Flags set in Execute and in early steps decide what later steps show, and
 * SyncFinalAction runs last whether the sequence succeeded or failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BK.FriendConnector;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Data;
using BoardKings.Audio.SFX;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.Gatcha;
using BoardKings.GUI.BottomPanel;
using BoardKings.GUI.BottomPanel.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.LevelUp;
using BoardKings.LevelUp.Signals;
using BoardKings.Layouts;
using BoardKings.Logs;
using BoardKings.LoginSettings;
using BoardKings.Mingleboard.Data;
using BoardKings.MissionPanel.Signals;
using BoardKings.MissonQuest;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Player.Remote.Signals;
using BoardKings.Population;
using BoardKings.Quests;
using BoardKings.ResourcesIndication;
using BoardKings.Services;
using BoardKings.Shop;
using BoardKings.Timing;
using BoardKings.Types;
using BoardKings.Utils.DelayDispatch;
using DataObjects.Player.Data;
using DataObjects.Player.Data.News;
using RSG;
using strange.extensions.command.impl;
using UnityEngine;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.GUI.News.Signals;
using BoardKings.Landmarks;
using BoardKings.Landmarks.Signals;
using BoardKings.Player.Signals;
using BoardKings.GUI.MainPanel.Signals;
using MideRel.Extensions;
using MideRel.Logs;

namespace BoardKings.Building.Commands
{
    /// <summary>
    /// Command run with the server response and the original request injected as parameters; its
    /// private fields hold state computed in Execute and read by the sequence steps.
    /// </summary>
    public class ResponseBuildingUpgradeCommand: Command
    {
        /// <summary>
        /// Models and services that the response is written into or that supply board, quest,
        /// landmark and time data.
        /// </summary>
        [Inject] public IPlayerModel PlayerModel {get;private set;}
        [Inject] public IResourcesModel ResourcesModel {get; set;}
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public IQuestModel QuestModel { get; private set; }
        [Inject] public ISFXManager  SFXManager {get; private set;}
        [Inject] public IServerTimeTranslator ServerTimeTranslator { get; private set; }
        [Inject] public IBoardExpansionService BoardExpansionService { get; private set; }
        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject] public ILoginSettingsModel LoginSettingsModel { get; private set; }
        [Inject] public IVendingMachineModel VendingMachineModel { get; private set; }
        [Inject] public IPlayerEngagementService PlayerEngagementService { get; private set; }
        [Inject] public IPopulationService PopulationService { get; private set; }
        [Inject] public ILandmarkService LandmarkService { get; private set; }
        [Inject] public IGameCameraService GameCameraService { get; private set; }
        [Inject] public ITownHallService TownHallService { get; private set; }
        [Inject] public ILayoutQuestServiceUpdater LayoutQuestServiceUpdater { get; private set; }
        [Inject] public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }
        [Inject] public IBKEventService BKEventService { get; private set; }
        [Inject] public IPlatformersService PlatformersService { get; private set; } 
        [Inject] public IShopModel ShopModel { get; private set; }
        
        /// <summary>
        /// Signals dispatched to drive popups, views and other systems; several steps wait on a
        /// promise tied to one of them.
        /// </summary>
        [Inject] public ShowPopupSignal ShowPopupSignal { get; private set; }
        [Inject] public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }
        [Inject] public PlayerHardMovedSignal PlayerHardMovedSignal { get; private set; }
        [Inject] public BuildingDataChangedSignal BuildingDataChangedSignal { get; private set; }
        [Inject] public BuildingFixedSignal BuildingFixedSignal { get; private set; }
        [Inject] public LoadNewsSignal LoadNewsSignal { get; private set; }
        [Inject] public PreLevelUpSignal PreLevelUpSignal { get; private set; }
        [Inject] public LevelUpSignal LevelUpSignal { get; private set; }

        /// <summary>
        /// The server's reply; almost every value applied or shown by this command comes from it.
        /// </summary>
        [Inject] public ServerResponseBuildingUpgrade ParamServerResponseBuildingUpgrade { get; private set; }
        /// <summary>
        /// The request that produced the reply; its quest type selects which branches and sequence
        /// steps are active.
        /// </summary>
        [Inject] public BuildingUpgradeRequestData ParamBuildingUpgradeRequestData { get; private set; }
        [Inject] public OpenMissionPanelSignal OpenMissionPanelSignal { get; private set; }
        [Inject] public BottomPanelViewCloseSignal BottomPanelViewCloseSignal { get; private set; }
        /// <summary>
        /// Signal raised when the upgrade animation finishes; SyncBuildingDataChanged waits on it
        /// for non town-hall buildings.
        /// </summary>
        [Inject] public UpgradeAnimationCompleteSignal UpgradeAnimationCompleteSignal { get; set; }
        [Inject] public LandmarksCapUpdatedSignal LandmarksCapUpdatedSignal { get; private set; }
        [Inject] public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }
        [Inject] public IBKLoggingService BKLoggingService { get; private set; }
        [Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject] public LandmarksButtonUnlockedSignal LandmarksButtonUnlockedSignal { get; private set; }
        [Inject] public BuildingTakenBackSignal BuildingTakenBackSignal { get; private set; }
        [Inject] public IFriendsManagementService FriendsManagementService { get; private set; }
        [Inject] public ModifyCurrentBoardOwnerScoreSignal ModifyCurrentBoardOwnerScoreSignal { get; private set; }
        
        /// <summary>
        /// Score before this upgrade, captured first in Execute so the gatcha threshold check can
        /// compare old and new score.
        /// </summary>
        private int _oldScore;
        
        /// <summary>
        /// Set when SyncOccupyScreenSpace closed the missions panel, so SyncReopenQuestPanel only
        /// reopens a panel this command closed.
        /// </summary>
        private bool _causedQuestPanelToClose;
        /// <summary>
        /// Captured in Execute before UpdateLandmarksCap dispatches its signal, so it reflects the
        /// landmark service as it was before this response.
        /// </summary>
        private bool _isLandmarkFeatureUnlocked;
        private bool _isLandmarkButtonUnlocked;
        private bool _isLandmarkCapUpdated;
        /// <summary>
        /// True only when this upgrade moved the score across the unlock threshold and gatcha is
        /// still locked; e.g. threshold 100, old score 95, new score 102 gives true, while old 100
        /// gives false.
        /// </summary>
        private bool IsGatchaCommingSoon => _oldScore < VendingMachineModel.BunniesToUnlockAmount && PlayerModel.Score >= VendingMachineModel.BunniesToUnlockAmount && !VendingMachineModel.IsGatchaUnlocked;

        /// <summary>
        /// Delay given to the population indicator when a keys indicator is shown first, so the two
        /// do not play at once.
        /// </summary>
        private const float RECOVERY_POPULATION_INDICATOR_DELAY = 2f;
        /// <summary>
        /// Passed to the delayed dispatcher before the town hall camera move starts.
        /// </summary>
        private const float START_ZOOM_DELAY = 1.5f;
        /// <summary>
        /// Scale applied to the keys indicator shown over the building.
        /// </summary>
        private const float UPGRADE_BONUS_SCALE = 1.5f;

        private const string QUEST_SEQUENCE_FAILED = "Quest sequence failed e: {0}";
        
        /// <summary>
        /// Applies the reply synchronously, then queues the visual sequence; the steps inside
        /// Promise.Sequence run in listed order and each waits for the previous promise.
        /// </summary>
        public override void Execute()
        {
            // Both values must be read before ShowPopulationBuble writes the new score and
            // resources.
            _oldScore = PlayerModel.Score;
            int originalAffordableQuests = QuestModel.AffordableQuestsCount;
            byte buildingIndex = ParamServerResponseBuildingUpgrade.BuildingIndex;
            // Writes the new resources and score before PlayerDataChangedSignal, so its listeners
            // see the updated values.
            ShowPopulationBuble(buildingIndex);
            PlayerDataChangedSignal.Dispatch();
            UpdateUpgradedBuilding(buildingIndex);
            UpdateBoardIncome();
            // Evaluated before UpdateLandmarksCap runs, since that method dispatches the cap
            // update signal.
            _isLandmarkFeatureUnlocked = IsLandmarkFeatureUnlocked();
            _isLandmarkCapUpdated = UpdateLandmarksCap();
            _isLandmarkButtonUnlocked = IsLandmarkButtonUnlocked();
            UpdatePopulationService();
            UpdateLandmarkRewardTimer();
            // A null result, returned for quest types without a mapped sound, means no sound is
            // played.
            string sfx = ChooseQuestSFX(ParamBuildingUpgradeRequestData.BuildingUpgradeData.QuestType);
            if(sfx != null)
                SFXManager.Play(sfx);
            // SetProgressionLevel reports whether the level went up; the finish-level event is
            // sent only in that case.
            bool wasLevelIncreased = BoardModel.SetProgressionLevel(ParamServerResponseBuildingUpgrade.PLevel);
            if (wasLevelIncreased)
            {
                int pLevel = BoardModel.ProgressionLevel;
                Debug.LogWarning("<Appsflyer> ReportFinishLevelAnalytics " + pLevel);
                ReportFinishLevelAnalytics(pLevel);
            }
        
            //Analytics
            BKAnalyticsManager.SessionStatistics.IncrementNumberOfCompletedQuests();
            BKAnalyticsManager.ApplyServerSessionCommonProperties(ParamServerResponseBuildingUpgrade.AnalyticsProperties);
            ReportAnalyticsUpgradeBuilding(ParamBuildingUpgradeRequestData.BuildingUpgradeData as BuildingUpgradeData, originalAffordableQuests);
            ReportAnalyticsPersonData();
            TryUpdateShop();

            
            // Order matters: the missions panel is closed first so later popups have the screen;
            // building data and board expansion come before quests are refreshed; the town hall is
            // prepared and zoomed before the level-up popup; the panel is reopened last.
            IPromise finalPromise = Promise.Sequence(new Func<IPromise>[]
            {
                SyncOccupyScreenSpace,
                SyncBuildingDataChanged,
                SyncBoardExpansionCheck,
                SyncUpgradeFinalization,
                SyncPrepareTownhall,
                SyncCityHallZoom,
                SyncLevelUp,
                SyncCityUpgradeCheck,
                SyncRateUsCheck,
                SyncGatchaComingCheck,
                SyncLandmarkFeatureUnlock,
                SyncLandmarkCapUpdate,
                SyncReopenQuestPanel
            });
            // A rejected step skips the remaining steps and is logged as an exception; Finally
            // runs SyncFinalAction either way.
            finalPromise
                .Catch((e)=> BKLoggingService.Log(string.Format(QUEST_SEQUENCE_FAILED, e), LogLevelType.Exception))
                .Finally(SyncFinalAction);
            
        }

        /// <summary>
        /// Replaces the premium shop only for CityUpgrade and NewLayout quests, and only when the
        /// reply carries shop data.
        /// </summary>
        private void TryUpdateShop()
        {
            bool isCityUpgrade = ParamBuildingUpgradeRequestData.BuildingUpgradeData.QuestType == QuestType.CityUpgrade;
            bool isNewLayout = ParamBuildingUpgradeRequestData.BuildingUpgradeData.QuestType == QuestType.NewLayout;
            if ((isCityUpgrade || isNewLayout) && ParamServerResponseBuildingUpgrade.CurrentPremiumShop != null)
            {
                ShopModel.UpdatePremiumShop(ParamServerResponseBuildingUpgrade.CurrentPremiumShop);
            }
        }

        /// <summary>
        /// Sent as an anonymous event with the new progression level.
        /// </summary>
        private void ReportFinishLevelAnalytics(int pLevel)
        {
            BKAnalyticsEventFinishLevel eventFinishLevel = new BKAnalyticsEventFinishLevel(pLevel);
            BKAnalyticsManager.SendAnonymousEvent(eventFinishLevel);
        }
        
        /// <summary>
        /// True when the landmark cap was not reached before this reply and the reply carries a cap
        /// above zero; a null cap or a cap of 0 gives false.
        /// </summary>
        private bool IsLandmarkFeatureUnlocked()
        {
            byte? landmarksCap = ParamServerResponseBuildingUpgrade.LandmarksCap;
            return !LandmarkService.IsLandmarksFeatureCapReached && landmarksCap != null && landmarksCap > 0;            
        }

        /// <summary>
        /// A null flag counts as false.
        /// </summary>
        private bool IsLandmarkButtonUnlocked()
          => ParamServerResponseBuildingUpgrade.ShowLandmarkIcon != null && ParamServerResponseBuildingUpgrade.ShowLandmarkIcon.Value;

        /// <summary>
        /// Shows the landmarks-unlocked popup and completes when it closes; otherwise resolves at
        /// once.
        /// </summary>
        private IPromise SyncLandmarkFeatureUnlock()
        {
            if (_isLandmarkFeatureUnlocked)
            {
                ClosePopupContext context = new ClosePopupContext();
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.LandmarksUnlocked, context, PopupPriorityType.Critical));

                // The button signal is chained after the popup closes, while the step itself
                // returns the close promise.
                if (_isLandmarkButtonUnlocked)
                    context.ClosedPromise.Then(()=> LandmarksButtonUnlockedSignal.Dispatch());

                return context.ClosedPromise;
            }

            return Promise.Resolved();
        }

        /// <summary>
        /// Shows the cap-update popup when UpdateLandmarksCap reported a change and waits for it to
        /// close.
        /// </summary>
        private IPromise SyncLandmarkCapUpdate()
        {
            if (_isLandmarkCapUpdated)
            {
                ClosePopupContext context = new ClosePopupContext();
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.LandmarksCapUpdate, context, PopupPriorityType.Critical));

                return context.ClosedPromise;
            }

            return Promise.Resolved();
        }

        /// <summary>
        /// Closes the missions panel only when the upgrade came from it, it is still open, and a
        /// later step will show something on screen: board expansion, a dependency building,
        /// rate-us, gatcha coming soon or a landmark popup.
        /// </summary>
        private IPromise SyncOccupyScreenSpace()
        {
            if (ParamBuildingUpgradeRequestData.IsFiredFromQuestMenu && QuestModel.QuestMenuOpen)
            {
                if (ParamServerResponseBuildingUpgrade.BoardExpansionState != null
                    || BuildingUtils.IsDependency(ParamServerResponseBuildingUpgrade.NewBuildingData.Type)
                    || ParamServerResponseBuildingUpgrade.RateUsShowPopup
                    || IsGatchaCommingSoon
                    || _isLandmarkFeatureUnlocked
                    || _isLandmarkCapUpdated)
                {
                    // The flag records that this command closed the panel, which
                    // SyncReopenQuestPanel needs before reopening it.
                    BottomPanelViewCloseSignal.Dispatch(BottomPanelViewType.Missions, false);
                    _causedQuestPanelToClose = true;
                }
            }

            return Promise.Resolved();
        }

        /// <summary>
        /// CityUpgrade quests skip this step; their building update runs through the town hall and
        /// level-up steps.
        /// </summary>
        private IPromise SyncBuildingDataChanged()
        {
            if (ParamBuildingUpgradeRequestData.BuildingUpgradeData.QuestType == QuestType.CityUpgrade)
            {
                return Promise.Resolved();
            }
            Promise bdReceived;
            // Town hall types do not wait for the upgrade animation; the check covers both enum
            // spellings present in BuildingType.
            if (ParamServerResponseBuildingUpgrade.NewBuildingData.Type == BuildingType.TownHall || ParamServerResponseBuildingUpgrade.NewBuildingData.Type == BuildingType.Townhall)
                bdReceived = (Promise) Promise.Resolved();
            else
            {
                bdReceived = new Promise();
                // The one-shot listener is added before BuildingDataChangedSignal is dispatched,
                // so a completion raised during that dispatch is still caught.
                UpgradeAnimationCompleteSignal.AddOnce(bdReceived.Resolve);
            }
            
            BuildingDataChangedSignal.Dispatch(ParamServerResponseBuildingUpgrade.BuildingIndex);
            return bdReceived;
        }

        /// <summary>
        /// Runs after building data and board expansion have settled.
        /// </summary>
        private IPromise SyncUpgradeFinalization()
        {
            FinalizeUpgrade();
            return Promise.Resolved();
        }

        /// <summary>
        /// For CityUpgrade, the step completes only when the promise passed as CallbackPromise in
        /// the level-up context is resolved; for other quests it resolves at once.
        /// </summary>
        private IPromise SyncCityUpgradeCheck()
        {
            Promise promise = new Promise();
            bool isCityUpgrade = ParamBuildingUpgradeRequestData.BuildingUpgradeData.QuestType == QuestType.CityUpgrade;
            if (isCityUpgrade)
            {
                LevelUpSignal.Dispatch(new LevelUpSignalContext()
                {
                    PerksData = ParamServerResponseBuildingUpgrade.UpgradePerkPopupData, 
                    UpgradeData = ParamBuildingUpgradeRequestData, CallbackPromise = promise
                });
            }
            else
            {
                promise.Resolve();
            }
            return promise;
        }

        /// <summary>
        /// Prepares the town hall for CityUpgrade before the zoom and level-up steps that follow
        /// it.
        /// </summary>
        private IPromise SyncPrepareTownhall()
        {
            bool isCityUpgrade = ParamBuildingUpgradeRequestData.BuildingUpgradeData.QuestType == QuestType.CityUpgrade;
            if (isCityUpgrade)
            {
                TownHallService.PrepareTownhall();
            }
            
            return Promise.Resolved();   
        }
        
        /// <summary>
        /// Starts the delayed zoom but returns an already resolved promise, so the sequence moves
        /// on to SyncLevelUp while the zoom is still pending.
        /// </summary>
        private IPromise SyncCityHallZoom()
        {
            bool isCityUpgrade = ParamBuildingUpgradeRequestData.BuildingUpgradeData.QuestType == QuestType.CityUpgrade;
            if (isCityUpgrade)
            {
                ZoomCameraOnTownHall();
            }
            return Promise.Resolved();
        }

        /// <summary>
        /// For CityUpgrade, dispatches PreLevelUpSignal and then waits for the level-up popup to
        /// close.
        /// </summary>
        private IPromise SyncLevelUp()
        {
            IPromise promise = Promise.Resolved();
            bool isCityUpgrade = ParamBuildingUpgradeRequestData.BuildingUpgradeData.QuestType == QuestType.CityUpgrade;
            if (isCityUpgrade)
            {
                PreLevelUpSignal.Dispatch();
                
                ClosePopupContext context = new ClosePopupContext();
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.LevelUp, context, PopupPriorityType.Regular));
                return context.ClosedPromise;
            }
            return promise;
        }

        /// <summary>
        /// Resolves when the camera service reports that the move has finished; the move, its
        /// listener and hiding the UI all happen after START_ZOOM_DELAY.
        /// </summary>
        private IPromise ZoomCameraOnTownHall()
        {
            Promise promise = new Promise();

            DelayedDispatcher.Dispatch(() =>
            {
                MoveCameraData moveCameraData = BoardModel.GetTownHallCameraZoomData();
                // The listener is registered before the move is dispatched, so an immediate finish
                // still resolves the promise.
                GameCameraService.MoveCameraFinished.AddOnce(promise.Resolve);
                GameCameraService.MoveCameraToPosition.Dispatch(moveCameraData);
                TurnOffUI();
            }, START_ZOOM_DELAY);

            return promise;
        }

        /// <summary>
        /// Hides the main UI during the town hall zoom; all three context values are false.
        /// </summary>
        private void TurnOffUI()
        {
            SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(false,false,false));
        }

        /// <summary>
        /// Resolves at once without an expansion state; otherwise it waits on the expansion
        /// service's promise, which also receives the new player tile position.
        /// </summary>
        private IPromise SyncBoardExpansionCheck()
        {
            if (ParamServerResponseBuildingUpgrade.BoardExpansionState == null)
                return Promise.Resolved();

            return BoardExpansionService.ExpandBoard(ParamServerResponseBuildingUpgrade.BoardExpansionState, ParamServerResponseBuildingUpgrade.NewPlayerTilePosition);
        }

        /// <summary>
        /// The popup data carries the promise, so the step completes only when that promise is
        /// resolved.
        /// </summary>
        private IPromise SyncRateUsCheck()
        {
            Promise promise = new Promise();
            
            if (ParamServerResponseBuildingUpgrade.RateUsShowPopup)
            {
                RateUsData data = new RateUsData()
                {
                    ServerResponseBuildingUpgrade = ParamServerResponseBuildingUpgrade,
                    CallbackPromise = promise
                };

                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.RateUsStars, data, PopupPriorityType.Critical));
            }
            else
            {
                promise.Resolve();
            }

            return promise;
        }

        /// <summary>
        /// Uses IsGatchaCommingSoon, which compares _oldScore with the score written in Execute.
        /// </summary>
        private IPromise SyncGatchaComingCheck()
        {
            if (IsGatchaCommingSoon)
            {
                ClosePopupContext context = new ClosePopupContext();
                ShowPopupSignal.Dispatch( new ShowPopupData(PopupType.GatchaComingSoon, context, PopupPriorityType.Critical));
                return context.ClosedPromise;
            }

            return Promise.Resolved();
        }

        /// <summary>
        /// Reopening is the last step, after all popups in the sequence have been closed.
        /// </summary>
        private IPromise SyncReopenQuestPanel()
        {
            if (ShouldReopenQuestPanel())
            {
                ReopenQuestPanel(); 
            }

            return Promise.Resolved();
        }

        /// <summary>
        /// Runs in Finally, so the player position is checked, quest processing is cleared and
        /// BuildingUpgraded is published even when a step failed.
        /// </summary>
        private void SyncFinalAction()
        {
            CheckNewPlayerPosition();
            PlayerEngagementService.IsProcessingQuest = false;
            BKEventService.PublishEvent(BKEventType.BuildingUpgraded);
        }

        /// <summary>
        /// Reopens only a panel this command closed, and never for CityUpgrade or when the landmark
        /// button was unlocked.
        /// </summary>
        private bool ShouldReopenQuestPanel()
        {
            return ParamBuildingUpgradeRequestData.IsFiredFromQuestMenu
                   && _causedQuestPanelToClose
                   && !_isLandmarkButtonUnlocked
                   && ParamBuildingUpgradeRequestData.BuildingUpgradeData.QuestType != QuestType.CityUpgrade;
        }

        private void ReopenQuestPanel()
         {
             OpenMissionPanelSignal.Dispatch(true);
             // Cleared so the same panel closure is not reopened twice.
             _causedQuestPanelToClose = false;
         }

        /// <summary>
        /// Moves the player to the reply's tile only when a position is given and the player is
        /// neither in transition nor engaged; otherwise the current position is kept.
        /// </summary>
        private void CheckNewPlayerPosition()
        {
            if (ParamServerResponseBuildingUpgrade.NewPlayerTilePosition != null && !PlayerModel.IsInTransition && !PlayerEngagementService.IsPlayerEngaged)
            {
                PlayerModel.CurrentOnBoardIndex = ParamServerResponseBuildingUpgrade.NewPlayerTilePosition.Value;
                PlayerHardMovedSignal.Dispatch();
            }
        }

        /// <summary>
        /// Copies level, logical level and damaged state from the reply into the board's building
        /// data.
        /// </summary>
        private void UpdateUpgradedBuilding(byte buildingIndex)
        {
            BuildingData buildingData = BoardModel.GetBuildingById(buildingIndex);
            buildingData.Level = ParamServerResponseBuildingUpgrade.NewBuildingData.Level;
            buildingData.LogicalLevel = ParamServerResponseBuildingUpgrade.NewBuildingData.LogicalLevel;
            buildingData.IsDamaged = ParamServerResponseBuildingUpgrade.NewBuildingData.IsDamaged;

            // The release branch runs only when the building was occupied, the reply shows it
            // free, and the request paid a nonzero premium amount to release it; otherwise
            // OccupiedBy is not changed here.
            bool buildingGotReleased = buildingData.OccupiedBy != null && ParamServerResponseBuildingUpgrade.NewBuildingData.OccupiedBy == null;
            if (buildingGotReleased && ParamBuildingUpgradeRequestData.BuildingUpgradeData.ReleaseOccupiedWithGems != null)
            {
                if (ParamBuildingUpgradeRequestData.BuildingUpgradeData.ReleaseOccupiedWithGems.Value.PremiumCurrency != 0)
                {
                    // The occupier is kept before clearing, because both the take-back signal and
                    // the analytics event need it.
                    BasePlayer previousOccupier = buildingData.OccupiedBy;
                    buildingData.OccupiedBy = null;
                    BuildingTakenBackSignal.Dispatch(buildingIndex, previousOccupier);
                    ReportAnalyticsTakeBack(buildingIndex, buildingData, previousOccupier, ParamBuildingUpgradeRequestData.BuildingUpgradeData.ReleaseOccupiedWithGems.Value);

                    // Only the premium amount is written here; the full resources are set in
                    // ShowPopulationBuble.
                    ResourcesModel.SetPremium(ParamServerResponseBuildingUpgrade.CurrentResources.PremiumCurrency, false);
                    
                    // Shows the board owner score delta as a population indicator at the building
                    // tile, then applies the same delta through the score signal.
                    ResourceIndicationContext context = new ResourceIndicationContext()
                    {
                        ResourceType = ResourceType.Population,
                        ResourceAmount = ParamServerResponseBuildingUpgrade.BoardOwnerScoreDelta,
                        WorldPosition = BoardModel.BuildingTiles[buildingIndex].Position
                    };
                    ResourcesIndicationService.IndicateResources(context);
                    ModifyCurrentBoardOwnerScoreSignal.Dispatch(ParamServerResponseBuildingUpgrade.BoardOwnerScoreDelta);
                }
            }
        }

        /// <summary>
        /// Both the round income and its maximum come from the reply.
        /// </summary>
        private void UpdateBoardIncome()
        {
            ResourcesModel.UpdateIncome(ParamServerResponseBuildingUpgrade.RoundIncome, ParamServerResponseBuildingUpgrade.MaxRoundIncome);
        }

        /// <summary>
        /// The new bunnies are added to the current count, while the next bunny score replaces the
        /// old value; a null field leaves its value unchanged.
        /// </summary>
        private void UpdatePopulationService()
        {
            if (ParamServerResponseBuildingUpgrade.NumberOfNewBunnies != null)
                PopulationService.NumberOfBunnies += ParamServerResponseBuildingUpgrade.NumberOfNewBunnies.Value;

            if (ParamServerResponseBuildingUpgrade.NextBunnyScore != null)
                PopulationService.NextBunnyScore = ParamServerResponseBuildingUpgrade.NextBunnyScore.Value;
        }

        /// <summary>
        /// Updates the landmark's collection timer only when the upgraded building has a landmark
        /// id, the reply has a next collection timestamp, and the service knows that landmark.
        /// </summary>
        private void UpdateLandmarkRewardTimer()
        {
            int? landmarkId = ParamServerResponseBuildingUpgrade.NewBuildingData.LandmarkId;
            long? nextCollectionTimestamp = ParamServerResponseBuildingUpgrade.NextCollectionUnixTimestamp;
            int collectionInterval = ParamServerResponseBuildingUpgrade.CollectionIntervalInSeconds;
            if (landmarkId == null || nextCollectionTimestamp == null)
                return;

            Landmark landmark = LandmarkService.GetLandmarkData(landmarkId.Value);
            if (landmark == null)
                return;

            landmark.Data.NextCollectionUnixTimestamp = nextCollectionTimestamp;
            landmark.Data.CollectionIntervalInSeconds = collectionInterval;
        }

        /// <summary>
        /// Returns false when the reply has neither a cap nor a next cap score; otherwise the
        /// update signal is always dispatched.
        /// </summary>
        private bool UpdateLandmarksCap()
        {
            byte? landmarksCap = ParamServerResponseBuildingUpgrade.LandmarksCap;
            int? nextLandmarksCapScore = ParamServerResponseBuildingUpgrade.NextLandmarksCapScore;

            if(landmarksCap == null && nextLandmarksCapScore == null)
                return false;
            
            // True only when a cap is given, the cap was reached before this reply, and the new
            // cap differs from the service's cap; e.g. cap reached at 2 with a new cap of 3 gives
            // true, while a new cap of 2 gives false.
            bool wasFullyLocked = landmarksCap != null && LandmarkService.IsLandmarksFeatureCapReached && !(LandmarkService.LandmarksCap == landmarksCap);
            LandmarksCapUpdateData data = new LandmarksCapUpdateData()
            {
                LandmarksCap = landmarksCap,
                NextLandmarksCapScore = nextLandmarksCapScore
            };
            LandmarksCapUpdatedSignal.Dispatch(data);
            return wasFullyLocked;
        }

        /// <summary>
        /// With no positive board owner score delta, resources and score are written without
        /// indicators.
        /// </summary>
        private void ShowPopulationBuble(int buildingIndex)
        {
            if(ParamServerResponseBuildingUpgrade.BoardOwnerScoreDelta <= 0)
            {
                ResourcesModel.SetPlayerResources(ParamServerResponseBuildingUpgrade.CurrentResources);
                PlayerModel.Score = ParamServerResponseBuildingUpgrade.Score;
                return;
            }

            // The difference must be taken before SetPlayerResources overwrites the local values;
            // e.g. 3 keys locally and 5 in the reply gives a keys amount of 2.
            BKResource resourceDiff = ParamServerResponseBuildingUpgrade.CurrentResources - ResourcesModel.GetPlayerResourcesClone();
            bool hasKeys = resourceDiff.Keys > 0;

            BuildingTileData buildingTileData = BoardModel.BuildingTiles[buildingIndex];
            Vector3 position = buildingTileData.Position;
            
            List<ResourceIndicationContext> parallelIndications = new List<ResourceIndicationContext>();
            if (hasKeys)
            {
                parallelIndications.Add( new ResourceIndicationContext()
                {
                    ResourceType = ResourceType.Keys,
                    ResourceAmount = resourceDiff.Keys,
                    WorldPosition = position,
                    AnimateToUI = false,
                    Scale = UPGRADE_BONUS_SCALE
                });
            }
            
            ResourcesModel.SetPlayerResources(ParamServerResponseBuildingUpgrade.CurrentResources);
            PlayerModel.Score = ParamServerResponseBuildingUpgrade.Score;
            
            // When a keys indicator plays, the population indicator starts after
            // RECOVERY_POPULATION_INDICATOR_DELAY; otherwise it starts with no delay.
            parallelIndications.Add(new ResourceIndicationContext()
            {
                ResourceType = ResourceType.Population,
                ResourceAmount = ParamServerResponseBuildingUpgrade.BoardOwnerScoreDelta,
                WorldPosition = position,
                Delay = hasKeys ? RECOVERY_POPULATION_INDICATOR_DELAY : 0
            });

            // Both indicators are passed together in one call.
            ResourcesIndicationService.IndicateResources(parallelIndications);
        }

        /// <summary>
        /// CityUpgrade returns early; for other quests it refreshes quest items, quests, news and
        /// mission energy items, and raises BuildingFixedSignal for repairs.
        /// </summary>
        private void FinalizeUpgrade()
        {
            if(ParamBuildingUpgradeRequestData.BuildingUpgradeData.QuestType == QuestType.CityUpgrade)
                return;
            
            LayoutQuestServiceUpdater.SetQuestItems(ParamServerResponseBuildingUpgrade.LocalQuestItemTiles, false);

            if (ParamServerResponseBuildingUpgrade.NewQuests != null)
            {
                QuestModel.SetBuildingUpgradeData( ParamServerResponseBuildingUpgrade.NewQuests.ToArray(),false);
                // The first NewLayout quest in the new list, or null when there is none, is passed
                // as the layout quest.
                var layout = ParamServerResponseBuildingUpgrade.NewQuests.FirstOrDefault(quest => quest.QuestType == QuestType.NewLayout);
                LayoutQuestServiceUpdater.SetLayoutQuest(layout, false, true);   
            }
                        
            if (!ParamServerResponseBuildingUpgrade.News.IsNullOrEmpty())
            {
                LoadNewsSignal.Dispatch(ParamServerResponseBuildingUpgrade.News, false);
            }

            if (ParamBuildingUpgradeRequestData.BuildingUpgradeData.QuestType == QuestType.Repair)
            {
                BuildingFixedSignal.Dispatch((int) ParamBuildingUpgradeRequestData.BuildingUpgradeData.BuildingIndexToUpgrade);  
            }
            PlatformersService.SetQuestItems(ParamServerResponseBuildingUpgrade.MissionEnergyItems, false);
        }

        /// <summary>
        /// Repair picks one of two sounds at random, since Random.Range with integers excludes its
        /// upper bound and yields 0 or 1; CityUpgrade and Dependency share one sound; any other
        /// type logs a warning and returns null.
        /// </summary>
        private string ChooseQuestSFX(QuestType questType)
        {
            switch (questType)
            {
                case QuestType.Repair:
                    return UnityEngine.Random.Range(0, 2) == 1 ? "RepairBuilding1" : "RepairBuilding2";
                case QuestType.Regular:
                    return "RegularBuildingUpgrade";
                case QuestType.CityUpgrade:
                case QuestType.Dependency:
                    return "DependencyBuildingUpgrade";
                default:
                    BKLoggingService.Log("Could not find SFX for QuestType " + questType, LogLevelType.Warn);
                    return null;
            }
        }

        /// <summary>
        /// The quest type is chosen in this order: a timed QuickRecovery with a start timestamp,
        /// then any premium spend, then QuickExpansion; when none match it stays null.
        /// </summary>
        private void ReportAnalyticsUpgradeBuilding(BuildingUpgradeData oldUpgradeData, int originalAffordableQuests)
        {
            BuildingData newBuildingData = ParamServerResponseBuildingUpgrade.NewBuildingData;
            byte buildingIndex = ParamServerResponseBuildingUpgrade.BuildingIndex;
            PathTileViewData pathTileViewData = BoardModel.GetPathTileByBuildingId(buildingIndex);
            byte pathIndex = (byte) pathTileViewData.PathTileIndex;

            BKAnalyticsEventUpgradeBuilding.TriggerType event_trigger_type =
                    ParamBuildingUpgradeRequestData.IsFiredFromQuestMenu
                        ? BKAnalyticsEventUpgradeBuilding.TriggerType.MISSIONS_MENU
                        : BKAnalyticsEventUpgradeBuilding.TriggerType.BUILDING_POPUP;
                
            UpgradeQuestType? upgrade_quest_type = null;
            int? rebuild_time_left = null;
            int? rebuild_time_passed = null;
            if (oldUpgradeData.QuickRecoveryStartedTimeStamp != null && oldUpgradeData.QuestType == QuestType.QuickRecovery)
            {
                upgrade_quest_type = UpgradeQuestType.TimerRecovery;
                rebuild_time_left = GetRebuildTimeLeft(oldUpgradeData);
                rebuild_time_passed = GetRebuildTimePassed(oldUpgradeData);
            }
            else if (ParamBuildingUpgradeRequestData.VisualPrice.PremiumCurrency > 0)
            {
                int buildingIndexToUpgradeLevel = newBuildingData.Level;
                // Compared against the progression level already updated in Execute; e.g. new
                // level 5 at progression 5 gives GemsFiller, new level 4 gives GemsFillerNewTile.
                if (buildingIndexToUpgradeLevel >= BoardModel.ProgressionLevel)
                {
                    upgrade_quest_type = UpgradeQuestType.GemsFiller;
                }
                else
                {
                    upgrade_quest_type = UpgradeQuestType.GemsFillerNewTile;
                }
            }
            else if (oldUpgradeData.QuestType == QuestType.QuickExpansion)
            {
                upgrade_quest_type = UpgradeQuestType.NewTile;
            }

            BKAnalyticsEventUpgradeBuilding eventUpgradeBuilding = new BKAnalyticsEventUpgradeBuilding
            (pathIndex,
                buildingIndex,
                newBuildingData,
                ParamBuildingUpgradeRequestData,
                event_trigger_type,
                originalAffordableQuests,
                upgrade_quest_type,
                rebuild_time_left,
                rebuild_time_passed
            );
            BKAnalyticsManager.SendSessionEvent(eventUpgradeBuilding);
            // Adds the request's visual price to the session's used resources.
            BKAnalyticsManager.SessionStatistics.AddUsedResources(ParamBuildingUpgradeRequestData.VisualPrice);
        }

        /// <summary>
        /// End time is the start timestamp plus the full recovery length, and negative results
        /// clamp to 0; e.g. 60 seconds per level at target level 3 is 180 s, so 50 s after the
        /// start gives 130, and 200 s after gives 0.
        /// </summary>
        private int? GetRebuildTimeLeft(BuildingUpgradeData upgradeData)
        {
            if (upgradeData.QuickRecoveryStartedTimeStamp == null) return null;
         
            long recoveryEndsAt = (long)upgradeData.QuickRecoveryStartedTimeStamp + GetFullTicksToRecover(upgradeData);
            DateTime dateTimeServerUtc = ServerTimeTranslator.CurrentUtcServerTime; 
            long currentTimeInTicks = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(dateTimeServerUtc);
            double rebuildTimeLeftInSeconds = TimestampUtil.GetSecondsFromTicks(recoveryEndsAt - currentTimeInTicks);
            
            // Convert.ToInt32 rounds the double to the nearest integer instead of truncating it.
            int rebuildTimeLeft = Convert.ToInt32(rebuildTimeLeftInSeconds);
            return rebuildTimeLeft > 0 ? rebuildTimeLeft : 0;
        }

        /// <summary>
        /// Elapsed time since recovery started, capped at the full recovery length; with the 180 s
        /// example, 50 s elapsed gives 50 and 200 s gives 180.
        /// </summary>
        private int? GetRebuildTimePassed(BuildingUpgradeData upgradeData)
        {
            if (upgradeData.QuickRecoveryStartedTimeStamp == null) return null;
         
            DateTime dateTimeServerUtc = ServerTimeTranslator.CurrentUtcServerTime; 
            long currentTimeInTicks = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(dateTimeServerUtc);
            int actualRebuildTime = (int) TimestampUtil.GetSecondsFromTicks(currentTimeInTicks - (long) upgradeData.QuickRecoveryStartedTimeStamp);
            double secondsToRecoverFullLife = TimestampUtil.GetSecondsFromTicks(GetFullTicksToRecover(upgradeData));
            
            return Math.Min(actualRebuildTime, (int)secondsToRecoverFullLife);
        }

        /// <summary>
        /// Full recovery length is seconds per level from the login settings times the target
        /// level, converted to ticks through TimestampUtil.
        /// </summary>
        private long GetFullTicksToRecover(BuildingUpgradeData upgradeData)
        {
            int recoverySecPerLevel = LoginSettingsModel.LoginSettings.BuildingFormula.QuickRecoverySecondsPerLevel;
            long ticksToRecoverFullLevelLife =  TimestampUtil.GetTicksFromSeconds(recoverySecPerLevel);
            int targetLevel = upgradeData.QuickRecoveryTargetLevel;
            long ticksToRecoverFullLife = targetLevel * ticksToRecoverFullLevelLife;
            return ticksToRecoverFullLife;
        }

        /// <summary>
        /// Sends the progression level as a person property, read after SetProgressionLevel has
        /// run.
        /// </summary>
        private void ReportAnalyticsPersonData()
        {
            BKAnalyticsComplexPeopleUpdateEvent analyticsComplexEvent = new BKAnalyticsComplexPeopleUpdateEvent();
            analyticsComplexEvent.RegisterPersonData(PersonProperty.PLevel, BoardModel.ProgressionLevel);
            BKAnalyticsManager.SendPeopleUpdate(analyticsComplexEvent);
        }

        /// <summary>
        /// The travel type is Friend when the previous occupier is a friend and Random otherwise;
        /// the event includes the building level, path index and gems spent.
        /// </summary>
        private void ReportAnalyticsTakeBack(byte buildingIndex, BuildingData buildingData, BasePlayer previousOccupier, BKResource? gemSpend)
        {
            PathTileViewData pathTileViewData = BoardModel.GetPathTileByBuildingId(buildingIndex);
            TravelType travelType = FriendsManagementService.IsFriend(previousOccupier) ? TravelType.Friend : TravelType.Random;
            
            BKAnalyticsEventTakeBack eventTakeBack = new BKAnalyticsEventTakeBack(buildingData.Level,
                (byte)pathTileViewData.PathTileIndex,
                buildingIndex, BuildingUtils.GetBuildingTypeForAnalytics(buildingData),
                previousOccupier.PublicPlayerId, travelType, gemSpend);
            
            BKAnalyticsManager.SendSessionEvent(eventTakeBack);
        }

    }
}
