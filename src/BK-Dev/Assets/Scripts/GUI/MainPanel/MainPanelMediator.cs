/*
 * Drives the main HUD panel by reacting to game signals (board loads, transitions, cutscenes,
 * parties, jail, gatcha, steal, login) and to clicks on the view's buttons, and by telling
 * MainPanelView which top and bottom elements, timer and currency displays to show. From the
 * board-ownership, train, jail and transition flags it picks an engage-button state (local roll,
 * transition, mingle or invisible) and dispatches it through EngageButtonService. It keeps the
 * last state in _currentEngageButtonState so later energy changes can be pushed into it.
 * Visibility requests that arrive during a cutscene are held in _nextVisibilityContext and
 * replayed when the cutscene ends. Each dice throw holds a player-engagement token until its throw
 * status resolves or a 15-second timeout fires.
 */
using BoardKings.EngageButton;
using BoardKings.Cutscenes.Signals;
using BoardKings.Game.FeatureFlags;
using BoardKings.Gatcha;
using BoardKings.LayoutTransition.Signals;
using BoardKings.MissionPanel.Signals;
using BoardKings.Tutorial;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Board.Services;
using BoardKings.Board.Signals;
using BoardKings.Dice;
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.Effects;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.EngageButton;
using BoardKings.GUI.InventoryPanel;
using BoardKings.GUI.InventoryPanel.Data;
using BoardKings.GUI.InventoryPanel.Signals;
using BoardKings.GUI.MainMenu.Signals;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.GUI.SidePanel;
using BoardKings.GUI.Signals;
using BoardKings.GUI.UICanvas;
using BoardKings.Gatcha.Signals;
using BoardKings.HyperPower.Signals;
using BoardKings.Inventory.Signals;
using BoardKings.Landmarks;
using BoardKings.Landmarks.Data;
using BoardKings.Landmarks.Signals;
using BoardKings.MiniGames.EngageButton;
using BoardKings.MissonQuest;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Services;
using BoardKings.GameCamera;
using BoardKings.Utils.DelayDispatch;
using MideRel.Logs;
using BoardKings.Logs;
using BoardKings.Game.Communication;
using BoardKings.Building;
using RSG;
using UnityEngine;
using BoardKings.Utils.GUI;
using BoardKings.FriendConnector.Signals;
using BoardKings.Game.Signals;
using BK.FriendConnector;
using BoardKings.TrainSystem;
using BoardKings.PartyMode.Signals;
using System.Collections.Generic;
using System.Linq;
using BoardKings.MissonQuest.Signals;
using BoardKings.Analytics.Events.Landmarks;
using BoardKings.Dice.Communication;
using BoardKings.Avatars;
using MideRel.Extensions;
using BoardKings.Steal.Signals;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.MainPanel
{
    /// <summary>
    /// Mediator for MainPanelView that also acts as the IMainPanelDisplayer registered with
    /// DisplayManager, so other code can reach the panel through that interface.
    /// </summary>
    public class MainPanelMediator : Mediator, IMainPanelDisplayer
    {
        /// <summary>
        /// Logged at error level when a throw's press promise has not resolved by the time the
        /// timeout ends it.
        /// </summary>
        private const string THROW_DICE_TIMEOUT = "Throw dice has timed out";

        /// <summary>
        /// Upper bound, in seconds, on how long ThrowDice keeps the engagement token when no throw
        /// status resolves the press promise.
        /// </summary>
        private const float ROLL_PROMISE_TIMEOUT_DURATION = 15f;

        /// <summary>
        /// Last state dispatched to the engage button, or null before the first dispatch; energy
        /// updates only reach it while it is a LocalBoardEngageButtonState.
        /// </summary>
        private IEngageButtonState _currentEngageButtonState = null;
        /// <summary>
        /// Avatar id whose sprite was last requested for the inventory icon; null until the first
        /// UpdateInventoryIcon call, so that call always loads a sprite.
        /// </summary>
        private int? _currentAvatarId = null;

        /// <summary>
        /// Set by DisableEnableInventoryButton; while true, clicks on both the inventory and the
        /// landmarks buttons are ignored.
        /// </summary>
        private bool _inventoryDisabled = false;
        /// <summary>
        /// Set to true by a login response with a non-null ShowFriendIcon and back to false when
        /// PlayHideFriendsBadge finishes; passed to the view every time the bottom buttons are
        /// toggled.
        /// </summary>
        private bool _showFriendIcon = false;

        /// <summary>
        /// While false, HandleEngageButtonSate returns at once, so board loads and transition ends
        /// do not bring the engage button back until something sets this to true again.
        /// </summary>
        private bool _engageButtonVisible = true;

        /// <summary>
        /// Last requested top and bottom visibility; cutscene start snapshots these so the layout
        /// can be restored afterwards. _bottomButtonsOn is also false when a show request was
        /// refused during the tutorial.
        /// </summary>
        private bool _topButtonsOn = true;
        private bool _bottomButtonsOn = false;
        /// <summary>
        /// While true, SetMainUIVisibilitySignal requests are stored instead of applied.
        /// </summary>
        private bool _isCutscenePlaying = false;

        /// <summary>
        /// One shared invisible-state instance, dispatched whenever the engage button must be
        /// hidden.
        /// </summary>
        private InvisibleEngageButtonState _invisibleState = new InvisibleEngageButtonState();

        /// <summary>
        /// Latest complete visibility request that arrived during a cutscene. OnCutsceneEnded
        /// replays it in preference to the snapshot flags below, and a directly applied request
        /// clears it.
        /// </summary>
        private SetMainUIVisibilitySignalContext _nextVisibilityContext;
        /// <summary>
        /// Snapshot of _bottomButtonsOn and _topButtonsOn taken when a cutscene begins.
        /// </summary>
        private bool _bottomButtonsPreviouslyShown;
        private bool _topButtonsPreviouslyShown;

        #region Injections

        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public IResourcesModel ResourcesModel { get; private set; }

        [Inject] public IAvatarsResourceProvider AvatarsResourceProvider { get; private set; }
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public LoginSettings.ILoginSettingsModel LoginSettingsModel { get; private set; }
        [Inject] public IDisplayManager DisplayManager { get; private set; }
        [Inject] public IFeatureFlagsModel FeatureFlagsModel { get; private set; }
        [Inject] public ITrainSystemService TrainSystemService { get; private set; }
        [Inject] public IMainUICanvas MainUICanvas { get; private set; }
        [Inject] public IEngageButtonService EngageButtonService { get; private set; }
        [Inject] public IPlayerEngagementService PlayerEngagementService { get; private set; }
        [Inject] public ILandmarkService LandmarkService { get; private set; }
        [Inject] public global::Utils.GUI.ICanvasScreenManager CanvasScreenManager { get; private set; }
        [Inject] public ILayoutProvider LayoutProvider { get; private set; }

        [Inject] public BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }
        [Inject] public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }
        [Inject] public MovePlayerFinishedSignal MovePlayerFinishedSignal { get; private set; }
        [Inject] public AttackMovePlayerFinishedSignal AttackMovePlayerFinishedSignal { get; private set; }
        [Inject] public TransitionMovePlayerFinishedSignal TransitionMovePlayerFinishedSignal { get; private set; }
        [Inject] public RequestThrowDiceSignal RequestThrowDiceSignal { get; private set; }
        [Inject] public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }
        [Inject] public ToggleAdminPanelSignal ToggleAdminPanelSignal { get; private set; }
        [Inject] public RequestAttackDiceThrowSignal RequestAttackDiceThrowSignal { get; private set; }
        [Inject] public RequestTransitionDiceThrowSignal RequestTransitionDiceThrowSignal { get; private set; }
        [Inject] public JailPlayerSignal JailPlayerSignal { get; private set; }
        [Inject] public UnJailPlayerToHomeSignal UnJailPlayerToHomeSignal { get; private set; }
        [Inject] public JailPlayerInstantSignal JailPlayerInstantSignal { get; private set; }
        [Inject] public OpenShopSignal OpenShopSignal { get; private set; }
        [Inject] public OpenInventoryPanelSignal OpenInventoryPanelSignal { get; private set; }
        [Inject] public OpenMissionPanelSignal OpenMissionPanelSignal { get; private set; }
        [Inject] public ShowGatchaSignal ShowGatchaSignal { get; private set; }
        [Inject] public GatchaFullyShownSignal GatchaFullyShownSignal { get; private set; }
        [Inject] public GatchaFullyHiddenSignal GatchaFullyHiddenSignal { get; private set; }
        [Inject] public InventoryDataChangedSignal InventoryDataChangedSignal { get; private set; }
        [Inject] public StartStealFlowSignal StartStealFlowSignal { get; private set; }
        [Inject] public StealFlowEndedSignal StealFlowEndedSignal { get; private set; }
        [Inject] public MainPanelView MediatedMainPanelView { get; private set; }
        [Inject] public ThrowDiceStatusSignal ThrowDiceStatusSignal { get; private set; }
        [Inject] public ResponseLoginSuccessSignal ResponseLoginSuccessSignal { get; set; }
        [Inject] public ShowMainMenuSignal ShowMainMenuSignal { get; private set; }
        [Inject] public CurrentFriendsBadgeChangedSignal CurrentFriendsBadgeChangedSignal { get; private set; }
        [Inject] public TransitionHasBegunSignal TransitionHasBegunSignal { get; private set; }
        [Inject] public TransitionHasEndedSignal TransitionHasEndedSignal { get; private set; }
        [Inject] public CutsceneHasStartPlayingSignal CutsceneHasStartPlayingSignal { get; private set; }
        [Inject] public CutsceneHasEndedSignal CutsceneHasEndedSignal { get; private set; }
        [Inject] public MissionQuestEndedSuccessfullySignal MissionQuestEndedSuccessfullySignal { get; private set; }

        [Inject] public ILocalPlayerService LocalPlayerService { get; private set; }
        [Inject] public IUIElementAnimationService UIElementAnimator { get; private set; }
        [Inject] public BoardKings.GUI.Overlay.IOverlayManager OverlayManager { get; private set; }
        [Inject] public ITutorialModel TutorialModel { get; private set; }
        [Inject] public IRootCameraController RootCameraController { get; private set; }
        [Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject] public IBKLoggingService BKLoggingService { get; private set; }
        [Inject] public IHyperPowerService HyperPowerService { get; private set; }
        [Inject] public IEnergyModel EnergyModel { get; private set; }
        [Inject] public IPlatformersService PlatformersService { get; private set; }
        [Inject] public IMissionStateModel MissionStateModel { get; private set; }
        [Inject] public PartyAboutToStartSignal PartyAboutToStartSignal { get; private set; }
        [Inject] public PartyEndedSignal PartyEndedSignal { get; private set; }
        [Inject] public OpenLandmarkBarSignal OpenLandmarkBarSignal { get; private set; }
        [Inject] public LandmarksButtonUnlockedSignal LandmarksButtonUnlockedSignal { get; private set; }
        [Inject] public PlayerResourcesModifiedSignal PlayerResourcesModifiedSignal { get; private set; }
        [Inject] public OpenUIPanelSignal OpenUIPanelSignal { get; private set; }
        [Inject] public HyperPowerStartSignal HyperPowerStartSignal { get; private set; }
        [Inject] public PlayerResourcesVisualUpdateSignal PlayerResourcesVisualUpdateSignal { get; private set; }

        /// <summary>
        /// Forwards the view's promise unchanged.
        /// </summary>
        public RSG.IPromise PopulationResourceUpdated => MediatedMainPanelView.PopulationResourceUpdated;

        #endregion

        #region Private methods

        /// <summary>
        /// Runs once injection is complete: registers this mediator as the IMainPanelDisplayer and
        /// scales the currency widget once for the current screen shape.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            DisplayManager.RegisterDisplayer<IMainPanelDisplayer>(this);
            RescaleCurrencyGameObject();
        }

        /// <summary>
        /// Subscribes to the game signals and to the view's button events; the handlers stay
        /// attached until OnRemove.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();

            BoardDataLoadedSignal.AddListener(OnBoardLoaded);

            PlayerDataChangedSignal.AddListener(SyncAll);

            PlayerResourcesModifiedSignal.AddListener(OnResourcesUpdated);
            PlayerResourcesVisualUpdateSignal.AddListener(OnResourcesDeltaUpdated);

            ShowGatchaSignal.AddListener(OnShowGatchaMachine);
            GatchaFullyShownSignal.AddListener(OnGatchaShown);

            TransitionHasBegunSignal.AddListener(OnTransitionStarted);
            TransitionHasEndedSignal.AddListener(OnTransitionEnded);

            StartStealFlowSignal.AddListener(OnStealStarted);

            SetMainUIVisibilitySignal.AddListener(SetUIVisibility);

            InventoryDataChangedSignal.AddListener(UpdateInventoryIcon);

            ResponseLoginSuccessSignal.AddListener(OnSuccessfulLogin);

            LandmarksButtonUnlockedSignal.AddListener(OnLandmarksUnlocked);

            MediatedMainPanelView.SecretButtonClicked.AddListener(ToggleAdminPanel);
            MediatedMainPanelView.OpenShopButtonClicked.AddListener(OpenShop);
            MediatedMainPanelView.OpenInventoryButtonClicked.AddListener(ShowInventoryPanel);
            MediatedMainPanelView.OpenQuestMenuButtonClicked.AddListener(OpenQuestMenuPanel);
            MediatedMainPanelView.OpenLandmarksButtonClicked.AddListener(ShowLandmarksPanel);
            MediatedMainPanelView.ProgressBarClicked.AddListener(OnProgressBarPressed);

            // ToggleAdminPanel also checks NoAdmin on every click, so the flag is enforced in both
            // places.
            MediatedMainPanelView.AdminOpenable = !FeatureFlagsModel.NoAdmin;

            JailPlayerSignal.AddListener(OnJailPlayer);
            JailPlayerInstantSignal.AddListener(OnJailPlayerInstant);
            UnJailPlayerToHomeSignal.AddListener(OnJailPlayerRelease);

            CutsceneHasStartPlayingSignal.AddListener(OnCutsceneBegan);
            CutsceneHasEndedSignal.AddListener(OnCutsceneEnded);

            PartyAboutToStartSignal.AddListener(OnPartyStarting);
            PartyEndedSignal.AddListener(OnPartyEnded);

            HyperPowerStartSignal.AddListener(SyncEnergy);
            EnergyModel.EnergySettingsUpdatedSignal.AddListener(SyncEnergy);

            PlatformersService.ServiceStartedSignal.AddListener(OnMissionQuestStateChanged);
            MissionQuestEndedSuccessfullySignal.AddListener(OnMissionQuestStateChanged);
        }

        public void ShowAll()
        {
            ShowHideAll(true);
        }

        public void HideAll()
        {
            ShowHideAll(false);
        }

        public void SetTimerActive(bool isActive)
        {
            MediatedMainPanelView.ShowHideTimer(isActive);
        }

        /// <summary>
        /// Returns early when the avatar has not changed. The id is recorded even when no sprite
        /// comes back, so a missing sprite is not requested again for the same avatar.
        /// </summary>
        public void UpdateInventoryIcon()
        {
            if (_currentAvatarId.HasValue && _currentAvatarId.Value == PlayerModel.AvatarId)
            {
                return;
            }

            var sprite = AvatarsResourceProvider.GetFlatAvatarSprite(PlayerModel.AvatarId);

            if (sprite != null)
            {
                MediatedMainPanelView.SetInventoryIcon(sprite);
            }

            _currentAvatarId = PlayerModel.AvatarId;
        }

        /// <summary>
        /// Scales the currency widget only on screens whose aspect ratio is at or below
        /// MaxCameraNoScaleRatio; wider screens are left unscaled.
        /// </summary>
        private void RescaleCurrencyGameObject()
        {
            float aspectRatio = RootCameraController.GetCameraAspectRatio();

            if (aspectRatio <= RootCameraController.MaxCameraNoScaleRatio)
            {
                // Example: aspect 0.5, max 0.75 and golden ratio 0.5625 give 0.5 / 0.75 / 0.5625 ≈
                // 1.185.
                float normalizedRatio = aspectRatio / RootCameraController.MaxCameraNoScaleRatio / CanvasScreenManager.GoldenAspectRatio;

                MediatedMainPanelView.RescaleCurrencyGameObject(normalizedRatio);
            }
        }

        /// <summary>
        /// Ignores partial requests: both ShowBottomUI and ShowTopUI must have values.
        /// </summary>
        private void SetUIVisibility(SetMainUIVisibilitySignalContext signalContext)
        {
            if (!signalContext.ShowBottomUI.HasValue
                || !signalContext.ShowTopUI.HasValue)
            {
                return;
            }

            // During a cutscene only the newest request is kept; earlier stored requests are
            // overwritten.
            if (_isCutscenePlaying)
            {
                _nextVisibilityContext = signalContext;
                return;
            }

            // Cleared here so that a stale stored request is not replayed after a later cutscene.
            _nextVisibilityContext = null;

            SetUIVisibility(signalContext.ShowBottomUI.Value, signalContext.ShowTopUI.Value);
        }

        /// <summary>
        /// showBottomUI drives the bottom buttons, the timer and the engage button together. When
        /// shown, ShowHideAll runs first and the engage-button state is then recomputed as a
        /// non-reload. When hidden, the invisible state is dispatched before ShowHideAll(false, …,
        /// false), which makes the view save its state before hiding.
        /// </summary>
        private void SetUIVisibility(bool showBottomUI, bool showTopUI)
        {
            _engageButtonVisible = showBottomUI;

            if (_engageButtonVisible)
            {
                ShowHideAll(true, showTopUI, false);
                HandleEngageButtonSate(false);
            }
            else
            {
                var invisibleState = _invisibleState;

                EngageButtonService.EngageButtonChangeStateSignal.Dispatch(invisibleState);

                _currentEngageButtonState = invisibleState;
                ShowHideAll(false, showTopUI, false);
            }
        }

        /// <summary>
        /// The view's SaveState is called only when hiding with affectState false, which is the
        /// SetUIVisibility path. HideAll keeps the default showTopButtons = true, so it hides the
        /// bottom buttons and timer but shows the top UI. The timer appears only when showing on
        /// the player's own board.
        /// </summary>
        private void ShowHideAll(bool show, bool showTopButtons = true, bool affectState = true)
        {
            if (!show && !affectState)
            {
                MediatedMainPanelView.SaveState();
            }

            ShowHideBottomButtons(show);
            ShowHideTopUI(showTopButtons);
            MediatedMainPanelView.ShowHideTimer(show && BoardModel.IsOwnBoard);
        }

        private void ShowHideTopUI(bool showTopButtons)
        {
            _topButtonsOn = showTopButtons;

            // The add-gold bar stays hidden while the tutorial is in progress, even when the top
            // UI is shown.
            var showAddGoldBar = TutorialModel.IsTutorialInProgress == false && showTopButtons;
            MediatedMainPanelView.ShowHideTopUI(showTopButtons, showAddGoldBar);
        }


        /// <summary>
        /// Reapplies the current bottom-button flag so the view gets the latest IsMissionOnGoing
        /// when the platformers service starts or a mission quest ends.
        /// </summary>
        private void OnMissionQuestStateChanged()
        {
            ShowHideBottomButtons(_bottomButtonsOn);
        }

        /// <summary>
        /// During the tutorial a show request is refused: the flag is recorded as false and the
        /// view is not called, so later reapplications keep the buttons hidden.
        /// </summary>
        public void ShowHideBottomButtons(bool show)
        {
            if (PlayerModel.IsOnTutorial && show)
            {
                _bottomButtonsOn = false;
                return;
            }
            _bottomButtonsOn = show;
            MediatedMainPanelView.ShowHideBottomButtons(
                show,
                _showFriendIcon,
                MissionStateModel.IsMissionOnGoing);
        }

        public void ShowHideMenuButton(bool show)
        {
            MediatedMainPanelView.ShowHideMenuButton(show);
        }

        public void ShowHideStoreButton(bool show)
        {
            MediatedMainPanelView.ShowHideStoreButton(show);
        }

        public void ShowHideCurrencyDisplay(CurrencyDisplayType currencyDisplay, bool show)
        {
            MediatedMainPanelView.ShowHideCurrency(currencyDisplay, show);
        }

        /// <summary>
        /// A transition forces the engage button visible and recomputes its state from the current
        /// player flags; the menu button is hidden until the transition ends.
        /// </summary>
        private void OnTransitionStarted()
        {
            _engageButtonVisible = true;
            HandleEngageButtonSate(false);

            ShowHideMenuButton(false);
        }

        /// <summary>
        /// After the state is recomputed, the landmarks button gets the notification animation when
        /// at least one landmark is owned.
        /// </summary>
        private void OnTransitionEnded()
        {
            HandleEngageButtonSate(false);

            ShowHideMenuButton(true);

            var hasOwnedLandmarks = LandmarkService.NumberOfOwnedLandmarks > 0;

            if (hasOwnedLandmarks)
            {
                MediatedMainPanelView.SetLandmarksButtonActive(MainPanelView.InventoryIconAnimationType.Notification);
            }
        }

        /// <summary>
        /// A party hides the bottom UI but keeps the top UI, hides the progress-bar currency and
        /// disables the shop; OnPartyEnded restores all of these unconditionally, whatever was
        /// shown before.
        /// </summary>
        private void OnPartyStarting()
        {
            SetUIVisibility(false, true);

            MediatedMainPanelView.ShowHideCurrency(CurrencyDisplayType.ProgressBar, false);
            MediatedMainPanelView.EnableDisableShop(false);
            ShowHideMenuButton(false);
        }
        
        private void OnPartyEnded()
        {
            SetUIVisibility(true, true);

            MediatedMainPanelView.ShowHideCurrency(CurrencyDisplayType.ProgressBar, true);
            MediatedMainPanelView.EnableDisableShop(true);
            ShowHideMenuButton(true);
        }

        /// <summary>
        /// World position of the inventory icon at the given distance from the main camera,
        /// computed by MainUICanvas.
        /// </summary>
        public Vector3 GetInventoryWorldPosition(float distnaceFromCamera)
        {
            return MainUICanvas.GetCanvasWorldPosition(RootCameraController.MainCamera, MediatedMainPanelView.InventoryIcon, distnaceFromCamera);
        }

        /// <summary>
        /// Converts the centre of the icon's rect from the icon's local space using TransformPoint.
        /// </summary>
        public Vector3 GetInventoryCanvasPosition()
        {
            var rectTransform = MediatedMainPanelView.InventoryIcon;

            return rectTransform.TransformPoint(rectTransform.rect.center);
        }

        /// <summary>
        /// Only sets the flag that the click handlers check; the view is not changed.
        /// </summary>
        public void DisableEnableInventoryButton(bool enable)
        {
            _inventoryDisabled = !enable;
        }

        public void PlayInventoryButtonIndication()
        {
            MediatedMainPanelView.PlayInventoryIndication(MainPanelView.InventoryIconAnimationType.Unlock);
        }

        public void ToggleCashIconAnimator(bool enable)
        {
            MediatedMainPanelView.ToggleCashIconAnimator(enable);
        }

        /// <summary>
        /// Holds player engagement for the whole steal flow; the one-shot listener releases that
        /// same token on the next StealFlowEndedSignal. The byte payload is not read.
        /// </summary>
        private void OnStealStarted(byte[] unused)
        {
            var busyToken = PlayerEngagementService.RetainEngagement();

            StealFlowEndedSignal.AddOnce(() =>
            {
                PlayerEngagementService.ReleaseEngagement(busyToken);
            });
        }

        /// <summary>
        /// Hides the timer, menu and bottom buttons while the gatcha machine is up, and restores
        /// all three on the next GatchaFullyHiddenSignal, whether or not a purchase was made and
        /// whatever was visible before.
        /// </summary>
        private void OnShowGatchaMachine(OpenVendingMachineSourceType openVendingMachineSourceType)
        {
            ApplyGatchaMachineState(false);

            GatchaFullyHiddenSignal.AddOnce((wasPurchaseMade) =>
            {
                ApplyGatchaMachineState(true);
            });
        }

        /// <summary>
        /// Brings back the inventory button on its own once the machine is fully shown, even though
        /// the bottom buttons are still hidden.
        /// </summary>
        private void OnGatchaShown()
        {
            MediatedMainPanelView.ShowHideInventoryButton(true);
        }

        private void ApplyGatchaMachineState(bool show)
        {
            SetTimerActive(show);
            ShowHideMenuButton(show);
            ShowHideBottomButtons(show);
        }

        /// <summary>
        /// Jailing hides the engage button by dispatching the shared invisible state; the tile
        /// index is not used, which is why OnJailPlayerInstant can pass 0.
        /// </summary>
        private void OnJailPlayer(int pathTileIndex)
        {
            var invisibleState = _invisibleState;

            EngageButtonService.EngageButtonChangeStateSignal.Dispatch(invisibleState);
            _currentEngageButtonState = invisibleState;
        }

        private void OnJailPlayerInstant()
        {
            OnJailPlayer(0);
        }

        /// <summary>
        /// Snapshots the current flags before hiding everything. The bool overload is called
        /// directly, so this hide is applied immediately instead of being deferred.
        /// </summary>
        private void OnCutsceneBegan()
        {
            _isCutscenePlaying = true;

            _bottomButtonsPreviouslyShown = _bottomButtonsOn;
            _topButtonsPreviouslyShown = _topButtonsOn;

            SetUIVisibility(false, false);
        }

        /// <summary>
        /// Order of precedence: a player in transition gets a visible engage button with the menu
        /// hidden, and the method ends; otherwise a request stored during the cutscene is replayed;
        /// otherwise the snapshot taken at cutscene start is restored.
        /// </summary>
        private void OnCutsceneEnded()
        {
            _isCutscenePlaying = false;

            if (PlayerModel.IsInTransition)
            {
                _engageButtonVisible = true;
                HandleEngageButtonSate(false);
                ShowHideMenuButton(false);
                return;
            }

            if (_nextVisibilityContext != null)
            {
                SetUIVisibility(_nextVisibilityContext);
                return;
            }

            SetUIVisibility(_bottomButtonsPreviouslyShown, _topButtonsPreviouslyShown);
        }

        /// <summary>
        /// Release only hides the timer; the payload is not read.
        /// </summary>
        private void OnJailPlayerRelease(BoardData boardData, List<BuildingUpgradeData> buildingUpgradeDatas)
        {
            SetTimerActive(false);
        }

        /// <summary>
        /// Reloads leave the current engage-button state in place; only a fresh load recomputes it.
        /// </summary>
        private void OnBoardLoaded(BoardData boardData, bool isReload)
        {
            HandleEngageButtonSate(isReload);
        }

        /// <summary>
        /// Returns early while the bottom UI is hidden or on a reload. Otherwise it picks the state
        /// in order: own board, not on a train and not in transition gives a local roll state, even
        /// when jailed; jailed or on a train gives the invisible state; in transition gives the
        /// transition state; anything else, such as another player's board, gives the mingle state.
        /// </summary>
        private void HandleEngageButtonSate(bool isReload)
        {
            if (!_engageButtonVisible)
            {
                return;
            }

            if (isReload)
            {
                return;
            }
            
            IEngageButtonState targetState;
            var isOnTrain = BoardModel.IsOwnBoard && TrainSystemService.IsOnTrain;

            var isMyTurn = BoardModel.IsOwnBoard &&
                           isOnTrain ==
                           false &&
                           PlayerModel.IsInTransition == false;

            if (isMyTurn)
            {
                targetState = new LocalBoardEngageButtonState(ThrowDice, LocalPlayerService);
                // The local state receives the current energy right away, before it is dispatched.
                UpdateEnergyBarOnState(targetState);
            }
            else if (PlayerModel.IsInJail || isOnTrain)
            {
                targetState = _invisibleState;
            }
            else if (PlayerModel.IsInTransition)
            {
                targetState = new TransitionBoardEngageButtonState(ThrowDice, LocalPlayerService);
            }
            else
            {
                targetState = new MingleBoardEngageButtonState(ThrowDice, LocalPlayerService);
            }

            // Bottom buttons only on the player's own board outside a transition; the timer
            // additionally requires that the tutorial is not active.
            ShowHideBottomButtons(BoardModel.IsOwnBoard && PlayerModel.IsInTransition == false);
            MediatedMainPanelView.ShowHideTimer(BoardModel.IsOwnBoard && PlayerModel.IsOnTutorial == false && PlayerModel.IsInTransition == false);

            EngageButtonService.EngageButtonChangeStateSignal.Dispatch(targetState);
            _currentEngageButtonState = targetState;
        }

        /// <summary>
        /// The landmarks button is activated without animation only when LandmarksCap is non-zero
        /// and ShowLandmarkIcon is true.
        /// </summary>
        private void OnSuccessfulLogin(ServerResponseLogin serverResponse)
        {
            if (serverResponse != null && serverResponse.LandmarksCap != 0 && serverResponse.ShowLandmarkIcon == true)
            {
                MediatedMainPanelView.SetLandmarksButtonActive(MainPanelView.InventoryIconAnimationType.None);
            }

            // Only a null response or a null ShowFriendIcon takes the hide path; any other
            // response enables the friend icon. The two badge-location arguments are swapped
            // between the hide and show dispatches.
            if (serverResponse?.ShowFriendIcon == null)
            {
                MediatedMainPanelView.ShowHideFriendsButton(false);
                CurrentFriendsBadgeChangedSignal.Dispatch(FriendBadgeLocationType.MainHUD, FriendBadgeLocationType.Sidepanel);
                return;
            }

            _showFriendIcon = true;

            // When the bottom buttons are hidden, the button is not shown now; _showFriendIcon
            // carries the choice into the next ShowHideBottomButtons call.
            if (_bottomButtonsOn)
            {
                MediatedMainPanelView.ShowHideFriendsButton(true);
            }

            CurrentFriendsBadgeChangedSignal.Dispatch(FriendBadgeLocationType.Sidepanel, FriendBadgeLocationType.MainHUD);
        }

        /// <summary>
        /// Plays the invite-badge animation under an invisible overlay and returns a promise that
        /// resolves in Finally, so it resolves whether the animation succeeds or fails. The overlay
        /// token is used to hide that same overlay.
        /// </summary>
        public RSG.IPromise PlayHideFriendsBadge()
        {
            var promise = new RSG.Promise();

            OverlayManager.Show(BoardKings.GUI.Overlay.OverlayType.Invisible, out string token);

            var inviteFriendsAnimationData = MediatedMainPanelView.InviteBadgeAnimationData;

            AnimationPathItem startToRightAnimationSection = GetAnimationPathSection(HideBadgeAnimationPhasesEnum.StartToRightSide, inviteFriendsAnimationData.UIPath);
            // Dispatches ShowMainMenuSignal on the first progress callback of the first path
            // section, then turns off further notifications for that section.
            startToRightAnimationSection.OnSectionProgression += (progress) =>
                {
                    ShowMainMenuSignal.Dispatch();
                    startToRightAnimationSection.NotifyProgression = false;
                };


            AnimationPathItem pathStartToFriendSection = GetAnimationPathSection(HideBadgeAnimationPhasesEnum.IntoSidePanel, inviteFriendsAnimationData.UIPath);
            // Asks the side panel to pulse its invite button on every progress callback of the
            // last section. When the path has one element, First and Last are the same item, so
            // both handlers run on it.
            pathStartToFriendSection.OnSectionProgression += (progress) =>
                {
                    DisplayManager.UseDisplayer<ISidePanelDisplayer>(this, (displayer) =>
                    {
                        displayer.PlayInviteButtonPulse();
                    });
                };

            UIElementAnimator.AnimateUIElement(inviteFriendsAnimationData)
                .Finally(() =>
                {
                    OverlayManager.Hide(token);

                    MediatedMainPanelView.ShowHideFriendsButton(false);
                    CurrentFriendsBadgeChangedSignal.Dispatch(FriendBadgeLocationType.MainHUD, FriendBadgeLocationType.Sidepanel);

                    promise.Resolve();
                    _showFriendIcon = false;
                });

            return promise;
        }

        private enum HideBadgeAnimationPhasesEnum
        {
            StartToRightSide,
            IntoSidePanel
        }

        /// <summary>
        /// Maps a phase to the first or last path item; returns null for a null or empty path or an
        /// unknown phase.
        /// </summary>
        private AnimationPathItem GetAnimationPathSection(HideBadgeAnimationPhasesEnum sectionEnum, AnimationPathItem[] uIPath)
        {
            if (uIPath.IsNullOrEmpty())
            {
                return null;
            }

            switch (sectionEnum)
            {
                case HideBadgeAnimationPhasesEnum.StartToRightSide:
                    return uIPath.First();
                case HideBadgeAnimationPhasesEnum.IntoSidePanel:
                    return uIPath.Last();

                default:
                    return null;
            };
        }

        /// <summary>
        /// Does nothing when admin is disabled, regardless of the view's AdminOpenable setting.
        /// </summary>
        private void ToggleAdminPanel()
        {
            if (FeatureFlagsModel.NoAdmin)
            {
                return;
            }

            ToggleAdminPanelSignal.Dispatch();
        }

        /// <summary>
        /// Ignored while the player is already engaged. The status listener is attached before the
        /// request is dispatched, so a status dispatched during the request is still caught. The
        /// board and transition flags are read when the status arrives, not when the throw starts.
        /// </summary>
        private void ThrowDice()
        {
            if (PlayerEngagementService.IsPlayerEngaged)
            {
                return;
            }

            var pressSuccess = false;
            IPromise pressPromise = new Promise();
            pressPromise.Then(() =>
            {
                pressSuccess = true;
            });

            var busyToken = PlayerEngagementService.RetainEngagement();

            ThrowDiceStatusSignal.AddOnce((status) => { ResolveThrowDiceStatusPromise(status, pressPromise, BoardModel.IsOwnBoard, PlayerModel.IsInTransition); });

            // Transition is checked first, then own board; any other case is an attack throw.
            if (PlayerModel.IsInTransition)
            {
                RequestTransitionDiceThrowSignal.Dispatch();
            }
            else if (BoardModel.IsOwnBoard)
            {
                RequestThrowDiceSignal.Dispatch();
            }
            else
            {
                RequestAttackDiceThrowSignal.Dispatch();
            }
            // Finally runs on resolution or on timeout. The error is logged only when the Then
            // above never ran, and the token is released in both cases. Example: a PlayerMoving
            // status on the player's own board keeps the token until MovePlayerFinishedSignal or
            // 15 seconds.
            DelayedDispatcher.TimeoutPromise(pressPromise, ROLL_PROMISE_TIMEOUT_DURATION)
                .Finally(() =>
                {
                    if (!pressSuccess)
                    {
                        BKLoggingService.Log(THROW_DICE_TIMEOUT, LogLevelType.Error);
                    }

                    PlayerEngagementService.ReleaseEngagement(busyToken);
                });
        }

        /// <summary>
        /// The cast gives access to Resolve, which IPromise does not expose. NotEnoughRolls and
        /// Cancelled resolve at once, and PlayerMoving resolves when the matching move-finished
        /// signal fires. Any other status leaves the promise pending, so the timeout ends it and
        /// the error is logged.
        /// </summary>
        private void ResolveThrowDiceStatusPromise(ThrowDiceStatusType status, IPromise promise, bool isOwnBoard, bool isInTransition)
        {
            var promiseResolver = promise as RSG.Promise;

            switch (status)
            {
                case ThrowDiceStatusType.NotEnoughRolls:
                case ThrowDiceStatusType.Cancelled:
                    promiseResolver.Resolve();
                    break;
                case ThrowDiceStatusType.PlayerMoving:
                    if (isInTransition)
                    {
                        TransitionMovePlayerFinishedSignal.AddOnce(() =>
                        {
                            promiseResolver.Resolve();
                        });
                    }
                    else if (isOwnBoard)
                    {
                        MovePlayerFinishedSignal.AddOnce((s) =>
                        {
                            promiseResolver.Resolve();
                        });
                    }
                    else
                    {
                        AttackMovePlayerFinishedSignal.AddOnce((s) =>
                        {
                            promiseResolver.Resolve();
                        });
                    }
                    break;
            }
        }

        public void OpenShop()
        {
            // Every shop open from this panel is tagged with the TopBar trigger.
            OpenShopSignal.Dispatch(new ShopOpenParameters(PurchaseTriggerType.TopBar));
        }

        private void ShowInventoryPanel()
        {
            if (_inventoryDisabled)
            {
                return;
            }

            OpenInventoryPanel();
        }

        /// <summary>
        /// While the player is engaged or a quest is being processed, a click on the landmarks
        /// button opens the inventory panel instead.
        /// </summary>
        private void ShowLandmarksPanel()
        {
            if (_inventoryDisabled)
            {
                return;
            }

            var shouldOpenInventory = PlayerEngagementService.IsPlayerEngaged || PlayerEngagementService.IsProcessingQuest;

            if (shouldOpenInventory)
            {
                OpenInventoryPanel();
                return;
            }

            OpenLandmarksPanel();
        }

        private void OnProgressBarPressed()
        {
            // The progression map opens only when a map is unlocked and the engagement service
            // allows it; otherwise the click does nothing.
            if (LayoutProvider.LayoutMap.HasUnlockedMap &&
                PlayerEngagementService.CanOpenProgressionMap)
            {
                OpenUIPanelSignal.Dispatch(UIPanelType.ProgressionMap, null);
            }
        }

        private void OnLandmarksUnlocked()
        {
            MediatedMainPanelView.SetLandmarksButtonActive(MainPanelView.InventoryIconAnimationType.Unlock);
        }

        private void OpenLandmarksPanel()
        {
            var triggerData = new LandmarkBarTriggerData()
            {
                TriggerBy = BKAnalyticsLandmarkScreenOpenTriggerType.Board,
                ImmediateAnimation = true
            };

            OpenLandmarkBarSignal.Dispatch(triggerData);
        }

        private void OpenInventoryPanel()
        {
            var inventoryPanelTriggerData = new InventoryPanelTriggerData()
            {
                Trigger = OpenInventorySourceType.Board,
                ImmediateAnimation = true
            };

            OpenInventoryPanelSignal.Dispatch(inventoryPanelTriggerData);
        }

        private void OpenQuestMenuPanel()
        {
            OpenMissionPanelSignal.Dispatch(false);
        }

        /// <summary>
        /// Runs on every PlayerDataChangedSignal and refreshes resources first, then energy.
        /// </summary>
        private void SyncAll()
        {
            SyncResources();
            SyncEnergy();
        }

        private void SyncResources()
        {
            // While visual updates are locked, the displayed resources stay as they are; the view
            // receives clones of the model data.
            if (ResourcesModel.LockVisualUpdate)
            {
                return;
            }
            MediatedMainPanelView.SyncPlayerData(ResourcesModel.GetPlayerResourcesClone(), PlayerModel.GetPlayerDataClone());
        }

        /// <summary>
        /// Energy display refresh: the hyper-power end time is passed only when hyper power is
        /// active and ShowHyper is set, and null otherwise. The rolls-info type is switched when
        /// hyper power is active with bigger capacity. The engage button's energy bar is refreshed
        /// last.
        /// </summary>
        private void SyncEnergy()
        {
            MediatedMainPanelView.SetMaxEnergy(PlayerModel.FinalMaxEnergy);

            long? hyperPowerTimeStamp = HyperPowerService.IsHyperPowerActive && HyperPowerService.ShowHyper ? HyperPowerService.HyperPowerEndTimeStamp : (long?)null;

            MediatedMainPanelView.UpdateNextRollTime(PlayerModel.EnergyTimer, EnergyModel.EnergySettings.EnergyRefillAmount, hyperPowerTimeStamp);

            MediatedMainPanelView.SetRollsInfoType(EnergyModel.EnergySettings, HyperPowerService.IsHyperPowerActive && HyperPowerService.IsEnergyCapacityBigger);


            UpdateEnergyBarOnState(_currentEngageButtonState);
        }

        /// <summary>
        /// Adds the delta to what the view currently shows rather than to the model, so successive
        /// visual deltas accumulate. Example: 10 energy shown plus a delta of 5 displays 15. The
        /// engage-button bar is then set from the model's energy, not from this sum.
        /// </summary>
        private void OnResourcesDeltaUpdated(BKResource deltaResource)
        {
            MediatedMainPanelView.SyncPlayerData(MediatedMainPanelView.CurrentDisplayedResources + deltaResource, PlayerModel.GetPlayerDataClone());
            
            UpdateEnergyBarOnState(_currentEngageButtonState);
        }

        /// <summary>
        /// The resource payload is not read; only the engage-button energy bar is refreshed.
        /// </summary>
        private void OnResourcesUpdated(BKResource resource)
        {
            UpdateEnergyBarOnState(_currentEngageButtonState);
        }

        /// <summary>
        /// Only the local-board state has an energy bar; any other state, or locked visual updates,
        /// skips the call.
        /// </summary>
        private void UpdateEnergyBarOnState(IEngageButtonState state)
        {
            if (!(state is LocalBoardEngageButtonState localBoardState))
            {
                return;
            }

            if (ResourcesModel.LockVisualUpdate)
            {
                return;
            }
            localBoardState.UpdateEnergy(ResourcesModel.Energy, PlayerModel.FinalMaxEnergy);
        }

        private void UpdateEnergyBarOnStateByDelta(IEngageButtonState state, int energyDelta)
        {
            if (!(state is LocalBoardEngageButtonState localBoardState))
            {
                return;
            }

            if (ResourcesModel.LockVisualUpdate)
            {
                return;
            }
            var updatedValue = energyDelta +
                               MediatedMainPanelView.CurrentDisplayedResources.Energy;

            localBoardState.UpdateEnergy(updatedValue, PlayerModel.FinalMaxEnergy);
        }

        /// <summary>
        /// Calls base first, then detaches the handlers listed below from their signals and view
        /// events.
        /// </summary>
        public override void OnRemove()
        {
            base.OnRemove();

            SetMainUIVisibilitySignal.RemoveListener(SetUIVisibility);

            PlayerDataChangedSignal.RemoveListener(SyncAll);

            PlayerResourcesModifiedSignal.RemoveListener(OnResourcesUpdated);
            PlayerResourcesVisualUpdateSignal.RemoveListener(OnResourcesDeltaUpdated);

            ShowGatchaSignal.RemoveListener(OnShowGatchaMachine);
            GatchaFullyShownSignal.RemoveListener(OnGatchaShown);

            TransitionHasBegunSignal.RemoveListener(OnTransitionStarted);
            TransitionHasEndedSignal.RemoveListener(OnTransitionEnded);

            StartStealFlowSignal.RemoveListener(OnStealStarted);

            InventoryDataChangedSignal.RemoveListener(UpdateInventoryIcon);

            MediatedMainPanelView.ProgressBarClicked.RemoveListener(OnProgressBarPressed);

            ResponseLoginSuccessSignal.RemoveListener(OnSuccessfulLogin);

            LandmarksButtonUnlockedSignal.RemoveListener(OnLandmarksUnlocked);

            MediatedMainPanelView.SecretButtonClicked.RemoveListener(ToggleAdminPanel);
            MediatedMainPanelView.OpenInventoryButtonClicked.RemoveListener(ShowInventoryPanel);
            MediatedMainPanelView.OpenQuestMenuButtonClicked.RemoveListener(OpenQuestMenuPanel);
            MediatedMainPanelView.OpenLandmarksButtonClicked.RemoveListener(ShowLandmarksPanel);

            JailPlayerSignal.RemoveListener(OnJailPlayer);

            BoardDataLoadedSignal.RemoveListener(OnBoardLoaded);

            UnJailPlayerToHomeSignal.RemoveListener(OnJailPlayerRelease);

            JailPlayerInstantSignal.RemoveListener(OnJailPlayerInstant);

            CutsceneHasStartPlayingSignal.RemoveListener(OnCutsceneBegan);
            CutsceneHasEndedSignal.RemoveListener(OnCutsceneEnded);

            PartyAboutToStartSignal.RemoveListener(OnPartyStarting);
            PartyEndedSignal.RemoveListener(OnPartyEnded);

            HyperPowerStartSignal.RemoveListener(SyncEnergy);
            EnergyModel.EnergySettingsUpdatedSignal.RemoveListener(SyncEnergy);

            PlatformersService.ServiceStartedSignal.RemoveListener(OnMissionQuestStateChanged);

            MissionQuestEndedSuccessfullySignal.RemoveListener(OnMissionQuestStateChanged);
        }
        #endregion
    }
}
