/*
 * Drives the mission quest panel view. It keeps the tile counters, milestone objects and boss
 * health display in step with MissionStateModel as the mission service reports steps, boss hits,
 * timer ticks and the end of a flow. When a massive trail is active it also switches the panel
 * between the single platformer world and a progression world. Each world renders into its own
 * RenderTexture, captured from a displayer obtained through DisplayManager. OnInitializeRequested
 * (or InternalReset) builds the milestones and tile totals before the open path refreshes them.
 * Sticker pack badges are shown first with fallback visuals, then re-sent once the album skin
 * assets load.
 */
using BoardKings.Analytics;
using BoardKings.Audio.SFX;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.GUI.Signals;
using BoardKings.GUI.StickerBook;
using BoardKings.Landmarks.Data;
using BoardKings.MissonQuest;
using BoardKings.MissonQuest.Service;
using BoardKings.MissonQuest.Signals;
using BoardKings.Platformer;
using BoardKings.Platformer.Progression;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Player.Signals;
using BoardKings.Services;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Services;
using BoardKings.Types;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using MideRel.Extensions;
using RSG;
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Back;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.GUI.MissionQuest
{
    /// <summary>
    /// Registers itself with DisplayManager under three displayer interfaces in OnRegister, so
    /// other code reaches this panel through UseDisplayer rather than a direct reference.
    /// </summary>
    public class MissionQuestPanelMediator : BaseMediator<MissionQuestPanelView>, IDisplayBorrower, IMissionQuestMilestoneDisplayer, IMissionQuestPanelButtonsDisplayer, IMissionQuestPanelDiplayer
    {
        /// <summary>
        /// Indicator label for the tile-counting mode; BOSS_INDICATOR_LABEL replaces it once the
        /// mission is in its end section.
        /// </summary>
        private const string QUEST_INDICATOR_LABEL = "TILES";
        private const string BOSS_INDICATOR_LABEL = "YETI CRAVE";
        /// <summary>
        /// Standard numeric format with group separators and no decimals, used for the boss health
        /// text; for example 12345.6 is shown as 12,346 under an en-US culture.
        /// </summary>
        private const string FLOAT_STRING_FORMAT = "N0";
        
        /// <summary>
        /// Number of acts passed to StartTutorial on the first automatic showing; the info button
        /// replays only TUTORIAL_PARTIAL_ACT_NUMBER acts.
        /// </summary>
        private const int TUTORIAL_FULL_ACT_NUMBER = 2;
        private const int TUTORIAL_PARTIAL_ACT_NUMBER = 1;
        /// <summary>
        /// Local Y position forced onto the end milestone after SetupPanel lays out the milestones.
        /// </summary>
        private const float BOSS_MILESTONE_Y_OFFSET = 10f;
        private const float MASSIVE_REWARD_PLAYER_MILESTONE_OFFSET = 0.05f;
        /// <summary>
        /// Fixed tile scale for the massive trail bar, shared evenly among the participating
        /// missions using integer division; with 3 missions each gets 33 tiles and the bar spans
        /// 99.
        /// </summary>
        private const int PSEUDO_MASSIVE_TRAIL_TILES = 100;

        /// <summary>
        /// Milestones returned by MediatedView.SetupPanel in InternalSetup, with the end milestone
        /// last; they stay null until that setup runs.
        /// </summary>
        private System.Collections.Generic.List<MissionQuestMilestone> _milestones;
        /// <summary>
        /// Massive trail milestones are assigned only when the progression bundles have loaded;
        /// while null, UpdatePlayerMassiveRewardProgress returns without drawing.
        /// </summary>
        private List<BasicMissionQuestMilestone> _massiveTrailMilestones;
        /// <summary>
        /// Total boss health, used as the divisor for every boss health fraction and as the
        /// right-hand indicator value.
        /// </summary>
        private float _bossHealth;
        private float _progressPercentage;
        /// <summary>
        /// One-based tile the player is on (CurrentLocation + 1), advanced locally by AdvancePlayer
        /// between full refreshes.
        /// </summary>
        private int _currentTile;
        private int _totalTile;
        /// <summary>
        /// Length of the massive trail bar in pseudo tiles; it is recomputed once the progression
        /// bundles resolve.
        /// </summary>
        private int _totalMassiveTrailTiles;
        /// <summary>
        /// Lets the back button close the panel; it is cleared while the first-time tutorial runs
        /// and set again by OnTutorialFinished.
        /// </summary>
        private bool _canClose;
        /// <summary>
        /// True while the info tutorial opened from the info button is up, so the back button hides
        /// that tutorial instead of closing the panel.
        /// </summary>
        private bool _showingInfo;
        /// <summary>
        /// Id of the bundle last passed to InternalSetup; TransitionToMissionUI compares it with
        /// the configured platformer id to skip reloading the same world.
        /// </summary>
        private string _currentlyDisplayedBundleId;
        private System.Collections.Generic.List<Sprite> _milestoneImages;
        private Sprite _finalBosSprite;
        /// <summary>
        /// Makes the first UpdateMassiveProgress call build the massive reward panel and
        /// milestones; later calls only move the bar.
        /// </summary>
        private bool _massiveProgressInitialized;
        /// <summary>
        /// Render targets captured from the platformer and progression displayers; ToggleWorlds
        /// hands one of them to the view depending on which world is shown.
        /// </summary>
        private RenderTexture _platformerTexture;
        private RenderTexture _progressionTexture;

        #region -------------------- Injection --------------------
        [Inject] public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }
        [Inject] public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }
        [Inject] public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }
        [Inject] public MissionQuestFlowEndedSignal MissionQuestFlowEndedSignal { get; private set; }
        [Inject] public ShopResourceBoughtSignal ShopResourceBoughtSignal { get; private set; }

        [Inject] public IMissionQuestService MissionQuestService { get; set; }
        [Inject] public IPlatformersService PlatformersService { get; set; }
        [Inject] public IMissionStateModel MissionStateModel { get; set; }
        [Inject] public IProfilePictureProvider ProfilePictureProvider { get; set; }
        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public ICanvasScreenManager CanvasScreenManager { get; private set; }
        [Inject] public IDisplayManager DisplayManager { get; private set; }
        [Inject] public ISFXManager SFXManager { get; private set; }
        [Inject] public IBuildingResourceProvider BuildingResourceProvider { get; private set; }
        [Inject] public IBackManager BackManager { get; private set; }
        [Inject] public IBKEventService EventService { get; private set; }
        [Inject] public IStickerBookService StickerBookService { get; private set; }
        
        [Inject] public IStickerBookAssetProvider StickerBookAssetProvider { get; private set; }
        [Inject] public IPlatformerProvider PlatformerProvider { get; private set; }
        
        [Inject] public IPlatformerProgressionProvider PlatformerProgressionProvider { get; private set; }
        [Inject] public PlatformerProgressionShowChestInfoSignal PlatformerProgressionShowChestInfoSignal { get; private set; }
        #endregion -------------------- Injection --------------------
        
        #region -------------------- Injected Properties --------------------
        /// <summary>
        /// Remaining time for the timer label, clamped so an expired event reads zero instead of a
        /// negative span.
        /// </summary>
        private TimeSpan TimeToShow
        {
            get
            {
                var timeToEnd = PlatformersService.TimeToEnd;
                return timeToEnd > TimeSpan.Zero ? timeToEnd : TimeSpan.Zero;
            }
        }
        #endregion -------------------- Injected Properties --------------------
        
        #region -------------------- Framework --------------------
        /// <summary>
        /// Wires view, service and signal events to handlers and makes this mediator reachable
        /// through DisplayManager, then starts the profile picture load.
        /// </summary>
        public override void OnRegister()
        {
            MediatedView.OnOpenRequestedSignal.AddListener(OnOpenRequested);
            MediatedView.OnInitializationRequestedSignal.AddListener(OnInitializeRequested);
            MediatedView.OnCloseRequestedSignal.AddListener(OnCloseRequested);
            MediatedView.OnInfoButtonClickedSignal.AddListener(OnInfoRequested);
            MediatedView.OnTutorialFinishedSignal.AddListener(OnTutorialFinished);
            
            MissionQuestService.OnTileStepped.AddListener(AdvancePlayer);
            MissionQuestService.OnBossHit.AddListener(HitBoss);
            
            MissionQuestFlowEndedSignal.AddListener(HandleFlowEndedOnBoss);
            MissionQuestService.MissionTimerTicked += UpdateTimer;
            // Scales the view to the current screen once, at registration.
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);

            PlatformerProgressionShowChestInfoSignal.AddListener(OnChestInfo);
            
            DisplayManager.RegisterDisplayer<IMissionQuestMilestoneDisplayer>(this);
            DisplayManager.RegisterDisplayer<IMissionQuestPanelButtonsDisplayer>(this);
            DisplayManager.RegisterDisplayer<IMissionQuestPanelDiplayer>(this);

            MediatedView.OnStartScrollSignal.AddListener(OnStartDrag);
            MediatedView.OnUpdateScrollSignal.AddListener(OnDrag);
            MediatedView.OnEndScrollSignal.AddListener(OnEndDrag);
            MediatedView.OnClickSignal.AddListener(OnClick);
            MediatedView.HandleProgressionButtonClick +=  OnProgressionButtonClick;
            
            Initialize();
        }
        

        /// <summary>
        /// Detaches the handlers attached in OnRegister so the view and the services stop calling
        /// into this mediator.
        /// </summary>
        public override void OnRemove()
        {
            MediatedView.OnOpenRequestedSignal.RemoveListener(OnOpenRequested);
            MediatedView.OnInitializationRequestedSignal.RemoveListener(OnInitializeRequested);
            MediatedView.OnCloseRequestedSignal.RemoveListener(OnCloseRequested);
            MediatedView.OnInfoButtonClickedSignal.RemoveListener(OnInfoRequested);
            MediatedView.OnTutorialFinishedSignal.RemoveListener(OnTutorialFinished);
            
            MissionQuestService.OnTileStepped.RemoveListener(AdvancePlayer);
            MissionQuestService.OnBossHit.RemoveListener(HitBoss);
            
            MissionQuestFlowEndedSignal.RemoveListener(HandleFlowEndedOnBoss);
            MissionQuestService.MissionTimerTicked -= UpdateTimer;
            MediatedView.HandleProgressionButtonClick -= OnProgressionButtonClick;
            
            PlatformerProgressionShowChestInfoSignal.RemoveListener(OnChestInfo);
            
            MediatedView.OnStartScrollSignal.RemoveListener(OnStartDrag);
            MediatedView.OnUpdateScrollSignal.RemoveListener(OnDrag);
            MediatedView.OnEndScrollSignal.RemoveListener(OnEndDrag);
            MediatedView.OnClickSignal.RemoveListener(OnClick);
        }
        #endregion -------------------- Framework --------------------

        /// <summary>
        /// Shows the head title of the platformer matching the chest index. The image is cleared
        /// first so a previous chest's title does not linger during the async load. An index past
        /// the participating ids, or a failed asset load, falls back to the default title image.
        /// </summary>
        private void SetUpChestInfoTitleIcon(int chestNumber)
        {
            MediatedView.SetChestInfoTitleImage(null);
            
            var participatingMissionIds = PlatformersService.MassiveTrailData.ParticipatingPlatformerIds;
            if (chestNumber >= participatingMissionIds.Length)
            {
                MediatedView.SetDefaultChestInfoTitleImage();
            }
            else
            {
                PlatformerProvider.GetAsset(participatingMissionIds[chestNumber]).Then(bundle =>
                {
                    var title = bundle.GeneralDefinitions.HeadTitle;
                    MediatedView.SetChestInfoTitleImage(title);
                }).Catch(e =>
                {
                    MediatedView.SetDefaultChestInfoTitleImage();
                });
            }
        }

        /// <summary>
        /// A null chest info means the chest popup should close. Otherwise the reward visuals,
        /// sticker badge and title are prepared before the popup is shown at the given position.
        /// </summary>
        private void OnChestInfo(PlatformerProgressionChestInfo platformerProgressionChestInfo)
        {
            if (platformerProgressionChestInfo == null)
            {
                MediatedView.HideChestInfo();
                return;
            }

            var rewardVisualData = GetResourcesData(platformerProgressionChestInfo.rewardDataLite.Resources,
                platformerProgressionChestInfo.rewardDataLite.Landmark,
                platformerProgressionChestInfo.rewardDataLite.StickerPack);
            SetStickerPack(rewardVisualData, MediatedView.SetupChestInfoRewardStickerPackSprite);
            SetUpChestInfoTitleIcon(platformerProgressionChestInfo.chestNumber);
            MediatedView.ShowChestInfo(platformerProgressionChestInfo.position, rewardVisualData);
        }
        
        #region -------------------- View Helpers --------------------
        /// <summary>
        /// Moves to the progression world and returns a promise that resolves only after the view's
        /// end transition completes, the wheel has been closed and the progression UI shown. Unlike
        /// TransitionToProgressionUI it passes true as the second flag to the view calls, and it
        /// also hides tooltips, the energy bar and the progression button first.
        /// </summary>
        public IPromise TransitionToProgressionUIImmediate()
        {
            var promise = new Promise();
            
            UpdateMassiveProgress();

            if (PlatformersService.IsMassiveTrailActive)
            {
                MediatedView.ShowHideProgressionButton(false, true);
            }

            HideToolTips();
            ToggleWorlds(true);
            MediatedView.ShowHideEnergyBar(false, true);
            MediatedView.EndScreenModeTransition(true, true).Then(() =>
            {
                DisplayManager.UseDisplayer<IMissionQuestWheelDisplayer>(this, wheelDisplayer =>
                {
                    wheelDisplayer.ChangeIcon(MissionStateModel.IsEndSection, true);
                    wheelDisplayer.OpenCloseWheel(false, true);
                });
                MediatedView.ShowMassiveProgressionUI(true, true);
                
                promise.Resolve();
            });

            return promise;
        }

        /// <summary>
        /// Moves back to the mission world. The bundle is reloaded only when the displayed one
        /// differs, then the wheel icon, energy bar and end transition run together. The wheel
        /// configuration change follows, and the progression button returns last, for massive
        /// trails only.
        /// </summary>
        public IPromise TransitionToMissionUI()
        {
            var promise = new Promise();

            // True when the displayed bundle id is non-empty and equals the configured platformer
            // id; in that case the asset load and InternalReset are skipped.
            var needToReInitializeWorld =
                !_currentlyDisplayedBundleId.IsNullOrEmpty() &&
                _currentlyDisplayedBundleId == MissionStateModel.Configuration.PlatformerId;
            
            ToggleWorlds(false);

            var bundlePromise = needToReInitializeWorld
                ? Promise.Resolved()
                : PlatformerProvider.GetAsset(MissionStateModel.Configuration.PlatformerId).Then(
                    bundle =>
                    {
                        InternalReset(bundle);
                        return Promise.Resolved();
                    });

            bundlePromise.Then(() =>
                {
                    DisplayManager.UseDisplayer<IMissionQuestWheelDisplayer>(this, (wheelDisplayer) =>
                    {
                        wheelDisplayer.ChangeIcon(MissionStateModel.IsEndSection, false);
                    });
                    return Promise.All(MediatedView.ShowHideEnergyBar(true, false), MediatedView.EndScreenModeTransition(false, false));
                }).Then(() =>
                {
                    // This placeholder is replaced by the wheel's ChangeWheelConfiguration promise
                    // inside the callback. That replacement must happen before the return, because
                    // the next step waits on whichever promise is returned here.
                    IPromise wheelTransitionPromise = new Promise();
                    DisplayManager.UseDisplayer<IMissionQuestWheelDisplayer>(this,
                            wheelDisplayer => { wheelTransitionPromise = wheelDisplayer.ChangeWheelConfiguration(MissionQuestService.CurrentWheelConfiguration); });

                    return wheelTransitionPromise;
                }).Then(() =>
                {
                    if (PlatformersService.IsMassiveTrailActive)
                    {
                        MediatedView.ShowHideProgressionButton(true, false);
                    }

                    promise.Resolve();
                });

            return promise;
        }

        /// <summary>
        /// Ignored unless a massive trail is active. The button hides immediately, so repeated taps
        /// during the transition do not start it again.
        /// </summary>
        public void OnProgressionButtonClick()
        {
            if (!PlatformersService.IsMassiveTrailActive) {  return; }
            
            MediatedView.ShowHideProgressionButton(false, true);
            PlatformersService.TransitionFromWorldToProgressionUI(false);
        }

        /// <summary>
        /// Animated variant of the progression switch: it refreshes the trail bar, swaps to the
        /// progression texture and returns the view's end transition promise.
        /// </summary>
        public IPromise TransitionToProgressionUI()
        {
            UpdateMassiveProgress();

            ToggleWorlds(true);
            MediatedView.ShowMassiveProgressionUI(true, false);
            return MediatedView.EndScreenModeTransition(true, false);
        }
        
        /// <summary>
        /// Opening logic run once the world is set up. It branches on whether the help was already
        /// shown and whether a massive trail progression still needs its first showing. The
        /// first-time paths leave _canClose false so the back button cannot close the panel
        /// mid-tutorial.
        /// </summary>
        private void Enable()
        {   
            UIPanelOpenedSignal.Dispatch(UIPanelType.PlatformerUI);
            BKAnalyticsManager.SessionStatistics.IncrementMissionsInSession();
            UpdateData();
            
            _canClose = true;

            // The progression view is forced on open only while a trail is active and its
            // progression has not yet been shown.
            var shouldTransitionToProgressionDueToMassiveTrail =
                PlatformersService.IsMassiveTrailActive && !PlatformersService.MissionProgressionAlreadyShown;
            
            if (!MissionQuestService.MissionQuestHelpAlreadyShown)
            {
                _canClose = false;
                if (shouldTransitionToProgressionDueToMassiveTrail)
                {
                    DisplayManager.UseDisplayer<IMissionQuestWheelDisplayer>(this,
                        wheelDisplayer => { wheelDisplayer.OpenCloseWheel(false, true); });

                    MediatedView.WarmUpTransitionToMassiveTrail();
                    MediatedView.StartMassiveTrailTutorial();
                    // After the forced transition the panel buttons are disabled, which also
                    // clears _canClose through EnableDisablePanelButtons.
                    PlatformersService.TransitionFromWorldToProgressionUI(false).Then(() => { EnableDisablePanelButtons(false); });
                }
                else
                {
                    MediatedView.StartTutorial(firstShow: true, autoHide: true, numberOfActs: TUTORIAL_FULL_ACT_NUMBER,
                        isMassiveTrail: PlatformersService.IsMassiveTrailActive);
                    DisplayManager.UseDisplayer<IMissionQuestWheelDisplayer>(this, wheelDisplayer =>
                    {
                        wheelDisplayer.OpenCloseWheel(false, true);
                        wheelDisplayer.EnableWheel(false);
                    });
                }
            }
            else
            {
                if (shouldTransitionToProgressionDueToMassiveTrail)
                {
                    MediatedView.WarmUpTransitionToMassiveTrail();
                    PlatformersService.TransitionFromWorldToProgressionUI(false);
                }
                else
                {
                    DisplayManager.UseDisplayer<IMissionQuestWheelDisplayer>(this,
                        wheelDisplayer => { wheelDisplayer.EnableWheel(true); });
                }
            }

            EventService.PublishEvent(BKEventType.MissionQuestUIOpened);
        }

        /// <summary>
        /// Instant return to the mission world, used by OnCloseRequested when the panel is closed
        /// while the engage button is in a trail transition. The promise resolves after the end
        /// transition finishes and the wheel is reopened.
        /// </summary>
        private IPromise TransitionToMissionUIImmediate()
        {
            var promise = new Promise();
            
            if (PlatformersService.IsMassiveTrailActive)
            {
                MediatedView.SetIsMassiveTrail(true, true);
            }

            MediatedView.ShowMassiveProgressionUI(false, true);
            ToggleWorlds(false);
            MediatedView.ShowHideEnergyBar(true, true);
            MediatedView.EndScreenModeTransition(false, true).Then(() =>
            {
                DisplayManager.UseDisplayer<IMissionQuestWheelDisplayer>(this, wheelDisplayer =>
                {
                    wheelDisplayer.ChangeIcon(MissionStateModel.IsEndSection, true);
                    wheelDisplayer.OpenCloseWheel(true, true);
                });
                
                promise.Resolve();
            });

            return promise;
        }
        
        /// <summary>
        /// Hides the tooltip of every tile milestone; it does nothing before InternalSetup has
        /// created them.
        /// </summary>
        private void HideToolTips()
        {
            if (_milestones.IsNullOrEmpty()) {  return; }
            
            foreach (var milestone in _milestones)
            {
                milestone.HideToolTip();
            }
        }

        /// <summary>
        /// The flag is set before InitializeMassiveProgress runs even if that returns early. Later
        /// calls therefore take the update path, which does nothing until _massiveTrailMilestones
        /// exists.
        /// </summary>
        private void UpdateMassiveProgress()
        {
            if (!_massiveProgressInitialized)
            {
                _massiveProgressInitialized = true;
                InitializeMassiveProgress();
            }
            else
            {
                var participatingMissionsIds = PlatformersService.MassiveTrailData.ParticipatingMissionIds;
                UpdatePlayerMassiveRewardProgress(participatingMissionsIds, _totalMassiveTrailTiles);
            }
        }

        /// <summary>
        /// Skipped without trail data or an active trail; otherwise it fills the massive reward
        /// panel and then requests the trail milestones.
        /// </summary>
        private void InitializeMassiveProgress()
        {
            if (PlatformersService.MassiveTrailData == null || !PlatformersService.IsMassiveTrailActive) { return; }
            
            var massiveReward = PlatformersService.MassiveTrailData.MassiveMissionReward;
            var visualData = GetResourcesData(massiveReward.Resources, massiveReward.Landmark, massiveReward.StickerPack);
            SetStickerPack(visualData, MediatedView.SetupMassiveRewardStickerPackSprite);
            MediatedView.SetupMassiveRewardPanel(visualData);

            InitializeMassiveProgressMilestones();
        }

        /// <summary>
        /// Loads one progression bundle per participating platformer id and places a boss icon
        /// milestone at each multiple of the per-mission tile share. With 3 mission ids the share
        /// is 33, the milestones sit at 33, 66 and 99, and the bar length becomes 99.
        /// </summary>
        private void InitializeMassiveProgressMilestones()
        {
            var bundlesPromises = new List<IPromise<PlatformerProgressionBundle>>();
            var missionIds = PlatformersService.MassiveTrailData.ParticipatingMissionIds;
            var platformerIds = PlatformersService.MassiveTrailData.ParticipatingPlatformerIds;
            for (var i = 0; i < platformerIds.Length; ++i)
            {
                var progressionId = platformerIds[i];
                bundlesPromises.Add(PlatformerProgressionProvider.GetAsset(progressionId));
            }

            if (bundlesPromises.Count == 0) { return; }

            var totalTilePerTrail = PSEUDO_MASSIVE_TRAIL_TILES / missionIds.Length;
            // Provisional bar length, used until the bundles resolve and the length is recomputed
            // from the number actually loaded.
            _totalMassiveTrailTiles = missionIds.Length * totalTilePerTrail;
            
            Promise<PlatformerProgressionBundle>.All(bundlesPromises).Then(bundles =>
            {
                var milestonesData = new List<MilestoneVisualData>();
                var currentTile = totalTilePerTrail;
                foreach (var platformerProgressionBundle in bundles)
                {
                    var milestoneImage = platformerProgressionBundle.BossIcon;
                    var milestoneData = new MilestoneVisualData(milestoneImage, currentTile);
                    currentTile += totalTilePerTrail;
                    milestonesData.Add(milestoneData);
                }

                var lastMilestone = milestonesData.LastOrDefault();
                if (lastMilestone != null)
                {
                    // Shifts the final milestone right by half its sprite width so its icon lines
                    // up with the end of the bar.
                    lastMilestone.OffsetX = lastMilestone.MilestoneImage.rect.width / 2f;
                }

                // currentTile has advanced one share past the last milestone, so subtracting one
                // share gives the last milestone's tile: bundles count times the share.
                _totalMassiveTrailTiles = currentTile - totalTilePerTrail;
                _massiveTrailMilestones = MediatedView.SetupMassiveProgressMilestones(milestonesData, _totalMassiveTrailTiles);
                UpdatePlayerMassiveRewardProgress(missionIds, _totalMassiveTrailTiles);
            });
        }

    /// <summary>
    /// Maps progress inside the current mission onto its slice of the massive bar. Example:
    /// totalTiles 99, 3 missions (33 each), mission index 1, location 10 of 40 tiles. 0.25 × 33
    /// ceils to 9, giving 9 + 33 = 42, capped at 66 − 1 = 65. The milestone at 33 is marked reached
    /// and the bar fills 42/99.
    /// </summary>
    private void UpdatePlayerMassiveRewardProgress(string[] missionIds, int totalTiles)
        {
            if (_massiveTrailMilestones == null || missionIds.IsNullOrEmpty()) { return; }

            var numTilesPerMission = totalTiles / missionIds.Length;
            var currentMissionIndex = PlatformersService.CurrentMassiveTrailMissionIndex;
            
            // Max with 1 keeps at least one tile's worth of fill at the very start of a mission.
            var tilesPercentInMission = (float)Mathf.Max(MissionStateModel.CurrentLocation, 1)  / MissionStateModel.TotalPathTilesInMission;
            
            var numTilesToShow = Mathf.CeilToInt(tilesPercentInMission * numTilesPerMission);
            var currentTilesInMassive = numTilesToShow + numTilesPerMission  * currentMissionIndex;

            var lastTileInMission = numTilesPerMission * (currentMissionIndex + 1);
            
            // Caps progress one tile short of this mission's end milestone, so that milestone is
            // not marked reached until the mission index advances.
            currentTilesInMassive = Math.Min(currentTilesInMassive, lastTileInMission - 1);
            
            foreach (var milestone in _massiveTrailMilestones)
            {
                if (milestone.Tile < currentTilesInMassive) { milestone.OnReach(false);}
            }
            
            MediatedView.SetMassiveProgressBar((float)currentTilesInMassive / totalTiles);
        }
        
        /// <summary>
        /// Starts the view's mode transition and closes the wheel. When heading to progression it
        /// also hides the progression button, energy bar and tooltips. The returned promise
        /// resolves when the start transition finishes.
        /// </summary>
        public IPromise ShowModeTransitionLoadingUI(bool showProgressionUI)
        {
            MediatedView.WheelView.OpenCloseWheel(false, false);
            MediatedView.ShowMassiveProgressionUI(false, false);

            if (showProgressionUI)
            {
                MediatedView.ShowHideProgressionButton(false, true);
                MediatedView.ShowHideEnergyBar(false, false);
                HideToolTips();
                DisplayManager.UseDisplayer<IMissionQuestWheelDisplayer>(this,
                    wheelDisplayer => { wheelDisplayer.ChangeIcon(MissionStateModel.IsEndSection, false); });
            }
            
            var promise = new Promise();
            MediatedView.StartScreenModeTransition(showProgressionUI)
                .Then(() =>
                {
                    promise.Resolve();
                });

            return promise;
        }
        #endregion -------------------- View Helpers --------------------

        #region -------------------- Setup --------------------
        /// <summary>
        /// Rebuilds the panel for a different bundle in dependency order: view and wheel assets,
        /// then milestones and tile counts, then the platformer world, then reached states, and
        /// finally a wheel reset.
        /// </summary>
        private void InternalReset(PlatformerBundle bundle)
        {
            MediatedView.InitializeBundle(bundle);
            MediatedView.WheelView.Initialize(bundle);
            InternalSetup(bundle);
            InitializeWorld(bundle);
            UpdateData();

            DisplayManager.UseDisplayer<IMissionQuestWheelDisplayer>(this, wheelDisplayer => wheelDisplayer.ResetWheel());
        }

        /// <summary>
        /// Only the profile picture is loaded at registration; the bundle-dependent setup waits for
        /// the initialization request.
        /// </summary>
        private void Initialize()
        {
            GetProfilePicture();
        }

        /// <summary>
        /// Caches the milestone sprites that CreateMilestoneModelList reads, so it must run before
        /// the milestone list is built in InternalSetup.
        /// </summary>
        private void InitializeBundle(PlatformerGeneralDefinitions bundle)
        {
            _milestoneImages = bundle.MilestonesImageList;
            _finalBosSprite = bundle.FinalMilestoneImage;
        }
        
        /// <summary> Updates View for opening MissionQuest </summary>
        private void UpdateData()
        {
            _bossHealth = MissionStateModel.BossTotalHealth;
            _totalTile = MissionStateModel.TotalPathTilesInMission;
            // One-based, matching InternalSetup, so the indicator text reads, for example, 1 / 40
            // on the first tile.
            _currentTile = MissionStateModel.CurrentLocation + 1;

            var atEnd = MissionStateModel.IsEndSection;
            // In the end section the tile milestones are hidden and the bar and indicator switch
            // to boss health; the tile branch below is skipped entirely.
            if (atEnd)
            {
                MediatedView.SwitchToBossHealthBar(true);
                SwitchToBoss(true);
                UpdateBossHealth();
            }
            else
            {
                /// For open update: Indicator
                MediatedView.SetIndicator(_currentTile.ToString(), _totalTile.ToString(), QUEST_INDICATOR_LABEL);

                /// For open update: Milestones Achieved
                if(_milestones.IsNullOrEmpty()) { return; }
                
                foreach (var milestone in _milestones)
                {
                    // Strict less-than: with _currentTile 5, a milestone on tile 5 stays unreached
                    // here and is reached by AdvancePlayer's equality check instead.
                    if (milestone.Tile < _currentTile)
                    {
                        milestone.OnReach(animate: false);
                    }
                }
            }
		}

        /// <summary> Helper function to create Milestone Model List </summary>
        private static List<MilestoneVisualData> CreateMilestoneModelList(Dictionary<int, MilestoneData> milestoneData, List<Sprite> images, Sprite finalImage)
        {
            var milestoneVisualData = new List<MilestoneVisualData>();
            List<int> Keys = milestoneData.Keys.ToList();
            // No milestone sprites yields null instead of a list, and SetupPanel receives that
            // null.
            if (images.Count <= 0)
            {
                return null;
            }
            // The first entry uses the first image and the last entry the final boss image with
            // isEnd set. Middle entries use the image at their index, or the last image when there
            // are fewer images. With 4 sections and 2 images: image0, image1, image1, final. A
            // single section only produces the start entry.
            for (int i = 0; i < milestoneData.Count; i++)
            {
                if (i == 0) // if start milestone
                {
                    // A negative half-width offset shifts start and middle milestone sprites left
                    // by half their width; the end milestone gets no offset.
                    milestoneVisualData.Add(new MilestoneVisualData(images.First(), Keys[i], images[0].rect.width / -2, isEnd: false));
                }
                else if (i != milestoneData.Count - 1) // if not end milestone
                {
                    Sprite milestoneSprite = images.Count > i ? images[i] : images.Last();
                    milestoneVisualData.Add(new MilestoneVisualData(milestoneSprite, Keys[i], milestoneSprite.rect.width / -2, isEnd:false));
                }
                else
                {
                    milestoneVisualData.Add(new MilestoneVisualData(finalImage, Keys[i], 0, isEnd:true));
                }
            }
            return milestoneVisualData;
        }

        /// <summary>
        /// The loader calls the assigned callback when the picture is available, so the view's
        /// profile image is set whenever that happens rather than in this method.
        /// </summary>
        private void GetProfilePicture()
        {
            Action<Sprite> updateSprite = (sprite) =>
            {
                MediatedView.ProfileImage = sprite;
            };
            var profilePictureLoader = ProfilePictureProvider.GetProfilePictureLoader(PlayerModel.GetBasePlayerClone());
            profilePictureLoader.UpdateSprite = updateSprite;
        }
        
        /// <summary> Updates View for when the player steps </summary>
        public void AdvancePlayer()
        {
            _currentTile++;

            if (!_milestones.IsNullOrEmpty())
            {
                foreach (var milestone in _milestones)
                {
                    // Compared after the increment, so a milestone on tile 6 animates on the step
                    // that moves the player from tile 5 to tile 6; already-achieved milestones are
                    // skipped.
                    if (!milestone.IsAchieved && _currentTile == milestone.Tile)
                    {
                        milestone.OnReach(animate: true);
                    }
                }
            }

            // In the end section the boss health drives the bar, so tile steps leave the bar and
            // indication untouched.
            if(MissionStateModel.IsEndSection) { return; }
            UpdateProgressBar(_currentTile / (float)_totalTile);
            MediatedView.SetCurrentIndication(_currentTile);
        }

        /// <summary>
        /// Does nothing while the view is inactive. Each part of the reward is sent as a
        /// resource-bought signal starting at the panel centre, with a matching sound.
        /// </summary>
        public void ShowRewardA2B(BKResource reward)
        {
            if (!MediatedView.isActiveAndEnabled) { return; }
            
            var rewardParts = reward.ToParts();
            if (rewardParts.IsNullOrEmpty()) { return; }
            
            foreach (var rewardPart in rewardParts)
            {
                var destinationData = new ShopResourceBoughtSignalContext()
                {
                    ResourceVisualAmount = rewardPart.Amount,
                    WorldPosition = MediatedView.PanelCenter,
                    Type = rewardPart.Type
                };
                
                ShopResourceBoughtSignal.Dispatch(destinationData);
                PlayEffectAudio(rewardPart.Type);
            }
        }

        /// <summary>
        /// Reveal sound plays only for a real prize type with a non-zero amount. With a landmark,
        /// its model is loaded first; a failed load still shows the prize without the model. The
        /// returned promise resolves once ShowPrize finishes.
        /// </summary>
        public IPromise StartMilestoneWonAction(BKResource resources, MissionQuestPrizeType type, LandmarkData landmark)
        {
            if (type != MissionQuestPrizeType.None && !resources.IsZero)
            {
                SFXManager.Play("VendingMachineRevealLegendaryAvatar");
            }

            if (landmark == null)
            {
                return MediatedView.ShowPrize(resources, type, null, SFXManager);
            }

            var promise = new Promise();
            BuildingResourceProvider.GetLandmark(landmark.Id)
                .Then(landmarkObject =>
                {
                    var landmarkGameObject = landmarkObject != null ? landmarkObject.GameObject : null;

                    MediatedView.ShowPrize(resources, type, landmarkGameObject, SFXManager)
                        .Then(() => promise.Resolve());
                })
                .Catch(exception => MediatedView.ShowPrize(resources, type, null, SFXManager).Then(() => promise.Resolve()));
            return promise;
        }

        /// <summary>
        /// The same flag controls the view buttons and whether the back button may close the panel.
        /// </summary>
        public void EnableDisablePanelButtons(bool show)
        {
            _canClose = show;
            MediatedView.EnableButtons(show);
        }
        
        /// <summary>
        /// Energy, keys and gems each have a sound; any other resource type plays nothing.
        /// </summary>
        private void PlayEffectAudio(ResourceType type)
        {
            switch (type)
            {
                case ResourceType.Energy:
                    SFXManager.Play("StepOnCard");                    
                    break;
                case ResourceType.Keys:
                    SFXManager.Play("StepOnCarrots");
                    break;
                case ResourceType.Gems:
                    SFXManager.Play("StepOnCash");
                    break;
            }
        }
        
        private void UpdateTimer()
        {
            MediatedView.UpdateTimerLabel(TimeToShow, true);
        }

        /// <summary>
        /// Only values above 1 are clamped; the stored fraction is what the view receives.
        /// </summary>
        private void UpdateProgressBar(float percentage)
        {
            _progressPercentage = percentage;
            if(_progressPercentage > 1f) { _progressPercentage = 1f; }
            
            MediatedView.SetProgressBar(_progressPercentage, false, false);
        }

        /// <summary>
        /// Reads the boss health from the model rather than the hit value. With a total of 200 and
        /// 150 remaining, the fraction 0.75 becomes bar fill 0.25 and the indication shows 150.
        /// </summary>
        private void HitBoss(int hit)
        {
            var health = MissionStateModel.BossCurrentHealth;
            UpdateBossHealthBar(health / _bossHealth, false);
            MediatedView.SetCurrentIndication(health);
        }
        /// <summary>
        /// Acts only in the end section. A change of milestone types also switches the bar to boss
        /// mode and hides the milestones. Either way the end milestone, the last in _milestones,
        /// animates as reached, so InternalSetup must have populated the list.
        /// </summary>
        private void HandleFlowEndedOnBoss(bool didChangeMilestoneTypes)
        {
            if(!MissionStateModel.IsEndSection) { return; }
            
            if (didChangeMilestoneTypes)
            {
                MediatedView.SwitchToBossHealthBar(false);
                SwitchToBoss(true);
                UpdateBossHealth();
            }
            else
            {
                UpdateBossHealth();
            }
            
            _milestones.Last().OnReach(true);
        }

        private void SwitchToBoss(bool immediate)
        {
            MediatedView.HideMilestones(immediate);
        }

        /// <summary>
        /// Refreshes the boss bar without animation and writes remaining over total health with
        /// BOSS_INDICATOR_LABEL.
        /// </summary>
        private void UpdateBossHealth()
        {
            var health = MissionStateModel.BossCurrentHealth;
            UpdateBossHealthBar(health / _bossHealth, true);
            MediatedView.SetIndicator( health.ToString(FLOAT_STRING_FORMAT), _bossHealth.ToString(FLOAT_STRING_FORMAT), BOSS_INDICATOR_LABEL);
         }

        /// <summary>
        /// The bar fills as damage is dealt: fill equals 1 minus the remaining fraction.
        /// </summary>
        private void UpdateBossHealthBar(float percent, bool immediate = false)
        {
            MediatedView.SetProgressBar(1f - percent, true, immediate);
        }
        #endregion -------------------- Setup --------------------

        #region -------------------- Methods --------------------
        /// <summary>
        /// Ignores contexts that are not PlatformerContext. It registers the back handler,
        /// activates the panel and builds the platformer world from the context's bundle. The
        /// mission world is shown before Enable decides whether to jump to progression, and the
        /// mission start is reported with the context's source.
        /// </summary>
        private void OnOpenRequested(object context)
        {
            var platformerContext = context as PlatformerContext;
            if (platformerContext == null) { return; }
            
            BackManager.RegisterBack(MediatedView, OnBackButtonClicked, false);

            gameObject.SafeSetActive(true);
            InitializeWorld(platformerContext.CurrentActiveMissionBundle);
            ToggleWorlds(false);
            Enable();
            SendMissionStartAnalyticsEvent(platformerContext.Source);
        }
        
        /// <summary>
        /// Builds the milestones for the context's bundle; the progression world is set up only for
        /// an active massive trail. It receives the landmark id of the last boss reward, or 0 when
        /// there is none.
        /// </summary>
        private void OnInitializeRequested(object context)
        {
            var bundleContext = context as PlatformerContext;
            if (bundleContext == null) { return; }
            
            MediatedView.SetIsMassiveTrail(PlatformersService.IsMassiveTrailActive, true);
            InternalSetup(bundleContext.CurrentActiveMissionBundle);
            if (!PlatformersService.IsMassiveTrailActive) { return; }
            
            DisplayManager.UseDisplayer<IPlatformerProgressionDisplayer>(this, (displayer) =>
            {
                var finalChestRewardLite = PlatformersService.MassiveTrailData.BossRewards.LastOrDefault();
                var progressionLandmarkId = 0;
                if (finalChestRewardLite != null && finalChestRewardLite.Landmark != null)
                {
                    progressionLandmarkId = finalChestRewardLite.Landmark.Id;
                }
                SetupProgressionWorld(displayer, bundleContext.Bundles, progressionLandmarkId);
            });
        }
        
        /// <summary>
        /// Builds the platformer world through its displayer; SetupPlatformer also stores the
        /// resulting render texture.
        /// </summary>
        private void InitializeWorld(PlatformerBundle bundle)
        {
            DisplayManager.UseDisplayer<IPlatformerDisplayer>(this, displayer => { SetupPlatformer(displayer, bundle); });
        }

        /// <summary>
        /// A null bundle leaves all state unchanged. The order matters: tile counts feed the
        /// progress bar, and InitializeBundle must cache the sprites before the milestone list is
        /// created.
        /// </summary>
        private void InternalSetup(PlatformerBundle bundle)
        { 
            if(bundle == null) { return; }
            
            _currentlyDisplayedBundleId = bundle.Id;
            
            /// Data Setup
            _totalTile = MissionStateModel.TotalPathTilesInMission;
            _currentTile = MissionStateModel.CurrentLocation + 1;
            UpdateProgressBar(_currentTile / (float)_totalTile);

            InitializeBundle(bundle.GeneralDefinitions);
            
            /// Milestone Setup
            var sectionsMap = new Dictionary<int, MilestoneData>();
            foreach (var pair in MissionStateModel.SectionsLocationsMap)
            {
                // Only intermediate sections become milestones; the last of them becomes the end
                // milestone in CreateMilestoneModelList.
                if(pair.Value.Type != MilestoneType.Intermediate) { continue; }
                sectionsMap.Add(pair.Key, pair.Value);
            }

            var config = MissionStateModel.Configuration;

            var visualData = GetResourcesData(config.MissionRewardResources, config.MissionRewardLandmark, config.StickerPack);
            SetStickerPack(visualData, MediatedView.SetupRewardStickerPackSprite);
            
            MediatedView.SetupRewardPanel(visualData, bundle.GeneralDefinitions);

            var milestonesData = CreateMilestoneModelList(sectionsMap, _milestoneImages, _finalBosSprite);
            _milestones = MediatedView.SetupPanel(milestonesData,_currentTile, _totalTile, bundle.ProgressBarDefinitions.TileIndicatorColor, bundle.GeneralDefinitions.QuestRewardImage);
            // The end milestone is raised to BOSS_MILESTONE_Y_OFFSET regardless of where
            // SetupPanel placed it.
            var endMilestone = _milestones.Last().transform;
            var localPosition = endMilestone.localPosition;
            localPosition.y = BOSS_MILESTONE_Y_OFFSET;
            endMilestone.localPosition = localPosition;
        }
        
        /// <summary>
        /// Does nothing without a sticker pack. The callback runs at once with fallback visuals,
        /// and again with the skin's sprite and colour when the album assets contain a matching
        /// skin. The album comes from the configuration, or the active album when none is
        /// configured.
        /// </summary>
        private void SetStickerPack(RewardPanelVisualData visualData, Action<StickerPackBadgeVisualData> callback)
        {
            if(visualData.StickerPack == null) { return; }
            
            var config = MissionStateModel.Configuration;
            var stickerPack = visualData.StickerPack.Value;

            var albumId = !string.IsNullOrEmpty(config.StickerPackAlbumId)
                ? config.StickerPackAlbumId
                : StickerBookService.ActiveAlbumId;

            var backupStickerData = new StickerPackBadgeVisualData
            {
                StyleImage = BoardKings.GUI.StickerBook.StickerExtensions.GetFallbackPackIndicator(),
                StickersCount = stickerPack.StickerCount ?? 0,
                NumberOfStars = stickerPack.StickerRarity.ToLevel(),
                StickersOfRarityText = stickerPack.StickersOfRarityText,
                StyleColor = BoardKings.GUI.StickerBook.StickerExtensions.GetFallbackPackTextColor(),
                TextColor = BoardKings.GUI.StickerBook.StickerExtensions.GetFallbackPackTextColor()
            };

            var newData = backupStickerData;
            
            callback.Invoke(newData);

            StickerBookAssetProvider.GetAlbumPackAssets(albumId).Then(
                assets =>
                {
                    // Unity's overloaded equality reports a destroyed component as null, so a late
                    // asset load does nothing after the mediator is gone.
                    if(this == null) { return; }

                    // Skin id precedence: the pack's own style id, then the configured pack's
                    // style id, then an empty string.
                    var packSkinId = stickerPack.PackStyleId ?? config.StickerPack?.PackStyleId ?? string.Empty;
                    
                    var skin = assets.PackSkins.GetSkinById(packSkinId);
                    if (skin != null && !skin.IndicationSprite.IsNull())
                    {
                        newData.StyleImage = skin.IndicationSprite;
                        newData.StyleColor = skin.PackColor;
                        newData.TextColor = skin.PackColor;
                        callback.Invoke(newData);
                    }
                });
        }
        #endregion -------------------- Methods --------------------

        /// <summary>
        /// The first back press closes the info tutorial. Otherwise the panel closes only when
        /// allowed, so back is ignored during the first-time tutorial.
        /// </summary>
        private void OnBackButtonClicked()
        {
            if (_showingInfo)
            {
                MediatedView.HideTutorialPanel(PlatformersService.IsMassiveTrailActive);
                _showingInfo = false;
            }
            else if (_canClose)
            {
                OnCloseRequested();
            }
        }

        #region -------------------- Platformer Setup --------------------
        /// <summary>
        /// Keeps the displayer's render texture so ToggleWorlds can show this world later.
        /// </summary>
        private void SetupPlatformer(IPlatformerDisplayer platformer, PlatformerBundle platformerBundle)
        {
            platformer.Initialize(MissionQuestService.PlatformerViewModel, platformerBundle, SFXManager);
            _platformerTexture = platformer.RenderTexture;
        }

        /// <summary>
        /// Same as SetupPlatformer for the progression world, which gets all participating bundles
        /// and the final landmark id.
        /// </summary>
        private void SetupProgressionWorld(IPlatformerProgressionDisplayer progression,
            PlatformerProgressionBundle[] platformerBundles, int landmarkId)
        {
            progression.Initialize(MissionQuestService.PlatformerViewModel, platformerBundles, landmarkId);
            _progressionTexture = progression.RenderTexture;
        }

        /// <summary>
        /// The progression world is used only when requested and a trail is active. Requesting it
        /// with no trail shows the platformer texture and UI and returns before the progression
        /// displayer is notified.
        /// </summary>
        private void ToggleWorlds(bool isProgression)
        {
            var isProgressionWorld = isProgression && PlatformersService.IsMassiveTrailActive;
            
            MediatedView.EnablePlatformerUI(!isProgressionWorld);

            MediatedView.SetupPlatformerTexture(isProgressionWorld ? _progressionTexture : _platformerTexture);

            if (!PlatformersService.IsMassiveTrailActive) { return; }
            
            DisplayManager.UseDisplayer<IPlatformerProgressionDisplayer>(this, progressionDisplayer => { 
                if(isProgressionWorld)
                    progressionDisplayer.OnSwitchToProgression();
                else
                    progressionDisplayer.OnSwitchToPlatformer();
            });
        }

        #endregion -------------------- Platformer Setup --------------------

        #region -------------------- Button Events --------------------
        /// <summary>
        /// Records that the help was shown so later openings skip it and re-allows closing. The
        /// wheel is reopened only outside massive trails, but it is re-enabled in both cases.
        /// </summary>
        private void OnTutorialFinished()
        {
            MissionQuestService.MissionQuestHelpAlreadyShown = true;
            _canClose = true;

            DisplayManager.UseDisplayer<IMissionQuestWheelDisplayer>(this, wheelDisplayer =>
            {
                if (!PlatformersService.IsMassiveTrailActive)
                {
                    wheelDisplayer.OpenCloseWheel(true, false);
                }

                wheelDisplayer.EnableWheel(true);
            });
        }

        /// <summary>
        /// Disables the wheel and marks the info tutorial as showing, so the back button hides it;
        /// the replay uses the shorter act count and is not auto-hidden.
        /// </summary>
        private void OnInfoRequested()
        {
            DisplayManager.UseDisplayer<IMissionQuestWheelDisplayer>(this,  wheelDisplayer => wheelDisplayer.EnableWheel(false));
            _showingInfo = true;
            MediatedView.StartTutorial(
                firstShow: false,
                autoHide: false,
                numberOfActs: TUTORIAL_PARTIAL_ACT_NUMBER,
                isMassiveTrail: PlatformersService.IsMassiveTrailActive);
        }

        /// <summary>
        /// During a trail transition the mission world is restored instantly before closing;
        /// otherwise the panel closes right away.
        /// </summary>
        private void OnCloseRequested()
        {
            if (PlatformersService.IsMassiveTrailActive && MediatedView.WheelView.EngageButton.IsInTrailTransition)
            {
                TransitionToMissionUIImmediate().Then(InternalClose);
                return;
            }
            InternalClose();

            // Closing steps: drop the back handler, announce changed player data, deactivate the
            // view, report the mission end only while a mission is active, then announce the panel
            // closed.
            void InternalClose()
            {
                BackManager.UnregisterBack(MediatedView);
                PlayerDataChangedSignal.Dispatch();
                MediatedView.gameObject.SafeSetActive(false);
                if (MissionQuestService.IsMissionActive)
                {
                    SendMissionEndAnalyticsEvent();
                }

                UIPanelClosedSignal.Dispatch(UIPanelType.PlatformerUI);
            }
        }
        #endregion -------------------- Button Events --------------------

        /// <summary>
        /// Bundles resources, landmark and optional sticker pack into the view's reward panel data.
        /// </summary>
        private RewardPanelVisualData GetResourcesData(BKResource rewardResources, LandmarkData landmark, StickerPackUIVisualData? sticker)
        {
            return new RewardPanelVisualData(rewardResources, landmark, sticker);
        }
        
        #region ----------------------- Analytics ---------------------
        /// <summary>
        /// Both analytics helpers forward to the mission service, which builds and sends the
        /// events.
        /// </summary>
        private void SendMissionStartAnalyticsEvent(BoardKings.Analytics.MissionQuestSourceType triggeredBy)
        {
            MissionQuestService.SendMissionStartAnalyticsEvent(triggeredBy);
        }

        private void SendMissionEndAnalyticsEvent()
        {
            MissionQuestService.SendMissionEndAnalyticsEvent();
        }
        #endregion
        #region MissionQuestPanelScrollEvent

        /// <summary>
        /// The scroll start, drag and end handlers forward raw pointer data to the progression
        /// displayer, which moves its camera.
        /// </summary>
        public void OnStartDrag(BaseEventData eventData)
        {
            DisplayManager.UseDisplayer<IPlatformerProgressionDisplayer>(this, progressionDisplayer => { 
                progressionDisplayer.SetStartScroll(eventData);
            });
        }

        public void OnDrag(BaseEventData eventData)
        {
            DisplayManager.UseDisplayer<IPlatformerProgressionDisplayer>(this, progressionDisplayer => {
                progressionDisplayer.UpdateCameraPosition(eventData);
            });
        }

        public void OnEndDrag(BaseEventData eventData)
        {
            DisplayManager.UseDisplayer<IPlatformerProgressionDisplayer>(this, progressionDisplayer => { 
                progressionDisplayer.SetEndScroll(eventData);
            });
        }
        
        /// <summary>
        /// Taps are forwarded as well, so the progression displayer can react to a click on its
        /// camera view.
        /// </summary>
        public void OnClick(BaseEventData eventData)
        {
            DisplayManager.UseDisplayer<IPlatformerProgressionDisplayer>(this, progressionDisplayer => { 
                progressionDisplayer.ClickCameraPosition(eventData);
            });
        }

        #endregion
    }
}
