/*
 * Drives the 3D content of one board tile that holds a building. It reads the tile's data from the
 * board model, loads a building model (or a crane while rebuilding) through a resource provider,
 * and hands models, rubble and for-sale signs to the tile view. Board, quest, attack and repair
 * signals arrive through listeners registered in OnRegister, and the per-building handlers compare
 * the signal's tile index with the view's index and ignore other tiles. Building changes go
 * through CreateBuildingFromIndex, which either plays an upgrade animation or hard-swaps the
 * model; both paths call PostBuildingSwitch once the model promise resolves, which refreshes
 * rubble, damage, occupation and the sign and caches the data. Async loads are tied to a random
 * token, so a newer load or pooling makes an older one clean up and reject, and OnFastDestroy
 * tears everything down so the tile can be reused.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Building.BuildingLoader;
using BoardKings.Building.Signals;
using BoardKings.Game.Signals;
using BoardKings.GameCamera;
using BoardKings.Logs;
using BoardKings.Path;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Quests;
using BoardKings.Quests.Signals;
using BoardKings.Tutorial.Signals;
using BoardKings.Audio.SFX;
using MideRel.Logs;
using RSG;
using strange.extensions.mediation.impl;
using BoardKings.Utils.Tokens;
using BoardKings.Utils.RSGPromiseExtensions;

namespace BoardKings.Building {
    /// <summary>
    /// The fast-pool callbacks re-register listeners when the tile is taken from the pool and tear
    /// down models and listeners when it is returned.
    /// </summary>
    public class BuildingTileMediator : Mediator, IFastPoolItem {
        private const string LOGGER_PREFIX = "BuildingTile";
        private const int BASIC_WORLD_NUMBER = 1;
        /// <summary>
        /// Highest level at which a for-sale sign may stay on the tile:
        /// UpdateForSaleNoticeVisibility returns the sign once the level exceeds this, so a level 2
        /// building loses its sign.
        /// </summary>
        private const int MAX_POST_UPGRADE_SIGN_LEVEL = 1;

        /// <summary>
        /// Token of the newest building load. A running load compares its own token with this each
        /// frame and abandons itself once they differ; null means no load is wanted.
        /// </summary>
        private string _currentBuildingLoadToken;

        /// <summary>
        /// _currentBuildingData is a clone of the tile's data as last shown, used to detect
        /// upgrades and changes. _modelBuildingData is a clone of the data the applied model came
        /// from and is cleared when that model is pooled.
        /// </summary>
        private BuildingData _modelBuildingData;
        private BuildingData _currentBuildingData;

        // Building resources
        private ILoadedBuilding _currentLoadedBuilding;
        private PoolableRubbleModel _currentRubbleModel;

        // Sign Controller
        private ForSaleSignController _currentForSaleSign;

        /// <summary>
        /// Smoke position for the damaged look, taken from the loaded model's quest offset in
        /// PostBuildingSwitch and pushed to the view on each damage update; it keeps its earlier
        /// value when no model is loaded.
        /// </summary>
        private Vector3 _damagedSmokeOffset;

        private IJellyLogger _logger;

        [Inject]
        public IBKLoggingService BKLoggingService {
            get; private set;
        }

        [Inject]
        public IBoardModel BoardModel {
            get; private set;
        }

        [Inject]
        public ISFXManager SFXManager {
            get; private set;
        }

        [Inject]
        public IBuildingTileBuildingOffsetDictionary BuildingTileBuildingOffsetDictionary {
            get; private set;
        }


        [Inject]
        public IProfilePictureProvider ProfilePictureProvider {
            get; private set;
        }


        [Inject]
        public IBuildingResourceProvider BuildingResourceProvider {
            get; private set;
        }


        [Inject]
        public ICraneLoader CraneLoader {
            get; private set;
        }

        [Inject]
        public QuestDataChangedSignal QuestDataChangedSignal { get; private set; }

        [Inject]
        public IQuestModel QuestModel { get; private set; }


        [Inject]
        public BuildingDataChangedSignal BuildingDataChangedSignal { get; set; }


        [Inject]
        public BuildingTakenBackSignal BuildingTakenBackSignal { get; set; }


        [Inject]
        public BuildingTakenOverDuringAttackSignal BuildingTakenOverDuringAttackSignal { get; set; }


        [Inject]
        public BuildingDamagedSignal BuildingDamagedSignal { get; set; }


        [Inject]
        public PlayBuildingDestroyMiniGameSignal BuildingDestroyedSignal { get; set; }


        [Inject]
        public PiggyBankAttackedSignal PiggyBankAttackedSignal { get; private set; }


        [Inject]
        public DestroyBuildingSignal DestroyBuildingSignal { get; private set; }


        [Inject]
        public BuildingTileView MediatedBuildingTileView { get; private set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public ShowBunnysPointingToQuestSignal ShowBunnysPointingToQuestSignal { get; set; }

        [Inject]
        public QuickRecoveryActivatedSignal QuickRecoverSignal { get; private set; }

        [Inject]
        public BuildingGraphicChangedSignal BuildingGraphicChangedSignal { get; set; }

        [Inject]
        public UpgradeAnimationStartedSignal UpgradeAnimationStartedSignal { get; set; }

        // a tile taken again from the pool (the own board rebuilt after a trip, the board visited) has no building until the board
        // is created, as a new tile's comes at its start: it loads it then
        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; set; }

        [PostConstruct]
        public void Initialize() {
            // The logger and view must be set up before the first build, because
            // CreateBuildingFromIndex reads the tile index from the view and the load paths log
            // through _logger.
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
            MediatedBuildingTileView.Initialize(ProfilePictureProvider, GameCameraService, _logger);
            // Returns without building when the board has no tiles yet; in that case the building
            // comes later through the board-creation listener.
            CreateBuildingFromIndex();
        }

        /// <summary>
        /// Each listener added here has a matching removal in OnRemove, and pooled tiles call both
        /// through the fast-pool callbacks; a listener left out of OnRemove would keep firing on a
        /// pooled tile.
        /// </summary>
        public override void OnRegister() {
            BuildingDataChangedSignal.AddListener(OnBuildingDataChanged);
            BuildingTakenOverDuringAttackSignal.AddListener(ShowOccupySequence);
            PiggyBankAttackedSignal.AddListener(ShowPiggyBankSequence);
            BuildingTakenBackSignal.AddListener(HideTakenOverFlag);
            BuildingDamagedSignal.AddListener(OnAnyBuildingDamaged);
            BuildingDestroyedSignal.AddListener(ShowDestroySequence);
            QuestDataChangedSignal.AddListener(UpdateForSaleNoticeVisibility);
            DestroyBuildingSignal.AddListener(OnDestroyBuilding);
            ShowBunnysPointingToQuestSignal.AddListener(OnShowBunnysSignal);
            QuickRecoverSignal.AddListener(QuickRecoverRebuildCrane);
            // Board creation reuses the data-change handler, which only rebuilds when the tile's
            // data differs from the cached copy.
            BoardCreationFinishedSignal.AddListener(OnBuildingDataChanged);
        }

        public override void OnRemove() {
            BuildingDataChangedSignal.RemoveListener(OnBuildingDataChanged);
            BuildingTakenOverDuringAttackSignal.RemoveListener(ShowOccupySequence);
            PiggyBankAttackedSignal.RemoveListener(ShowPiggyBankSequence);
            BuildingTakenBackSignal.RemoveListener(HideTakenOverFlag);
            BuildingDamagedSignal.RemoveListener(OnAnyBuildingDamaged);
            BuildingDestroyedSignal.RemoveListener(ShowDestroySequence);
            QuestDataChangedSignal.RemoveListener(UpdateForSaleNoticeVisibility);
            DestroyBuildingSignal.RemoveListener(OnDestroyBuilding);
            ShowBunnysPointingToQuestSignal.RemoveListener(OnShowBunnysSignal);
            QuickRecoverSignal.RemoveListener(QuickRecoverRebuildCrane);
            BoardCreationFinishedSignal.RemoveListener(OnBuildingDataChanged);
        }

        private void OnShowBunnysSignal(ShowBunnysPointingToQuestSignalData showBunnysPointingToQuestSignalData) {
            if (showBunnysPointingToQuestSignalData.TileIndex != MediatedBuildingTileView.BuildingTileIndex) {
                return;
            }

            BuildingTileData buildingToUpgrade = BoardModel.BuildingTiles[MediatedBuildingTileView.BuildingTileIndex];
            var buildingType = buildingToUpgrade.BuildingData.Type;
            var isDependency = BuildingUtils.IsDependency(buildingType);
            MediatedBuildingTileView.ShowBunnys(showBunnysPointingToQuestSignalData, buildingToUpgrade.FacingDirection, isDependency);
        }

        private void OnDestroyBuilding(byte buildingIndex) {
            if (MediatedBuildingTileView.BuildingTileIndex != buildingIndex) {
                return;
            }

            // There is sometimes a delay in getting the buildingDestroyedSignal so we trick our code into showing things are damaged
            _currentBuildingData.IsDamaged = true;
            // ShowDestroyedBuilding ends with UpdateCachedBuildingData, which replaces this cached
            // copy with the board model's data whenever IsEquivalent reports a difference.
            ShowDestroyedBuilding(buildingIndex);
        }

        private bool CheckShouldAbortBuildingLoad(string currentRunToken) {
            // True once a newer load has replaced the token or cancellation has set it to null.
            // For example, load A stores token tA, then load B stores tB; A's checks now see tB
            // and abort.
            bool hasDebouncedPromise = _currentBuildingLoadToken != currentRunToken;
            return hasDebouncedPromise;
        }

        private IPromise<ILoadedBuilding> LoadBuildingAsync(BuildingData buildingData) {
            // The coroutine resolves or rejects this promise. A superseded load rejects, so
            // callers' Then handlers only run for the latest load.
            var resultPromise = new Promise<ILoadedBuilding>();
            StartCoroutine(LoadBuildingAsyncCoroutine(buildingData, resultPromise));
            return resultPromise;
        }

        private void CancelAnyAsyncLoadingOfBuildingModel() {
            // Nulling the token makes every running load coroutine and every late provider
            // callback see a mismatch, so they clean up whatever they loaded.
            _currentBuildingLoadToken = null;
        }

        private IEnumerator LoadBuildingAsyncCoroutine(BuildingData buildingData, Promise<ILoadedBuilding> promiseToResolve) {
            // Storing a fresh token at the start is what supersedes any load already in progress
            // on this tile.
            string originalBuildingLoadToken = TokenUtils.GenerateRandomToken();
            _currentBuildingLoadToken = originalBuildingLoadToken;

            ILoadedBuilding loadedBuilding = null;

            IPromise<ILoadedBuilding> getBuildingPromise = BuildingResourceProvider.GetBuilding(buildingData);
            // With no provider promise the load resolves with null at once, which callers treat as
            // a tile with no model.
            if (getBuildingPromise == null) {
                promiseToResolve.Resolve(null);
                yield break;
            }

            // Set by either callback, so the wait loop below ends whether the provider succeeds or
            // fails. A failed load leaves loadedBuilding null and is resolved as null further
            // down.
            bool didComplete = false;
            getBuildingPromise.Then((internalLoadedBuilding) => {
                didComplete = true;
                loadedBuilding = internalLoadedBuilding;

                if (CheckShouldAbortBuildingLoad(originalBuildingLoadToken) && loadedBuilding != null && loadedBuilding.GameObject != null) {
                    // Clean up cases where the task gets completed *after* the token check but before
                    // we have a chance to resolve the main promise
                    loadedBuilding.CleanUp();
                }
            }).Catch((exception) => {
                _logger.Log(string.Format("BuildingTile-{0}: Building load failed: {1}", MediatedBuildingTileView.BuildingTileIndex, exception), LogLevelType.Warn);
                didComplete = true;
            });

            // Waits one frame per pass until the provider finishes or this load is superseded. A
            // superseded load stops waiting even if the provider is still working, and the
            // provider callback then cleans up the late result.
            while (!didComplete && !CheckShouldAbortBuildingLoad(originalBuildingLoadToken)) {
                yield return null;
            }

            // A superseded load never resolves: its model is cleaned up and the promise rejected,
            // so callers do not apply a stale building.
            if (CheckShouldAbortBuildingLoad(originalBuildingLoadToken)) {
                if (loadedBuilding != null && loadedBuilding.GameObject != null) {
                    loadedBuilding.CleanUp();
                }

                string errorMessage = string.Format("BuildingTile-{0}: Building load aborted due to new building load", MediatedBuildingTileView.BuildingTileIndex);
                _logger.Log(errorMessage, LogLevelType.Warn);
                promiseToResolve.RejectWithGenericException(errorMessage);

                yield break;
            }

            // Signal we are done so consumers can know they have a model
            promiseToResolve.Resolve(loadedBuilding);
        }

        private void UpdateForSaleNoticeVisibility() {
            byte buildingTileIndex = MediatedBuildingTileView.BuildingTileIndex;

            if (BoardModel.BuildingTiles == null || buildingTileIndex >= BoardModel.BuildingTiles.Count) {
                // This was causing us to show the for sale sign on a building that was removed in the signal within the same tick
                return;
            }

            BuildingData correspondingData = BoardModel.GetBuildingById(buildingTileIndex);
            // Once the building is past level 1, the sign is returned regardless of quest state.
            if (correspondingData.Level > MAX_POST_UPGRADE_SIGN_LEVEL) {
                PoolForSaleSign();
            }

            bool buildingIsLoaded = IsBuildingLoadedAndHasModel;
            // Past this point, signs are only added on the player's own board and only while no
            // building model is loaded.
            if (buildingIsLoaded || !BoardModel.IsOwnBoard) {
                return;
            }

            BuildingUpgradeData questData;
            bool questExists = QuestModel.TryGetBuildingUpgradeData(buildingTileIndex, out questData);
            // Only an unbuilt building (level 0) under a regular quest gets a sign. For example, a
            // level 0 building on any other quest type gets none.
            bool onRegularQuest = questExists && questData.QuestType == QuestType.Regular;
            bool buildingIsUnbuilt = onRegularQuest && correspondingData.Level == 0;
            if (buildingIsUnbuilt) {
                // An existing sign on this tile is reused, so repeated quest updates only resize
                // and reposition it.
                if (_currentForSaleSign == null) {
                    _currentForSaleSign = BuildingResourceProvider.GetForSaleSign();
                }

                var correspondingPaths = BoardModel.GetAllPathTilesByBuildingId(buildingTileIndex);
                // The sign is sized by the number of path tiles that belong to this building.
                _currentForSaleSign.SetTileSize(correspondingPaths.Length);
                MediatedBuildingTileView.RepositionForSaleSignUnderTile(_currentForSaleSign);
            }
        }

        private void CreateBuildingFromIndex() {
            if (BoardModel.BuildingTiles == null) {
                return;
            }

            byte buildingTileIndex = MediatedBuildingTileView.BuildingTileIndex;
            var tileInformation = BoardModel.BuildingTiles[buildingTileIndex];
            BuildingData buildingData = tileInformation.BuildingData;

            bool isTownHall = buildingData.Type == BuildingType.TownHall;
            // A town hall above level 1 never takes the upgrade animation. Going from level 1 to 2
            // still counts as an upgrade in IsUpgrade, but is hard-switched here.
            bool isTownHall2 = isTownHall && buildingData.Level > 1;

            bool shouldUseUpgradeSequence = IsUpgrade(buildingData);
            if (shouldUseUpgradeSequence && !isTownHall2) {
                UpgradeBuilding(tileInformation, buildingData);
            } else {
                bool isOwnBoard = BoardModel.IsOwnBoard;
                // The crane replaces the building only on the player's own board, and only while
                // its quest is rebuilding this tile.
                bool tileIsCurrentlyBeingRebuilt = isOwnBoard && QuestModel.IsRebuilding(buildingTileIndex);
                HardSwitchBuilding(tileInformation, buildingData, tileIsCurrentlyBeingRebuilt);
            }
        }

        private void PostBuildingSwitch(bool isRebuilding = false) {
            var buildingTileData = BoardModel.BuildingTiles[MediatedBuildingTileView.BuildingTileIndex];
            BuildingData buildingData = buildingTileData.BuildingData;
            // Old rubble is returned before new rubble is fetched. ReturnRubble still receives the
            // cached data from before this switch, because _currentBuildingData is only replaced
            // at the end.
            PoolRubbleModel();

            _currentRubbleModel = BuildingResourceProvider.GetRubble(buildingData);
            MediatedBuildingTileView.ApplyRubble(_currentRubbleModel, buildingTileData.FacingDirection);

            BuildingOffsetData currentOffsetData = GetCurrentBuildingOffset();
            if (currentOffsetData != null) {
                // Without a loaded model the smoke offset keeps its earlier value.
                _damagedSmokeOffset = currentOffsetData.LocalQuestOffset;
            }

            // Only built buildings (level above 0) go through the damage state here.
            if (buildingData.Level > 0) {
                UpdateDamagedState(buildingTileData.BuildingIndex, buildingData.IsDamaged);
            }
            if (buildingData.IsDamaged && (buildingData.Level == 0) && !isRebuilding) {
                // We do this ONLY if we WERE INITIALIZED with a building that was ALREADY damaged
                // Otherwise we have a way of doing this when a building is attacked
                ShowDestroyedBuilding(buildingTileData.BuildingIndex);
            }

            // The occupation flag is restored from the data, so a reloaded tile keeps it.
            if (buildingData.OccupiedBy != null) {
                MediatedBuildingTileView.OccupyBuilding(buildingData.OccupiedBy);
            }

            if (buildingData.Type == BuildingType.PiggyBank) {
                // The piggy bank is no longer a full replacement so this is a hack, but we need to know
                // that this just got repaired as we arent destroying it
                if (_currentBuildingData != null && _currentBuildingData.IsDamaged && !buildingData.IsDamaged) {
                    SFXManager.Play("RepairBuilding2", false);
                }
            }

            // Sign visibility runs before the new data is cached; it reads the board model, not
            // the cache.
            UpdateForSaleNoticeVisibility();
            // Caching last keeps the piggy-bank repair check above comparing the previous data
            // against the new data.
            _currentBuildingData = buildingData.Clone();
        }

        private void HardSwitchBuilding(BuildingTileData buildingTileData, BuildingData buildingData, bool isRebuilding = false) {
            // The old model and any sign are removed before the load starts, so the tile shows
            // neither while the new model loads.
            PoolBuildingModel();
            PoolForSaleSign();

            LoadAndApplyCurrentBuildingModel(buildingTileData, buildingData, isRebuilding);
        }

        private void LoadAndApplyCurrentBuildingModel(BuildingTileData buildingTileData, BuildingData buildingData, bool isRebuilding = false) {
            // Rebuilding tiles show a crane for the building's highest level instead of loading
            // the building itself.
            IPromise<ILoadedBuilding> buildingPromise = isRebuilding
                ? GetCranePromise(buildingData.HighestLevel)
                : LoadBuildingAsync(buildingData);

            // Without a promise, the tile is cleared of its model right away and
            // PostBuildingSwitch is not run.
            if (buildingPromise == null) {
                SetCurrentLoadedBuilding(null);
                ApplyBuildingModel(buildingTileData, buildingData);
                return;
            }

            // Only a resolved load applies its model. A superseded load rejects, so this handler
            // is skipped and the newer load applies its own result.
            buildingPromise.Then((loadedBuilding) => {
                SetCurrentLoadedBuilding(loadedBuilding);
                ApplyBuildingModel(buildingTileData, buildingData);
                PostBuildingSwitch(isRebuilding);
            });
        }

        private bool IsBuildingLoadedAndHasModel {
            get {
                return _currentLoadedBuilding != null && _currentLoadedBuilding.GameObject != null;
            }
        }

        /// <summary>
        /// Keeps the shared per-tile offset dictionary in step with the tile's model: a new model
        /// publishes its offset, and a null model clears this tile's entry.
        /// </summary>
        private void SetCurrentLoadedBuilding(ILoadedBuilding loadedBuilding) {
            _currentLoadedBuilding = loadedBuilding;
            if (loadedBuilding == null) {
                BuildingTileBuildingOffsetDictionary.ClearBuildingOffset(MediatedBuildingTileView.BuildingTileIndex);
            } else {
                BuildingTileBuildingOffsetDictionary.UpdateBuildingOffset(MediatedBuildingTileView.BuildingTileIndex, _currentLoadedBuilding.BuildingOffsetData);
            }
        }

        private BuildingOffsetData GetCurrentBuildingOffset() {
            if (_currentLoadedBuilding != null) {
                return _currentLoadedBuilding.BuildingOffsetData;
            }
            return null;
        }

        private void UpgradeBuilding(BuildingTileData buildingTileData, BuildingData buildingData, bool isCrane = false) {

            UpgradeAnimationType upgradeType;
            float currentBuildingOffset;

            BuildingOffsetData currentLoadedBuildingOffset = GetCurrentBuildingOffset();

            var isDependency = BuildingUtils.IsDependency(buildingData.Type);
            // Reads _currentBuildingData, so a cached state is required; CreateBuildingFromIndex
            // only comes here when IsUpgrade found one. Level 0 to 1 plays Creation, starting from
            // the for-sale sign's height. Level 1 to 2 plays Upgrade, starting from the current
            // model's offset. Dependencies count as already existing.
            var buildingAlreadyExists = (_currentBuildingData.Level > 0) || isDependency;
            if (!buildingAlreadyExists) {
                upgradeType = UpgradeAnimationType.Creation;
                currentBuildingOffset = BuildingResourceProvider.GetForSaleSignOffset().LocalQuestOffset.y;
            } else {
                upgradeType = isDependency ? UpgradeAnimationType.AllLevel1Buildings : UpgradeAnimationType.Upgrade;
                currentBuildingOffset = GetOffsetValueFromData(currentLoadedBuildingOffset);
            }

            // A crane rebuild always plays the plain Upgrade animation, overriding the choice
            // above.
            upgradeType = isCrane ? UpgradeAnimationType.Upgrade : upgradeType;

            var buildingPromise = isCrane ? GetCranePromise(buildingData.HighestLevel) : LoadBuildingAsync(buildingData);

            buildingPromise.Then((ILoadedBuilding loadedBuilding) => {
                BuildingOffsetData newBuildingOffset = loadedBuilding == null ? null : loadedBuilding.BuildingOffsetData;
                float newBuildingOffsetValue = GetOffsetValueFromData(newBuildingOffset);

                // The old model and sign stay visible until the view raises
                // OnUpgradeSwitchBuilding during the animation; only then are they pooled and the
                // new model applied. AddOnce keeps this handler from running again on a later
                // upgrade.
                MediatedBuildingTileView.OnUpgradeSwitchBuilding.AddOnce(() => {
                    PoolForSaleSign();
                    PoolBuildingModel();

                    SetCurrentLoadedBuilding(loadedBuilding);
                    ApplyBuildingModel(buildingTileData, buildingData);
                });
                MediatedBuildingTileView.UpgradeBuilding(loadedBuilding == null ? null : loadedBuilding.GameObject, buildingTileData.FacingDirection, upgradeType, currentBuildingOffset, newBuildingOffsetValue);
                UpgradeAnimationStartedSignal.Dispatch();
                // PostBuildingSwitch runs as soon as the animation is started, not when the view
                // raises the switch event.
                PostBuildingSwitch();
            });
        }

        private IPromise<ILoadedBuilding> GetCranePromise(int level) {
            // Wraps the synchronously fetched crane in an already-resolved promise, so the crane
            // and building paths share the same Then handling; with RSG the handler runs straight
            // away.
            var promise = new Promise<ILoadedBuilding>();
            var crane = CraneLoader.GetCrane(level);
            promise.Resolve(crane);
            return promise;
        }

        private void ApplyBuildingModel(BuildingTileData buildingTileData, BuildingData modelBuildingData) {
            // Records which data the applied model stands for; PoolBuildingModel clears it again.
            _modelBuildingData = modelBuildingData.Clone();

            GameObject currentBuildingModel = _currentLoadedBuilding == null ? null : _currentLoadedBuilding.GameObject;
            MediatedBuildingTileView.ApplyBuilding(currentBuildingModel, buildingTileData.FacingDirection);

            // Dispatched on every apply, including when the model is null.
            BuildingGraphicChangedSignal.Dispatch();
        }

        /// <summary>
        /// Missing offset data counts as height 0. For example, an upgrade whose new load resolved
        /// null animates to 0.
        /// </summary>
        private float GetOffsetValueFromData(BuildingOffsetData buildingOffsetData) {
            if (buildingOffsetData != null) {
                return buildingOffsetData.LocalQuestOffset.y;
            }
            return 0;
        }

        private bool IsUpgrade(BuildingData buildingData) {
            // No cached data, as after pooling or on the first build, never counts as an upgrade,
            // so that case is hard-switched. Cached level 2 with new level 3 is an upgrade; level
            // 3 to 3 is not.
            return _currentBuildingData != null && _currentBuildingData.Level < buildingData.Level;
        }

        private void ShowDestroySequence(byte buildingId, bool interactive) {
            if (buildingId != MediatedBuildingTileView.BuildingTileIndex) {
                return;
            }

            MediatedBuildingTileView.ShowDestroySequence(interactive);
            // Each sequence handler resyncs the cache afterwards, so the next data-change signal
            // does not rebuild the tile for a change the sequence already showed.
            UpdateCachedBuildingData();
        }

        private void ShowOccupySequence(byte buildingId, bool interactive) {
            if (buildingId != MediatedBuildingTileView.BuildingTileIndex) {
                return;
            }

            BuildingData correspondingBuildingData = BoardModel.GetBuildingById(buildingId);
            MediatedBuildingTileView.ShowOccupySequence(interactive, correspondingBuildingData.OccupiedBy);
            UpdateCachedBuildingData();
            // Occupation changes also refresh the board's occupied count, on the own board only.
            UpdateOwnBoardOccupied();
        }

        private void ShowPiggyBankSequence(byte buildingId, bool interactive) {
            if (buildingId != MediatedBuildingTileView.BuildingTileIndex) {
                return;
            }

            MediatedBuildingTileView.ShowPiggyBankSequence(interactive);
            BuildingOffsetData currentOffsetData = GetCurrentBuildingOffset();
            // The hammer height follows the loaded model's offset, which is null when no model is
            // loaded.
            MediatedBuildingTileView.SetPiggyHammerHeight(currentOffsetData);
            UpdateCachedBuildingData();
        }

        private void OnBuildingDataChanged() {
            var tileInformation = BoardModel.BuildingTiles[MediatedBuildingTileView.BuildingTileIndex];
            // Rebuilds only when the board's data differs from what the tile last cached, so
            // repeated signals with unchanged data are ignored.
            if (!tileInformation.BuildingData.IsEquivalent(_currentBuildingData)) {
                CreateBuildingFromIndex();
            }
        }

        private void ShowTakenOverFlag(byte buildingId, bool interactive) {
            if (buildingId != MediatedBuildingTileView.BuildingTileIndex) {
                return;
            }
            BuildingData correspondingBuildingData = BoardModel.GetBuildingById(buildingId);

            MediatedBuildingTileView.OccupyBuilding(correspondingBuildingData.OccupiedBy);
            UpdateCachedBuildingData();
        }

        private void HideTakenOverFlag(byte buildingId, BasePlayer previousOccupier) {
            if (buildingId != MediatedBuildingTileView.BuildingTileIndex) {
                return;
            }

            MediatedBuildingTileView.TakeBackBuilding(true, previousOccupier);
            SFXManager.Play("TakeBackBuilding", false);
            UpdateCachedBuildingData();
            UpdateOwnBoardOccupied();
        }

        private void OnAnyBuildingDamaged(byte buildingId) {
            // The damage signal is handled for any building: UpdateDamagedState filters to this
            // tile, and the sound only plays for this tile.
            UpdateDamagedState(buildingId, true, true);
            if (buildingId == MediatedBuildingTileView.BuildingTileIndex) {
                SFXManager.Play("BuildingDamaged", false);
            }
            // Runs for every damage signal, but only compares this tile's own data with the board
            // model.
            UpdateCachedBuildingData();
        }

        private void UpdateDamagedState(byte buildingId, bool isDamaged, bool animated = false) {
            if (buildingId != MediatedBuildingTileView.BuildingTileIndex) {
                return;
            }

            if (isDamaged) {
                BuildingData correspondingBuildingData = BoardModel.GetBuildingById(buildingId);
                // A damaged piggy bank is shown destroyed rather than smoking. Other buildings
                // either switch to the damaged look at once, or animate into it when the damage
                // has just happened.
                if (correspondingBuildingData.Type == BuildingType.PiggyBank) {
                    ShowDestroyedBuilding(buildingId);
                } else if (!animated) {
                    MediatedBuildingTileView.IsShowingDamaged = true;
                } else {
                    MediatedBuildingTileView.AnimateDamagedState();
                }
            } else {
                MediatedBuildingTileView.IsShowingDamaged = false;
            }

            // The smoke offset is refreshed on every pass that reaches here, whether damaged or
            // repaired.
            MediatedBuildingTileView.DamageSmokeOffset = _damagedSmokeOffset;
        }

        private void ShowDestroyedBuilding(byte buildingId) {
            if (buildingId != MediatedBuildingTileView.BuildingTileIndex) {
                return;
            }

            // The model is pooled, so only the view's destroyed display remains on the tile.
            PoolBuildingModel();

            MediatedBuildingTileView.ShowDestroyedBuilding();

            UpdateCachedBuildingData();
        }

        private void UpdateCachedBuildingData() {
            // Before the first switch finishes nothing is cached, so there is nothing to update;
            // PostBuildingSwitch takes the first copy.
            if (_currentBuildingData == null) {
                return;
            }

            var latestBuildingData = BoardModel.GetBuildingById(MediatedBuildingTileView.BuildingTileIndex);
            if (!_currentBuildingData.IsEquivalent(latestBuildingData)) {
                _currentBuildingData = latestBuildingData.Clone();
            }
        }

        #region FastPooling
        public void OnFastInstantiate() {
            OnRegister();
        }

        public void OnFastDestroy() {
            // Order matters here. Coroutines stop and the token clears first, so loads still in
            // flight clean up their results. Models are pooled while _currentBuildingData still
            // holds the data ReturnRubble needs. The cache is nulled last, so the next use starts
            // with a hard switch.
            StopAllCoroutines();

            CancelAnyAsyncLoadingOfBuildingModel();
            PoolBuildingModel();
            PoolRubbleModel();
            MediatedBuildingTileView.OnPool();
            OnRemove();

            _currentBuildingData = null;
            _modelBuildingData = null;
            _currentBuildingLoadToken = null;
        }

        private void PoolForSaleSign() {
            if (_currentForSaleSign == null) {
                return;
            }

            // The sign is returned to the provider and forgotten, so the next sign request fetches
            // one anew.
            BuildingResourceProvider.ReturnForSaleSign(_currentForSaleSign);
            _currentForSaleSign = null;
        }

        private void PoolBuildingModel() {
            if (_currentLoadedBuilding == null) {
                return;
            }
            // The view lets go of the model first; then the loaded building cleans itself up, and
            // SetCurrentLoadedBuilding clears the offset entry.
            MediatedBuildingTileView.OnPoolBuilding();

            _currentLoadedBuilding.CleanUp();
            SetCurrentLoadedBuilding(null);

            _modelBuildingData = null;
        }

        private void PoolRubbleModel() {
            if (_currentRubbleModel == null) {
                return;
            }

            MediatedBuildingTileView.OnPoolRubble();
            BuildingResourceProvider.ReturnRubble(_currentBuildingData, _currentRubbleModel);
            _currentRubbleModel = null;
        }
        #endregion

        private void UpdateOwnBoardOccupied() {
            if (!BoardModel.IsOwnBoard) {
                return;
            }
            // Occupied counts are only kept for the player's own board.
            BoardModel.UpdateOccupiedCount(BoardModel.BoardData);
        }

        private void QuickRecoverRebuildCrane(BuildingUpgradeData upgradeData) {
            if (MediatedBuildingTileView.BuildingTileIndex != upgradeData.BuildingIndexToUpgrade) {
                return;
            }

            BuildingTileData buildingTileData = BoardModel.BuildingTiles[MediatedBuildingTileView.BuildingTileIndex];
            BuildingData buildingData = buildingTileData.BuildingData;
            // Forces the crane path of UpgradeBuilding, which shows the crane for the highest
            // level with the Upgrade animation.
            UpgradeBuilding(buildingTileData, buildingData, true);
        }
    }
}
