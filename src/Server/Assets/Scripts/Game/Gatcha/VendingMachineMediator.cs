/*
 * Runs the vending machine screen. A show signal moves the camera in, hangs boxes from the model's
 * slots and starts a timed refresh. A locked machine gets a two-leg camera move and is marked
 * unlocked. Tapping a hanging box queues a purchase behind any earlier purchase or refresh, drops
 * the box, and stores the buy promise under the box's buy token. Tapping a fallen box waits on
 * that promise, plays the open sequence, then credits resources and inventory. A hide signal
 * applies any still-unopened purchases within a timeout, resets the camera and sends close
 * analytics. Throughout, a shared counter fed by overlays, panels and popups gates view
 * interaction.
 */
namespace BoardKings.Gatcha
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Analytics;
    using Analytics.Events;
    using Avatars;
    using Board;
    using Dice.Signals;
    using Economy;
    using Game.Configuration;
    using Game.DisplayManager;
    using Game.FeatureFlags;
    using GameCamera;
    using GameCamera.Data;
    using GUI;
    using GUI.InventoryPanel;
    using GUI.InventoryPanel.Signals;
    using GUI.MainPanel;
    using GUI.Overlay;
    using GUI.Popup;
    using GUI.Popup.Signals;
    using GUI.Shop.Communication.Signals;
    using GUI.SidePanel.Signals;
    using Inventory;
    using MideRel.Configuration.Interfaces;
    using MideRel.Logs;
    using Logs;
    using Player;
    using Police.Signals;
    using RemoteEventService.Signals;
    using RSG;
    using Services;
    using Signals;
    using Themes;
    using Themes.ContentData;
    using Themes.Data;
    using Themes.Signals;
    using Timing;
    using Timing.Timer;
    using UnityEngine;
    using Utils;
    using Utils.DelayDispatch;
    using Utils.StrangeIOC;
    using MideRel.Extensions;

    public class VendingMachineMediator : BaseMediator<VendingMachineView>, IDisplayBorrower
    {
        /// <summary>
        /// MaxBoxesReached compares the view's fallen-box count to this cap. Once 25 boxes lie
        /// unopened, taps on hanging boxes are ignored until some are opened.
        /// </summary>
        private const int MAX_AMOUNT_OF_FALLEN_BOXES = 25;

        /// <summary>
        /// The locked-mode first camera leg zooms to this field of view over
        /// ENTER_TIME_FOR_FIRST_CAMERA seconds.
        /// </summary>
        private const float FIRST_ZOOMED_IN_CAMERA_FOV = 35.5f;
        private const float ENTER_TIME_FOR_FIRST_CAMERA = 5f;
        /// <summary>
        /// Both the unlocked single move and the locked second leg end at this field of view. Only
        /// the locked second leg passes ENTER_TIME_FOR_SECOND_CAMERA as its duration; the unlocked
        /// move passes null.
        /// </summary>
        private const float SECOND_ZOOMED_IN_CAMERA_FOV = 41.5f;
        private const float ENTER_TIME_FOR_SECOND_CAMERA = 4f;

        /// <summary>
        /// Seconds the hide path waits for outstanding buy requests before running its cleanup
        /// anyway.
        /// </summary>
        private const float PRE_EXIT_RESOLVE_TIMEOUT = 2f;
        /// <summary>
        /// Pause after the locked-mode first camera move finishes, before the second leg starts.
        /// </summary>
        private const float DELAY_TIME_TO_SECOND_CAMERA_POSITION = 1.9f;
        /// <summary>
        /// Pause after unopened purchases are applied on hide, before police are sent to the
        /// collected tiles.
        /// </summary>
        private const float DELAY_BEFORE_POLICE_DISPATCH = 1f;

        /// <summary>
        /// Formatted with the buy token of a fallen box that has no stored purchase.
        /// </summary>
        private const string BOX_NOT_FOUND_ERROR = "No box for buy token '{0}'";
        private const string FAILED_RETREIVE_GOTCHAS = "Failed to retreive gotchas";
        private const string SHOW_FLOW_EXCEPTION = "Exception in the show vm flow {0}";

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IAvatarsResourceProvider AvatarsResourceProvider { get; private set; }

        [Inject]
        public IVendingMachineModel VendingMachineModel { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public IBKLoggingService BkLoggingService { get; private set; }

        [Inject]
        public ITimerRunner TimerRunner { get; private set; }

        [Inject]
        public IOverlayManager OverlayManager { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IInventoryModel InventoryModel { get; private set; }

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public IPlayerEngagementService PlayerEngagementService { get; private set; }

        [Inject]
        public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public Game.StartupSequence.Context.LoginContext LoginContext { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public AvatarChangeAppearanceSignal ChangeAppearanceSignal { get; private set; }

        [Inject]
        public CompleteSetClosedSignal CompleteSetClosedSignal { get; set; }

        [Inject]
        public OpenBoxAnimationStartedSignal OpenBoxAnimationStartedSignal { get; set; }

        [Inject]
        public OpenBoxAnimationFinishedSignal OpenBoxAnimationFinishedSignal { get; set; }

        [Inject]
        public PlayerCompletedSetSignal ShowCompleteSetSignal { get; set; }

        [Inject]
        public IThemeAssetsProvider ThemeAssetsProvider { get; set; }

        [Inject]
        public VendingMachineEnterAnimationStartedSignal VendingMachineEnterAnimationStartedSignal { get; private set; }

        [Inject]
        public BoardKings.GUI.Signals.BackPanelWorldObjectClickedSignal BackPanelWorldObjectClickedSignal { get; private set; }

        [Inject]
        public Player.Signals.PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public DispatchPoliceToTileSignal DispatchPoliceToTileSignal { get; set; }

        /// <summary>
        /// Buy request promises keyed by BuyToken. An entry is added when a hanging box is bought
        /// and removed when its fallen box finishes opening. Entries still present on hide are
        /// resolved and applied in bulk, then the whole map is cleared.
        /// </summary>
        private readonly Dictionary<string, IPromise<GatchaContentsData>> _boughtGatchas =
            new Dictionary<string, IPromise<GatchaContentsData>>();

        /// <summary>
        /// Lazily fetched and cached in _mainConfiguration on first read. Here it is only used to
        /// turn a skin variation into a theme name for analytics.
        /// </summary>
        private BoardKingsConfiguration MainConfiguration
        {
            get
            {
                return _mainConfiguration
                       ?? (_mainConfiguration = ConfigurationManager.GetConfiguration<BoardKingsConfiguration>());
            }
        }
            
        /// <summary>
        /// Contents of resolved purchases that carry an avatar, queued per avatar id. Opening a
        /// fallen box swaps its contents for the front of that avatar's queue. So when two boxes
        /// hold the same avatar id, their contents come out in the order the buy requests resolved.
        /// </summary>
        private Dictionary<int, Queue<GatchaContentsData>> _avatarsIdToGatchaContentsData =
            new Dictionary<int, Queue<GatchaContentsData>>();

        private BoardKingsConfiguration _mainConfiguration;

        /// <summary>
        /// Set while the complete-set UI is open. Both tap handlers return early while it is set.
        /// </summary>
        private bool _isCompleteSetShown;
        private bool _isShown;
        private Timer _refreshTimer;
        private OpenVendingMachineSourceType _openVendingMachineSourceType;
        /// <summary>
        /// Starts already resolved, so the first chained step runs at once. Every purchase and
        /// every timed refresh is appended to this chain, so they run one at a time in tap or fire
        /// order.
        /// </summary>
        private Promise _pendingBuyPromise = (Promise)Promise.Resolved();
        /// <summary>
        /// Running totals for the close event. They are reset on each show and read once on hide.
        /// </summary>
        private VendingMachineAnalyticData vendingMachineAnalyticData = new VendingMachineAnalyticData();

        /// <summary>
        /// The setter pushes the state to the view: interaction is disabled whenever the count is
        /// above zero. Every increment needs a matching decrement. For example, an overlay plus an
        /// open popup gives 2, and closing only the popup leaves 1, so the view stays disabled.
        /// </summary>
        private int InteractionDisabilityCounter
        {
            get { return _interactionDisabilityCounter;}
            set
            {
                _interactionDisabilityCounter = value;
                MediatedView.InteractionDisabled = _interactionDisabilityCounter > 0;
            }
        }

        /// <summary>
        /// Set when a show starts in locked mode. After the camera returns to its default, it
        /// triggers the inventory button indication once and is then cleared.
        /// </summary>
        private bool _startedShowingInLockedMode;
        private int _interactionDisabilityCounter;
        /// <summary>
        /// Engagement retained for the whole time the machine is shown. It is released in the hide
        /// path's cleanup and nulled so the next show retains a fresh one.
        /// </summary>
        private string _mainEngagmentToken;

        /// <summary>
        /// Tiles from contents that report a new cop position, gathered from fallen-box opens and
        /// from bulk resolution on hide. The list is cleared on each show and dispatched only from
        /// ResolveAndApplyBuyRequests.
        /// </summary>
        private List<byte> _newPoliceToDispatch = new List<byte>();

        /// <summary>
        /// Wires the show and hide signals, the view's tap and animation callbacks, and the
        /// interaction-gating signals. It also puts the view in its closed box state when the
        /// feature is off or the machine is still locked.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();
            this.AddListener<ShowGatchaSignal, OpenVendingMachineSourceType>(StartShowing);
            this.AddListener<HideGatchaSignal>(ResolveUnopenedAndStartHiding);
            MediatedView.SetBunniesToUnlockAmount(VendingMachineModel.BunniesToUnlockAmount);

            // With the feature flag off or the machine locked, the view starts in Box state;
            // otherwise it keeps its current state.
            if (!FeatureFlagsModel.VendingMachine
                || !VendingMachineModel.IsGatchaUnlocked) {
                MediatedView.ViewState = VendingMachineViewState.Box;
            }

            MediatedView.OnHangingBoxTapped.AddListener(OnHangingBoxTapped);
            MediatedView.OnFallenBoxTapped.AddListener(OnFallenBoxTapped);
            MediatedView.OnBoxOpenAnimationFinishedSignal.AddListener(OnBoxOpenAnimationFinished);

            // OnRemove tests the same login flag, so the listener is only removed when it was
            // added.
            if (LoginContext.LoginResponse.IsAbleToClickOnVendingMachine) {
                BackPanelWorldObjectClickedSignal.AddListener(OnWorldObjectClick);
            }

            SetupDisablingSignals();
        }

        /// <summary>
        /// Each of the four opening signals bumps the counter and each matching closing signal
        /// lowers it. Correct gating relies on every opening signal being followed by its closing
        /// partner.
        /// </summary>
        private void SetupDisablingSignals()
        {
            Type[] disablingSignals = {
                typeof(SidePanelWillAppearSignal),
                typeof(OpenInventoryPanelSignal),
                typeof(OpenShopSignal),
                typeof(ShowPopupSignal),
            };

            foreach (var signal in disablingSignals) {
                AddListener(signal, () => InteractionDisabilityCounter++);
            }

            Type[] enablingSignals = {
                typeof(SidePanelWillDisappearSignal),
                typeof(InventoryDidDisappearSignal),
                typeof(ShopDidDisappearSignal),
                typeof(HidePopupSignal),
            };

            foreach (var signal in enablingSignals) {
                AddListener(signal, () => InteractionDisabilityCounter--);
            }
        }

        /// <summary>
        /// Detaches the view callbacks and the world-click listener added in OnRegister before base
        /// cleanup.
        /// </summary>
        public override void OnRemove()
        {
            MediatedView.OnHangingBoxTapped.RemoveListener(OnHangingBoxTapped);
            MediatedView.OnFallenBoxTapped.RemoveListener(OnFallenBoxTapped);
            MediatedView.OnBoxOpenAnimationFinishedSignal.RemoveListener(OnBoxOpenAnimationFinished);

            if (LoginContext.LoginResponse.IsAbleToClickOnVendingMachine) {
                BackPanelWorldObjectClickedSignal.RemoveListener(OnWorldObjectClick);
            }

            base.OnRemove();
        }

        /// <summary>
        /// Resets per-show state, fills the view from the model, hides dice and remote objects,
        /// starts the refresh timer and records open analytics. It then enters locked or unlocked
        /// mode. Any exception is logged and a hide signal is dispatched, so the hide path's
        /// cleanup still runs.
        /// </summary>
        private void StartShowing(OpenVendingMachineSourceType openVendingMachineSourceType)
        {
            try {
                // A token is only retained when none is held, so a second show without a hide does
                // not retain twice.
                if (String.IsNullOrEmpty(_mainEngagmentToken)) {
                    _mainEngagmentToken = PlayerEngagementService.RetainEngagement();
                }

                _isShown = true;
                // Forces the counter to zero, discarding counts left from before this show.
                InteractionDisabilityCounter = 0;
                _isCompleteSetShown = false;
                _openVendingMachineSourceType = openVendingMachineSourceType;
                MediatedView.IsFirstBoxState = VendingMachineModel.IsGatchaFirstBoxState;
                // Tiles collected during an earlier show are dropped here.
                _newPoliceToDispatch.Clear();

                MediatedView.FirstBoxStatePrice = VendingMachineModel.FirstBoxStatePrice;

                MediatedView.Initialize();
                MediatedView.SetHangingBoxes(GenerateBoxDefinitions(VendingMachineModel.MachineSlots));
                MediatedView.UpdateUnopenedBoxesCounter();
                this.GetSignal<DiceHideSignal>().Dispatch();

                this.GetSignal<SetRemoteObjectVisibilitySignal>().Dispatch(false);

                ScheduleTimedBoxesRefresh();

                vendingMachineAnalyticData.Reset();
                // Seconds left until the next refresh at open time, reported in the close event.
                vendingMachineAnalyticData.RefreshTimerOnOpen = (int)VendingMachineModel.TimeToNextRefresh.TotalSeconds;

                BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventVendingMachineOpened(_openVendingMachineSourceType));

                VendingMachineEnterAnimationStartedSignal.Dispatch();

                // Read before StartShowInLockedMode sets IsGatchaUnlocked to true, so this show
                // still takes the locked path.
                if (VendingMachineModel.IsGatchaUnlocked) {
                    StartShowInUnlockedMode();
                } else {
                    StartShowInLockedMode();
                }
            } catch (Exception e) {
                JellyLogger.Log(String.Format(SHOW_FLOW_EXCEPTION, e), LogLevelType.Exception);
                this.GetSignal<HideGatchaSignal>().Dispatch();
            }
        }

        /// <summary>
        /// One camera move straight to the second anchor with no explicit duration. The view
        /// switches to HighPoly and GatchaShownSignal fires only when the move finishes. The finish
        /// handler is attached with AddOnce before the move is dispatched so the event cannot be
        /// missed.
        /// </summary>
        private void StartShowInUnlockedMode()
        {
            GameCameraService.MoveCameraFinished.AddOnce(
                () => {
                    MediatedView.ViewState = VendingMachineViewState.HighPoly;
                    this.GetSignal<GatchaShownSignal>().Dispatch();
                }
            );

            MoveCameraData moveData = new MoveCameraData() {
                WorldPosition = MediatedView.SecondCameraWorldAnchor,
                LookAt = MediatedView.SecondCameraWorldLookAt
            };

            GameCameraService.MoveCameraToPosition.Dispatch(moveData);
            GameCameraService.AnimateCameraFOV.Dispatch(SECOND_ZOOMED_IN_CAMERA_FOV, null);

            MediatedView.SetCloseUpState(true);
        }

        /// <summary>
        /// Shows the machine in HighPoly at once, moves to the first anchor over 5 seconds and
        /// opens the container box. When that move finishes, it waits 1.9 seconds and starts the
        /// second leg. The model is marked unlocked so later shows take the single-move path.
        /// </summary>
        private void StartShowInLockedMode()
        {
            MediatedView.ViewState = VendingMachineViewState.HighPoly;

            GameCameraService.MoveCameraFinished.AddOnce(
                () => {
                    DelayedDispatcher.DelayedPromise(DELAY_TIME_TO_SECOND_CAMERA_POSITION)
                                     .Then(SetSecondCameraPosition);
                }
            );

            MoveCameraData moveData = new MoveCameraData() {
                WorldPosition = MediatedView.FirstCameraWorldAnchor,
                LookAt = MediatedView.FirstCameraWorldLookAt,
                Duration = ENTER_TIME_FOR_FIRST_CAMERA
            };

            GameCameraService.MoveCameraToPosition.Dispatch(moveData);
            GameCameraService.AnimateCameraFOV.Dispatch(FIRST_ZOOMED_IN_CAMERA_FOV, moveData.Duration);

            MediatedView.StartOpenVendingContainerBox();

            VendingMachineModel.IsGatchaUnlocked = true;

            _startedShowingInLockedMode = true;
        }

        /// <summary>
        /// Second locked-mode leg to the same anchor the unlocked path uses, over 4 seconds.
        /// GatchaShownSignal fires when it finishes.
        /// </summary>
        private void SetSecondCameraPosition()
        {
            MoveCameraData moveData = new MoveCameraData() {
                WorldPosition = MediatedView.SecondCameraWorldAnchor,
                LookAt = MediatedView.SecondCameraWorldLookAt,
                Duration = ENTER_TIME_FOR_SECOND_CAMERA
            };

            GameCameraService.MoveCameraFinished.AddOnce(() => {
                    this.GetSignal<GatchaShownSignal>().Dispatch();
                });

            GameCameraService.MoveCameraToPosition.Dispatch(moveData);
            GameCameraService.AnimateCameraFOV.Dispatch(SECOND_ZOOMED_IN_CAMERA_FOV, moveData.Duration);
        }

        /// <summary>
        /// Fires once after the model's remaining refresh time. The refresh is queued behind any
        /// pending purchases and runs under an overlay. The timer is rescheduled only inside the
        /// success step, so after a failed refresh no new timer exists until the next show.
        /// </summary>
        private void ScheduleTimedBoxesRefresh()
        {
            _refreshTimer = TimerRunner.FireTimer(
                (float)VendingMachineModel.TimeToNextRefresh.TotalSeconds,
                (timer) =>
                    {
                        // Held from the moment the timer fires until the Finally, which also
                        // covers the wait behind earlier purchases; the overlay adds and removes
                        // its own count.
                        InteractionDisabilityCounter++;
                        // Captured by the closures and assigned only when the refresh step
                        // actually runs; HideOverlay in the Finally reads whatever value it holds
                        // then.
                        string token = null;

                        _pendingBuyPromise = (Promise)_pendingBuyPromise.Then(
                            () =>
                                {
                                    token = ShowOverlay();
                                    return VendingMachineModel.RefreshBoxes();
                                })
                            .Then(
                                () =>
                                    {
                                        ScheduleTimedBoxesRefresh();
                                        // An empty or null slot list leaves the current hanging
                                        // boxes in place.
                                        if (!VendingMachineModel.MachineSlots.IsNullOrEmpty()) {
                                            MediatedView.SetHangingBoxes(
                                                GenerateBoxDefinitions(VendingMachineModel.MachineSlots));
                                        }
                                    })
                            .Catch(exception => {
                                    BkLoggingService.Log("Error refreshing machine " + exception, LogLevelType.Log);
                                })
                            .Finally(() => {
                                    InteractionDisabilityCounter--;
                                    HideOverlay(token);
                                });
                    },
                false);
        }

        /// <summary>
        /// Maps slots one-to-one to view definitions. A null slot yields a null entry so later
        /// slots keep their positions. A missing SkinVariation counts as 0. A Theme box whose theme
        /// is not available is changed to Generic on the slot data object itself. For example, a
        /// Theme box with variation 7 and theme 7 unavailable loads a Generic box model with
        /// variation 7.
        /// </summary>
        private List<VendingMachineBoxDefinition> GenerateBoxDefinitions(List<BaseGatchaData> gatchaDatas)
        {
            return gatchaDatas.Select(
                data => {
                    if (data == null) {
                        return null;
                    }

                    int skinVariation = data.SkinVariation ?? 0;

                    if (data.BoxType == GatchaBoxType.Theme
                        && !ThemeAssetsProvider.IsThemeAvailable(skinVariation)) {
                        data.BoxType = GatchaBoxType.Generic;
                    }

                    return new VendingMachineBoxDefinition() {
                        GatchaData = data,
                        BoxObject = ThemeAssetsLoader.LoadVendingMachineBox(data.BoxType, data.SkinVariation ?? 0),
                    };
                })
                              .ToList();
        }

        /// <summary>
        /// Marks the machine hidden and shows an overlay. It then waits up to
        /// PRE_EXIT_RESOLVE_TIMEOUT seconds for unopened purchases to be applied. The Finally runs
        /// the rest whether that wait succeeds, fails or times out: release engagement, drop state,
        /// reset the camera, stop the timer and report analytics.
        /// </summary>
        private void ResolveUnopenedAndStartHiding()
        {
            _isShown = false;
            string token = ShowOverlay();

            DelayedDispatcher.TimeoutPromise(ResolveAndApplyBuyRequests(), PRE_EXIT_RESOLVE_TIMEOUT)
                             .Finally(() => {
                                 if (!String.IsNullOrEmpty(_mainEngagmentToken)) {
                                     PlayerEngagementService.ReleaseEngagement(_mainEngagmentToken);
                                     _mainEngagmentToken = null;
                                 }
                                 HideOverlay(token);

                                 // Purchases still missing here after a timeout are dropped from
                                 // the map without being applied by this mediator.
                                 _boughtGatchas.Clear();
                                 MediatedView.ClearFallenBoxes();
                                 MediatedView.ViewState = VendingMachineViewState.LowPoly;

                                 this.GetSignal<SetRemoteObjectVisibilitySignal>().Dispatch(true);

                                 // Attached before the reset is dispatched so the finish callback
                                 // cannot be missed.
                                 GameCameraService.ResetCameraToDefaultFinished
                                                  .AddOnce(OnResetCameraToDefaultFinished);

                                 GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();

                                 // Stopping the timer prevents a refresh from firing while the
                                 // machine is hidden.
                                 if (_refreshTimer != null) {
                                     _refreshTimer.Stop();
                                     _refreshTimer = null;
                                 }

                                 BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventVendingMachineClosed(
                                                                         VendingMachineModel.VendingMachineId,
                                                                         _openVendingMachineSourceType,
                                                                         vendingMachineAnalyticData.AmountOfFreeBox,
                                                                         vendingMachineAnalyticData.TotalItemsBought,
                                                                         vendingMachineAnalyticData.TotalPriceGems,
                                                                         vendingMachineAnalyticData.RefreshTimerOnOpen,
                                                                         vendingMachineAnalyticData.AmountOfDiceUnlocked));

                                 MediatedView.SetCloseUpState(false);
                             });

        }

        /// <summary>
        /// Runs after the camera is back at its default. A show that began locked first asks the
        /// main panel to play the inventory button indication. GatchaHiddenSignal is dispatched in
        /// every case.
        /// </summary>
        private void OnResetCameraToDefaultFinished()
        {
            if(_startedShowingInLockedMode) {
                DisplayManager.UseDisplayer<IMainPanelDisplayer>(
                    this,
                    displayer => displayer.PlayInventoryButtonIndication());

                _startedShowingInLockedMode = false;
            }
            this.GetSignal<GatchaHiddenSignal>().Dispatch();
        }

        /// <summary>
        /// Waits for every purchase still in _boughtGatchas, that is, bought but never opened. Each
        /// is added to inventory and its tile collected, and keys and energy are summed into one
        /// delta applied in a single call. For example, one box of 5 keys and one of 10 energy give
        /// one ModifyResources with Keys 5 and Energy 10.
        /// </summary>
        private IPromise ResolveAndApplyBuyRequests()
        {
            return Promise<GatchaContentsData>.All(_boughtGatchas.Values).Then(datas => {
                BKResource modifiedResources = BKResource.Zero;

                foreach (var contents in datas) {
                    // The false flag differs from the true passed when a box is opened on screen.
                    VendingMachineModel.AddContentsToInventory(contents, false);
                    modifiedResources += GetGatchModifiedResources(contents);
                
                    if(contents.NewCopPosition != null) {
                        _newPoliceToDispatch.Add(contents.NewCopPosition.Value);
                    }
                }

                PlayerModel.ModifyResources(modifiedResources);

                // Police go out after the delay. The tiles include those collected from boxes
                // opened on screen during this show, since those are only gathered, not
                // dispatched, at open time.
                DelayedDispatcher.DelayedPromise(DELAY_BEFORE_POLICE_DISPATCH)
                                 .Then(
                                     () => {
                                         foreach (var tile in _newPoliceToDispatch) {
                                             DispatchPoliceToTileSignal.Dispatch(tile);
                                         }
                                     });

                // Fires immediately, before the delayed police dispatch.
                PlayerDataChangedSignal.Dispatch();

                return Promise.Resolved();
            });
        }

        /// <summary>
        /// Only Keys and Energy contents map to a player resource delta. Every other item type
        /// yields zero here and is handled through inventory.
        /// </summary>
        private BKResource GetGatchModifiedResources(GatchaContentsData gatchaContents)
        {
            switch (gatchaContents.ItemType) {
                case PurchaseItemType.Keys:
                    return new BKResource() { Keys = gatchaContents.Amount };
                case PurchaseItemType.Energy:
                    return new BKResource() { Energy = gatchaContents.Amount };
                default:
                    return BKResource.Zero;
            }
        }

        /// <summary>
        /// Ignores taps while the complete-set UI is open or at the fallen-box cap. If the player
        /// cannot afford the first-box price or the box's own price, it shows a critical
        /// out-of-gems popup. Otherwise it appends the purchase to the pending chain, so rapid taps
        /// buy in order.
        /// </summary>
        private void OnHangingBoxTapped(VendingMachineBox box, int index)
        {
            if (_isCompleteSetShown || MaxBoxesReached()) {
                return;
            }

            // While the model is in first-box state its special price replaces the box's price.
            // For example, a 30-gem box bought in that state is checked against
            // FirstBoxStatePrice.
            BKResource buyResource = (VendingMachineModel.IsGatchaFirstBoxState)
                                         ? VendingMachineModel.FirstBoxStatePrice
                                         : box.Definition.GatchaData.Price;
            bool canPlayerAffordResource = PlayerModel.CanPlayerAffordResource(buyResource);

            if (!canPlayerAffordResource) {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.OutOfGems, priority: PopupPriorityType.Critical));
                return;
            }

            // When earlier work is still running, an overlay covers the wait. It is hidden when
            // that earlier chain settles, not when this purchase does.
            if (_pendingBuyPromise.CurState == PromiseState.Pending) {
                string overlayToken = ShowOverlay();

                _pendingBuyPromise.Finally(() => HideOverlay(overlayToken));
            }

            _pendingBuyPromise = (Promise)_pendingBuyPromise.Then(
                () =>
                    {
                        // Theme boxes ask the provider to prioritize their theme's assets before
                        // the box drops.
                        if (box.Definition.GatchaData.BoxType == GatchaBoxType.Theme) {
                            ThemeData themeData = InventoryModel.InventoryData.GetThemeData(
                                box.Definition.GatchaData.SkinVariation.GetValueOrDefault());

                            ThemeAssetsProvider.PrioritizeThemes(new[] { themeData });
                        }

                        MediatedView.DropBox(box);
                        MediatedView.UpdateUnopenedBoxesCounter();

                        // Read before Buy so the analytics event carries the id held at purchase
                        // time.
                        string vendingMachineId = VendingMachineModel.VendingMachineId;
                        IPromise<GatchaContentsData> buyRequest = VendingMachineModel.Buy(box.Definition.GatchaData);
                        // Evaluated after Buy was issued. wasGatchasFree is true when the
                        // resulting price is zero.
                        BKResource price = (VendingMachineModel.IsGatchaFirstBoxState)
                                               ? VendingMachineModel.FirstBoxStatePrice
                                               : box.Definition.GatchaData.Price;
                        bool wasGatchasFree = price.IsZero;

                        // The view's first-box flag and price are refreshed from the model after
                        // the purchase call.
                        MediatedView.IsFirstBoxState = VendingMachineModel.IsGatchaFirstBoxState;
                        MediatedView.FirstBoxStatePrice = VendingMachineModel.FirstBoxStatePrice;
                        // Storing the promise under the buy token lets OnFallenBoxTapped and the
                        // hide path find it; a repeated token overwrites the earlier entry.
                        _boughtGatchas[box.Definition.GatchaData.BuyToken] = buyRequest;

                        // Avatar contents are queued for OnFallenBoxTapped. Gold boxes are
                        // reskinned with the won avatar's theme.
                        buyRequest.Then(
                            (contents) => {
                                if (contents.Avatar == null) {
                                    return;
                                }

                                if (!_avatarsIdToGatchaContentsData.ContainsKey(contents.AvatarId)) {
                                    _avatarsIdToGatchaContentsData[contents.AvatarId] =
                                        new Queue<GatchaContentsData>();
                                }

                                _avatarsIdToGatchaContentsData[contents.AvatarId].Enqueue(contents);

                                if (box.Definition.GatchaData.BoxType == GatchaBoxType.Gold) {
                                    int themeId = InventoryModel.InventoryData.GetAvatarTheme(contents.Avatar.AvatarId).ThemeId;

                                    ThemeUtils.ChangeSkin(
                                        box.gameObject,
                                        ThemeAssetsLoader.GetPlayerSkinData(themeId),
                                        Utils.ThemeStrategies.GatchaThemeLitStrategy.Instance);
                                }
                            });

                        buyRequest.Then(
                            (contents) => { 
                                HandleOnHangingBoxTappedAnalytic(vendingMachineId, box, contents, index, wasGatchasFree); 
                            });
                        
                        // Returning this promise makes the chain wait for the buy to resolve
                        // before the next queued step. Once the last hanging box has dropped, the
                        // rack is refilled from the model's slots.
                        return buyRequest.Then(
                            (contents) => {
                                if (MediatedView.HangingBoxesCount == 0) {
                                    MediatedView.SetHangingBoxes(
                                        GenerateBoxDefinitions(VendingMachineModel.MachineSlots));
                                }

                                return Promise.Resolved();
                            });
                    })
                .Catch(exception => {
                        BkLoggingService.Log("Error buying box " + exception, LogLevelType.Error);
                    }) as Promise;
        }

        /// <summary>
        /// Updates close totals and sends one get-box event. A box counts as free if the first-box
        /// price was zero or the box's own price is zero, and then reports 0 gems. For example, a
        /// 30-gem box bought in first-box state at price zero counts as free. Otherwise its premium
        /// currency is added to the gem total and the item count.
        /// </summary>
        private void HandleOnHangingBoxTappedAnalytic(string vendingMachineId, VendingMachineBox box,
                                                      GatchaContentsData contents, int index, bool isFree)
        {
            int priceGems = 0;

            if (contents.UnlockedDice != null) {
                vendingMachineAnalyticData.AmountOfDiceUnlocked++;
            }

            string boxSkinTheme = null;
            if (box.Definition.GatchaData.SkinVariation.HasValue) {
                boxSkinTheme = MainConfiguration.GetThemeName(box.Definition.GatchaData.SkinVariation.Value);
            }

            if (isFree || box.Definition.GatchaData.Price.IsZero) {
                vendingMachineAnalyticData.AmountOfFreeBox++;
            } else {
                priceGems = box.Definition.GatchaData.Price.PremiumCurrency;
                vendingMachineAnalyticData.TotalPriceGems += priceGems;
                vendingMachineAnalyticData.TotalItemsBought += 1;
            }

            BKAnalyticsAvatarData avatarAnalyticData = null;
            if (contents.Avatar != null) {
                avatarAnalyticData = new BKAnalyticsAvatarData(InventoryModel.InventoryData, contents.Avatar);
            }

            // Non-utility boxes are reported as Avatar items with amount 0; utility boxes report
            // the actual item type and amount.
            PurchaseItemType purchaseItemType = PurchaseItemType.Avatar;
            int purchaseItemPurchaseAmount = 0;
            if(box.Definition.GatchaData.BoxType == GatchaBoxType.Utility) {
                purchaseItemType = contents.ItemType;
                purchaseItemPurchaseAmount = contents.Amount;
            }

            BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventVendingMachineGetBox(
                                                    vendingMachineId,
                                                    box.Definition.GatchaData.BoxType,
                                                    box.Definition.GatchaData.IsPersonalized,
                                                    boxSkinTheme,
                                                    box.OriginalSlot,
                                                    priceGems,
                                                    (int)VendingMachineModel.TimeToNextRefresh.TotalSeconds,
                                                    purchaseItemType,
                                                    purchaseItemPurchaseAmount,
                                                    avatarAnalyticData));
        }

        private bool MaxBoxesReached()
        {
            return MediatedView.CurrentFallenBoxesAmount >= MAX_AMOUNT_OF_FALLEN_BOXES;
        }

        /// <summary>
        /// Forwards only clicks whose raycast hit belongs to this view.
        /// </summary>
        private void OnWorldObjectClick(RaycastHit hit)
        {
            if (MediatedView.IsRaycastHitMine(hit)) {
                OnViewClicked();
            }
        }

        /// <summary>
        /// Opens the machine from a world click only when it is unlocked, the player is not already
        /// engaged and the board is the player's own. A separate engagement is held while boxes
        /// refresh. On success it is released at the next hide; on failure it is released at once.
        /// </summary>
        private void OnViewClicked()
        {
            if (VendingMachineModel.IsGatchaUnlocked
                && !PlayerEngagementService.IsPlayerEngaged
                && BoardModel.IsOwnBoard) {
                string busyToken = PlayerEngagementService.RetainEngagement();

                VendingMachineModel.RefreshBoxes()
                                   .Then(
                                       () => {
                                           this.GetSignal<ShowGatchaSignal>().Dispatch(
                                               OpenVendingMachineSourceType.Menu);
                                           RegisterTheReleaseOfToken(busyToken);
                                       })
                                   .Catch(
                                       e => {
                                           BkLoggingService.Log(
                                               FAILED_RETREIVE_GOTCHAS + e,
                                               LogLevelType.Error);
                                           PlayerEngagementService.ReleaseEngagement(busyToken);
                                       });
            }
        }

        /// <summary>
        /// Released on the next HideGatchaSignal dispatch; AddOnce detaches the handler after that
        /// single call.
        /// </summary>
        private void RegisterTheReleaseOfToken(string token)
        {
            this.GetSignal<HideGatchaSignal>().AddOnce(
                () => {
                    PlayerEngagementService.ReleaseEngagement(token);
                });
        }

        /// <summary>
        /// Opens a fallen box whose purchase is stored under its buy token. It disables the
        /// inventory button and view interaction, waits for the buy and, for non-utility boxes, for
        /// the avatar's theme assets. Then it plays the open sequence, credits resources and adds
        /// contents to inventory. The Finally re-enables both and drops the stored purchase
        /// whatever the outcome.
        /// </summary>
        private void OnFallenBoxTapped(VendingMachineBox box)
        {
            if (_isCompleteSetShown) {
                return;
            }

            string buyToken = box.Definition.GatchaData.BuyToken;

            // A box with no stored purchase is logged and left untouched.
            if (!_boughtGatchas.ContainsKey(buyToken)) {
                BkLoggingService.Log(String.Format(BOX_NOT_FOUND_ERROR, buyToken), LogLevelType.Error);
                return;
            }

            DisplayManager.UseDisplayer<IMainPanelDisplayer>(
                this, displayer => displayer.DisableEnableInventoryButton(false));

            InteractionDisabilityCounter++;
            // Utility contents pass through unchanged; others wait until the avatar's theme is
            // ready before the sequence starts.
            _boughtGatchas[buyToken].Then(
                                        (data) => {
                                            if (data.GatchaData.BoxType == GatchaBoxType.Utility) {
                                                return Promise<GatchaContentsData>.Resolved(data);
                                            }
                                            int themeId = InventoryModel.InventoryData.GetAvatarTheme(data.AvatarId).ThemeId;
                                            return ThemeAssetsProvider.GetThemeReadyPromise(themeId).Then(() => Promise<GatchaContentsData>.Resolved(data));
                                        })
                                    .Then(
                contents => {
                    GameObject contentPrefab = null;
                    GameObject avatarPrefab = null;
                    bool displayInStars = false;
                    bool unlockedDice = false;
                    VendingMachineCompleteSetData completeSetPrefab = null;

                    Sprite logoSprite = null;

                    if (contents.Avatar != null) {
                        // Replaces the resolved contents with the oldest queued contents for the
                        // same avatar id.
                        contents = _avatarsIdToGatchaContentsData[contents.AvatarId].Dequeue();

                        // avatarPrefab uses the type from the contents, while contentPrefab uses
                        // the avatar type recorded in inventory, so the two can differ.
                        avatarPrefab = AvatarsResourceProvider.GetAvatar(
                            contents.AvatarId,
                            contents.AvatarType,
                            AvatarSizeType.Big,
                            isForGatcha: true);

                        AvatarData avatarData = InventoryModel.InventoryData.GetAvatarById(contents.AvatarId);

                        contentPrefab = AvatarsResourceProvider.GetAvatar(
                            avatarData.AvatarId,
                            (BoardKings.Player.AvatarType)avatarData.AvatarType,
                            AvatarSizeType.Big,
                            isForGatcha: true);

                        // Stars are shown for an avatar collected more than once.
                        displayInStars = contents.Avatar.TimesCollected > 1;

                        if (contents.UnlockedDice != null) {
                            unlockedDice = true;

                            completeSetPrefab = new VendingMachineCompleteSetData() {
                                AvatarId = contents.AvatarId,
                                AvatarTheme = InventoryModel.InventoryData.GetAvatarTheme(contents.AvatarId).ThemeId,
                            };
                        }

                        logoSprite = TryGetLogoSprite(InventoryModel.InventoryData.GetAvatarTheme(contents.AvatarId).ThemeId);
                    }

                    IPromise sequencePromise = MediatedView.StartOpenBoxSequence(
                        box,
                        contentPrefab,
                        avatarPrefab,
                        contents,
                        logoSprite,
                        displayInStars,
                        completeSetPrefab);

                    OpenBoxAnimationStartedSignal.Dispatch();
                    MediatedView.UpdateUnopenedBoxesCounter();

                    // Resources and the cop tile are applied only after the view's open sequence
                    // resolves.
                    sequencePromise.Then(() => {
                        this.PlayerModel.ModifyResources(GetGatchModifiedResources(contents));
                        this.PlayerDataChangedSignal.Dispatch();
                        if (contents.NewCopPosition != null) {
                            _newPoliceToDispatch.Add(contents.NewCopPosition.Value);
                        }
                    });

                    // For contents that unlock dice, the returned promise resolves only after the
                    // view signals the set unlock, the inventory animation plays and the
                    // complete-set UI closes. The Finally waits for all of that.
                    if (unlockedDice) {
                        int diceId = contents.UnlockedDice.Value;

                        Promise completeSetPromise = new Promise();

                        MediatedView.CompletSetUnlockAvatarSignal.AddOnce(
                            () => {
                                VendingMachineModel.AddContentsToInventory(contents, true);
                                DisplayManager.UseDisplayer<IInventoryDisplayer>(
                                    this,
                                    (displayer) => {
                                        displayer.RefreshInventory();
                                        displayer.ShowInventoryCompleteSetAnimation(diceId)
                                                 .Then(
                                                     () => {
                                                         StartCompleteSet(diceId)
                                                             .Then(
                                                                 () => {
                                                                     completeSetPromise.Resolve();
                                                                 });
                                                     });
                                    });
                            });

                        return completeSetPromise;
                    }
                    else {
                        // Without a dice unlock, contents are added to inventory as soon as the
                        // open sequence completes.
                        return sequencePromise
                            .Then(
                                () => {
                                    VendingMachineModel.AddContentsToInventory(contents, true);
                                });
                    }
                })
                                    .Catch(
                                        exception => {
                                            BkLoggingService.Log(
                                                "Exception was thrown opening box " + exception,
                                                LogLevelType.Exception);
                                            // On any failure in the chain the fallen box is
                                            // destroyed; the Finally still removes its buy token.
                                            MediatedView.DestroyFallenBox(box);
                                        })
                                    .Finally(
                                        () => {
                                            DisplayManager.UseDisplayer<IMainPanelDisplayer>(this, displayer => displayer.DisableEnableInventoryButton(true));
                                            InteractionDisabilityCounter--;
                                            _boughtGatchas.Remove(buyToken);

                                            // Dispatched only when no complete-set UI is showing
                                            // at the moment this settles.
                                            if (!_isCompleteSetShown) {
                                                OpenBoxAnimationFinishedSignal.Dispatch();
                                            }
                                        });
        }

        /// <summary>
        /// Returns null when the theme's assets are not available, so no logo is shown.
        /// </summary>
        private Sprite TryGetLogoSprite(int themeId)
        {
            Sprite logoSprite = null;

            if (ThemeAssetsProvider.IsThemeAvailable(themeId)) {
                logoSprite = ThemeAssetsLoader.LoadInventoryBox(themeId).Logo;
            }

            return logoSprite;
        }

        /// <summary>
        /// Announces the completed set, blocks both tap handlers and raises the counter by two; the
        /// close handler lowers it by one. The dice skin and name are applied to the view before
        /// its animation starts. The returned promise resolves when CompleteSetClosedSignal fires.
        /// </summary>
        private IPromise StartCompleteSet(int unlockedDice)
        {
            Promise completeSetPromise = new Promise();
            ShowCompleteSetSignal.Dispatch(unlockedDice);
            _isCompleteSetShown = true;
            InteractionDisabilityCounter += 2;

            // The close handler resets the view, hides the inventory, announces the end of the box
            // animation and resolves the promise.
            CompleteSetClosedSignal.AddOnce(
                () => {
                    InteractionDisabilityCounter--;
                    _isCompleteSetShown = false;
                    MediatedView.OnCompleteSetUIClosed();
                        
                    DisplayManager.UseDisplayer<IInventoryDisplayer>(
                        this,
                        (displayer) => {
                            displayer.Hide(false);
                        });

                    OpenBoxAnimationFinishedSignal.Dispatch();
                    completeSetPromise.Resolve();
                    
                });

            int themeSkinId = InventoryModel.InventoryData.GetDiceTheme(unlockedDice).ThemeId;
            string diceName = InventoryModel.InventoryData.GetDiceName(unlockedDice);
            IDiceSkinAssets skinAssets = ThemeAssetsLoader.GetDiceSkinData(themeSkinId, unlockedDice);

            MediatedView.ApplyCompleteSetDiceSkin(skinAssets, diceName);
            MediatedView.StartCompletSetAnimation();

            return completeSetPromise;
        }

        /// <summary>
        /// Refreshes the countdown text from the model's remaining refresh time on every call.
        /// </summary>
        private void Update()
        {
            MediatedView.UpdateTickerText(VendingMachineModel.TimeToNextRefresh);
        }

        /// <summary>
        /// Each overlay adds one count that HideOverlay removes, so calls must be paired with the
        /// same token.
        /// </summary>
        private string ShowOverlay()
        {
            InteractionDisabilityCounter++;
            string overlayToken;
            OverlayManager.Show(OverlayType.Transparent, out overlayToken);
            return overlayToken;
        }

        private void HideOverlay(string token)
        {
            InteractionDisabilityCounter--;
            OverlayManager.Hide(token);
        }

        /// <summary>
        /// When a box yields the player's current avatar id with a different type or size, the
        /// player adopts the new values and an appearance change is announced. Only the changed old
        /// values go into the analytics event. For example, same id and size but a new type gives
        /// oldAvatarType set and oldAvatarSize null.
        /// </summary>
        private void OnBoxOpenAnimationFinished(GatchaContentsData gatchaContentsData)
        {
            if (gatchaContentsData.Avatar != null
                && gatchaContentsData.AvatarId == PlayerModel.AvatarId
                && (gatchaContentsData.AvatarType != PlayerModel.AvatarType
                    || gatchaContentsData.AvatarSize != PlayerModel.AvatarSize)) {

                AvatarType? oldAvatarType = gatchaContentsData.AvatarType != PlayerModel.AvatarType ? (AvatarType?)PlayerModel.AvatarType : null;
                AvatarSizeType? oldAvatarSize = gatchaContentsData.AvatarSize != PlayerModel.AvatarSize ? (AvatarSizeType?)PlayerModel.AvatarSize : null;

                PlayerModel.AvatarType = gatchaContentsData.AvatarType;
                PlayerModel.AvatarSize = gatchaContentsData.AvatarSize;

                ChangeAppearanceSignal.Dispatch();

                BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventAppearanceChange(
                    null,
                    null,
                    null,
                    oldAvatarType,
                    oldAvatarSize,
                    null,
                    null,
                    ChangeAppearanceSourceType.AvatarCollect));
            }
        }

        /// <summary>
        /// Running OnRemove on destroy detaches the view and world-click listeners.
        /// </summary>
        private void OnDestroy()
        {
            OnRemove();
        }
    }
}
