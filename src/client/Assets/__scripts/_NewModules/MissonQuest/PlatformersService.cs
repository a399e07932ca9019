/*
 * Runs the timed mission-trail mode: it keeps the countdown, mission energy and collectible tile
 * list, and drives the UI when the mode switches or a mission is won. Initialize seeds tiles,
 * timer and the mission updater, then dispatches ServiceStartedSignal. After that, dice-throw
 * signals and juice signals feed energy and tile updates, and the per-second timer counts the
 * remaining time down. Winning a mission goes one of two ways. On a massive trail, a promise chain
 * loads the next mission in place and plays the prizes. Otherwise the platformer UI is torn down
 * and a transition popup opens the next mission. Once time runs out, energy and dice updates are
 * ignored.
 */
using BoardKings.Analytics;
using BoardKings.Board;
using BoardKings.Dice.Communication;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Landmarks;
using BoardKings.Landmarks.Data;
using BoardKings.MissonQuest.Communication;
using BoardKings.MissonQuest.Service;
using BoardKings.MissonQuest.Signals;
using BoardKings.Platformer;
using BoardKings.Player.Signals;
using BoardKings.Quests;
using BoardKings.Services;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Services;
using BoardKings.TemporaryResources.Contexts;
using BoardKings.TemporaryResources.Signals;
using BoardKings.Timing.Timer;
using BoardKings.Types;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.GUI;
using BoardKings.Utils.RSGPromiseExtensions;
using MideRel.Extensions;
using MideRel.SaveManger;
using RSG;
using strange.extensions.signal.impl;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BoardKings.MissonQuest
{
    /// <summary>
    /// Passes itself as the borrower to each DisplayManager.UseDisplayer call, so each UI action
    /// runs through a displayer callback rather than a direct reference.
    /// </summary>
    public class PlatformersService : IPlatformersService, IDisplayBorrower, ICollectibleTileService
    {
        //CONSTS
        private const float COUNTER_UPDATE_DELAY = 1.6f;
        /// <summary>
        /// Save key for the "progression already shown" flag, stored as the int 1 (true) or 0
        /// (false).
        /// </summary>
        private const string PLAYER_PREFS_MISSION_PROGRESSION_ALREADY_SHOWN = "MissionTrailProgressionShownToday";

        //MEMBERS
        private bool? _missionProgressionAlreadyShown;
        /// <summary>
        /// The repeating one-second countdown; StopTimer stops it and sets it back to null.
        /// </summary>
        private Timer _platformersTimer;

        //SIGNALS
        private readonly Signal _missionQuestStartedSignal = new Signal();
        private readonly Signal _missionQuestShuffleItemsSignal = new Signal();

        //CACHED DATA
        private List<int> _missionQuestTiles;

        // --- INJECTIONS ---
        [Inject] public IGameServerMediatorService GameServerMediatorService { get; private set; }
        [Inject] public IMissionStateModel MissionStateModel { get; private set; }
        [Inject] public IMissionQuestServiceUpdater MissionQuestServiceUpdater { get; private set; }
        [Inject] public IDisplayManager DisplayManager { get; private set; }
        [Inject] public ITimerRunner TimerRunner { get; private set; }
        [Inject] public IPlatformerProvider PlatformerProvider { get; private set; }
        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public IBKLocatorService BkLocatorService { get; private set; }
        [Inject] public CloseUIPanelSignal CloseUIPanelSignal { get; private set; }
        [Inject] public DestroyUIPanelSignal DestroyUIPanelSignal { get; set; }
        [Inject] public ShowPopupSignal ShowPopupSignal { get; private set; }
        [Inject] public MissionQuestOpenPanelSignal MissionQuestOpenPanelSignal { get; private set; }
        [Inject] public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }
        [Inject] public JuiceReceivedSignal JuiceReceivedSignal { get; set; }
        [Inject] public ShopResourceBoughtSignal ShopResourceBoughtSignal { get; private set; }
        [Inject] public MissionQuestGainedEnergySignal MissionQuestGainedEnergySignal { get; private set; }
        [Inject] public AttackMovePlayerFinishedSignal AttackMovePlayerFinishedSignal { get; private set; }
        [Inject] public MovePlayerFinishedSignal MovePlayerFinishedSignal { get; private set; }
        [Inject] public IMissionQuestMilestoneMapper MissionQuestMilestoneMapper { get; private set; }
        [Inject] public IBKEventService BKEventService { get; private set; }
        [Inject] public IPlayerEngagementService PlayerEngagementService { get; private set; }
        [Inject] public IStickerBookService StickerBookService { get; private set; }
        [Inject] public ILandmarkService LandmarkService { get; private set; }

        // --- PROPERTIES ---
        public TimeSpan TimeToEnd
        {
            // Reads through RemainingTimeInSeconds, so it is zero when no configuration is loaded.
            get { return TimeSpan.FromSeconds(Convert.ToDouble(RemainingTimeInSeconds)); }
        }

        private long RemainingTimeInSeconds
        {
            get
            {
                // Returning 0 here makes every "time left <= 0" guard treat a service without a
                // configuration as expired.
                if (MissionStateModel == null || MissionStateModel.Configuration == null)
                {
                    return 0;
                }

                return MissionStateModel.Configuration.RemainingTimeInSec;
            }
            // Writes straight into the shared configuration, so the timer and expiry handling
            // change the model that other readers see.
            set { MissionStateModel.Configuration.RemainingTimeInSec = value; }
        }

        public Signal ServiceStartedSignal { get { return _missionQuestStartedSignal; } }
        public Signal ShuffleItemsSignal { get { return _missionQuestShuffleItemsSignal; } }
        /// <summary>
        /// Raised once per timer tick, after the remaining time has been decremented.
        /// </summary>
        public event Action PlatformersTimerTicked;

        public List<int> QuestCollectibleTiles
        {
            get
            {
                // Lazy creation means that after a null has been stored, the next read gets a
                // fresh empty list.
                if (_missionQuestTiles == null)
                {
                    _missionQuestTiles = new List<int>();
                }
                return _missionQuestTiles;
            }
            private set
            {
                // A null is dropped only when there is nothing to clear; a null arriving while
                // tiles exist is stored and reads back as an empty list.
                if (value == null && _missionQuestTiles.IsNullOrEmpty())
                {
                    return;
                }
                _missionQuestTiles = value;
            }
        }

        public IMassiveTrailData MassiveTrailData { get; private set; }
        /// <summary>
        /// Every massive-trail branch below depends on this, including
        /// CurrentMassiveTrailMissionIndex and the reward deferral in PlayMissionMilestonePrize.
        /// </summary>
        public bool IsMassiveTrailActive { get { return MassiveTrailData.IsValidMassiveTrail(); } }
        public bool MissionProgressionAlreadyShown
        {
            get
            {
                // Only the first read hits storage; any saved value other than 1 counts as false.
                if (!_missionProgressionAlreadyShown.HasValue)
                {
                    int mainChallengeProgressShownInt = JellySaveManager.Load(PLAYER_PREFS_MISSION_PROGRESSION_ALREADY_SHOWN, 0);
                    _missionProgressionAlreadyShown = (mainChallengeProgressShownInt == 1);
                }

                return _missionProgressionAlreadyShown.Value;
            }
            set
            {
                // Persists first, then updates the cache, so later reads skip the load.
                JellySaveManager.SaveInt(PLAYER_PREFS_MISSION_PROGRESSION_ALREADY_SHOWN, value ? 1 : 0);
                _missionProgressionAlreadyShown = value;
            }
        }

        public int CurrentMassiveTrailMissionIndex
        {
            get
            {
                // Returns -1 when no massive trail is active, before MassiveTrailData is asked for
                // an index.
                if (!IsMassiveTrailActive)
                {
                    return -1;
                }
                return MassiveTrailData.GetMassiveTrailIndex(MissionStateModel.MissionId);
            }
        }

        /// <summary>
        /// Sticker packs held back per mission id on a massive trail. PlayMissionMilestonePrize
        /// stores them, and OnMassiveTrailMissionEnded plays and removes them once the next map is
        /// shown.
        /// </summary>
        private Dictionary<string, List<StickerPack>> _pendingStickerRewards = new Dictionary<string, List<StickerPack>>();

        [PostConstruct]
        public void OnPostConstruct()
        {
            // Dice listeners are added once at construction; both handlers skip their work while
            // the remaining time is zero or less.
            AttackMovePlayerFinishedSignal.AddListener(UpdateLayoutItemsOnRemoteDiceThrow);
            MovePlayerFinishedSignal.AddListener(UpdateLayoutItemsOnLocalDiceThrow);
        }

        // --- BASE SERVICE INTERFACE IMPLEMETNTATION ---
        public void Initialize(MissionConfiguration initialConfiguration, List<int> energyItems, IMassiveTrailData massiveTrailData)
        {
            // Without a configuration nothing is set up: no timer, no juice listener and no
            // started signal.
            if (initialConfiguration == null)
            {
                return;
            }
            // Resets the persisted flag, so the progression UI counts as unseen for each new
            // initialization.
            MissionProgressionAlreadyShown = false;
            MassiveTrailData = massiveTrailData;
            // Not silent, so listeners get the shuffle signal for the first tile layout.
            SetQuestItems(energyItems, silent: false);
            // SetUpTimer stops any earlier timer first, so re-initializing never leaves two
            // countdowns running.
            SetUpTimer();
            MissionQuestServiceUpdater.Initialize(initialConfiguration);
            // Juice is only listened for after initialization, unlike dice throws, which are
            // subscribed at construction.
            JuiceReceivedSignal.AddListener(UpdateEnergyFromSignal);

            ServiceStartedSignal.Dispatch();
        }

        public IPromise TransitionFromWorldToProgressionUI(bool immediate = false)
        {
            Promise promise = new Promise();
            // Buttons and wheel are disabled for the whole transition and re-enabled only once the
            // inner promise resolves.
            DisplayManager.UseDisplayer<IMissionQuestPanelButtonsDisplayer>(this, (panelButtonsDisplayer) => panelButtonsDisplayer.EnableDisablePanelButtons(isEnable: false));
            DisplayManager.UseDisplayer<IMissionQuestWheelDisplayer>(this, (wheelDisplayer) => wheelDisplayer.EnableWheel(isEnable: false));
            
            Promise internalPromise = new Promise();
            DisplayManager.UseDisplayer<IMissionQuestPanelDiplayer>(this, delegate (IMissionQuestPanelDiplayer displayer)
            {
                // The immediate path skips the loading UI and calls the panel's instant
                // transition.
                if (immediate)
                {
                   displayer.TransitionToProgressionUIImmediate().Then(()=> internalPromise.Resolve());
                }
               else
                {
                    displayer.ShowModeTransitionLoadingUI(isTransitionToProgression: true).Then(() => displayer.TransitionToProgressionUI()).
                        Then(() =>
                        {
                            internalPromise.Resolve();
                        });
                }
            });
            
            // The outer promise resolves only after the controls are re-enabled and the flag is
            // saved, so callers never see a half-restored panel.
            internalPromise.Then(()=>
            {
                DisplayManager.UseDisplayer<IMissionQuestPanelButtonsDisplayer>(this, (panelButtonsDisplayer) => panelButtonsDisplayer.EnableDisablePanelButtons(true));
                DisplayManager.UseDisplayer<IMissionQuestWheelDisplayer>(this, (wheelDisplayer) => wheelDisplayer.EnableWheel(true));
                // Marked shown only after the transition to progression has finished.
                MissionProgressionAlreadyShown = true;
                promise.Resolve();
            });
            return promise;
        }

        public IPromise TransitionFromProgressionToWorldUI()
        {
            Promise promise = new Promise();
            // Same lock-then-unlock pattern as the forward transition, but this direction always
            // shows the loading UI and does not touch the shown flag.
            DisplayManager.UseDisplayer<IMissionQuestPanelButtonsDisplayer>(this, (panelButtonsDisplayer) => panelButtonsDisplayer.EnableDisablePanelButtons(isEnable: false));
            DisplayManager.UseDisplayer<IMissionQuestWheelDisplayer>(this, (wheelDisplayer) => wheelDisplayer.EnableWheel(isEnable: false));
           
            Promise internalPromise = new Promise();
            DisplayManager.UseDisplayer<IMissionQuestPanelDiplayer>(this, delegate(IMissionQuestPanelDiplayer displayer)
            {
                displayer.ShowModeTransitionLoadingUI(isTransitionToProgression: false).
                    Then(()=>displayer.TransitionToMissionUI())
                    .Then(()=> 
                    {
                        internalPromise.Resolve();
                    });
            });

            // Re-enables buttons and wheel before resolving, matching the forward transition.
            internalPromise.Then(() =>
            {
                DisplayManager.UseDisplayer<IMissionQuestPanelButtonsDisplayer>(this, (panelButtonsDisplayer) => panelButtonsDisplayer.EnableDisablePanelButtons(isEnable: true));
                DisplayManager.UseDisplayer<IMissionQuestWheelDisplayer>(this, (wheelDisplayer) => wheelDisplayer.EnableWheel(isEnable: true));
                promise.Resolve();
            });

            return promise;
        }

        public IPromise PlayMissionMilestonePrize(bool isMissionReward, MilestoneData lastMilestone, BKResource missionReward, LandmarkData landmarkData,
        List<StickerPack> stickerPacks)
        {
            // A mission reward on a massive trail is not animated here, because the map is about
            // to be replaced.
            if (isMissionReward && IsMassiveTrailActive)
            {
                if (!stickerPacks.IsNullOrEmpty())
                {
                    // Dictionary.Add throws if this mission id still has pending packs, so each
                    // mission's packs must be consumed and removed before another store for the
                    // same id.
                    _pendingStickerRewards.Add(MissionStateModel.MissionId, stickerPacks);
                }
                // Resolving at once lets the caller continue; the deferred prizes play inside
                // OnMassiveTrailMissionEnded.
                return Promise.Resolved(); //stickers and landmarks will animate on new map with new service.
            }
            return PlayMissionMilestonePrizeAnimation(lastMilestone, missionReward, landmarkData, stickerPacks);
        }

        public void HandleTrailMissionWonWithPrizes(BKResource missionRewards, LandmarkData landmarkReward)
        {
            if (IsMassiveTrailActive)
            {
                // Evaluated before the chain starts, since the chain re-initializes the mission
                // updater with the next mission's configuration.
                bool didWinMassiveTrail = MissionStateModel.Configuration.MissionId == MassiveTrailData.LastMissionId();
                OnMassiveTrailMissionEnded(missionRewards, landmarkReward)
                .Then(()=>
                {
                    if(didWinMassiveTrail)
                    {
                        OnMassiveTrailEnded(missionRewards);
                    }
                });
            }
            else
            {
                OnBackToBackMissionEnded(missionRewards, landmarkReward);
            }
        }

        private IPromise PlayMissionMilestonePrizeAnimation(MilestoneData lastMilestone, BKResource missionReward, LandmarkData landmarkData, List<StickerPack> stickerPacks)
        {
            Promise promise = new Promise();

            // The mapper picks the win animation from the milestone type; its promise gates the
            // sticker step.
            var winAction = MissionQuestMilestoneMapper.GetWinActionForMilestoneType(lastMilestone.Type);
            var prizeType = MissionStateModel.GetPrizeTypeForSection(lastMilestone);

            winAction(missionReward, prizeType, landmarkData).Then(() => TryCollectStickers(stickerPacks))
                                                                .Then(() =>
                                                                {
                                                                    promise.Resolve();
                                                                });
            return promise;
        }

        private IPromise TryCollectStickers(List<StickerPack> stickerPacks)
        {
            // Any failed check resolves at once, so a null or empty pack list, or a book that
            // cannot open packs, skips the sticker flow without waiting.
            if (!PlayerEngagementService.CanOpenStickerPacks || !StickerBookService.IsInteractable
                                                              || stickerPacks == null || stickerPacks.Count < 1)
            {
                return Promise.Resolved();
            }

            Promise promise = new Promise();
            // The exit handler is subscribed before the trigger is published, so an exit raised
            // during publishing is not missed; the promise resolves when the sticker reward flow
            // exits.
            BKEventService.SubscribeHandler(BKEventType.StickerPackRewardExit, delegate
            {
                promise.Resolve();
            }, true);
            BKEventService.PublishEvent(BKEventType.TriggerStickerPackMissionQuestWon);
            return promise;
        }

        private void OnMassiveTrailEnded(BKResource missionRewards)
        {
            DisplayManager.UseDisplayer<IMissionQuestMilestoneDisplayer>(this, (milestoneDisplayer) => milestoneDisplayer.ShowRewardA2B(missionRewards));
            CloseUIPanelSignal.Dispatch(UIPanelType.PlatformerUI, null);
            SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(true, true, true));
        }

        private IPromise OnMassiveTrailMissionEnded(BKResource missionRewards, LandmarkData landmarkReward)
        {
            // Marks the mission finished in the shared configuration before any async step runs.
            MissionStateModel.Configuration.MissionStatusType = PlayerMissionStatusType.Finished;

            DisplayManager.UseDisplayer<IMissionQuestPanelButtonsDisplayer>(this, (panelButtonsDisplayer) => panelButtonsDisplayer.EnableDisablePanelButtons(isEnable: false));
            DisplayManager.UseDisplayer<IMissionQuestWheelDisplayer>(this, (wheelDisplayer) => wheelDisplayer.EnableWheel(isEnable: false));
            // The mission id and boss section are captured now, because the updater is
            // re-initialized with the next mission midway through the chain and they are still
            // needed for the prize step.
            var lastMissionId = MissionStateModel.MissionId;
            var lastMileStone = MissionStateModel.BossSection;
            Promise promise = new Promise();
            // Order of the chain: loading UI, unload the old world, fetch the next mission, apply
            // it, load its platformer asset, animate to progression, then play the deferred
            // prizes.
            ShowTrailTransitionLoadingAnimation(isTransitionToProgression: true)
            .Then(() =>
                {
                    // The old world is unloaded only after the loading UI is up, so it is covered
                    // while it disappears.
                    DisplayManager.UseDisplayer<IPlatformerDisplayer>(this, (displayer) => displayer.UnloadWorld());
                    return GetNextMission();
                })
            .Then((response) =>
                {
                    return HandleMassiveTrailMissionLoginResponse(response);
                })
            .Then((platformerId) =>
                {
                    // A null id means the next mission was missing or expired; the chain keeps
                    // going with a null bundle instead of loading an asset.
                    if (platformerId.IsNullOrEmpty())
                    {
                        return Promise<PlatformerBundle>.Resolved(null);
                    }
                    return PlatformerProvider.GetAsset(platformerId);
                })
            .Then(bundle =>
                { return ShowTrailTransitionAnimation(isTransitionToProgression: true); })
            .Then(() =>
                {
                    // If no packs were stored, rewards stays null and TryCollectStickers resolves
                    // at once.
                    _pendingStickerRewards.TryGetValue(lastMissionId, out var rewards);
                    return PlayMissionMilestonePrizeAnimation(lastMileStone, missionRewards, landmarkReward, rewards);
                })
            .Then(() =>
                {
                    // Landmark ownership is applied only after the prize animation has played it.
                    lastMileStone = null;
                    if (landmarkReward != null)
                    {
                        LandmarkService.SetLandmarkAsOwned(landmarkReward);
                        MissionStateModel.MissionDataUpdatedSignal.Dispatch();
                    }

                    // Clears this mission's entry, so a later store for the same id does not
                    // throw.
                    _pendingStickerRewards.Remove(lastMissionId);
                    DisplayManager.UseDisplayer<IMissionQuestWheelDisplayer>(this, (wheelDisplayer) => wheelDisplayer.EnableWheel(isEnable: true));
                    promise.Resolve();
                });
            return promise;
        }

        private IPromise ShowTrailTransitionLoadingAnimation(bool isTransitionToProgression)
        {
            IPromise retVal = null;
            // retVal is only set if the displayer callback runs synchronously inside UseDisplayer.
            DisplayManager.UseDisplayer<IMissionQuestPanelDiplayer>(this, (displayer) => retVal = displayer.ShowModeTransitionLoadingUI(isTransitionToProgression));
            // With no displayer the caller gets a rejected promise; the rest of the chain is
            // skipped.
            return retVal ?? Promise.Rejected(new Exception("can't load transition UI"));
        }

        private IPromise ShowTrailTransitionAnimation(bool isTransitionToProgression)
        {
            Promise promise = new Promise();
            Promise internalPromise = new Promise();
            // The direction flag picks the animation; the outer promise resolves only after it
            // completes.
            DisplayManager.UseDisplayer<IMissionQuestPanelDiplayer>(this, (displayer) =>
            {
                IPromise animationPromise = isTransitionToProgression
                     ? displayer.TransitionToProgressionUI()
                     : displayer.TransitionToMissionUI();
                animationPromise.Then(() =>
                {
                    internalPromise.Resolve();
                });
            });
            internalPromise.Then(() =>
            {
                promise.Resolve();
            });
            return promise;
        }

        private IPromise<string> HandleMassiveTrailMissionLoginResponse(ServerResponseMissionsLogin response)
        {
            Promise<string> promise = new Promise<string>();
            // With no next mission the trail ends: the main UI is shown again and the expiry path
            // stops the timer and clears the tiles.
            if (response == null)
            {
                SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(true, true, true));
                HandleMissionExpired();
                promise.Resolve(null);
            }
            else
            {
                // Loads the next mission's configuration into the updater, then passes its
                // platformer id down the chain.
                MissionQuestServiceUpdater.Initialize(response.MissionConfiguration);
                promise.Resolve(response.MissionConfiguration.PlatformerId);
            }

            return promise;
        }

        private void OnBackToBackMissionEnded(BKResource missionRewards, LandmarkData landmarkReward)
        {
            // Unlike the massive-trail path, this path grants the landmark right away, because no
            // prize animation follows.
            MissionStateModel.Configuration.MissionStatusType = PlayerMissionStatusType.Finished;
            
            if (landmarkReward != null)
            {
                LandmarkService.SetLandmarkAsOwned(landmarkReward);
                MissionStateModel.MissionDataUpdatedSignal.Dispatch();
            }

            // Shows the reward, closes the platformer UI and restores the main UI before the world
            // is unloaded and the panel destroyed, so none of it runs on a live world.
            DisplayManager.UseDisplayer<IMissionQuestMilestoneDisplayer>(this, (milestoneDisplayer) => milestoneDisplayer.ShowRewardA2B(missionRewards));
            CloseUIPanelSignal.Dispatch(UIPanelType.PlatformerUI, null);
            SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(true, true, true));
            DisplayManager.UseDisplayer<IPlatformerDisplayer>(this, (displayer) => displayer.UnloadWorld());
            // Destroys the panel after closing it, so the next mission builds a fresh
            // PlatformerUI.
            DestroyUIPanelSignal.Dispatch(UIPanelType.PlatformerUI);            
            GetNextMission().Then(response =>
            {
                if (response == null)
                {
                    SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(true, true, true));
                    HandleMissionExpired();
                }
                else
                {
                    // The asset is loaded first, so the transition popup can carry the bundle.
                    var platformerId = response.MissionConfiguration.PlatformerId;
                    PlatformerProvider.GetAsset(platformerId).Then(bundle =>
                    {
                        ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.PlatformerTransition,
                                                                         new DynamicTransitionContext
                                                                         {
                                                                             Bundle = bundle,
                                                                             OnAcknowlegedAction = () =>
                                                                             {
                                                                                 MissionQuestOpenPanelSignal.Dispatch(MissionQuestSourceType.Sequenced);
                                                                             }
                                                                         }, PopupPriorityType.Critical));
                        // The updater gets the new configuration after the popup is dispatched;
                        // acknowledging the popup then opens the quest panel with the Sequenced
                        // source.
                        MissionQuestServiceUpdater.Initialize(response.MissionConfiguration);
                    });
                }
            });
        }

        private IPromise<ServerResponseMissionsLogin> GetNextMission()
        {
            Promise<ServerResponseMissionsLogin> promise = new Promise<ServerResponseMissionsLogin>();
            GameServerMediatorService.MissionsLogin().Then(delegate (ServerResponseMissionsLogin response)
            {
                // A non-OK server result rejects with the server message; the callers attach no
                // rejection handler.
                if (response.Result != ServerResponseStatusType.OK)
                {
                    promise.RejectWithGenericException(response.Message);
                    return;
                }
                // A missing configuration, no milestones, or an OutOfDuration or Finished status
                // all count as "no next mission" and resolve with null instead of rejecting.
                if (response.MissionConfiguration == null || response.MissionConfiguration.Milestones.IsNullOrEmpty()
                    || response.MissionConfiguration.MissionStatusType == PlayerMissionStatusType.OutOfDuration
                    || response.MissionConfiguration.MissionStatusType == PlayerMissionStatusType.Finished)
                {
                    promise.Resolve(null);
                    return;
                }
                promise.Resolve(response);
            });
            return promise;
        }

        // --- PRIVATE METHODS ---
        private void SetUpTimer()
        {
            // Stops any running countdown first, so repeated calls leave only one timer.
            StopTimer();
            _platformersTimer = TimerRunner.FireTimer(interval: 1f, callback: (timer) =>
            {
                OnTimerTick();
            }, repeat: true, waitSeconds: 0f, isTimestamp: true);
        }

        private void OnTimerTick()
        {
            // Decrements before the check, so expiry fires one tick after reaching zero: with 1
            // second left, the first tick gives 0, and the next gives -1 and expires.
            RemainingTimeInSeconds--;
            PlatformersTimerTicked.SafeInvoke();
            // HandleMissionExpired resets the value from -1 to 0, stops the timer and clears the
            // tiles with a shuffle signal.
            if (RemainingTimeInSeconds < 0)
            {
                HandleMissionExpired();
            }
        }

        private void StopTimer()
        {
            if (_platformersTimer == null)
            {
                return;
            }
            _platformersTimer.Stop();
            _platformersTimer = null;
        }

        public void UpdateEnergyFromSignal(JuiceReceivedContext context)
        {
            UpdateEnergy(context.JuiceReceived, context.JuiceSource, context.JuiceBoughtContext);
        }

        public void UpdateEnergy(int deltaMissionEnergy, Vector3? energyOrigin = null, ShopResourceBoughtSignalContext context = null)
        {
            float waitToSendSignalAnimation = default;
            // Expired or zero-delta updates change nothing: no energy, analytics or signals.
            if (RemainingTimeInSeconds <= 0 || deltaMissionEnergy == 0)
                return;

            // Negative deltas are applied as well; HandleDiceThrow produces one whenever the
            // server balance is lower than the local one.
            MissionStateModel.Configuration.MissionEnergy += deltaMissionEnergy;
            MissionQuestEnergyEarnedSignalContext signalData = new MissionQuestEnergyEarnedSignalContext
            {
                EnergyDelta = deltaMissionEnergy,
                Energy = MissionStateModel.Configuration.MissionEnergy,
                EventLocation = context == null ? energyOrigin : null
            };

            // Collection analytics count only energy that has an origin and no purchase. A pickup
            // on another player's board counts toward session and travel mingle stats; a pickup on
            // the player's own board counts toward session board stats.
            if (energyOrigin != null && context == null)
            {
                if (!BoardModel.IsOwnBoard)
                {
                    BKAnalyticsManager.SessionStatistics.AddJuiceCollectMingle(deltaMissionEnergy);
                    BKAnalyticsManager.TravelStatistics.AddJuiceCollectMingle(deltaMissionEnergy);
                }
                else
                {
                    BKAnalyticsManager.SessionStatistics.AddJuiceCollectBoard(deltaMissionEnergy);
                }
            }

            BKAnalyticsManager.SessionStatistics.AddTotalJuiceCollected(deltaMissionEnergy);
            // A purchase dispatches the shop signal now and holds the energy signal for
            // COUNTER_UPDATE_DELAY. For example, buying 5 energy adds 5 at once, dispatches the
            // shop signal, and sends the gained-energy signal 1.6 seconds later.
            if (context != null)
            {
                ShopResourceBoughtSignal.Dispatch(context);
                waitToSendSignalAnimation = COUNTER_UPDATE_DELAY;
                
            }
            // Without a purchase the delay stays at its default of zero.
            new DelayedDispatcher().Dispatch(() => MissionQuestGainedEnergySignal.Dispatch(signalData), waitToSendSignalAnimation);
        }

        private void UpdateLayoutItemsOnRemoteDiceThrow(ServerResponseAttackThrowDice param)
        {
            if (RemainingTimeInSeconds <= 0)
                return;

            HandleDiceThrow(param.MissionEnergyBalance);

            // With an owned board state the tiles are replaced silently, with no shuffle;
            // otherwise the mingle tiles replace them and listeners get the shuffle signal.
            if (param.OwnedBoardState != null)
            {
                SetQuestItems(param.MissionEnergyItems, silent: true);
            }
            else
            {
                SetQuestItems(param.MingleMissionEnergyItems, silent: false);
            }
        }

        private void UpdateLayoutItemsOnLocalDiceThrow(ServerResponseDiceThrow responseDiceThrow)
        {
            if (RemainingTimeInSeconds <= 0)
                return;

            HandleDiceThrow(responseDiceThrow.MissionEnergyBalance);
            SetQuestItems(responseDiceThrow.MissionEnergyItems, silent: false);
        }

        private void HandleDiceThrow(int? newMissionEnergyBalance)
        {
            // Turns the server's absolute balance into a delta against local energy. Local 40 with
            // server 55 gives +15, credited at the current tile; a null or equal balance does
            // nothing.
            if (newMissionEnergyBalance != null && newMissionEnergyBalance.Value != MissionStateModel.Configuration.MissionEnergy)
            {
                int energyDelta = newMissionEnergyBalance.Value - MissionStateModel.Configuration.MissionEnergy;
                var location = BkLocatorService.GetLocation(BKLocationType.CurrentTile);
                UpdateEnergy(energyDelta, location);
            }
        }

        public void SetQuestItems(List<int> questTiles, bool silent)
        {
            QuestCollectibleTiles = questTiles;
            // Silent updates swap the tile list without the shuffle signal, so listeners keep the
            // current layout.
            if (silent)
            {
                return;
            }
            _missionQuestShuffleItemsSignal.Dispatch();
        }

        private void HandleMissionExpired()
        {
            // Zero time makes the energy and dice guards reject further updates; the empty tile
            // list with a shuffle signal clears the collectibles shown.
            RemainingTimeInSeconds = 0;
            StopTimer();
            SetQuestItems(new List<int>(), silent: false);
        }
    }
}
