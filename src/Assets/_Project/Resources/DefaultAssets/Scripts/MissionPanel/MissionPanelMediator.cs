/*
 * Connects the mission panel view to the game's quest, board and resource models. When registered
 * it builds one DistrictData for each of four fixed districts and fills them with missions from
 * the quest model's upgrade list. CityUpgrade and NewLayout quests go to a separate mayor entry.
 * The view pulls data through the IMissionPanelDelegate methods, and quest, player and engagement
 * signals rebuild or refresh it. Opening the panel registers a back handler and sets
 * QuestMenuOpen, and RequestClose undoes both. The partial files for buying and analytics share
 * `_currentMission` and `_totalMissionsCompleted` with this one.
 */
using RSG;
using strange.extensions.mediation.impl;
using System.Linq;
using System.Collections.Generic;
using MideRel.Extensions;
using MideRel.Logs;
using Utils.GUI;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Layouts;
using BoardKings.Audio.SFX;
using BoardKings.Back;
using BoardKings.Board;
using BoardKings.Board.Services;
using BoardKings.Building.Communication;
using BoardKings.Building.Signals;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Game.Session;
using BoardKings.Game.Signals;
using BoardKings.GameCamera;
using BoardKings.GUI.BottomPanel.Signals;
using BoardKings.GUI.BottomPanel;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.GUI.Signals;
using BoardKings.Layouts;
using BoardKings.LoginSettings;
using BoardKings.MissionPanel.Signals;
using BoardKings.Path.Data;
using BoardKings.Player.Profile;
using BoardKings.Player.Signals;
using BoardKings.Player;
using BoardKings.Quests.Signals;
using BoardKings.Quests;
using BoardKings.Scriptables;
using BoardKings.Services;
using BoardKings.Types;
using BoardKings.Utils.GUI;
using BoardKings.Timing.Timer;
using UnityEngine;

namespace BoardKings.MissionPanel
{
    public partial class MissionPanelMediator : Mediator, IMissionPanelDelegate
    {
        /// <summary>
        /// Null until a CityUpgrade or NewLayout quest, or a layout quest change, creates it; the
        /// view hides the mayor while it is null.
        /// </summary>
        private MayorData _mayorData;
        /// <summary>
        /// Set by OnUpgradeBuyClick for the duration of one buy flow; non-null blocks further buy
        /// clicks.
        /// </summary>
        private BasicMissionData _currentMission;
        /// <summary>
        /// Last district passed to OnDistrictSelected; OnOpenRequested compares against it before
        /// it is overwritten.
        /// </summary>
        private DistrictType _selectedDistrictType;
        /// <summary>
        /// Successful buys since the panel last opened; reset in OnOpenRequested and sent with the
        /// close analytics event.
        /// </summary>
        private int _totalMissionsCompleted;

        /// <summary>
        /// Per-district cap passed to CountAndRemoveExcessMissions after the missions are ordered.
        /// </summary>
        private int MAX_NUMBER_OF_MISSIONS_TO_SHOW = 8;

        /// <summary>
        /// The only districts that get DistrictData; their order sets the priority in
        /// GetDistrictToShow.
        /// </summary>
        private readonly DistrictType[] DISTRICT_TYPES =
        {
            DistrictType.TownHall,
            DistrictType.Police,
            DistrictType.Piggy,
            DistrictType.Train
        };

        /// <summary>
        /// Filled once by InitializeDistricts; missions are cleared and refilled in place on every
        /// quest change.
        /// </summary>
        private readonly Dictionary<DistrictType, DistrictData> _districtsToData = new Dictionary<DistrictType, DistrictData>();

        [Inject]
        public MissionPanelView MediatedView { get; private set; }

        [Inject]
        public ISessionModel SessionModel { get; private set; }

        [Inject]
        public IQuestModel QuestModel { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject]
        public ITimerRunner TimerRunner { get; private set; }

        [Inject]
        public IBuildingPhotoBoothService BuildingPhotoBoothService { get; private set; }

        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }

        [Inject]
        public IPlayerEngagementService PlayerEngagementService { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public IBKAnalyticsManager AnalyticsManager { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public ILayoutQuestService LayoutQuestService { get; private set; }

        [Inject]
        public IBackManager BackManager { get; private set; }

        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        [Inject]
        public ILayoutProvider LayoutProvider { get; private set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public IBKEventService EventService { get; private set; }

        [Inject]
        public QuestDataChangedSignal QuestDataChangedSignal { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public RequestBuildingUpgradeSignal RequestBuildingUpgradeSignal { get; private set; }

        [Inject]
        public QuickRecoveryActivatedSignal QuickRecoveryActivatedSignal { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public StartNotEnoughGemsSignal StartNotEnoughGemsSignal { get; private set; }

        [Inject]
        public BottomPanelViewCloseSignal BottomPanelViewCloseSignal { get; private set; }

        [Inject]
        public BackPanelViewClickSignal BackPanelViewClickSignal { get; private set; }

        [Inject]
        public OpenUIPanelSignal OpenUIPanelSignal { get; private set; }

        [Inject]
        public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }

        [Inject]
        public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }

        [Inject]
        public ShowDistrictAreaSignal ShowDistrictAreaSignal { get; private set; }

        /// <summary>
        /// InitializeDistricts runs before InitializeView so that district and mission data exist
        /// before the view receives this mediator as its delegate.
        /// </summary>
        public override void OnRegister()
        {
            MediatedView.OnOpenRequestedSignal.AddListener(OnOpenRequested);
            MediatedView.OnCloseRequestedSignal.AddListener(OnCloseRequested);
            MediatedView.OnPressedProgressBar.AddListener(PressedProgressBar);
            MediatedView.OnDistrictSelected.AddListener(OnDistrictSelected);

            LayoutQuestService.LayoutQuestChangedSignal.AddListener(OnLayoutQuestChanged);
            QuestDataChangedSignal.AddListener(OnQuestDataChanged);
            PlayerDataChangedSignal.AddListener(OnPlayerDataChanged);

            // Listen to these signals in order to invoke the MissionPanelView method which enables and disables
            // the Mayor Button depending on whether we are processing a quest.
            PlayerEngagementService.PlayerIsEngagedSignal.AddListener(OnPlayerEngagementChanged);
            PlayerEngagementService.PlayerNoLongerEngagedSignal.AddListener(OnPlayerEngagementChanged);

            InitializeDistricts();
            InitializeView();

            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);

            base.OnRegister();
        }

        /// <summary>
        /// Removes the same listeners that OnRegister added; the back-click listener is removed
        /// separately in RequestClose.
        /// </summary>
        public override void OnRemove()
        {
            MediatedView.OnOpenRequestedSignal.RemoveListener(OnOpenRequested);
            MediatedView.OnCloseRequestedSignal.RemoveListener(OnCloseRequested);
            MediatedView.OnDistrictSelected.RemoveListener(OnDistrictSelected);
            MediatedView.OnPressedProgressBar.RemoveListener(PressedProgressBar);

            LayoutQuestService.LayoutQuestChangedSignal.RemoveListener(OnLayoutQuestChanged);
            QuestDataChangedSignal.RemoveListener(OnQuestDataChanged);
            PlayerDataChangedSignal.RemoveListener(OnPlayerDataChanged);

            PlayerEngagementService.PlayerIsEngagedSignal.RemoveListener(OnPlayerEngagementChanged);
            PlayerEngagementService.PlayerNoLongerEngagedSignal.RemoveListener(OnPlayerEngagementChanged);

            base.OnRemove();
        }

        /// <summary>
        /// Returns the district's own list rather than a copy, after injecting models and a single
        /// resource clone that all of its missions share.
        /// </summary>
        public List<MissionData> GetMissionsForDistrict(DistrictType districtType)
        {
            var districtData = GetDistrictData(districtType);
            if (districtData == null)
            {
                return null;
            }

            var playerResource = ResourcesModel.GetPlayerResourcesClone();
            for (var i = 0; i < districtData.MissionsData.Count; i++)
            {
	            var missionData = districtData.MissionsData[i];
	            var upgradeData = missionData.UpgradeData;
	            var buildingData = missionData.BuildingData;

	            missionData.QuestModel = QuestModel;
	            missionData.LoginSettingsModel = LoginSettingsModel;
	            missionData.TimeRunner = TimerRunner;
	            missionData.PlayerResources = playerResource;

	            // True only for a QuickRecovery quest that has already started; the photo booth
	            // gets it along with the building data.
	            var isQuickExpandBuilding = upgradeData.QuestType == QuestType.QuickRecovery &&
	                                        upgradeData.QuickRecoveryStartedTimeStamp.HasValue;

	            missionData.BuildingSpritePromise =
		            BuildingPhotoBoothService.GetSpriteForBuilding(buildingData, isQuickExpandBuilding);

	            // Only Release quests on an occupied building get the occupier's profile picture
	            // loader.
	            if (upgradeData.QuestType == QuestType.Release && buildingData.OccupiedBy != null)
	            {
		            missionData.ProfilePictureLoader =
			            ProfilePictureProvider.GetProfilePictureLoader(buildingData.OccupiedBy.CloneAsBasePlayer());
	            }
            }
            return districtData.MissionsData;
        }

        /// <summary>
        /// Returns null for a district outside DISTRICT_TYPES, because TryGetValue leaves the out
        /// value at its default.
        /// </summary>
        public DistrictData GetDistrictData(DistrictType districtType)
        {
            DistrictData districtData;
            _districtsToData.TryGetValue(districtType, out districtData);

            return districtData;
        }

        public MayorData GetMayorData()
        {
			//if reference is a null, MissionData wasn't instanciated
	        if (_mayorData == null)
	        {
		        return null;
	        }

	        // The mayor can't be upgraded while the player is engaged; OnPlayerEngagementChanged
	        // refreshes the mayor view when this changes.
	        _mayorData.CanUpgrade = !PlayerEngagementService.IsPlayerEngaged;

			var missionData = _mayorData.MayorMission;
	        // A fresh resource clone on every call, so affordability reflects the balance at the
	        // time of the request.
	        missionData.PlayerResources = ResourcesModel.GetPlayerResourcesClone();
            missionData.LoginSettingsModel = LoginSettingsModel;
	        missionData.QuestModel = QuestModel;
			_mayorData.MayorMission = missionData;

			return _mayorData;
        }

        private void PressedProgressBar()
        {
            if (PlayerEngagementService.CanOpenProgressionMap)
            {
                BottomPanelViewCloseSignal.Dispatch(BottomPanelViewType.All, false);
                OpenUIPanelSignal.Dispatch(UIPanelType.ProgressionMap, null);
            }
        }

        private void InitializeDistricts()
        {
            // Names from the login response override the defaults; a district missing from it, or
            // a null map, falls back to the enum name.
            var districtToDistrictData = SessionModel.LastLoginResponse.DistrictNames;
            for (var i = 0; i < DISTRICT_TYPES.Length; i++)
            {
                var districtType = DISTRICT_TYPES[i];
                string districtName = null;
                if (districtToDistrictData != null)
                {
                    districtToDistrictData.TryGetValue(districtType, out districtName);
                }

                var districtTypeColorPair = BKGraphicSettings.Settings.GetDistrictTypeColorPair(districtType);

                // Add throws on a duplicate key, so this runs once per mediator, from OnRegister.
                _districtsToData.Add(districtType, new DistrictData
                {
                    DistrictName = districtName ?? districtType.ToString(),
                    DarkColor = districtTypeColorPair.DarkColor,
                    LightColor = districtTypeColorPair.LightColor
                });
            }

            InitializeMissions();
        }

        private void InitializeMissions()
        {
            // Empties each district's list first, so repeated calls from quest changes or buy
            // failures don't duplicate missions.
            ClearPreviousMissions();

            foreach (var quest in QuestModel.BuildingUpgradesData)
            {
                // City-level quests skip the board lookup; if the list holds several, the last one
                // becomes the mayor mission.
                if (quest.QuestType == QuestType.CityUpgrade || quest.QuestType == QuestType.NewLayout)
                {
                    _mayorData = new MayorData();
                    _mayorData.MayorMission = new BasicMissionData {UpgradeData = quest};
                    continue;
                }

                var pathTileIndex = BoardModel.GetPathTileByBuildingId(quest.BuildingIndexToUpgrade);
                // Quests whose building has no path tile, or whose tile's district is Empty, are
                // not shown.
                if (pathTileIndex == null || pathTileIndex.PathTile.District == DistrictType.Empty)
                {
                    continue;
                }

                var missionData = new MissionData
                {
                    TileIndex = pathTileIndex.PathTileIndex,
                    UpgradeData = quest,
                    BuildingData = BoardModel.GetBuildingById(quest.BuildingIndexToUpgrade),
                    DistrictType = pathTileIndex.PathTile.District
                };

                // The indexer requires the tile's district to be one of DISTRICT_TYPES, since only
                // those keys are added.
                _districtsToData[pathTileIndex.PathTile.District].MissionsData.Add(missionData);
            }

            OrderMissionsAndCountDone();
        }

        private void ClearPreviousMissions()
        {
            for (int i = 0; i < DISTRICT_TYPES.Length; i++)
            {
                _districtsToData[DISTRICT_TYPES[i]].ClearMissionData();
            }
        }

        private void OrderMissionsAndCountDone()
        {
            for (int i = 0; i < DISTRICT_TYPES.Length; i++)
            {
                var districtData = _districtsToData[DISTRICT_TYPES[i]];
                districtData.OrderMissionsInDistrict();
                // Ordering comes first, so trimming to eight keeps the first eight in the
                // district's order.
                districtData.CountAndRemoveExcessMissions(MAX_NUMBER_OF_MISSIONS_TO_SHOW);
            }
        }

        private void SetMayorSprite(BuildingUpgradeData quest)
        {
            // A disabled NewLayout quest shows the current mayor; an enabled one shows the next
            // layout's mayor, or none if there is no next layout.
            var isNewQuestNotEnabled = quest.QuestType == QuestType.NewLayout && !quest.Enabled;

            if (quest.QuestType == QuestType.CityUpgrade || isNewQuestNotEnabled)
            {
                SetMayorSpriteByLayout(BoardModel.LayoutId);
            }
            else if (quest.QuestType == QuestType.NewLayout)
            {
                var nextLayout = LayoutProvider.GetNextLayout(BoardModel.LayoutId);

                if (nextLayout == null)
                {
                    MediatedView.SetMayorSprite(null);
                    return;
                }

                SetMayorSpriteByLayout(nextLayout);
            }
        }

        private void SetMayorSpriteByLayout(string layoutId)
        {
            // The portrait is set when the asset promise resolves; a null layout clears the
            // sprite.
            LayoutProvider.GetAsset(layoutId).Then(layout => { MediatedView.SetMayorSprite(layout == null ? null : layout.MayorPortrait); });
        }

        private void OnLayoutQuestChanged()
        {
            // Ignored unless the service's current quest is a BuildingUpgradeData.
            var lastMayorMission = LayoutQuestService.LayoutQuest as BuildingUpgradeData;
            if (lastMayorMission == null)
            {
                return;
            }

            if (_mayorData == null)
            {
                // Creates the mayor entry if no city quest was found during InitializeMissions.
                _mayorData = new MayorData {MayorMission = new BasicMissionData()};
            }

            _mayorData.MayorMission.UpgradeData = lastMayorMission;
            MediatedView.RefreshMayorQuest();
        }

        private void OnQuestDataChanged()
        {
            // Rebuilds the mission lists before either view refresh, so both views read the new
            // data.
            InitializeMissions();
            MediatedView.RefreshDistricts();
            MediatedView.RefreshMayorQuest();
        }

        private void OnPlayerDataChanged()
        {
            MediatedView.RefreshDistricts();
        }

        private void InitializeView()
        {
            MediatedView.Initialize(DISTRICT_TYPES, this, CanvasScreenManager);
        }

        private void OnOpenRequested(bool immediate)
        {
            // Restarts the per-visit count that ReportPanelClosed sends.
            _totalMissionsCompleted = 0;
            MediatedView.SetProgressionMapState(LayoutProvider.LayoutMap != null && LayoutProvider.LayoutMap.HasUnlockedMap,
                LayoutQuestService.MapUnlockedFirstTime);

            // Process back functions.
            BackPanelViewClickSignal.AddListener(OnBackPanelClicked);
            // The back registration and the back-click listener added above are undone in
            // RequestClose.
            BackManager.RegisterBack(MediatedView, RequestClose, true);

            QuestModel.QuestMenuOpen = true;

            // Notifications.
            NotifyPanelOpened();

            // View.
            InitializeMayorView();
            MediatedView.Show(immediate);

            // Chosen before the selection changes, so the comparison below still sees the
            // previously selected district.
            var districtTypeToShow = GetDistrictToShow();
            MediatedView.FocusOnDistrict(districtTypeToShow);
            MediatedView.RefreshMayorQuest();

            // If the selected disctrict was not changed don't refresh the district.
            if (districtTypeToShow == _selectedDistrictType)
            {
                // Runs only when the district to show is the same one already selected.
                MediatedView.RefreshDistricts();
            }

            // Always re-dispatches the district area, even when the district is unchanged.
            OnDistrictSelected(districtTypeToShow);
            ReportPanelOpened();
        }

        private void OnPlayerEngagementChanged()
        {
            MediatedView.RefreshMayorQuest();
        }

        private void InitializeMayorView()
        {
            if (_mayorData != null)
            {
                MediatedView.ShowHideMayor(true);
                SetMayorSprite(_mayorData.MayorMission.UpgradeData);
            }
            else
            {
                MediatedView.ShowHideMayor(false);
            }
        }

        private void NotifyPanelOpened()
        {
            UIPanelOpenedSignal.Dispatch(UIPanelType.MissionPanel);
            EventService.PublishEvent(BKEventType.MissionPanelOpened);
        }

        /// <summary>
        /// Picks the first district in DISTRICT_TYPES order with unfinished missions. For example,
        /// TownHall at 3 of 3 done and Police at 1 of 4 gives Police. Districts whose DoneMissions
        /// has no value are skipped, and Empty is returned when none remain.
        /// </summary>
        private DistrictType GetDistrictToShow()
        {
            for (var i = 0; i < DISTRICT_TYPES.Length; i++)
            {
                var districtType = DISTRICT_TYPES[i];

                var districtData = _districtsToData[districtType];
                if (districtData == null)
                {
                    continue;
                }

                var missionsDone = districtData.DoneMissions;
                if (!missionsDone.HasValue)
                {
                    continue;
                }

                if (missionsDone.Value < districtData.TotalMissions)
                {
                    return districtType;
                }
            }

            return DistrictType.Empty;
        }

        private void OnCloseRequested(MissionPanelCloseContext context)
        {
            NotifyPanelClosed();

            MediatedView.Hide(context.Immediate);

            // The camera stays put when the close opens Landmarks or when the player can't control
            // the camera.
            if (context.OpenedView != BottomPanelViewType.Landmarks && PlayerEngagementService.CanControlCamera)
            {
                GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
            }

            // Analytics.
            ReportPanelClosed(context.OpenedView == BottomPanelViewType.Inventory
                ? BKAnalyticsMissionPanelCloseEvent.CloseTrigger.Shop
                : context.OpenedView == BottomPanelViewType.Landmarks
                    ? BKAnalyticsMissionPanelCloseEvent.CloseTrigger.Map
                    : BKAnalyticsMissionPanelCloseEvent.CloseTrigger.CloseButton);
        }

        private void NotifyPanelClosed()
        {
            UIPanelClosedSignal.Dispatch(UIPanelType.MissionPanel);
        }

        private void OnBackPanelClicked(Vector2 unused)
        {
            RequestClose();
        }

        /// <summary>
        /// Undoes what OnOpenRequested registered and asks the bottom panel to close Missions. The
        /// view's hide and the close analytics come later through OnCloseRequested.
        /// </summary>
        private void RequestClose()
        {
            BottomPanelViewCloseSignal.Dispatch(BottomPanelViewType.Missions, true);

            BackManager.UnregisterBack(MediatedView);
            BackPanelViewClickSignal.RemoveListener(OnBackPanelClicked);

            QuestModel.QuestMenuOpen = false;
        }

        private void OnDistrictSelected(DistrictType selectedDistrictType)
        {
            _selectedDistrictType = selectedDistrictType;
            // Empty, returned when every district is finished, is shown as the TrainGraveyard
            // area.
            var districtTypeToShow = selectedDistrictType == DistrictType.Empty
                ? DistrictType.TrainGraveyard
                : selectedDistrictType;
            ShowDistrictAreaSignal.Dispatch(districtTypeToShow);
        }
    }
}
