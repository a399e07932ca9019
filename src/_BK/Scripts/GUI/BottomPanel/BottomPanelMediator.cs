/*
 * Coordinates the bottom bar with the inventory, landmark bar and mission panels it switches
 * between. It turns button presses and open/close signals into OpenUIPanelSignal and
 * CloseUIPanelSignal dispatches and into view Show/Hide calls. _currentViewType records which
 * panel the bar is serving, and _showingComingSoon records whether a coming-soon bar stands in for
 * it; both gate every hide. A panel opens either from a bar button (OnButtonPressed, which first
 * closes the current panel) or from an external signal (OpenPanel, which also animates the bar
 * in), and feature checks choose between the real panel and a coming-soon bar. Closing runs
 * through StartHideSequence, which animates the bar out and only then closes the sub-panels
 * immediately. Any other big event hides the bar, and a shop opening also arranges for the same
 * panel to reopen when the shop closes.
 */
using BoardKings.GUI.BottomPanel.Data;
using BoardKings.GUI.BottomPanel.Signals;
using BoardKings.GUI.InventoryPanel;
using BoardKings.GUI.InventoryPanel.Signals;
using BoardKings.Utils;
using BoardKings.Utils.StrangeIOC;
using BoardKings.GUI.LevelUp.Signals;
using BoardKings.Landmarks;
using BoardKings.Landmarks.Signals;
using BoardKings.GUI.InventoryPanel.Data;
using BoardKings.MissionPanel.Signals;
using BoardKings.GUI.BottomPanel.ComingSoon;
using BoardKings.Analytics.Events.Landmarks;
using BoardKings.MissionPanel;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Services;
using BoardKings.Player;
using BoardKings.Avatars;
using BoardKings.Inventory.Signals;
using BoardKings.Landmarks.Data;
using BoardKings.Gatcha;
using BoardKings.Gatcha.Signals;
using BoardKings.Game;
using BoardKings.Audio.SFX;
using BoardKings.VideoReward;
using BoardKings.Types;
using RSG;
using BoardKings.Game.DisplayManager;
using BoardKings.PartyMode;
using BoardKings.Utils.GUI;
using Utils.GUI;

namespace BoardKings.GUI.BottomPanel
{
    public class BottomPanelMediator : BaseMediator<BottomPanelView>
    {
        [Inject]
        public ISomethingBigHappenedService SomethingBigHappenedService { get; private set; }

        [Inject]
        public ShopClosedSignal ShopClosedSignal { get; private set; }

        [Inject]
        public OpenUIPanelSignal OpenUIPanelSignal { get; private set; }

        [Inject]
        public CloseUIPanelSignal CloseUIPanelSignal { get; private set; }

        [Inject]
        public LevelUpPanelOpenedSignal LevelUpPanelOpenedSignal { get; private set; }

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public OpenLandmarkBarSignal OpenLandmarkBarSignal { get; private set; }

        [Inject]
        public OpenInventoryPanelSignal OpenInventoryPanelSignal { get; private set; }

        [Inject]
        public OpenMissionPanelSignal OpenMissionPanelSignal { get; private set; }

        [Inject]
        public BottomPanelViewOpenSignal BottomPanelViewOpenSignal { get; private set; }

        [Inject]
        public BottomPanelViewCloseSignal BottomPanelViewCloseSignal { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IAvatarsResourceProvider AvatarsResourceProvider { get; private set; }

        [Inject]
        public InventoryDataChangedSignal InventoryDataChangedSignal { get; private set; }

        [Inject]
        public IPlayerEngagementService PlayerEngagementService { get; private set; }

        [Inject]
        public IVendingMachineModel VendingMachineModel { get; private set; }

        [Inject]
        public ILandmarkService LandmarkService { get; private set; }

        [Inject]
        public IPartyModeService PartyModeService { get; private set; }

        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        [Inject]
        public LandmarkEnterPlaceDisplaceModeSignal LandmarkEnterPlaceDisplaceModeSignal { get; private set; }

        [Inject]
        public LandmarkExitPlaceDisplaceModeSignal LandmarkExitPlaceDisplaceModeSignal { get; private set; }
        
        [Inject]
        public StartRewardVideoCardSequenceSignal StartRewardVideoCardSequenceSignal { get; private set; }

        [Inject]
        public ShowGatchaSignal ShowGatchaSignal { get; private set; }

        [Inject]
        public HideGatchaSignal HideGatchaSignal { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        /// <summary>
        /// View the bar is currently serving, or None when closed. A hide started from
        /// OnSomethingBigHappened keeps this value so that OnCloseShop can reopen the same panel.
        /// </summary>
        private BottomPanelViewType _currentViewType;
        /// <summary>
        /// True while a coming-soon bar replaces the real panel. HidePanel does nothing while it is
        /// set, and only ShowPanel clears it.
        /// </summary>
        private bool _showingComingSoon;
        /// <summary>
        /// Avatar id whose sprite was last applied to the inventory button; it is null until the
        /// first UpdateInventoryIcon.
        /// </summary>
        private int? _currentAvatarId;
        /// <summary>
        /// Set while the bar's hide animation runs, so a second close request does not start
        /// another hide.
        /// </summary>
        private bool _isClosing;
        /// <summary>
        /// Set between ShowGatchaSignal and HideGatchaSignal; while set, IsPanelAccessible refuses
        /// every view except Inventory.
        /// </summary>
        private bool _gatchaIsShowing;

        public override void OnRegister()
        {
            base.OnRegister();
            MediatedView.OnButtonPressedSignal.AddListener(OnButtonPressed);

            BottomPanelViewCloseSignal.AddListener(OnBottomBarClose);
            BottomPanelViewOpenSignal.AddListener(OnBottomBarOpen);
            OpenLandmarkBarSignal.AddListener(OnOpenLandmarkBar);
            OpenInventoryPanelSignal.AddListener(OnOpenInventoryPanel);
            OpenMissionPanelSignal.AddListener(OnOpenMissionPanel);
            InventoryDataChangedSignal.AddListener(UpdateInventoryIcon);
            LandmarkEnterPlaceDisplaceModeSignal.AddListener(OnLandmarkBarEnterPlaceDisplaceMode);
            LandmarkExitPlaceDisplaceModeSignal.AddListener(OnLandmarkBarExitPlaceDisplaceMode);
            StartRewardVideoCardSequenceSignal.AddListener(OnRewardedVideoStarted);
            ShowGatchaSignal.AddListener(DisableNonInventoryButtons);
            HideGatchaSignal.AddListener(EnableNonInventoryButtons);
            SomethingBigHappenedService.RegisterAllEvents(OnSomethingBigHappened);

            // Scales the bar's scaleable elements once, at registration, from the canvas aspect
            // ratio.
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
        }

        public override void OnRemove()
        {
            MediatedView.OnButtonPressedSignal.RemoveListener(OnButtonPressed);

            BottomPanelViewCloseSignal.RemoveListener(OnBottomBarClose);
            BottomPanelViewOpenSignal.RemoveListener(OnBottomBarOpen);
            OpenLandmarkBarSignal.RemoveListener(OnOpenLandmarkBar);
            OpenInventoryPanelSignal.RemoveListener(OnOpenInventoryPanel);
            OpenMissionPanelSignal.RemoveListener(OnOpenMissionPanel);
            LandmarkEnterPlaceDisplaceModeSignal.RemoveListener(OnLandmarkBarEnterPlaceDisplaceMode);
            LandmarkExitPlaceDisplaceModeSignal.RemoveListener(OnLandmarkBarExitPlaceDisplaceMode);
            StartRewardVideoCardSequenceSignal.RemoveListener(OnRewardedVideoStarted);
            InventoryDataChangedSignal.RemoveListener(UpdateInventoryIcon);
            ShowGatchaSignal.RemoveListener(DisableNonInventoryButtons);
            HideGatchaSignal.RemoveListener(EnableNonInventoryButtons);

            base.OnRemove();
        }

        [PostConstruct]
        public void Initialize()
        {
            // Starts hidden with no view. OnBottomBarOpen or OpenPanel activates the bar later
            // through the view's Show.
            _currentViewType = BottomPanelViewType.None;
            gameObject.SafeSetActive(false);
        }

        private void OnSomethingBigHappened(BKEventType bigEvent)
        {
            // Openings of the landmark bar, inventory, coming-soon bar and mission panel are
            // skipped, so opening one of the bar's own panels does not trigger a hide.
            var isNotRelevantEvent = bigEvent == BKEventType.LandmarkBarOpened || bigEvent == BKEventType.InventoryOpened || bigEvent == BKEventType.ComingSoonBottomPanelOpened ||
                bigEvent == BKEventType.MissionPanelOpened;

            if (isNotRelevantEvent) return;

            // isFromShop is passed as true for every relevant event, so the hide keeps
            // _currentViewType instead of resetting it to None.
            StartHideSequence(true, true);

            // When nothing was open there is nothing to restore, so no shop-close listener is
            // added.
            var isFromShop = bigEvent == BKEventType.ShopOpened && _currentViewType != BottomPanelViewType.None;

            if (isFromShop)
            {
                // AddOnce makes one shop close reopen the panel once; a later shop opening
                // registers again.
                ShopClosedSignal.AddOnce(OnCloseShop);
            }
        }

        private void OnLandmarkBarExitPlaceDisplaceMode()
        {
            SetBackground(true);
        }

        private void OnLandmarkBarEnterPlaceDisplaceMode()
        {
            SetBackground(false);
        }

        private void SetBackground(bool enabled)
        {
            // Skipped while the bar is inactive; Show sets the background itself when the bar next
            // appears.
            if (!gameObject.activeSelf) return;

            MediatedView.SetBackground(enabled);
        }

        public void UpdateInventoryIcon()
        {
            // Skips reloading when the avatar is unchanged. Example: with id 7 applied and
            // PlayerModel.AvatarId still 7 this returns, but if the id becomes 9 the sprite for 9
            // is loaded.
            if (_currentAvatarId.HasValue && _currentAvatarId.Value == PlayerModel.AvatarId)
                return;

            var inventoryAvatar = AvatarsResourceProvider.GetFlatAvatarSprite(PlayerModel.AvatarId);

            if (inventoryAvatar != null)
            {
                MediatedView.SetInventoryIcon(inventoryAvatar);
            }

            // The id is recorded even when no sprite was found, so the same avatar is not retried
            // until the id changes.
            _currentAvatarId = PlayerModel.AvatarId;
        }

        private void OnBottomBarOpen(BottomPanelTriggerData triggerData)
        {
            // Landmarks are greyed out if the trigger asks for it, or if IsLandmarksViewDisabled
            // holds for the requested view.
            var disableLandmarksButton = triggerData.DisableLandmarksButton || IsLandmarksViewDisabled(triggerData.BottomPanelViewType);

            _currentViewType = triggerData.BottomPanelViewType;

            SFXManager.Play("PopupOpen");
            // Opens without the panel background (third argument false).
            MediatedView.Show(triggerData.BottomPanelViewType, disableLandmarksButton, false);
        }

        private void OnRewardedVideoStarted(RewardVideoSequenceTriggerType trigger)
        {
            // Closes the current view as a non-user hide; passing _currentViewType always
            // satisfies OnBottomBarClose's match check.
            OnBottomBarClose(_currentViewType, false);
        }

        private void DisableNonInventoryButtons(OpenVendingMachineSourceType unused)
        {
            _gatchaIsShowing = true;
            MediatedView.DisableEnableNonInventoryButtons(false);
        }

        private void EnableNonInventoryButtons()
        {
            _gatchaIsShowing = false;
            MediatedView.DisableEnableNonInventoryButtons(true);
        }

        private bool IsLandmarksViewDisabled(BottomPanelViewType viewType)
        {
            // True only for non-landmark views while the player is engaged or processing a quest.
            // Example: Missions with IsPlayerEngaged true gives true, while Landmarks always gives
            // false.
            return viewType != BottomPanelViewType.Landmarks && (PlayerEngagementService.IsPlayerEngaged || PlayerEngagementService.IsProcessingQuest);
        }

        private void OnButtonPressed(BottomPanelViewType viewType)
        {
            if (!IsPanelAccessible(viewType)) return;

            MediatedView.SetUpView(viewType);
            SFXManager.Play("PopupOpen");
            // Must run before ShowPanel, because it closes the panel named by the old
            // _currentViewType, which ShowPanel overwrites.
            PlayCloseAnimation(viewType);

            if (!CanOpenView(viewType))
            {
                // Uses the ComingSoonType overload, which sets _showingComingSoon but leaves
                // _currentViewType as it is. Landmarks maps to the landmarks bar and any other
                // blocked view to the gatcha bar, never with immediate animation.
                ShowComingSoon(viewType == BottomPanelViewType.Landmarks ? ComingSoonType.Landmarks : ComingSoonType.Gatcha, false);
            }
            else
            {
                ShowPanel(viewType, GetPanelButtonContext(viewType));
            }

            MediatedView.SetUpView(viewType);

        }

        private bool CanOpenView(BottomPanelViewType viewType)
        {
            switch (viewType)
            {
                case BottomPanelViewType.Inventory:
                    return VendingMachineModel.IsGatchaUnlocked;

                case BottomPanelViewType.Landmarks:
                    // Landmarks need the feature cap reached and no feature lock. Missions and any
                    // other view fall to the default and can always open.
                    return LandmarkService.IsLandmarksFeatureCapReached && !LandmarkService.IsLandmarksFeatureLock;

                default:
                    return true;
            }
        }

        /// <summary>
        /// Entry point for external open signals. Unlike OnButtonPressed it closes nothing first,
        /// and it ends by animating the bar in with its background.
        /// </summary>
        private void OpenPanel(BottomPanelViewType viewType, object context)
        {
            if (!IsPanelAccessible(viewType)) return;

            MediatedView.SetUpView(viewType);

            if (!CanOpenView(viewType))
            {
                // Passes the caller's context on, so the coming-soon bar can honour its
                // ImmediateAnimation flag.
                ShowComingSoon(viewType, context);
            }
            else
            {
                ShowPanel(viewType, context);
            }

            SFXManager.Play("PopupOpen");
            MediatedView.Show(viewType, IsLandmarksViewDisabled(viewType));
        }

        private bool IsPanelAccessible(BottomPanelViewType viewType)
        {
            // Landmarks are refused while the feature is locked, and every view but Inventory is
            // refused while the gatcha shows. Example: with the gatcha showing, Missions gives
            // false and Inventory gives true.
            return (viewType != BottomPanelViewType.Landmarks || !LandmarkService.IsLandmarksFeatureLock) && (viewType == BottomPanelViewType.Inventory || !_gatchaIsShowing);
        }

        private void OnOpenLandmarkBar(object context)
        {
            OpenPanel(BottomPanelViewType.Landmarks, context);
        }

        private void OnOpenInventoryPanel(OpenInventorySourceType context)
        {
            OpenPanel(BottomPanelViewType.Inventory, context);
        }

        private void OnOpenMissionPanel(object context)
        {
            OpenPanel(BottomPanelViewType.Missions, context);
        }

        private void PlayCloseAnimation(BottomPanelViewType panelToBeOpened)
        {
            // A showing coming-soon bar is hidden instead and nothing else is closed; HidePanel
            // would ignore the current panel anyway while the flag is set.
            if (_showingComingSoon)
            {
                HideComingSoon(false);
                return;
            }

            switch (_currentViewType)
            {
                case BottomPanelViewType.Inventory:
                    HideInventoryPanel(true, false);
                    break;

                case BottomPanelViewType.Landmarks:
                    HideLandmarksPanel(false);
                    break;

                case BottomPanelViewType.Missions:
                    // The mission panel's close context carries the panel about to open.
                    HideMissionsPanel(panelToBeOpened, false);
                    break;
            }
        }

        /// <summary>
        /// Builds the context for button-driven opens: non-immediate animation with BottomPanel as
        /// the trigger. Missions gets the boolean false and any other view gets null.
        /// </summary>
        private object GetPanelButtonContext(BottomPanelViewType viewType)
        {
            switch (viewType)
            {
                case BottomPanelViewType.Inventory:
                    return new InventoryPanelTriggerData { Trigger = OpenInventorySourceType.BottomPanel, ImmediateAnimation = false };

                case BottomPanelViewType.Landmarks:
                    return new LandmarkBarTriggerData { TriggerBy = BKAnalyticsLandmarkScreenOpenTriggerType.BottomPanel, ImmediateAnimation = false };

                case BottomPanelViewType.Missions:
                    return false;
            }

            return null;
        }

        private void HideComingSoon(bool immediate)
        {
            // Dispatches only while a coming-soon bar is marked as showing; the flag itself is
            // left for ShowPanel to clear.
            if (!_showingComingSoon) return;

            CloseUIPanelSignal.Dispatch(UIPanelType.ComingSoonBar, immediate);
        }

        private void HideInventoryPanel(bool userInitiatedHide, bool immediate)
        {
            var hideComingSoonData = new InventoryPanelCloseData { UserInitiatedHide = userInitiatedHide, ImmediateAnimation = immediate };
            HidePanel(BottomPanelViewType.Inventory, hideComingSoonData);
        }

        private void HideLandmarksPanel(bool immediate)
        {
            HidePanel(BottomPanelViewType.Landmarks, immediate);
        }

        private void HideMissionsPanel(BottomPanelViewType openedPanel, bool immediate)
        {
            var context = new MissionPanelCloseContext { Immediate = immediate, OpenedView = openedPanel };
            HidePanel(BottomPanelViewType.Missions, context);
        }

        private void HidePanel(BottomPanelViewType viewType, object context)
        {
            // Closes a panel only if it is the current one and no coming-soon bar stands in for
            // it. This lets StartHideSequence call every hide method while at most one of them
            // dispatches.
            if (_currentViewType != viewType || _showingComingSoon) return;

            switch (viewType)
            {
                case BottomPanelViewType.Inventory:
                    CloseUIPanelSignal.Dispatch(UIPanelType.Inventory, context);
                    break;

                case BottomPanelViewType.Landmarks:
                    CloseUIPanelSignal.Dispatch(UIPanelType.LandmarkBar, context);
                    break;
                case BottomPanelViewType.Missions:
                    CloseUIPanelSignal.Dispatch(UIPanelType.MissionPanel, context);
                    break;
            }
        }

        /// <summary>
        /// Plays the close sound and returns the view's hide promise, which resolves with whether
        /// the animation was interrupted.
        /// </summary>
        private IPromise<bool> HideBar()
        {
            SFXManager.Play("PopupClose");
            return MediatedView.Hide();
        }

        private void StartHideSequence(bool isFromShop, bool userInitiatedHide)
        {
            // With nothing open, or a hide already in progress, there is nothing to do.
            if (_currentViewType == BottomPanelViewType.None || _isClosing) return;

            _isClosing = true;
            HideBar().Then((interrupted) =>
            {
                // Cleared before the interrupted check, so a later close can start even if this
                // one was cut short.
                _isClosing = false;

                // An interrupted hide leaves the sub-panels and _currentViewType untouched.
                if (interrupted) return;

                // Sub-panels close immediately once the bar has animated out; only the one
                // matching _currentViewType actually dispatches.
                HideInventoryPanel(userInitiatedHide, true);
                HideLandmarksPanel(true);
                HideMissionsPanel(BottomPanelViewType.None, true);
                HideComingSoon(true);
                // A hide with isFromShop true keeps the view type so OnCloseShop knows which panel
                // to reopen.
                _currentViewType = isFromShop ? _currentViewType : BottomPanelViewType.None;
            });
        }

        private void OnBottomBarClose(BottomPanelViewType viewType, bool userInitiatedHide)
        {
            // Requests for another panel are ignored unless they name All.
            if (viewType != _currentViewType && viewType != BottomPanelViewType.All) return;

            StartHideSequence(false, userInitiatedHide);
        }

        private void OnCloseShop()
        {
            // With a party pending, the panel is not reopened after the shop closes.
            if (PartyModeService.HasPartyPending) return;

            object context = null;

            // Rebuilds an immediate-animation context for the panel that was open. Missions gets
            // true and any other view gets null.
            switch (_currentViewType)
            {
                case BottomPanelViewType.Inventory:
                    context = new InventoryPanelTriggerData { ImmediateAnimation = true, Trigger = OpenInventorySourceType.ShopClose };
                    break;

                case BottomPanelViewType.Landmarks:
                    context = new LandmarkBarTriggerData { ImmediateAnimation = true };
                    break;
                case BottomPanelViewType.Missions:
                    context = true;
                    break;
            }

            // OpenPanel reapplies the access and feature checks, so a panel locked in the meantime
            // opens as a coming-soon bar or not at all.
            OpenPanel(_currentViewType, context);
        }

        private void ShowPanel(BottomPanelViewType viewType, object context)
        {
            // A real panel replaces any coming-soon bar, so the flag is cleared and the view
            // recorded before dispatching.
            _showingComingSoon = false;
            _currentViewType = viewType;

            switch (viewType)
            {
                case BottomPanelViewType.Inventory:
                    OpenUIPanelSignal.Dispatch(UIPanelType.Inventory, context);
                    break;

                case BottomPanelViewType.Landmarks:
                    OpenUIPanelSignal.Dispatch(UIPanelType.LandmarkBar, context);
                    break;

                case BottomPanelViewType.Missions:
                    OpenUIPanelSignal.Dispatch(UIPanelType.MissionPanel, context);

                    break;
            }
        }

        private void ShowComingSoon(BottomPanelViewType viewType, object context)
        {
            // Unlike the ComingSoonType overload, this one records the view as current.
            _currentViewType = viewType;
            // Defaults to an immediate gatcha bar, and a context of the matching trigger-data type
            // overrides the timing. Example: Landmarks with
            // LandmarkBarTriggerData{ImmediateAnimation = false} gives a non-immediate landmarks
            // bar, while a null context stays immediate.
            var immediate = true;
            var typeToShow = ComingSoonType.Gatcha;

            switch (viewType)
            {
                case BottomPanelViewType.Inventory:
                    var inventoryContext = context as InventoryPanelTriggerData;
                    if (inventoryContext != null)
                        immediate = inventoryContext.ImmediateAnimation;

                    typeToShow = ComingSoonType.Gatcha;
                    break;

                case BottomPanelViewType.Landmarks:
                    var landmarkContext = context as LandmarkBarTriggerData;
                    if (landmarkContext != null)
                        immediate = landmarkContext.ImmediateAnimation;

                    typeToShow = ComingSoonType.Landmarks;
                    break;
            }

            ShowComingSoon(typeToShow, immediate);
        }

        private void ShowComingSoon(ComingSoonType typeToShow, bool immediate)
        {
            // Marks the coming-soon bar as shown, so HidePanel and PlayCloseAnimation treat it as
            // the open panel.
            _showingComingSoon = true;
            var panelContext = new ComingSoonPanelContext() { ComingSoonType = typeToShow, Immediate = immediate };
            OpenUIPanelSignal.Dispatch(UIPanelType.ComingSoonBar, panelContext);
        }
    }
}
