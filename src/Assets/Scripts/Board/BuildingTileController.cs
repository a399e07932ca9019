/*
 * Keeps the registered building tile views keyed by id and drives them from signals. PostConstruct
 * subscribes every handler, and each handler looks up the tile for the signalled id, reads that
 * building's current data from BoardModel and calls the matching tile action, such as setup,
 * damage, fix, takeover or liberation. Signals for ids with no registered tile are skipped without
 * error, so a tile only reacts once it has registered. The last theme promise is kept so that
 * tiles registering after a skin change still receive that skin. Reset disposes and forgets all
 * tiles, and ShowAllTiles reveals them one by one from a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Game.Signals;
using BoardKings.Landmarks.Data;
using BoardKings.Landmarks.Signals;
using BoardKings.Layouts.Definitions;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.PlayerTrial.Signals;
using BoardKings.Quests.Signals;
using BoardKings.Services;
using BoardKings.Themes.Data;
using BoardKings.Themes.Signals;
using BoardKings.Types;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.Utils;
using RSG;
using UnityEngine;

namespace BoardKings.Board
{
    public class BuildingTileController : IBuildingTileController
    {
        private const string LOGGER_PREFIX = "BuildingTileController";
        
        /// <summary>
        /// Pause after revealing each building above level 0 in ShowBuildingsRoutine; with 10 such
        /// buildings the reveal waits at least 10 × .03 = .3 seconds in total.
        /// </summary>
        private const float BUILDING_SHOW_INTERVAL = .03f;
        
        private IJellyLogger _logger;
        
        /// <summary>
        /// Every handler resolves its building id through this map. Byte ids from signals widen to
        /// these int keys. RegisterBuilding rejects duplicate keys, so each id maps to exactly one
        /// tile.
        /// </summary>
        private Dictionary<int, IBuildingTile> _buildingDictionary = new Dictionary<int, IBuildingTile>();
        
        /// <summary>
        /// Null until the first ApplyNewThemeSignal. After that, RegisterBuilding chains ApplyTheme
        /// for newly registered tiles onto this promise.
        /// </summary>
        private IPromise<IBoardSkinData> _currentThemePromise;
        
        /// <summary>
        /// A single WaitForSeconds instance is reused for every pause, so no new one is allocated
        /// per building.
        /// </summary>
        private WaitForSeconds _buildingShowWait = new WaitForSeconds(BUILDING_SHOW_INTERVAL);
        
        #region Injects

        [Inject]
        public IBKLoggingService LoggingService { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IBKEventService BKEventService { get; private set; }

        [Inject]
        public IPlayerEngagementService PlayerEngagementService { get; private set; }

        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }

        [Inject]
        public ApplyNewThemeSignal ApplyNewThemeSignal { get; private set; }

        [Inject]
        public BuildingDataChangedSignal BuildingDataChangedSignal { get; private set; }

        [Inject]
        public BuildingTakenOverDuringAttackSignal BuildingTakenOverDuringAttackSignal { get; set; }

        [Inject]
        public PiggyBankAttackedSignal PiggyBankAttackedSignal { get; private set; }

        [Inject]
        public BuildingTakenBackSignal BuildingTakenBackSignal { get; set; }

        [Inject]
        public BuildingDamagedSignal BuildingDamagedSignal { get; set; }

        [Inject]
        public BuildingBonusClaimedSignal BuildingBonusClaimedSignal { get; set; }

        [Inject]        
        public PlayBuildingDestroyMiniGameSignal BuildingDestroyedSignal { get; set; }

        [Inject]
        public ShowBunnysPointingToQuestSignal ShowBunnysPointingToQuestSignal { get; set; }

        [Inject]
        public QuickRecoveryActivatedSignal QuickRecoverSignal { get; private set; }

        [Inject]
        public LandmarkActionPerformedSignal LandmarkActionPerformedSignal { get; private set; }

        [Inject]
        public QuestDataChangedSignal QuestDataChangedSignal { get; private set; }

        [Inject]
        public BuildingFixedSignal BuildingFixedSignal { get; private set; }

        [Inject]
        public QuickExpansionAvailableSignal QuickExpansionAvailableSignal { get; set; }
        
        [Inject]
        public ResetCRMTileSignal ResetCRMTileSignal { get; private set; }
        #endregion

        /// <summary>
        /// Runs after injection, so LoggingService and all signals are set. The logger must exist
        /// before RegisterBuilding can report a duplicate id.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            _logger = LoggingService.GetLogger(LOGGER_PREFIX);

            // Both board creation and a building data change re-run InitializeBuildings, which
            // sets up every registered tile again from the model.
            BoardCreationFinishedSignal.AddListener(InitializeBuildings);
            BuildingDataChangedSignal.AddListener(InitializeBuildings);
            BuildingFixedSignal.AddListener(OnBuildingFixed);
            BuildingTakenOverDuringAttackSignal.AddListener(OnBuildingTakeOver);
            PiggyBankAttackedSignal.AddListener(OnPiggyAttacked);
            BuildingTakenBackSignal.AddListener(OnBuildingLiberated);
            BuildingDamagedSignal.AddListener(OnBuildingDamaged);
            BuildingBonusClaimedSignal.AddListener(OnBonusClaimed);
            BuildingDestroyedSignal.AddListener(OnBuildingDestroyed);
            ShowBunnysPointingToQuestSignal.AddListener(OnBunniesWantToPointToBuilding);
            QuickRecoverSignal.AddListener(OnQuickRecover);
            QuickExpansionAvailableSignal.AddListener(SetQuickExpansionCrane);
            LandmarkActionPerformedSignal.AddListener(OnLandmarkActionPerformed);
            QuestDataChangedSignal.AddListener(OnQuestDataChanged);
            ApplyNewThemeSignal.AddListener(OnBoardSkinChanged);
            ResetCRMTileSignal.AddListener(ResetCRMTile);
        }

        /// <summary>
        /// Refreshes the first Crm-type building, if the board has one, through the same
        /// single-building path as a data change, including dependency setup.
        /// </summary>
        private void ResetCRMTile()
        {
            var buildingTileData = BoardModel.GetFirstBuildingByType(BuildingType.Crm);
            if(buildingTileData != null)
            {
                OnBuildingDataChanged(buildingTileData.BuildingIndex);
            }
        }

        /// <summary>
        /// A tile whose Id is already registered is logged as an error and ignored; the first tile
        /// stays in the map.
        /// </summary>
        public void RegisterBuilding(IBuildingTile building)
        {
            if (_buildingDictionary.ContainsKey(building.Id))
            {
                _logger.Log($"Building Id {building.Id} is already registered in the Building Tile Controller", LogLevelType.Error);
                return;
            }
            
            _buildingDictionary.Add(building.Id, building);

            // If a theme change has already happened, the new tile gets that skin when the promise
            // resolves, or right away if it has already resolved. Otherwise it would keep its
            // current look until the next theme change.
            if (_currentThemePromise != null)
            {
                _currentThemePromise.Then(building.ApplyTheme);
            }
        }

        /// <summary>
        /// Set by OnBuildingLiberated when a liberation animation starts, and cleared in that
        /// animation's completion callback.
        /// </summary>
        public bool IsLiberatingBuilding { get; set; }

        /// <summary>
        /// Returns the tile's animation promise. An unknown id gets an already resolved promise, so
        /// callers can always chain on the result.
        /// </summary>
        public IPromise RemoveBuildingInTransition(byte buildingId)
        {
            if (_buildingDictionary.TryGetValue(buildingId, out var building))
            {
                return building.TransformToIcon();
            }

            return Promise.Resolved();
        }

        /// <summary>
        /// Counterpart of RemoveBuildingInTransition that turns the tile back into a building;
        /// unknown ids also resolve at once.
        /// </summary>
        public IPromise PlaceBuildingAfterTransition(byte buildingId)
        {
            if (_buildingDictionary.TryGetValue(buildingId, out var building))
            {
                return building.TransformToBuilding();
            }

            return Promise.Resolved();
        }


        /// <summary>
        /// After this, signals find no tiles until they register again. _currentThemePromise is
        /// kept, so re-registered tiles still get the last skin.
        /// </summary>
        public void Reset()
        {
            foreach (var building in _buildingDictionary.Values)
            {
                building.Dispose();
            }

            _buildingDictionary.Clear();
        }

        /// <summary>
        /// Hides every tile in one pass, with no staggering, unlike ShowAllTiles.
        /// </summary>
        public void HideAllTiles()
        {
            foreach (var building in _buildingDictionary.Values)
            {
                building.SetVisiblity(false, false);
            }
        }

        /// <summary>
        /// The reveal runs as a coroutine on the shared helper GameObject, because this class has
        /// no MonoBehaviour of its own. The returned promise resolves after the last tile is shown.
        /// </summary>
        public IPromise ShowAllTiles()
        {
            var showPromise = new Promise();
            
            JBMonoHelper.HelperGameObject.StartCoroutine(ShowBuildingsRoutine(showPromise));
            return showPromise;
        }

        private IEnumerator ShowBuildingsRoutine(Promise showPromise)
        {
            // Works on a copy, so this list can be emptied without changing the registered
            // dictionary.
            var buildingList = _buildingDictionary.Values.ToList();
            while (!buildingList.IsNullOrEmpty())
            {
                var building = buildingList.PopRandom();
                var buildingTileData = BoardModel.GetBuildingTileByBuildingId(building.Id);
                
                building.SetVisiblity(true, true);
                
                // Only built buildings (level above 0) cause a pause; level-0 tiles appear
                // together with the next one. Example: 5 tiles of which 2 are built give two
                // waits, about .06 seconds.
                if (buildingTileData.BuildingData.Level > 0)
                {
                    yield return _buildingShowWait;
                }
            }
            
            // With no registered tiles the loop body never runs, and the promise resolves inside
            // the StartCoroutine call.
            showPromise.Resolve();
        }

        /// <summary>
        /// Refreshes one tile from its BuildingTileData and, for dependency buildings, also sets up
        /// construction parts.
        /// </summary>
        private void OnBuildingDataChanged(int buildingId)
        {
            if (_buildingDictionary.TryGetValue(buildingId, out var building))
            {
                var buildingTileData = BoardModel.GetBuildingTileByBuildingId(buildingId);
                building.SetupBuilding(buildingTileData.BuildingData, false);
                CheckDependencyHandling(buildingTileData, building);
            }
        }

        /// <summary>
        /// Plays the takeover if a tile is registered. Then, only on the player's own board, the
        /// occupied count is recomputed, even when no tile matched.
        /// </summary>
        private void OnBuildingTakeOver(byte buildingId, bool interactive)
        {
            if (_buildingDictionary.TryGetValue(buildingId, out var building))
            {
                building.TakeOver(BoardModel.GetBuildingById(buildingId), interactive);
            }

            if (!BoardModel.IsOwnBoard)
            {
                return;
            }

            BoardModel.UpdateOccupiedCount(BoardModel.BoardData);
        }

        private void OnBuildingLiberated(byte buildingId, BasePlayer occupier)
        {
            // Read before the asynchronous animation starts, so the completion callback publishes
            // its event based on the board at the start of the liberation.
            var isOwnBoard = BoardModel.IsOwnBoard;
            
            if (_buildingDictionary.TryGetValue(buildingId, out var building))
            {
                IsLiberatingBuilding = true;
                // The engagement token is held for the whole animation and released in the
                // completion callback, together with clearing IsLiberatingBuilding.
                var engagementToken = PlayerEngagementService.RetainEngagement();
              

                building.LiberateBuilding(BoardModel.GetBuildingById(buildingId), occupier)
                    .Then(() =>
                    {
                        PlayerEngagementService.ReleaseEngagement(engagementToken);
                        IsLiberatingBuilding = false;

                        if (isOwnBoard)
                        {
                            BKEventService.PublishEvent(BKEventType.BuildingLiberated);
                        }
                    });
            }

            // The occupied count is updated right away, without waiting for the animation, and
            // only on the own board.
            if (!isOwnBoard)
            {
                return;
            }

            BoardModel.UpdateOccupiedCount(BoardModel.BoardData);
        }

        private void OnBuildingDamaged(byte buildingId)
        {
            if (_buildingDictionary.TryGetValue(buildingId, out var building))
            {
                var buildingData = BoardModel.GetBuildingById(buildingId);
                // Piggy bank tiles are set up again from current data before the damage effect;
                // other types go straight to DamageBuilding.
                if (buildingData.Type == BuildingType.PiggyBank)
                {
                    building.SetupBuilding(buildingData, false);
                }
                
                building.DamageBuilding(BoardModel.GetBuildingById(buildingId), true);
                // Published only when a registered tile was found. The signal path passes true to
                // DamageBuilding, while theme reapplication passes false.
                BKEventService.PublishEvent(BKEventType.BuildingDamaged);
            }
        }

        private void OnBuildingFixed(byte buildingId)
        {
            if (_buildingDictionary.TryGetValue(buildingId, out var building))
            {
                var buildingData = BoardModel.GetBuildingById(buildingId);
                // Same piggy bank refresh as in OnBuildingDamaged, followed by the fix. No event
                // is published here.
                if (buildingData.Type == BuildingType.PiggyBank)
                {
                    building.SetupBuilding(buildingData, false);
                }
                
                building.FixBuilding(buildingData);
            }
        }

        private void OnBonusClaimed(int buildingId)
        {
            if (_buildingDictionary.TryGetValue(buildingId, out var building))
            {
                building.ClaimBonus();
            }
        }

        private void OnBuildingDestroyed(byte buildingId, bool interactive)
        {
            if (_buildingDictionary.TryGetValue(buildingId, out var building))
            {
                building.DestroyBuilding(BoardModel.GetBuildingById(buildingId), interactive);
            }
        }
        
        private void OnBunniesWantToPointToBuilding(ShowBunnysPointingToQuestSignalData pointingBunniesData)
        {
            var buildingId = pointingBunniesData.BuildingIndex;
            if (_buildingDictionary.TryGetValue(buildingId, out var building))
            {
                // The tile is told whether its building type counts as a dependency, based on the
                // model's current data for that index.
                building.PointBunnies(pointingBunniesData, BuildingUtils.IsDependency(BoardModel.GetBuildingById(buildingId).Type));
            }
        }

        private void OnQuickRecover(BuildingUpgradeData questData)
        {
            // The tile id comes from BuildingIndexToUpgrade in the upgrade data.
            var buildingId = questData.BuildingIndexToUpgrade;
            if (_buildingDictionary.TryGetValue(buildingId, out var building))
            {
                building.RecoverBuilding(BoardModel.GetBuildingById(buildingId));
            }
        }

        private void OnPiggyAttacked(byte buildingId, bool interactive)
        {
            if (_buildingDictionary.TryGetValue(buildingId, out var building))
            {
                building.AttackPiggy(BoardModel.GetBuildingById(buildingId), interactive);
            }
        }

        /// <summary>
        /// Tiles are keyed by BuildingIndex. Model entries without a view, and views without a
        /// model entry, are left untouched.
        /// </summary>
        private void InitializeBuildings()
        {
            var buildings = BoardModel.BuildingTiles;
            for (var i = 0; i < buildings.Count; i++)
            {
                if (_buildingDictionary.TryGetValue(buildings[i].BuildingIndex, out var building))
                {
                    var buildingData = buildings[i].BuildingData;

                    building.SetupBuilding(buildingData, false);
                    CheckDependencyHandling(buildings[i], building);
                }
            }
        }

        private void CheckDependencyHandling(BuildingTileData buildingTileData, IBuildingTile building)
        {
            // Needs both a dependency type and a definition that really is a DefinitionDependency.
            // A dependency type with any other definition is skipped instead of failing the cast.
            if (!BuildingUtils.IsDependency(buildingTileData.BuildingData.Type) ||
                !(buildingTileData.BuildingDefinition is DefinitionDependency))
            {
                return;
            }

            building.SetupDependencyConstruction(buildingTileData.BuildingDefinition as DefinitionDependency);
        }

        private void SetQuickExpansionCrane(BuildingQuickExpansionData quickExpansionData)
        {
            // Returns early if the model has no tile list yet or no data was sent. Otherwise the
            // signal's callback is passed through to UpgradeBuilding.
            if (BoardModel.BuildingTiles == null || quickExpansionData == null)
            {
                return;
            }

            if (_buildingDictionary.TryGetValue(quickExpansionData.BuildingIndex, out var building))
            {
                building.UpgradeBuilding(BoardModel.GetBuildingById(quickExpansionData.BuildingIndex), false, true, quickExpansionData.Callback);
            }
        }

        private void OnQuestDataChanged()
        {
            var buildings = BoardModel.BuildingTiles;
            for (var i = 0; i < buildings.Count; i++)
            {
                // Only empty-ground entries are set up, and here the view is looked up by the
                // entry's position i in the list.
                if(BuildingUtils.IsEmptyGround(buildings[i].BuildingData) &&
                    _buildingDictionary.TryGetValue(i, out var building))
                {
                    building.SetupSaleQuest(buildings[i].BuildingData);
                }
            }
        }

        private void OnBoardSkinChanged(IPromise<IBoardSkinData> skinDataPromise)
        {
            // The handler is chained before the promise is stored. Tiles registered now get the
            // skin from ApplyThemeOnBuildings, and tiles registered later get it through
            // RegisterBuilding.
            skinDataPromise.Then(ApplyThemeOnBuildings);
            _currentThemePromise = skinDataPromise;
        }

        private void ApplyThemeOnBuildings(IBoardSkinData skinData)
        {
            foreach (var building in _buildingDictionary.Values)
            {
                ApplyThemeOnBuilding(skinData, building);
            }
        }

        private void ApplyThemeOnBuilding(IBoardSkinData skinData, IBuildingTile building)
        {
            var buildingData = BoardModel.GetBuildingById(building.Id);
            
            // Damaged tiles take a separate path so the skin is applied to the intact building and
            // the damage is then restored.
            if (buildingData.IsDamaged)
            {
                ApplyThemeOnDamagedBuilding(skinData, building, buildingData);
            }
            else
            {
                building.ApplyTheme(skinData);
            }
        }

        private void ApplyThemeOnDamagedBuilding(IBoardSkinData skinData, IBuildingTile building, BuildingData buildingData)
        {
            // Order matters: fix first, apply the skin to the intact building, then damage it
            // again with false, unlike the signal path, which passes true.
            building.FixBuilding(buildingData);
            building.ApplyTheme(skinData);
            building.DamageBuilding(buildingData, false);
        }
        
        private void OnLandmarkActionPerformed(LandmarkActionPerformedSignalContext signalContext)
        {
            if (_buildingDictionary.TryGetValue(signalContext.BuildingId, out var building))
            {
                // The SetupBuilding flag is true only for an AutoPlace landmark action; every
                // other action type passes false.
                building.SetupBuilding(BoardModel.GetBuildingById(signalContext.BuildingId), signalContext.ActionType == LandmarkActionType.AutoPlace);
            }
        }
    }
}
