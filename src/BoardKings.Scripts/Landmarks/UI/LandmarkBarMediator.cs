/*
 * Drives the landmark bar: opens and closes its view, builds one card per landmark from
 * LandmarkService, and turns card clicks into buy, place or revert requests.
 * _landmarkBarStateType, changed only through SetState, decides how triggers, board selections and
 * Place clicks are handled, while the place, revert, closing and shop flags gate close requests
 * and reopening. Placement and revert requests pass validators that show a popup for the first
 * failed check. The service promises then update cards, the capacity label and a screen-close
 * analytics event sent when the bar closes. Button and board-selection listeners are added in
 * Enable on each open and removed in OnDisable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events.Landmarks;
using BoardKings.Audio.SFX;
using BoardKings.Back;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Building.BuildingLoader;
using BoardKings.Economy;
using BoardKings.GameCamera;
using BoardKings.GUI;
using BoardKings.GUI.BottomPanel;
using BoardKings.GUI.BottomPanel.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Signals;
using BoardKings.Landmarks.Data;
using BoardKings.Landmarks.Signals;
using BoardKings.Landmarks.UI;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Quests;
using BoardKings.Services;
using BoardKings.Types;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.Landmarks.UI
{
    /// <summary>
    /// Mediator for LandmarkBarView; the injected signals connect it to the board, popups, camera
    /// and bottom panel, so most of its work runs in listener and promise callbacks.
    /// </summary>
    public class LandmarkBarMediator : BaseMediator<LandmarkBarView>
    {
        private const string LOGGER_PREFIX = "LandmarkBar";
        private const string LOGIC_BUILDING_ERROR = "The current building selection is not valid for this operation";
        private const string BUY_LANDMARK_CONFIRM_TEXT = "You are about to purchase this landmark, Let's do it!";
        /// <summary>
        /// {0} is filled with LandmarkService.LandmarksCap by GetBuyPopupText, so a cap of 3 ends
        /// the text with "place only 3".
        /// </summary>
        private const string BUY_OVER_CAP_CONFIRM_TEXT = "Just to be fair, You CAN buy as many landmarks as you like, but you can \n place only {0}";

        [Inject]
        public IBKAnalyticsManager AnalyticsManager { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public StartNotEnoughGemsSignal StartNotEnoughGemsSignal { get; private set; }

        [Inject]
        public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }

        [Inject]
        public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }

        [Inject]
        public LandmarkSelectedForUseSignal LandmarkSelectedForUseSignal { get; private set; }

        [Inject]
        public LandmarkRevertLocationRequestSignal LandmarkRevertLocationRequestSignal { get; private set; }

        [Inject]
        public LandmarkLocationSelectedSignal LandmarkLocationSelectedSignal { get; private set; }

        [Inject]
        public LandmarkLocationHighlightSignal LandmarkLocationHighlightSignal { get; private set; }

        [Inject]
        public LandmarkBarCancelClickedSignal LandmarkBarCancelClickedSignal { get; private set; }

        [Inject]
        public ISFXManager SfxManager { get; private set; }

        [Inject]
        public BackPanelViewClickSignal BackPanelViewClickSignal { get; private set; }

        [Inject]
        public BackPanelWorldObjectMissedSignal BackPanelWorldObjectMissedSignal { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public ILandmarkService LandmarkService { get; private set; }

        [Inject]
        public ISomethingBigHappenedService SomethingBigHappenedService { get; private set; }

        [Inject]
        public IBackManager BackManager { get; private set; }

        [Inject]
        public IBuildingResourceProvider BuildingResourceProvider { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IQuestModel QuestModel { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public IPlayerEngagementService PlayerEngagementService { get; private set; }

        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        [Inject]
        public BottomPanelViewCloseSignal BottomPanelViewCloseSignal { get; private set; }

        [Inject]
        public LandmarkLandedSignal LandmarkLandedSignal { get; private set; }

        [Inject]
        public LandmarkEnterPlaceDisplaceModeSignal LandmarkEnterPlaceDisplaceModeSignal { get; private set; }

        [Inject]
        public LandmarkExitPlaceDisplaceModeSignal LandmarkExitPlaceDisplaceModeSignal { get; private set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public IBKEventService EventService { get; private set; }

        /// <summary>
        /// Place mode is set only by SetVisualPlaceMode and revert mode only by ToggleRevert,
        /// except in Close, which clears both directly without dispatching their exit signals.
        /// _isClosing is raised when a trigger repeats the current building; while it is set,
        /// OnLandmarkBarTriggered and OnCloseRequested return early, and only Close clears it.
        /// </summary>
        private bool _isRevertModeOn;
        private bool _isPlaceModeOn;
        private bool _isClosing;

        /// <summary>
        /// Building the bar was triggered from, or the board location last chosen; null means the
        /// bar was opened from the menu. ValidatePlacement and IsBuildingLandmark read it, so it
        /// must point at the target building before a placement is validated.
        /// </summary>
        private BuildingTileData _selectedBuilding;
        /// <summary>
        /// Follows highlight signals outside revert mode; a Place click during place mode places
        /// the chosen card here and does nothing while it is null.
        /// </summary>
        private BuildingTileData _highlightedBuilding;
        /// <summary>
        /// Card acted on by the latest click; placement in PlacingShowAllQuest uses its Id.
        /// ResetSelection and entering RevertShowAllQuest clear it.
        /// </summary>
        private LandmarkListItemModel _selectedLandmarkCard;
        /// <summary>
        /// Rebuilt on each open and each return from the shop from LandmarkService.Landmarks; an
        /// index into this list is the index passed to the view's ScrollToIndex.
        /// </summary>
        private List<LandmarkListItemModel> _landmarksList;
        /// <summary>
        /// Cached count of placed cards, refreshed only in InitializeLandmarkData and
        /// RefreshLandmarkCap; the Place click and ValidatePlacement compare it with LandmarksCap.
        /// </summary>
        private int _landmarksEquipped;

        private IJellyLogger _logger;
        /// <summary>
        /// Created in OpenLandmarkBar and sent from Close. Its counters are nullable, so the
        /// promise handlers use ?? to turn a null total into the first increment. A return from the
        /// shop keeps the same instance, because Close skips the report while _shopWasOpened is
        /// set.
        /// </summary>
        private BKAnalyticsEventLandmarkScreenClose _screenCloseEvent;
        /// <summary>
        /// Confirmed removals and answered revert prompts during one revert session; TurnRevertOff
        /// reports both and sets them back to zero.
        /// </summary>
        private int _landmarkRemoveCount;
        private int _landmarkRemovePopupCount;

        /// <summary>
        /// Current state; assign it only through SetState, which also applies the side effects of
        /// each state.
        /// </summary>
        private LandmarkBarStateType _landmarkBarStateType;
        /// <summary>
        /// Set when the shop opens over an open bar; the next trigger then reopens through
        /// OnShopClose. While it is set, Close skips the analytics report and OnDisable keeps the
        /// selection.
        /// </summary>
        private bool _shopWasOpened;

        public LandmarkBarMediator()
        {
        }

        public override void OnRegister()
        {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
            // These listeners stay for the mediator's whole life; the per-open listeners are added
            // in Enable instead.
            MediatedView.OnOpenRequestedSignal.AddListener(OnLandmarkBarTriggered);
            MediatedView.OnCloseRequestedSignal.AddListener(OnCloseRequested);
            BackPanelViewClickSignal.AddListener(OnBackPanelClicked);
            BackPanelWorldObjectMissedSignal.AddListener(OnWorldObjectMissed);
            LandmarkLocationHighlightSignal.AddListener(OnLandmarkLocationHighlightSignal);
            EventService.SubscribeHandler(BKEventType.ShopOpened, OnShopOpened);

            base.OnRegister();
        }

        public override void OnRemove()
        {
            MediatedView.OnOpenRequestedSignal.RemoveListener(OnLandmarkBarTriggered);
            MediatedView.OnCloseRequestedSignal.RemoveListener(OnCloseRequested);
            BackPanelViewClickSignal.RemoveListener(OnBackPanelClicked);
            BackPanelWorldObjectMissedSignal.RemoveListener(OnWorldObjectMissed);
            LandmarkLocationHighlightSignal.RemoveListener(OnLandmarkLocationHighlightSignal);

            base.OnRemove();
        }

        private void OnWorldObjectMissed()
        {
	        // Acts only while place or revert mode is on or a close is pending; a missed tap while
	        // simply browsing the cards does not close the bar.
	        var barIsOpen = _isPlaceModeOn || _isRevertModeOn || _isClosing;
	        if (!barIsOpen)
            {
                return;
            }

            CloseBar();
        }

        private void OnBackPanelClicked(Vector2 unused)
        {
	        // && binds tighter than ||, so this reads (neither mode on) || closing: a back-panel
	        // click closes the bar while browsing or when a close is pending, but not in place or
	        // revert mode.
	        var barIsOpen = !_isPlaceModeOn && !_isRevertModeOn || _isClosing;
	        if (!barIsOpen)
            {
                return;
            }

            CloseBar();
        }

        private void OnShopOpened()
        {
	        // Only a shop opened over an open bar that is not closing marks the bar for reopening.
	        if (!LandmarkService.IsLandmarksBarOpen || _isClosing)
            {
                return;    
            }

	        _shopWasOpened = true;
        }

        /// <summary>
        /// Reopens without using trigger data: the state is recomputed from whatever
        /// _selectedBuilding holds, the view opens with immediate animation and the cards are
        /// rebuilt. No open analytics event is sent and no new _screenCloseEvent is made, so the
        /// counters from before the shop carry on.
        /// </summary>
        private void OnShopClose()
        {    
            OnOpenRequestedChangeLandmarkBarState();
            GameObjectUtils.SafeSetActive(this.gameObject, true);    
            Enable();
            _shopWasOpened = false;
            MediatedView.OpenBar(true);
            UIPanelOpenedSignal.Dispatch(UIPanelType.LandmarkBar);
            InitializeLandmarkData();
        }

        public void OnLandmarkBarTriggered(LandmarkBarTriggerData landmarkBarTriggerData)
        {
            // The shop check comes first, so the first trigger after a shop visit only reopens the
            // bar, even if it is null or a close is pending, and its data is dropped.
            if (_shopWasOpened)
            {
                OnShopClose();
                return;                
            }
            
            if (landmarkBarTriggerData == null || _isClosing)
            {
                return;
            }

            if (!LandmarkService.IsLandmarksBarOpen)
            {
                OpenLandmarkBar(landmarkBarTriggerData);
            }

            else
            {
                HandleBarTriggeringWhenOpened(landmarkBarTriggerData);
            }

            // _selectedBuilding is overwritten only after HandleBarTriggeringWhenOpened has
            // compared it with the new trigger's building; swapping the order would make every
            // reopen from a building look like a repeat.
            _selectedBuilding = landmarkBarTriggerData.BuildingTileData;
            // Example: a trigger from a building whose data has a LandmarkId moves the state to
            // OpenFromBuildingOnLandmark, and the next step selects that landmark's card; a menu
            // trigger with no building gives OpenFromMenu and nothing more.
            OnOpenRequestedChangeLandmarkBarState();
            OnOpenRequestedActAccordingToLandmarkBarState();
        }

        /// <summary>
        /// Enable and InitializeLandmarkData run before the view opens, so listeners and cards are
        /// ready when it shows, and a fresh _screenCloseEvent starts this session's counters. The
        /// open analytics event is sent only when the trigger names its source.
        /// </summary>
        private void OpenLandmarkBar(LandmarkBarTriggerData landmarkBarTriggerData)
        {
            if (landmarkBarTriggerData.TriggerBy.HasValue)
            {
                ReportLandmarkBarOpenedToAnalytics(landmarkBarTriggerData.TriggerBy.Value);
            }

            GameObjectUtils.SafeSetActive(this.gameObject, true);
            Enable();
            InitializeLandmarkData();
            _screenCloseEvent = new BKAnalyticsEventLandmarkScreenClose();
            MediatedView.OpenBar(landmarkBarTriggerData.ImmediateAnimation);
            UIPanelOpenedSignal.Dispatch(UIPanelType.LandmarkBar);
            EventService.PublishEvent(BKEventType.LandmarkBarOpened);
        }

        /// <summary>
        /// A trigger repeating the building the bar was opened from closes the bar. Example: opened
        /// from building 5, a second tap on building 5 sets _isClosing and queues CloseBar through
        /// DelayedDispatcher; a tap on building 6 leaves the bar open and retargets it.
        /// </summary>
        private void HandleBarTriggeringWhenOpened(LandmarkBarTriggerData landmarkBarTriggerData)
        {
            var isLandmarkBarTriggeredBySameBuilding =
                (_landmarkBarStateType == LandmarkBarStateType.OpenFromBuildingOnBuilding ||
                 _landmarkBarStateType == LandmarkBarStateType.OpenFromBuildingOnLandmark) &&
                _selectedBuilding != null &&
                landmarkBarTriggerData.BuildingTileData != null &&
                _selectedBuilding.BuildingIndex == landmarkBarTriggerData.BuildingTileData.BuildingIndex;

            if (isLandmarkBarTriggeredBySameBuilding)
            {
                _isClosing = true;
                DelayedDispatcher.DelayDispatch(CloseBar);
            }
        }

        private void CloseBar()
        {
            BottomPanelViewCloseSignal.Dispatch(BottomPanelViewType.Landmarks, true);
        }

        /// <summary>
        /// A null _selectedBuilding gives OpenFromMenu from any state. Otherwise a building with a
        /// LandmarkId gives OpenFromBuildingOnLandmark, and one without gives
        /// OpenFromBuildingOnBuilding. In the placing and revert states the value is kept, so the
        /// next step treats the trigger as a board selection.
        /// </summary>
        private void OnOpenRequestedChangeLandmarkBarState()
        {
            if (_selectedBuilding == null)
            {
                SetState(LandmarkBarStateType.OpenFromMenu);
                return;
            }

            switch (_landmarkBarStateType)
            {
                case LandmarkBarStateType.Closed:
                case LandmarkBarStateType.OpenFromMenu:
                case LandmarkBarStateType.OpenFromBuildingOnBuilding:
                case LandmarkBarStateType.OpenFromBuildingOnLandmark:
                    SetState(_selectedBuilding.BuildingData.LandmarkId.HasValue
                        ? LandmarkBarStateType.OpenFromBuildingOnLandmark
                        : LandmarkBarStateType.OpenFromBuildingOnBuilding);
                    break;

                case LandmarkBarStateType.PlacingShowAllQuest:
                case LandmarkBarStateType.RevertShowAllQuest:
                    // Nothing to do, those are invalid states for this transition 
                    break;

                default:
                    _logger.Log("Should not get To this state", LogLevelType.Error);
                    break;
            }
        }

        /// <summary>
        /// Runs after the state change. Building-on-building narrows the cards to the building's
        /// tile count and scrolls to a usable one; building-on-landmark selects the placed card. In
        /// the placing and revert states the trigger's building becomes the chosen board location.
        /// Closed reaches the error log here.
        /// </summary>
        private void OnOpenRequestedActAccordingToLandmarkBarState()
        {
            switch (_landmarkBarStateType)
            {
                case LandmarkBarStateType.OpenFromMenu:
                    break;

                case LandmarkBarStateType.OpenFromBuildingOnBuilding:
                    EnableDisableItemsByTileSize(_selectedBuilding.BuildingData.NumberOfTiles);
                    SelectFirstSuitableLandmark(_selectedBuilding.BuildingData.NumberOfTiles);
                    break;

                case LandmarkBarStateType.OpenFromBuildingOnLandmark:
                    SelectLandmark(_selectedBuilding.BuildingData.LandmarkId.Value);
                    break;

                case LandmarkBarStateType.PlacingShowAllQuest:
                    OnLandmarkLocationSelected(LandmarkActionType.Build, _selectedBuilding);
                    break;

                case LandmarkBarStateType.RevertShowAllQuest:
                    OnLandmarkLocationSelected(LandmarkActionType.Revert, _selectedBuilding);
                    break;

                default:
                    _logger.Log("Should not get To this state", LogLevelType.Error);
                    break;
            }
        }

        private void ReportLandmarkBarOpenedToAnalytics(BKAnalyticsLandmarkScreenOpenTriggerType triggeredBy)
        {
            var analyticsEvent = new BKAnalyticsEventLandmarkScreenOpen(triggeredBy);
            AnalyticsManager.SendSessionEvent(analyticsEvent);
        }

        /// <summary>
        /// New card objects replace the old ones, so earlier selected or enabled flags are not
        /// carried over; the placed count then feeds the capacity label and the revert button.
        /// </summary>
        private void InitializeLandmarkData()
        {
            _landmarksList = CreateLandmarkListItems(LandmarkService.Landmarks);
            MediatedView.InitializeList(_landmarksList, OnLandmarkButtonClicked);

            _landmarksEquipped = GetLandmarksEquipped();
            MediatedView.UpdateLandmarkCap(_landmarksEquipped, LandmarkService.LandmarksCap);
            SetupRevertButtonState();
        }

        private int GetLandmarksEquipped()
        {
	        var numberOfLandmarksEquipped = _landmarksList.Count(listItem => listItem.Data.IsPlaced);   
	        return numberOfLandmarksEquipped;
        }

        /// <summary>
        /// The revert button is enabled whenever any card is placed; the second flag is also false
        /// while revert mode is on.
        /// </summary>
        private void SetupRevertButtonState()
        {
	        var isRevertButtonEnabled = _landmarksList.Count(landmark => landmark.Data.IsPlaced) > 0;
	        MediatedView.DisableEnableRevertButton(isRevertButtonEnabled, !_isRevertModeOn && isRevertButtonEnabled);
        }

        public void OnCloseRequested(bool immediate)
        {
	        // Returns early when the service reports the bar as not open or a close is pending.
	        // ToggleRevert runs before Hide because Close clears _isRevertModeOn directly; in the
	        // reverse order ToggleRevert would see the mode off and skip the exit signal and the
	        // revert-session analytics.
	        var barIsOpen = !LandmarkService.IsLandmarksBarOpen || _isClosing;
	        if (barIsOpen)
            {
                return;
            }

            ToggleRevert(false);
            Hide(immediate);
        }

        /// <summary>
        /// Public close path; the returned promise is the one from the view's CloseBar.
        /// </summary>
        public IPromise Hide(bool immediate = true)
        {
	        var closed = Close(immediate);
	        return closed;
        }

        /// <summary>
        /// Capacity and owned totals are read at send time; the bought, used, removed and gem
        /// counters were added by the promise handlers during the session.
        /// </summary>
        private void ReportLandmarkBarClosedToAnalytics()
        {
            _screenCloseEvent.LandmarksBoardCapacity = LandmarkService.LandmarksCap;
            _screenCloseEvent.TotalItemsInventory = LandmarkService.Landmarks.Count(landmark => landmark.IsOwned);
            AnalyticsManager.SendSessionEvent(_screenCloseEvent);
        }

        /// <summary>
        /// Close-button priority: leave revert mode first, then place mode, and close only when
        /// neither is on, so a bar in place mode needs two presses to close.
        /// </summary>
        private void OnCloseClicked()
        {
	        if (_isRevertModeOn)
            {
                OnRevertClicked();
            }

	        else if (_isPlaceModeOn)
            {
                SfxManager.Play("TapClick");
                SetVisualPlaceMode(false);
                LandmarkBarCancelClickedSignal.Dispatch();
            }

            else
            {
                BottomPanelViewCloseSignal.Dispatch(BottomPanelViewType.Landmarks, true);
            }
        }

        /// <summary>
        /// Resets the state, the selected building and all three mode flags before the view closes,
        /// then resets the camera. The close analytics event is skipped while _shopWasOpened is
        /// set, so it is not reported when the shop takes over.
        /// </summary>
        private IPromise Close(bool immediate)
        {
            SetState(LandmarkBarStateType.Closed);
            _selectedBuilding = null;
            _isClosing = false;
            _isRevertModeOn = false;
            _isPlaceModeOn = false;

            if (!_shopWasOpened)
            {
                ReportLandmarkBarClosedToAnalytics();
            }

            UIPanelClosedSignal.Dispatch(UIPanelType.LandmarkBar);
            GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
            var closedPromise = MediatedView.CloseBar(immediate);
            return closedPromise;
        }

        /// <summary>
        /// Added with AddOnce after each placement, so place mode ends when the landing arrives
        /// rather than when the service promise resolves; the id is unused.
        /// </summary>
        private void OnLandmarkLandedSignal(int landmarkId)
        {
            SetVisualPlaceMode(false);
        }

        /// <summary>
        /// Enables only cards whose tile count equals the building's. Example: a 2-tile building
        /// enables the 2-tile cards and disables the 1- and 3-tile ones.
        /// </summary>
        private void EnableDisableItemsByTileSize(byte numberOfTiles)
        {
            for (var i = 0; i < _landmarksList.Count; i++)
            {
                var landmarkItem = _landmarksList[i];
                if (landmarkItem.MetaData.NumberOfTiles == numberOfTiles)
                {
                    landmarkItem.IsEnabled = true;
                }
                else
                {
                    landmarkItem.IsEnabled = false;
                }
            }
        }

        private void EnableAllItems()
        {
            for (var i = 0; i < _landmarksList.Count; i++)
            {
                _landmarksList[i].IsEnabled = true;
            }
        }

        /// <summary>
        /// Runs on every open, paired with OnDisable. The back button is routed to the view's
        /// PressedClose, and the view is fitted to the current canvas before it shows.
        /// </summary>
        private void Enable()
        {
	        BackManager.RegisterBack(MediatedView, MediatedView.PressedClose, dismissAllSection: false);
            MediatedView.OnCloseClickedSignal.AddListener(OnCloseClicked);
            MediatedView.OnRevertClickedSignal.AddListener(OnRevertClicked);
            MediatedView.OnHelpClickedSignal.AddListener(OnHelpClicked);
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
            LandmarkLocationSelectedSignal.AddListener(OnLandmarkLocationSelected);
        }

        /// <summary>
        /// Removes what Enable added. While _shopWasOpened is set, _selectedLandmarkCard is not
        /// cleared when the bar hides for the shop.
        /// </summary>
        public void OnDisable()
        {
            BackManager.UnregisterBack(MediatedView);
            MediatedView.OnCloseClickedSignal.RemoveListener(OnCloseClicked);
            MediatedView.OnRevertClickedSignal.RemoveListener(OnRevertClicked);
            MediatedView.OnHelpClickedSignal.RemoveListener(OnHelpClicked);
            LandmarkLocationSelectedSignal.RemoveListener(OnLandmarkLocationSelected);

            if (!_shopWasOpened)
            {
                ResetSelection();
            }
        }

        /// <summary>
        /// Only scrolls and marks nothing as selected. It picks the first card of the right size
        /// that is owned and not yet placed. Example: for 2 tiles and cards [2-tile unowned, 2-tile
        /// owned unplaced] it scrolls to index 1; with no match it does nothing.
        /// </summary>
        private void SelectFirstSuitableLandmark(byte numberOfTiles)
        {
            for (var i = 0; i < _landmarksList.Count; i++)
            {
                var landmarkItem = _landmarksList[i];
                if (landmarkItem.MetaData.NumberOfTiles == numberOfTiles && landmarkItem.Data.IsOwned && !landmarkItem.Data.IsPlaced)
                {
                    MediatedView.ScrollToIndex(i);
                    return;
                }
            }
        }

        /// <summary>
        /// When no card has the id, every card stays deselected and _selectedLandmarkCard keeps its
        /// earlier value.
        /// </summary>
        private void SelectLandmark(int landmarkId)
        {
            DeselectAll();
            var landmarkItemIndex = GetLandmarkItemIndex(landmarkId);
            if (landmarkItemIndex < 0)
            {
                return;
            }

            var landmarkItem = _landmarksList[landmarkItemIndex];
            landmarkItem.IsSelected = true;
            MediatedView.ScrollToIndex(landmarkItemIndex);
            _selectedLandmarkCard = landmarkItem;
        }

        private void DeselectAll()
        {
            if (_landmarksList.IsNullOrEmpty())
            {
                return;
            }

            for (var i = 0; i < _landmarksList.Count; i++)
            {
                _landmarksList[i].IsSelected = false;
            }
        }

        /// <summary>
        /// FindIndex gives -1 when no card has the id; SelectLandmark checks for it.
        /// </summary>
        private int GetLandmarkItemIndex(int landmarkId)
        {
	        var landmarkItemIndex = _landmarksList.FindIndex(landmarkItem => landmarkItem.Id == landmarkId);
	        return landmarkItemIndex;
        }

        /// <summary>
        /// When IsNullOrEmpty holds, an empty list is returned, never null. Only the first card
        /// gets IsFocused.
        /// </summary>
        private List<LandmarkListItemModel> CreateLandmarkListItems(ICollection<Landmark> landmarkCollection)
        {
            var landmarkItemList = new List<LandmarkListItemModel>();
            if (landmarkCollection.IsNullOrEmpty())
            {
                return landmarkItemList;
            }
            
            for (var i = 0; i < landmarkCollection.Count; i++)
            {
                var landmarkItem = CreateLandmarkListItem(landmarkCollection.GetElementAt(i));
                if (i == 0)
                {
                    landmarkItem.IsFocused = true;
                }
                landmarkItemList.Add(landmarkItem);
            }

            return landmarkItemList;
        }

        /// <summary>
        /// Each card receives the current revert gem price and a promise for its image from
        /// BuildingResourceProvider, so image loading is not awaited here.
        /// </summary>
        private LandmarkListItemModel CreateLandmarkListItem(Landmark landmark)
        {
            var loadImagePromise = BuildingResourceProvider.GetLandmark(landmark.Data.Id);
            return new LandmarkListItemModel(landmark, LandmarkService.RevertPrice.PremiumCurrency, loadImagePromise);
        }

        /// <summary>
        /// Highlights are ignored in revert mode; elsewhere, hiding a highlight clears
        /// _highlightedBuilding.
        /// </summary>
        private void OnLandmarkLocationHighlightSignal(bool showHighlight, BuildingTileData buildingTileData)
        {
	        var barInRevertMode = _isRevertModeOn;
	        if (barInRevertMode)
            {
                return;
            }

            MediatedView.SetBuildingHighlightedMode(showHighlight);
            _highlightedBuilding = showHighlight ? buildingTileData : null;
        }

        /// <summary>
        /// _selectedBuilding is set before the switch because ValidatePlacement reads the field,
        /// not this argument. In the placing state the selected card goes to that building. In the
        /// revert state only a building that holds a landmark starts a revert, with LandmarkQuest
        /// as the analytics trigger. The two building states leave the choice to the card click.
        /// </summary>
        private void OnLandmarkLocationSelected(LandmarkActionType actionType, BuildingTileData buildingData)
        {
            _selectedBuilding = buildingData;

            switch (_landmarkBarStateType)
            {
                case LandmarkBarStateType.PlacingShowAllQuest:
                    TryToPlaceLandmark(_selectedLandmarkCard.Id, buildingData);
                    break;
                case LandmarkBarStateType.RevertShowAllQuest:
                    if (buildingData.BuildingData.LandmarkId.HasValue)
                    {
                        TryToRevertLandmark(buildingData.BuildingData.LandmarkId.Value,
                            BKAnalyticsLandmarkRemoveTriggerType.LandmarkQuest);
                    }

                    break;
                case LandmarkBarStateType.OpenFromBuildingOnBuilding:
                    // will be handled in button callback
                    break;
                case LandmarkBarStateType.OpenFromBuildingOnLandmark:
                    // will be handled in button callback
                    break;

                default:
                    _logger.Log("Should not get To this state", LogLevelType.Error);
                    break;
            }
        }

        private void OnHelpClicked()
        {
            ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.LandmarksHelp, null, PopupPriorityType.Regular));
        }

        /// <summary>
        /// The tap sound plays even when the click is then ignored because the player is engaged or
        /// a quest is being processed. The previous card is deselected before the clicked one
        /// becomes current.
        /// </summary>
        private void OnLandmarkButtonClicked(LandmarkListItemModel clickedLandmark)
        {
            SfxManager.Play("TapClick");
            if (PlayerEngagementService.IsPlayerEngaged || PlayerEngagementService.IsProcessingQuest)
            {
                return;
            }

            ResetSelection();
            _selectedLandmarkCard = clickedLandmark;

            switch (clickedLandmark.CurrentButtonState)
            {
                case LandmarkCardButtonType.Buy:
                    HandleBuyClicked(clickedLandmark);
                    break;
                case LandmarkCardButtonType.Place:
                    // In place mode, tapping a Place card places it on the highlighted building;
                    // with nothing highlighted the tap does nothing.
                    if (_isPlaceModeOn)
                    {
                        if (_highlightedBuilding == null)
                        {
                            return;
                        }

                        OnLandmarkLocationSelected(LandmarkActionType.Build, _highlightedBuilding);
                    }
                    else
                    {
                        // Outside place mode a full board only shakes the capacity label. Example:
                        // with cap 3 and 3 placed the click stops here; with 2 placed the camera
                        // zooms out and placement starts.
                        if (_landmarksEquipped >= LandmarkService.LandmarksCap)
                        {
                            MediatedView.ShakeCapacityLabel();
                            return;
                        }

                        GameCameraService.ZoomOutCamera.Dispatch();
                        HandlePlaceClicked(clickedLandmark);
                    }

                    break;
                case LandmarkCardButtonType.Revert:
                    TryToRevertLandmark(clickedLandmark.Id, BKAnalyticsLandmarkRemoveTriggerType.LandmarkMenu);
                    break;
            }
        }

        private void ResetSelection()
        {
            if (_selectedLandmarkCard != null)
            {
                _selectedLandmarkCard.IsSelected = false;
            }

            _selectedLandmarkCard = null;
        }

        private void HandleBuyClicked(LandmarkListItemModel clickedLandmark)
        {
            // Buying always switches to OpenFromMenu, which re-enables every card even when the
            // bar was opened from a building.
            SetState(LandmarkBarStateType.OpenFromMenu);

            var landmarkPrice = GetLandmarkPrice(clickedLandmark.MetaData);
            // Affordability uses the sale price while the landmark is on sale. The cancel signal
            // is dispatched on this path and again after the popup answer.
            if (!ResourcesModel.CanPlayerAffordResource(landmarkPrice))
            {
                NotifyOutOfResources();
                LandmarkBarCancelClickedSignal.Dispatch();
                return;
            }

            var popupType = GetBuyPopupType();
            var priceResource = GetLandmarkPrice(clickedLandmark.MetaData);
            var popupContext = new ConfirmPurchasePopupContext
            {
                ConfirmPopupMainText = GetBuyPopupText(),
                ConfirmPopupGemPrice = priceResource.PremiumCurrency
            };
            ShowPopupSignal.Dispatch(new ShowPopupData(popupType, popupContext, PopupPriorityType.Critical));

            // The cancel signal follows either answer, while the purchase itself completes later
            // through BuyLandmark's own promise.
            popupContext
                .ConfirmPromise
                .Then(confirmed =>
                {
                    if (confirmed)
                    {
                        BuyLandmark(clickedLandmark);
                    }

                    LandmarkBarCancelClickedSignal.Dispatch();
                });
        }

        /// <summary>
        /// Owned landmarks, placed or not, decide the over-cap case: with cap 3 and 3 owned, the
        /// popup becomes BuyOverCap with the formatted warning text; with 2 owned it is the plain
        /// Confirm text.
        /// </summary>
        private string GetBuyPopupText()
        {
	        if (LandmarkService.NumberOfOwnedLandmarks >= LandmarkService.LandmarksCap)
            {
                return string.Format(BUY_OVER_CAP_CONFIRM_TEXT, LandmarkService.LandmarksCap);
            }

            return BUY_LANDMARK_CONFIRM_TEXT;
        }

        private PopupType GetBuyPopupType()
        {
	        if (LandmarkService.NumberOfOwnedLandmarks >= LandmarkService.LandmarksCap)
            {
                return PopupType.BuyOverCap;
            }

            return PopupType.Confirm;
        }

        private void BuyLandmark(LandmarkListItemModel clickedLandmark)
        {
            LandmarkService.BuyLandmark(clickedLandmark.Id).Then(() =>
            {
                // For nullable ints, null + 1 is null, so ?? 1 starts the count: null becomes 1
                // and 2 becomes 3. The gem total works the same way using the card's Price field.
                _screenCloseEvent.TotalItemsBought = _screenCloseEvent.TotalItemsBought + 1 ?? 1;
                _screenCloseEvent.TotalGemsSpent = _screenCloseEvent.TotalGemsSpent + clickedLandmark.MetaData.Price.PremiumCurrency ?? clickedLandmark.MetaData.Price.PremiumCurrency;

                // The button becomes Place only if the landmark data now reports the landmark as
                // owned.
                if (clickedLandmark.Data.IsOwned)
                {
                    clickedLandmark.CurrentButtonState = LandmarkCardButtonType.Place;
                }
            });
        }

        /// <summary>
        /// The sale price is used whenever IsOnSale is set.
        /// </summary>
        private BKResource GetLandmarkPrice(LandmarkData metaData)
        {
	        if (metaData.IsOnSale)
            {
                return metaData.SalePrice;
            }

            return metaData.Price;
        }

        /// <summary>
        /// From the menu, or while already placing, the card is selected, the selected-for-use
        /// signal carries its tile count, and the state becomes PlacingShowAllQuest. Opened from a
        /// plain building, the card is placed on that building at once. Opened from a landmark
        /// building, the already-a-landmark popup is shown.
        /// </summary>
        private void HandlePlaceClicked(LandmarkListItemModel clickedLandmark)
        {
            switch (_landmarkBarStateType)
            {
                case LandmarkBarStateType.OpenFromMenu:
                case LandmarkBarStateType.PlacingShowAllQuest:
                    _selectedLandmarkCard = clickedLandmark;
                    clickedLandmark.IsSelected = true;
                    LandmarkSelectedForUseSignal.Dispatch((int) clickedLandmark.MetaData.NumberOfTiles);
                    SetVisualPlaceMode(true);
                    SetState(LandmarkBarStateType.PlacingShowAllQuest);
                    break;
                case LandmarkBarStateType.OpenFromBuildingOnBuilding:
                    TryToPlaceLandmark(clickedLandmark.Id, _selectedBuilding);
                    break;

                case LandmarkBarStateType.OpenFromBuildingOnLandmark:
                    ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantPlaceLandmark,
                        CantPlaceLandmarkReasonType.BuildingIsAlreadyLandmark, PopupPriorityType.Critical));
                    break;
                default:
                    _logger.Log("Should not get To this state", LogLevelType.Error);
                    break;
            }
        }

        /// <summary>
        /// Does nothing when the mode is already as requested, so the enter and exit signals fire
        /// once per change. Cards are not interactable while placing. Revert mode uses the same
        /// enter and exit signals.
        /// </summary>
        private void SetVisualPlaceMode(bool enabled)
        {
            if (_isPlaceModeOn == enabled)
            {
                return;
            }

            _isPlaceModeOn = enabled;
            MediatedView.SetInteractable(!enabled);
            MediatedView.SetPlaceMode(enabled);

            if (enabled)
                LandmarkEnterPlaceDisplaceModeSignal.Dispatch();
            else
                LandmarkExitPlaceDisplaceModeSignal.Dispatch();
        }

        /// <summary>
        /// Looks up the board building that holds this landmark. The first failing check decides
        /// the outcome: a missing building logs an error with no popup, then destroyed, damaged and
        /// occupied are checked in that order. Returns true only when every check passes.
        /// </summary>
        private bool ValidateRevert(int landmarkId)
        {
            var building = BoardModel.BoardData.Buildings.Find(candidate =>
                candidate.LandmarkId.HasValue && candidate.LandmarkId.Value == landmarkId);

            if (building == null)
            {
                _logger.Log(LOGIC_BUILDING_ERROR, LogLevelType.Error);
            }
            else if (BuildingUtils.IsDestroyed(building))
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantPlaceLandmark,
                    CantPlaceLandmarkReasonType.LandmarkDestroyed, PopupPriorityType.Critical));
            }
            else if (building.IsDamaged)
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantPlaceLandmark,
                    CantPlaceLandmarkReasonType.LandmarkDamaged, PopupPriorityType.Critical));
            }
            else if (building.OccupiedBy != null)
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantPlaceLandmark,
                    CantPlaceLandmarkReasonType.LandmarkOccupyed, PopupPriorityType.Critical));
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks run in order and the first failure decides the popup. A tile-count mismatch
        /// returns false with no popup or log, and a missing building only logs.
        /// _selectedLandmarkCard must be set. Example: a 2-tile card on a damaged 2-tile building
        /// at full capacity shows the capacity popup, not the damage one.
        /// </summary>
        private bool ValidatePlacement(int numberOfTiles)
        {
            if (_selectedBuilding == null || _selectedBuilding.BuildingData == null)
            {
                _logger.Log(LOGIC_BUILDING_ERROR, LogLevelType.Error);
            }
            else if (numberOfTiles != _selectedLandmarkCard.Data.Data.NumberOfTiles)
            {
                return false;
            }
            else if (IsBuildingLandmark())
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantPlaceLandmark,
                    CantPlaceLandmarkReasonType.BuildingIsAlreadyLandmark, PopupPriorityType.Critical));
            }
            else if (_landmarksEquipped >= LandmarkService.LandmarksCap)
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantPlaceLandmark,
                    CantPlaceLandmarkReasonType.LandmarkCapacityReached, PopupPriorityType.Critical));
            }
            else if (BuildingUtils.IsDestroyed(_selectedBuilding.BuildingData))
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantPlaceLandmark,
                    CantPlaceLandmarkReasonType.BuildingDestroyed, PopupPriorityType.Critical));
            }
            else if (QuestModel.IsQuickExpansionBuilding(_selectedBuilding.BuildingIndex))
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantPlaceLandmark,
                    CantPlaceLandmarkReasonType.BuildingQuickExpanding, PopupPriorityType.Critical));
            }
            else if (_selectedBuilding.BuildingData.IsDamaged)
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantPlaceLandmark,
                    CantPlaceLandmarkReasonType.BuildingDamaged, PopupPriorityType.Critical));
            }
            else if (_selectedBuilding.BuildingData.OccupiedBy != null)
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantPlaceLandmark,
                    CantPlaceLandmarkReasonType.BuildingOccupyed, PopupPriorityType.Critical));
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The tile count comes from the target building; ValidatePlacement compares it with the
        /// selected card and runs the remaining checks on _selectedBuilding.
        /// </summary>
        private void TryToPlaceLandmark(int landmarkId, BuildingTileData buildingData)
        {
            if (!ValidatePlacement(buildingData.BuildingData.NumberOfTiles))
            {
                return;
            }

            PlaceLandmark(landmarkId, buildingData);
        }

        private void PlaceLandmark(int landmarkId, BuildingTileData buildingData)
        {
            // The card is captured before the async call because other clicks can clear or replace
            // _selectedLandmarkCard before the promise resolves.
            var cachedLandmarkCard = _selectedLandmarkCard;

            LandmarkService.PlaceLandmark(landmarkId, buildingData.BuildingIndex).Then(() =>
            {
                cachedLandmarkCard.IsSelected = false;

                if (cachedLandmarkCard.Data.IsPlaced)
                {
                    MediatedView.DisableWarningContainer();
                    cachedLandmarkCard.CurrentButtonState = LandmarkCardButtonType.Placed;
                }

                // ResetItems clears _selectedBuilding, recounts placed cards for the label and
                // re-enables every card.
                ResetItems();

                _screenCloseEvent.TotalItemsUsed = _screenCloseEvent.TotalItemsUsed + 1 ?? 1;

                SetupRevertButtonState();
                // The state goes back to OpenFromMenu here, but place mode stays on until the
                // landing signal arrives.
                LandmarkLandedSignal.AddOnce(OnLandmarkLandedSignal);
                SetState(LandmarkBarStateType.OpenFromMenu);
            });
        }

        private void ResetItems()
        {
            _selectedBuilding = null;
            RefreshLandmarkCap();
            EnableAllItems();
        }

        private void RefreshLandmarkCap()
        {
            _landmarksEquipped = GetLandmarksEquipped();
            MediatedView.UpdateLandmarkCap(_landmarksEquipped, LandmarkService.LandmarksCap);
        }

        /// <summary>
        /// Validation runs before any prompt. The callback counts every answer in
        /// _landmarkRemovePopupCount, including the direct call when the revert is free. A declined
        /// prompt re-enters RevertShowAllQuest, which clears the selected card. A popup appears
        /// only when the revert costs more than zero gems.
        /// </summary>
        private void TryToRevertLandmark(int landmarkId, BKAnalyticsLandmarkRemoveTriggerType revertTrigger)
        {
            if (!ValidateRevert(landmarkId))
            {
                return;
            }

            Action<bool> onConfirmRevert = confirmed =>
            {
                _landmarkRemovePopupCount++;
                if (confirmed)
                {
                    RevertLandmark(landmarkId, revertTrigger);
                }

                else
                {
                    SetState(LandmarkBarStateType.RevertShowAllQuest);
                }
            };
            if (LandmarkService.RevertPrice.PremiumCurrency > 0)
            {
                var popupContext = new ConfirmPurchasePopupContext
                {
                    ConfirmPopupGemPrice = LandmarkService.RevertPrice.PremiumCurrency,
                };

                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.RevertLandmark, popupContext,
                    PopupPriorityType.Critical));
                popupContext.ConfirmPromise.Then(onConfirmRevert);
            }
            else
            {
                onConfirmRevert(true);
            }
        }

        /// <summary>
        /// Affordability is checked after confirmation, so an unaffordable revert still shows the
        /// price prompt before the not-enough-gems signal.
        /// </summary>
        private void RevertLandmark(int landmarkId, BKAnalyticsLandmarkRemoveTriggerType removeTrigger)
        {
            if (!ResourcesModel.CanPlayerAffordResource(LandmarkService.RevertPrice))
            {
                NotifyOutOfResources();
                return;
            }

            var buildingId = BoardModel.GetLandmarkBuildingId(landmarkId);
            if (!buildingId.HasValue)
            {
                return;
            }

            // After removal the counters are updated, revert mode is left, the camera is reset and
            // the cards are recounted. The loop setting the reverted card to Place runs after
            // ToggleRevert, so TurnRevertOff cannot overwrite that card's state.
            LandmarkService.RemoveLandmark(landmarkId, buildingId.Value, removeTrigger).Then(() =>
            {
                _screenCloseEvent.TotalItemsRemoved = _screenCloseEvent.TotalItemsRemoved + 1 ?? 1;
                _screenCloseEvent.TotalGemsSpent = _screenCloseEvent.TotalGemsSpent + LandmarkService.RevertPrice.PremiumCurrency ?? LandmarkService.RevertPrice.PremiumCurrency;

                _landmarkRemoveCount++;

                ToggleRevert(false);
                GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
                ResetItems();

                for (var i = 0; i < _landmarksList.Count; i++)
                {
                    var landmarkItem = _landmarksList[i];
                    if (landmarkItem.Id == landmarkId)
                    {
                        landmarkItem.CurrentButtonState = LandmarkCardButtonType.Place;
                    }
                }
            });
        }

        /// <summary>
        /// Toggles revert mode, and is ignored after the tap sound while the player is engaged or a
        /// quest is being processed. Leaving dispatches the cancel signal and resets the camera;
        /// entering sends the revert-location request.
        /// </summary>
        private void OnRevertClicked()
        {
            SfxManager.Play("TapClick");
            if (PlayerEngagementService.IsPlayerEngaged || PlayerEngagementService.IsProcessingQuest)
            {
                return;
            }

            if (_isRevertModeOn)
            {
                LandmarkBarCancelClickedSignal.Dispatch();
                ToggleRevert(false);
                GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
            }

            else
            {
                LandmarkRevertLocationRequestSignal.Dispatch();
                ToggleRevert(true);
            }
        }

        /// <summary>
        /// Does nothing when already in the requested mode. Entering sets RevertShowAllQuest, which
        /// clears the selected card, then zooms out. Leaving returns to OpenFromMenu, which
        /// re-enables every card before TurnRevertOff runs. Each change ends by updating the view's
        /// displace mode and the revert button.
        /// </summary>
        private void ToggleRevert(bool showRevert)
        {
	        var isRevertAlreadyTurned = showRevert == _isRevertModeOn;
	        if (isRevertAlreadyTurned)
            {
                return;
            }

            _isRevertModeOn = showRevert;

            if (showRevert)
            {
                LandmarkEnterPlaceDisplaceModeSignal.Dispatch();
                SetState(LandmarkBarStateType.RevertShowAllQuest);
                TurnRevertOn();
                GameCameraService.ZoomOutCamera.Dispatch();
            }

            else
            {
                LandmarkExitPlaceDisplaceModeSignal.Dispatch();
                SetState(LandmarkBarStateType.OpenFromMenu);
                TurnRevertOff();
            }

            MediatedView.SetDisplaceMode(showRevert);
            SetupRevertButtonState();
        }

        /// <summary>
        /// Only placed cards stay enabled, each showing Revert; the remove-screen open event is
        /// sent once per entry.
        /// </summary>
        private void TurnRevertOn()
        {
            for (var i = 0; i < _landmarksList.Count; i++)
            {
                var landmarkItem = _landmarksList[i];
                if (landmarkItem.Data.IsPlaced)
                {
                    landmarkItem.CurrentButtonState = LandmarkCardButtonType.Revert;
                    landmarkItem.IsEnabled = true;
                }
                else
                {
                    landmarkItem.IsEnabled = false;
                }
            }

            AnalyticsManager.SendSessionEvent(new BKAnalyticsEventLandmarkRemoveScreenOpen());
        }

        /// <summary>
        /// Example: three prompt answers and two confirmed removals in one session send (2, 3),
        /// then both counters return to 0.
        /// </summary>
        private void TurnRevertOff()
        {
            for (var i = 0; i < _landmarksList.Count; i++)
            {
                var landmarkItem = _landmarksList[i];
                landmarkItem.IsEnabled = true;
                if (landmarkItem.Data.IsPlaced)
                {
                    landmarkItem.CurrentButtonState = LandmarkCardButtonType.Placed;
                }
            }

            AnalyticsManager.SendSessionEvent(new BKAnalyticsEventLandmarkRemoveScreenClose(_landmarkRemoveCount,
                _landmarkRemovePopupCount));
            _landmarkRemoveCount = 0;
            _landmarkRemovePopupCount = 0;
        }

        private void NotifyOutOfResources()
        {
            StartNotEnoughGemsSignal.Dispatch(BottomPanelViewType.Landmarks, true);
        }

        #region State

        /// <summary>
        /// Only OpenFromMenu and RevertShowAllQuest have side effects: the first enables every
        /// card, the second clears the selected card. The other states only store the value.
        /// </summary>
        private void SetState(LandmarkBarStateType newState)
        {
            switch (newState)
            {
                case LandmarkBarStateType.Closed:
                    break;
                case LandmarkBarStateType.OpenFromBuildingOnBuilding:
                    break;
                case LandmarkBarStateType.OpenFromBuildingOnLandmark:
                    break;
                case LandmarkBarStateType.OpenFromMenu:
                    EnableAllItems();
                    break;
                case LandmarkBarStateType.PlacingShowAllQuest:
                    break;
                case LandmarkBarStateType.RevertShowAllQuest:
                    if (_selectedLandmarkCard != null)
                    {
                        _selectedLandmarkCard.IsSelected = false;
                    }

                    _selectedLandmarkCard = null;
                    break;
            }

            _landmarkBarStateType = newState;
        }

        #endregion

        /// <summary>
        /// Assumes _selectedBuilding and its BuildingData are non-null; ValidatePlacement checks
        /// both before calling it.
        /// </summary>
        private bool IsBuildingLandmark()
        {
            return _selectedBuilding.BuildingData.LandmarkId.HasValue;
        }
    }
}
