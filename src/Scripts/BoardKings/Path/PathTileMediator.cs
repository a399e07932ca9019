/*
 * Keeps one path tile's view in step with the board model: the building on the tile and which way
 * it faces, the upgrade indicator, and, for the king-steal building, the current king and the
 * rolls left to unlock it. PostConstruct draws the tile once. The signals added in OnRegister and
 * removed in OnRemove then mostly lead to InitializeTile, SyncTileDecalState or
 * SyncUpgradeIndicatorState. A stored copy of the last drawn building data lets SyncTileDecalState
 * skip redraws when nothing changed, and InitializeTile clears that copy to force a redraw. On the
 * player's own board the tile shows the single-building visuals; on another board it shows the
 * mingle tile type and hides the resource panel.
 */
using System;
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Game.FeatureFlags;
using BoardKings.Logs;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Quests;
using BoardKings.Quests.Signals;
using BoardKings.Steal;
using UnityEngine;
using strange.extensions.mediation.impl;
using BoardKings.LoginSettings;
using BoardKings.Core;

namespace BoardKings.Path
{
    public class PathTileMediator : Mediator
    {
        private const string LOGGER_PREFIX = "PathTile";

        /// <summary>
        /// Type last applied by ApplySingleAttachedBuilding, null until then. When it is
        /// CarrotKing, a RollsToUnlockUpdated listener may be attached, and
        /// ClearSingleAttachedBuilding checks this field before removing it.
        /// </summary>
        private BuildingType? _singleAttachedBuildingType;
        /// <summary>
        /// While true, SyncUpgradeIndicatorState hides the indicator instead of computing its
        /// contents.
        /// </summary>
        private bool _isExpansionAnimating;
        /// <summary>
        /// Building data last drawn by SyncTileDecalState, compared with IsEquivalent to skip
        /// redundant view updates; null means the next sync always redraws.
        /// </summary>
        private BuildingData _attachedBuildingData;

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IKingStealModel KingStealModel { get; private set; }

        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject]
        public BuildingDataChangedSignal BuildingDataChangedSignal { get; private set; }

        [Inject]
        public BuildingTakenOverDuringAttackSignal BuildingTakenOverDuringAttackSignal { get; private set; }

        [Inject]
        public BuildingTakenBackSignal BuildingTakenBackSignal { get; set; }

        [Inject]
        public BuildingFixedSignal BuildingFixedSignal { get; private set; }

        [Inject]
        public BoardInitializedSignal BoardInitializedSignal { get; set; }

        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }

        [Inject]
        public PathTileView MediatedPathTileView { get; private set; }

        [Inject]
        public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

        [Inject]
        public IQuestModel QuestModel { get; set; }

        [Inject]
        public QuestDataChangedSignal QuestDataChangedSignal { get; set; }

        [Inject]
        public PlayPreExpandAnimationSignal PlayPreExpandAnimationSignal { get; set; }

        [Inject]
        public BoardExpandAnimationsFinishedSignal BoardExpandAnimationsFinishedSignal { get; set; }

        [Inject]
        public RequestBuildingUpgradeSignal RequestBuildingUpgradeSignal { get; set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        /// <summary>
        /// Draws the tile and pushes the current king as soon as injection is done, so the view is
        /// correct before any signal fires.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            InitializeTile();
            // This only reaches the view if the SyncTileDecalState call inside InitializeTile has
            // just recorded a CarrotKing building on the player's own board.
            OnKingUpdated();
        }

        public override void OnRegister()
        {
            // Every listener added here has a matching RemoveListener in OnRemove; keep the two
            // lists in step or a removed mediator keeps receiving signals.
            BoardInitializedSignal.AddListener(OnBoardInitialized);
            BoardCreationFinishedSignal.AddListener(InitializeTile);
            BuildingDataChangedSignal.AddListener(SyncTileDecalState);
            BuildingTakenOverDuringAttackSignal.AddListener(OnBuildingTakenOver);
            BuildingTakenBackSignal.AddListener(OnBuildingTakenBack);
            BuildingFixedSignal.AddListener(OnBuildingChanged);
            KingStealModel.KingUpdated.AddListener(OnKingUpdated);
            QuestDataChangedSignal.AddListener(SyncUpgradeIndicatorState);

            PlayPreExpandAnimationSignal.AddListener(OnPreExpansionAnimation);
            RequestBuildingUpgradeSignal.AddListener(OnBuildingUpgradeRequested);
        }

        public override void OnRemove()
        {
            BoardInitializedSignal.RemoveListener(OnBoardInitialized);
            BoardCreationFinishedSignal.RemoveListener(InitializeTile);
            BuildingDataChangedSignal.RemoveListener(SyncTileDecalState);
            BuildingTakenOverDuringAttackSignal.RemoveListener(OnBuildingTakenOver);
            BuildingTakenBackSignal.RemoveListener(OnBuildingTakenBack);
            BuildingFixedSignal.RemoveListener(OnBuildingChanged);
            KingStealModel.KingUpdated.RemoveListener(OnKingUpdated);
            QuestDataChangedSignal.RemoveListener(SyncUpgradeIndicatorState);

            PlayPreExpandAnimationSignal.RemoveListener(OnPreExpansionAnimation);
            RequestBuildingUpgradeSignal.RemoveListener(OnBuildingUpgradeRequested);
            // Also detaches the roll-count listener that ApplySingleAttachedBuilding may have
            // added for a king-steal tile.
            ClearSingleAttachedBuilding();
        }

        /// <summary>
        /// The initialization reason is ignored; every kind of board initialization redraws the
        /// tile.
        /// </summary>
        private void OnBoardInitialized(BoardInitializationType reason)
        {
            InitializeTile();
        }

        private void InitializeTile()
        {
            // Inactive tiles are left untouched, including the stored building data, so they
            // redraw once an active tile sync runs.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            // Forgetting the stored data makes SyncTileDecalState redraw even when the building
            // has not changed.
            _attachedBuildingData = null;
            MediatedPathTileView.InitializeTile(BKLoggingService.GetLogger(LOGGER_PREFIX));
            SyncTileDecalState();
        }

        /// <summary>
        /// The resource panel is shown on highlight for an empty tile, a level-0 building, or a
        /// Gatcha while the VendingMachine flag is off; a level-3 house of any other type gives
        /// false.
        /// </summary>
        private bool ShouldDisplayResourcePanel(BuildingData attachedBuildingData)
        {
            var ignoreInvisibleBuildingTypes = !FeatureFlagsModel.VendingMachine && attachedBuildingData.Type == BuildingType.Gatcha;
            return attachedBuildingData.Type == BuildingType.None || attachedBuildingData.Level == 0 || ignoreInvisibleBuildingTypes;
        }

        private void SyncTileDecalState()
        {
            // The indicator is refreshed before the equivalence check, so it updates even when the
            // early return below skips the rest.
            SyncUpgradeIndicatorState();

            BuildingTileData attachedBuildingTileData = BoardModel.GetAttachedBuilding(MediatedPathTileView.PathTileIndex);
            BuildingData attachedBuildingData = attachedBuildingTileData.BuildingData;

            if (_attachedBuildingData != null && _attachedBuildingData.IsEquivalent(attachedBuildingData))
            {
                return;
            }
           
            // The stored value is what the next IsEquivalent check compares against.
            _attachedBuildingData = attachedBuildingData.Clone();

            if (BoardModel.IsOwnBoard)
            {
                // Only the CarrotKing tile receives the current king; every other tile passes
                // null.
                MinglePlayer highlightedKing = attachedBuildingData.Type == BuildingType.CarrotKing ? KingStealModel.CurrentKing : null;
                MediatedPathTileView.SetSingleTile(attachedBuildingData, ShouldForceShowTileInfo(attachedBuildingData));
                MediatedPathTileView.OnKingUpdated(highlightedKing);
                MediatedPathTileView.SetResourcePanelVisibilityOnHighlight(ShouldDisplayResourcePanel(attachedBuildingData));
                // Re-subscribes to roll-count updates when the new building is the king-steal
                // tile, after dropping any earlier subscription.
                ApplySingleAttachedBuilding(attachedBuildingData);
            }
            else
            {
                // On another player's board only the mingle tile type and destroyed state are
                // drawn, the panel never shows, and any roll listener is removed.
                PathTileViewData pathTile = BoardModel.GetPathTile(MediatedPathTileView.PathTileIndex);
                MediatedPathTileView.SetMingleTile(pathTile.MingleTileType, attachedBuildingData.IsDestroyed());
                MediatedPathTileView.SetResourcePanelVisibilityOnHighlight(false);
                ClearSingleAttachedBuilding();
            }


            // Facing is applied in both branches, after the tile visuals are set.
            DirectionType attachedBuildingOrientation = attachedBuildingTileData.FacingDirection;
            MediatedPathTileView.ChangeTileDirection(attachedBuildingOrientation);
        }

        private void SyncUpgradeIndicatorState()
        {
            TileUpgradeIndicatorState indicatorState = MediatedPathTileView.IndicatorState;
            // Hidden on other players' boards, while the PreProgressionChanges flag is on, or
            // during an expansion animation.
            bool indicatorIsDisabled = !BoardModel.IsOwnBoard || FeatureFlagsModel.PreProgressionChanges || _isExpansionAnimating;
            if (indicatorIsDisabled)
            {
                // The state is read, changed and assigned back whole, so the view's setter sees
                // every change.
                indicatorState.Hidden = true;
                MediatedPathTileView.IndicatorState = indicatorState;
                return;
            }

            indicatorState.Hidden = false;

            BuildingData attachedBuildingData = BoardModel.GetAttachedBuilding(MediatedPathTileView.PathTileIndex).BuildingData;

            bool isDamaged = attachedBuildingData.IsDamaged;
            int level = attachedBuildingData.Level;
            int playerLevel = BoardModel.ProgressionLevel;
            bool isTakenOver = attachedBuildingData.OccupiedBy != null;

            // Only a damaged building at level 0 costs to fix; a damaged level-2 building gives
            // isDamaged true but costsToFix false.
            bool costsToFix = isDamaged && level == 0;

            indicatorState.Type = TileUpgradeIndicatorState.GetIndicatorType(attachedBuildingData.Type.IsCorner(), isDamaged, isTakenOver, costsToFix);
            indicatorState.Fill = TileUpgradeIndicatorState.CalculateFill(level, playerLevel, attachedBuildingData.Type.IsSpecial());
            indicatorState.IsHighlighted = TileUpgradeIndicatorState.CalculateHighlightedState(attachedBuildingData.Type,
                QuestModel.ActiveProgressionDependency, isDamaged, level, playerLevel);

            Color color;
            // When the active dependency has no entry, TryGetValue leaves color at default, all
            // channels zero, which is transparent.
            ProgressionDependencyColorConsts.Map.TryGetValue(QuestModel.ActiveProgressionDependency, out color);
            indicatorState.HighlightColor = color;

            MediatedPathTileView.IndicatorState = indicatorState;
        }

        /// <summary>
        /// Clearing first removes any earlier roll listener, so moving from one CarrotKing sync to
        /// the next does not attach the handler twice.
        /// </summary>
        private void ApplySingleAttachedBuilding(BuildingData attachedBuildingData)
        {
            ClearSingleAttachedBuilding();

            _singleAttachedBuildingType = attachedBuildingData.Type;
            // The roll countdown is shown only when the tile is not forced to show its tile info.
            if (_singleAttachedBuildingType.Value == BuildingType.CarrotKing && !ShouldForceShowTileInfo(attachedBuildingData))
            {
                KingStealModel.RollsToUnlockUpdated.AddListener(OnRollsToUnlockUpdated);
                UpdateRemainingStealRolls();
            }
        }

        private void OnRollsToUnlockUpdated()
        {
            UpdateRemainingStealRolls();
        }

        private void UpdateRemainingStealRolls()
        {
            MediatedPathTileView.UpdateStealTile(KingStealModel.RollsToUnlock);
        }

        private void ClearSingleAttachedBuilding()
        {
            // Nothing was applied yet, so there is no listener to remove.
            if (!_singleAttachedBuildingType.HasValue)
            {
                return;
            }

            if (_singleAttachedBuildingType.Value == BuildingType.CarrotKing)
            {
                KingStealModel.RollsToUnlockUpdated.RemoveListener(OnRollsToUnlockUpdated);
            }
        }

        /// <summary>
        /// The takeover and take-back handlers drop their extra arguments and reuse the common
        /// building-changed path.
        /// </summary>
        private void OnBuildingTakenOver(byte buildingIndex, bool interactive)
        {
            OnBuildingChanged(buildingIndex);
        }

        private void OnBuildingTakenBack(byte buildingIndex, BasePlayer previousOccupier)
        {
            OnBuildingChanged(buildingIndex);
        }

        /// <summary>
        /// Building signals reach every tile mediator; the index check keeps only the tile whose
        /// attached building changed.
        /// </summary>
        private void OnBuildingChanged(byte buildingIndex)
        {
            BuildingTileData attachedBuildingData = BoardModel.GetAttachedBuilding(MediatedPathTileView.PathTileIndex);
            if (attachedBuildingData.BuildingIndex != buildingIndex)
            {
                return;
            }

            InitializeTile();
            // InitializeTile returns early on an inactive tile, so this call still refreshes the
            // indicator in that case.
            SyncUpgradeIndicatorState();
        }

        /// <summary>
        /// Houses report their own level; any other building type counts as level 0.
        /// </summary>
        private byte GetRegularBuildingLevel(BuildingData attachedBuildingData)
        {
            return attachedBuildingData.Type.IsHouse() ? attachedBuildingData.Level : (byte)0;
        }

        private BuildingTileData GetAttachedBuildingData()
        {
            return BoardModel.GetAttachedBuilding(MediatedPathTileView.PathTileIndex);
        }

        /// <summary>
        /// Finds the attached building's position in BuildingTiles and asks the board model for its
        /// house order from that index.
        /// </summary>
        private int GetHouseOrderPosition()
        {
            return BoardModel.GetHouseOrderPosition(BoardModel.BuildingTiles.IndexOf(GetAttachedBuildingData()));
        }
        
        /// <summary>
        /// True for a Gatcha while VendingMachine is off, or for an unbuilt non-regular building
        /// while the tutorial flag is on. A PiggyBank is excluded from the tutorial case when
        /// NoCash is on, so an unbuilt PiggyBank with TutorialFeature and NoCash on gives false.
        /// </summary>
        private bool ShouldForceShowTileInfo(BuildingData buildingData)
        {
            var ignoreInvisibleBuildingTypes = !FeatureFlagsModel.VendingMachine && buildingData.Type == BuildingType.Gatcha;

            var isTutorialAndUnbuiltNonRegularBuilding = FeatureFlagsModel.TutorialFeature && buildingData.IsUnbuiltNonRegularBuildings();
            if (isTutorialAndUnbuiltNonRegularBuilding && FeatureFlagsModel.NoCash &&
                buildingData.Type == BuildingType.PiggyBank)
            {
                isTutorialAndUnbuiltNonRegularBuilding = false;
            }

            return isTutorialAndUnbuiltNonRegularBuilding || ignoreInvisibleBuildingTypes;
        }

        private void OnKingUpdated()
        {
            // With no king there is nothing to show, so the view keeps its current king display.
            if (KingStealModel.CurrentKing == null)
            {
                return;
            }

            // The nullable comparison is false when no building has been applied yet.
            if (_singleAttachedBuildingType == BuildingType.CarrotKing)
            {
                MediatedPathTileView.OnKingUpdated(KingStealModel.CurrentKing);
            }
        }

        private void OnPreExpansionAnimation(int affectedIndex, Action onAnimationFinished)
        {
        }

        private void OnBuildingUpgradeRequested(BuildingUpgradeData upgradeData, bool isFromQuestsMenu)
        {
            // The highlight may stay only for a Wait upgrade or a request from the quests menu,
            // and only when the request targets this tile.
            bool isHighlighted = upgradeData.UpgradeType == UpgradeType.Wait || isFromQuestsMenu;
            isHighlighted = isHighlighted && upgradeData.BuildingTileIndex == MediatedPathTileView.PathTileIndex;
            if (!isHighlighted)
            {
                // Clearing the flag here matters when the indicator is disabled, because
                // SyncUpgradeIndicatorState then only sets Hidden and keeps this value.
                TileUpgradeIndicatorState indicatorState = MediatedPathTileView.IndicatorState;
                indicatorState.IsHighlighted = false;
                MediatedPathTileView.IndicatorState = indicatorState;
            }

            SyncUpgradeIndicatorState();
        }
    }
}
