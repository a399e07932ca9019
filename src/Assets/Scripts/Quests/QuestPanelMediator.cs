/*
 * keeps the board's quest markers in step with game state, but only on the player's own board; on
 * any other board the building markers and jail fine marker are cleared. A quest data change
 * rebuilds the whole building marker set from the quest model, the buildings' current offsets and,
 * outside the tutorial, a placeholder police quest. An offset change redraws a single marker,
 * player data changes drive the jail fine marker, and camera moves trigger a depth re-sort. Gatcha
 * signals hide and show the panel, and bunny quests and the auto hover and big quest modes pass
 * through to QuestPanelView, the modes only when their value actually changes.
 */
using System.Collections.Generic;
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.StartupSequence.Signals;
using BoardKings.GameCamera;
using BoardKings.Gatcha.Signals;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Progression;
using BoardKings.QuestBunnies;
using BoardKings.Quests.Signals;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace BoardKings.Quests
{
    public class QuestPanelMediator : Mediator, IDisplayer, IQuestPanelDisplayer
    {
        [Inject]
        public IBoardModel BoardModel { get; set; }

        [Inject]
        public IPlayerModel PlayerModel { get; set; }

        [Inject]
        public IQuestModel QuestModel { get; set; }

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public IBuildingResourceProvider BuildingResourceProvider { get; private set; }

        [Inject]
        public QuestDataChangedSignal QuestDataChangedSignal { get; set; }

        [Inject]
        public BoardInitializedSignal BoardInitializedSignal { get; private set; }
        
        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public VendingMachineEnterAnimationStartedSignal VendingMachineEnterAnimationStartedSignal { get; private set; }

        [Inject]
        public GatchaHiddenSignal GatchaHiddenSignal { get; private set; }

        [Inject]
        public QuestPanelView MediatedQuestPanelView { get; set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IBuildingTileBuildingOffsetDictionary BuildingTileBuildingOffsetDictionary { get; private set; }

        [Inject]
        public IProgressionService ProgressionService { get; private set; }

        private bool _autoHoverQuests;

        /// <summary>
        /// setting the value it already has does nothing; a change goes to the view, which applies
        /// it to every marker in its sorting list and keeps it for markers set up later
        /// </summary>
        public bool AutoHoverQuests
        {
            get { return _autoHoverQuests; }
            set
            {
                if (_autoHoverQuests == value) return;

                _autoHoverQuests = value;
                UpdateAutoHoverState();
            }
        }

        private bool _bigQuests;

        /// <summary>
        /// same pattern as AutoHoverQuests: only a changed value reaches the view
        /// </summary>
        public bool BigQuests
        {
            get { return _bigQuests; }
            set
            {
                if (_bigQuests == value) return;

                _bigQuests = value;
                UpdateBigQuestState();
            }
        }

        /// <summary>
        /// placeholder upgrade data for the police building, keyed by tile index and rebuilt on
        /// each SyncQuestViews; it lets an offset update redraw the placeholder police quest, which
        /// the quest model itself does not hold
        /// </summary>
        private Dictionary<byte, BuildingUpgradeData> _fakeBuildingByIndex;


        [PostConstruct]
        public void Initialize()
        {
            // registered as the quest panel displayer, so the display manager can reach Show and
            // Hide, which toggle the whole panel object
            DisplayManager.RegisterDisplayer<IQuestPanelDisplayer>(this);
            // pushes the initial false auto hover state; big quest state is not pushed, and the
            // view's own flag also starts false
            UpdateAutoHoverState();
            // created here so SyncQuestViews and the offset handler always find a dictionary to
            // read and clear
            _fakeBuildingByIndex = new Dictionary<byte, BuildingUpgradeData>();
        }

        public void Show()
        {
            MediatedQuestPanelView.ChangeVisibility(true);
        }

        public void Hide()
        {
            MediatedQuestPanelView.ChangeVisibility(false);
        }

        public override void OnRegister()
        {
            base.OnRegister();

            // each listener added here is removed again in OnRemove
            BoardInitializedSignal.AddListener(OnBoardInitialized);
            QuestDataChangedSignal.AddListener(SyncQuestViews);
            PlayerDataChangedSignal.AddListener(OnPlayerDataUpdated);
            GameCameraService.CameraPositionUpdated.AddListener(SyncQuestDepth);

            VendingMachineEnterAnimationStartedSignal.AddListener(OnGatchaEnterAnimationStarted);
            GatchaHiddenSignal.AddListener(OnGatchaHidden);

            // a plain C# event rather than a signal, so it is unsubscribed with -= in OnRemove
            BuildingTileBuildingOffsetDictionary.BuildingOffsetUpdated += OnBuildingTileBuildingOffsetChanged;
        }

        /// <summary>
        /// shows the panel again once the gatcha is hidden, undoing the hide from the vending
        /// machine enter animation
        /// </summary>
        private void OnGatchaHidden()
        {
            MediatedQuestPanelView.ChangeVisibility(true);
        }

        private void OnGatchaEnterAnimationStarted()
        {
            MediatedQuestPanelView.ChangeVisibility(false);
        }

        /// <summary>
        /// redraws one marker when its building's offset changes. The upgrade data comes from the
        /// quest model first and only when that has none from the placeholder police entry; nothing
        /// happens when neither has the tile, on a foreign board, or when the building is occupied
        /// </summary>
        private void OnBuildingTileBuildingOffsetChanged(byte buildingTileIndex, BuildingOffsetData buildingOffset)
        {
            BuildingUpgradeData uData;
            var found = QuestModel.TryGetBuildingUpgradeData(buildingTileIndex, out uData);
            found = found ? found : _fakeBuildingByIndex.TryGetValue(buildingTileIndex, out uData);

            if (false == found || false == BoardModel.IsOwnBoard) return;

            var tileData = BoardModel.BuildingTiles[buildingTileIndex];

            if (ShouldHideQuestForBuildingData(tileData.BuildingData))
            {
                return;
            }

            var buildingData = new BuildingQuestData()
            {
                BuildingTileData = tileData,
                UpgradeData = uData
            };

            // the view ignores this when no marker currently exists for the tile
            MediatedQuestPanelView.RegenerateQuestOffset(buildingTileIndex, buildingData, buildingOffset);
        }

        /// <summary>
        /// an occupied building gets no quest marker; the full rebuild and the single marker update
        /// both use this test
        /// </summary>
        private bool ShouldHideQuestForBuildingData(BuildingData buildingData)
        {
            return buildingData.OccupiedBy != null;
        }

        /// <summary>
        /// rebuilds the full marker set for the own board. Each quest from the model whose building
        /// isn't occupied becomes a BuildingQuestData, and its building's current offset is
        /// collected when one exists. Outside the tutorial, if no shown quest targets the police
        /// tile, a placeholder Dependency quest with an empty price is added for the police
        /// building, so it still gets a marker
        /// </summary>
        private void SyncQuestViews()
        {
            if (false == BoardModel.IsOwnBoard) return;

            var buildingOffsets = new Dictionary<byte, BuildingOffsetData>();
            var quests = new List<BuildingQuestData>();
            // stays 0 during the tutorial; its value only matters outside it, because the
            // placeholder branch below also requires the tutorial to be over
            var policeTileIndex = (byte) 0;

            if (false == PlayerModel.IsOnTutorial)
            {
                policeTileIndex = BoardModel.GetFirstBuilding(BuildingType.Police).BuildingIndex;
            }

            var pushIntoTutorial = false;

            foreach (var buildingUpgradeData in QuestModel.IterateBuildingUpgradeData())
            {
                var buildingIndexQuestData = BoardModel.BuildingTiles[buildingUpgradeData.BuildingIndexToUpgrade];

                if (ShouldHideQuestForBuildingData(buildingIndexQuestData.BuildingData))
                {
                    continue;
                }

                AddOffsetToList(buildingOffsets, buildingUpgradeData.BuildingIndexToUpgrade);

                // a real quest on the police tile makes the placeholder unnecessary; a police
                // quest skipped above because the building is occupied never gets here and so
                // doesn't set the flag
                if (buildingUpgradeData.BuildingIndexToUpgrade == policeTileIndex)
                {
                    pushIntoTutorial = true;
                }

                quests.Add(new BuildingQuestData
                {
                    BuildingTileData = buildingIndexQuestData,
                    UpgradeData = buildingUpgradeData
                });
            }

            // cleared on every rebuild, so only the placeholder made by this run is reachable for
            // offset updates
            _fakeBuildingByIndex.Clear();

            if (false == pushIntoTutorial && false == PlayerModel.IsOnTutorial)
            {
                var uData = new BuildingUpgradeData();
                uData.Price = new BKResource();
                // marks the placeholder; as a Dependency quest outside the tutorial
                // QuestPanelMetaMediator treats it as affordable, and QuestPanelMetaView gives a
                // Dependency quest on a police building the police prefab
                uData.FakePoliceBuilding = true;
                uData.QuestType = QuestType.Dependency;
                var policeBuilding = BoardModel.FindFirstBuildingByType(BuildingType.Police);
                uData.BuildingIndexToUpgrade = policeBuilding.BuildingIndex;

                AddOffsetToList(buildingOffsets, policeBuilding.BuildingIndex);

                quests.Add(new BuildingQuestData()
                {
                    UpgradeData = uData,
                    BuildingTileData = policeBuilding
                });

                // Add can't collide here, since the dictionary was just cleared and this branch
                // runs at most once per rebuild
                _fakeBuildingByIndex.Add(policeBuilding.BuildingIndex, uData);
            }

            // 0 when there is no active progression quest
            var playerProgress = QuestModel.ActiveProgressionQuest != null
                ? QuestModel.ActiveProgressionQuest.CurrentProgress
                : 0;

            // the view keeps one quest per building, reuses the markers of tiles that still have a
            // quest and returns the rest to its pool
            MediatedQuestPanelView.GenerateNewQuestViews(PlayerModel.GetPlayerResourcesClone(), playerProgress, quests, buildingOffsets);
        }

        // the mayor carries the active progression quest, the new mayor the layout's end quest; the others carry no quest data
        public void ShowBunnyQuest(QuestBunnyType bunnyType, Transform bunnyTransform)
        {
            BuildingUpgradeData upgradeData = null;
            switch (bunnyType)
            {
                case QuestBunnyType.Mayor:
                    upgradeData = ProgressionService.ActiveProgressionQuest;
                    break;
                case QuestBunnyType.NewMayor:
                    // with no quest data, or no NewLayout quest among it, the NewMayor view gets
                    // null upgrade data
                    if (QuestModel.HasQuestData)
                    {
                        foreach (var quest in QuestModel.IterateBuildingUpgradeData())
                        {
                            if (quest.QuestType == QuestType.NewLayout)
                            {
                                upgradeData = quest;
                                // this break only leaves the foreach, so the first NewLayout quest
                                // wins
                                break;
                            }
                        }
                    }
                    break;
            }

            // the progression level goes along for every bunny type, and the view records this
            // call so ShowBunny can replay it later
            MediatedQuestPanelView.ShowBunnyQuest(bunnyType, upgradeData, bunnyTransform, ProgressionService.ProgressionLevel);
        }

        public void HideBunnyQuest(QuestBunnyType bunnyType)
        {
            MediatedQuestPanelView.HideBunnyQuest(bunnyType);
        }

        public void ShowBunny(Transform bunnyTransform)
        {
            MediatedQuestPanelView.ShowBunny(bunnyTransform);
        }

        /// <summary>
        /// adds the tile's current offset when one exists; tiles without offset data are left out
        /// and their markers get no local offset. The first entry for a tile is kept, so a
        /// placeholder added for an index that is already present doesn't overwrite it
        /// </summary>
        private void AddOffsetToList(Dictionary<byte, BuildingOffsetData> buildingOffsets, byte BuildingIndex)
        {
            var buildingOffsetData = BuildingTileBuildingOffsetDictionary.GetCurrentBuildingTileBuildingOffsetData(BuildingIndex);

            if (null == buildingOffsetData)
            {
                return;
            }

            if (false == buildingOffsets.ContainsKey(BuildingIndex))
            {
                buildingOffsets.Add(BuildingIndex, buildingOffsetData);
            }
        }

        /// <summary>
        /// shows the jail fine marker over the first police building while received fines are
        /// nonzero, and hides it otherwise; foreign boards are ignored
        /// </summary>
        private void OnPlayerDataUpdated()
        {
            if (false == BoardModel.IsOwnBoard) return;

            if (false == PlayerModel.JailFinesReceived.IsZero)
            {
                var policeTile = BoardModel.FindFirstBuildingByType(BuildingType.Police);
                MediatedQuestPanelView.GenerateJailFinePaybackView(PlayerModel.JailFinesReceived.Keys, policeTile);
            }
            else
            {
                MediatedQuestPanelView.HideJailFinePaybackView();
            }
        }

        private void UpdateAutoHoverState()
        {
            MediatedQuestPanelView.AutoHoverUpdated(AutoHoverQuests);
        }

        private void UpdateBigQuestState()
        {
            MediatedQuestPanelView.BigQuestUpdated(BigQuests);
        }

        /// <summary>
        /// runs on every camera move; the view itself drops re-sorts that come sooner than its
        /// half-second interval
        /// </summary>
        private void SyncQuestDepth()
        {
            MediatedQuestPanelView.RecalculateQuestDepth();
        }

        /// <summary>
        /// a foreign board clears the building markers and the jail fine marker while leaving bunny
        /// views alone. On the own board only the jail fine marker is refreshed here, because
        /// building quests arrive through QuestDataChangedSignal
        /// </summary>
        private void OnBoardInitialized(BoardInitializationType reason)
        {
            if (false == BoardModel.IsOwnBoard)
            {
                MediatedQuestPanelView.CleanQuests();
                MediatedQuestPanelView.HideJailFinePaybackView();
            }
            else
            {
                OnPlayerDataUpdated();
            }
        }

        /// <summary>
        /// removes exactly the listeners OnRegister added, before base.OnRemove runs
        /// </summary>
        public override void OnRemove()
        {
            BoardInitializedSignal.RemoveListener(OnBoardInitialized);
            QuestDataChangedSignal.RemoveListener(SyncQuestViews);
            PlayerDataChangedSignal.RemoveListener(OnPlayerDataUpdated);
            GameCameraService.CameraPositionUpdated.RemoveListener(SyncQuestDepth);

            VendingMachineEnterAnimationStartedSignal.RemoveListener(OnGatchaEnterAnimationStarted);
            GatchaHiddenSignal.RemoveListener(OnGatchaHidden);

            BuildingTileBuildingOffsetDictionary.BuildingOffsetUpdated -= OnBuildingTileBuildingOffsetChanged;

            base.OnRemove();
        }
    }
}
