/*
 * Drives one building tile on the board. It turns incoming BuildingData into a loaded model,
 * rubble, a for-sale sign, damage, occupation and hover-price visuals on the mediated
 * BuildingTileView. SetupBuilding decides between an animated upgrade and a hard switch. Both
 * paths load a model, either as an already-resolved crane promise or as a coroutine-driven async
 * load guarded by a token, then apply it to the view and cache a cloned snapshot of the data. That
 * snapshot is what later calls compare against. Pooled resources are returned to
 * BuildingResourceProvider when replaced or on Dispose.
 */
using System;
using System.Collections;
using System.Linq;
using BoardKings.Building;
using BoardKings.Building.BuildingLoader;
using BoardKings.Building.Damage;
using BoardKings.Landmarks.Signals;
using BoardKings.Occupy;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Quests;
using BoardKings.Quests.Signals;
using BoardKings.Themes.Data;
using BoardKings.Utils;
using BoardKings.Utils.StrangeIOC;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;
using BoardKings.GameCamera;
using BoardKings.Mingleboard.Data;
using BoardKings.Path.Data;
using BoardKings.Audio.SFX;
using BoardKings.Logs;
using BoardKings.Services;
using BoardKings.Utils.Tokens;
using BoardKings.Utils.RSGPromiseExtensions;
using BoardKings.ResourcesIndication;
using RSG;

namespace BoardKings.Board
{
    /// <summary>
    /// Registers itself with BuildingTileController once the view signals that it is initialized.
    /// From then on the controller drives it through the IBuildingTile methods.
    /// </summary>
    public class BuildingTileMediator : BaseMediator<BuildingTileView>, IBuildingTile
    {
        private const string LOGGER_PREFIX = "BuildingTile";
        private const string OCCUPY_NULL_NAME = "occupy_top";

        [Inject]
        public IBuildingTileController BuildingTileController { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IQuestModel QuestModel { get; private set; }

        [Inject]
        public IBuildingResourceProvider BuildingResourceProvider { get; private set; }

        [Inject]
        public ICraneLoader CraneLoader { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public IBuildingTileBuildingOffsetDictionary BuildingTileBuildingOffsetDictionary {get; private set;}

        [Inject]
        public IPlayerEngagementService PlayerEngagementService { get; private set; }

        [Inject]
        public IDamageService DamageService { get; private set; }

        [Inject]
        public IOccupyService OccupyService { get; private set; }

        [Inject]
        public IBKEventService BKEventService { get; private set; }

        [Inject]
        public LandmarkLandedSignal LandmarkLandedSignal { get; private set; }

        [Inject]
        public Building.Signals.UpgradeAnimationStartedSignal UpgradeAnimationStartedSignal { get; private set; }

        [Inject]
        public GUI.MainPanel.Signals.SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }

        [Inject]
        public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }

        /// <summary>
        /// Cloned snapshot of the last applied data, so later edits to the caller's object do not
        /// change it. Null until the first CacheBuildingData call.
        /// </summary>
        private BuildingData _currentBuildingData;
        private ILoadedBuilding _currentLoadedBuilding;
        private PoolableRubbleModel _currentRubbleModel;
        private ForSaleSignController _currentForSaleSign;

        /// <summary>
        /// Random token of the newest async load. A running load coroutine that finds a different
        /// value here knows it has been superseded.
        /// </summary>
        private string _currentBuildingLoadToken;

        private IJellyLogger _logger;

        /// <summary>
        /// Taken from the loaded model's quest offset in PostBuildingSwitch and handed to the view
        /// each time damage is applied.
        /// </summary>
        private Vector3 _damagedSmokeOffset = Vector3.zero;

        /// <summary>
        /// Kept so that UpgradeBuilding can apply the dependency construction again after it swaps
        /// in a new model.
        /// </summary>
        private Layouts.Definitions.DefinitionDependency _dependencyDefinition;

        [PostConstruct]
        public void PostConstruct()
        {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);

            // Passes the injected services to the view. This runs at PostConstruct, before
            // OnRegister subscribes to the view's initialization signal.
            MediatedView.Initialize(ProfilePictureProvider, GameCameraService, SFXManager, OccupyService, DamageService.DamageType, BKEventService, PlayerEngagementService);
        }

        public override void OnRegister()
        {
            MediatedView.BuildingInitializedSignal.AddListener(Initialize);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            MediatedView.BuildingInitializedSignal.RemoveListener(Initialize);
        }

        public void Initialize()
        {
            BuildingTileController.RegisterBuilding(this);
        }

        public int Id
        {
            get
            {
                return MediatedView.Id;
            }
        }

        public void SetupBuilding(BuildingData buildingData,
            bool isAutoPlaceLandmark = false)
        {
            // Data equivalent to the cached snapshot causes no work at all, so repeated updates
            // with the same state do not reload the model.
            if (buildingData.IsEquivalent(_currentBuildingData))
            {
                return;
            }

            if (IsUpgrade(buildingData))
            {
                UpgradeBuilding(buildingData, isAutoPlaceLandmark);
            }
            else
            {
                // Rebuilding is checked only on the player's own board; on any other board the
                // hard switch always takes the normal load path.
                var isRebuilding = BoardModel.IsOwnBoard && QuestModel.IsRebuilding(Id);
                HardSwitchBuilding(buildingData, isRebuilding);
            }
        }

        public void SetupDependencyConstruction(Layouts.Definitions.DefinitionDependency definition)
        {
            _dependencyDefinition = definition;
            MediatedView.SetupDependencyConstruction(definition);
        }

        public void ApplyTheme(IBoardSkinData skinData)
        {
            MediatedView.ChangeBoardSkin(skinData);
        }

        public void TakeOver(BuildingData buildingData, bool interactive)
        {
            // Starts the view sequence before caching, so the view works from the occupier that is
            // passed in here.
            MediatedView.ShowOccupySequence(interactive, buildingData.OccupiedBy);
            CacheBuildingData(buildingData);
        }
        
        public void AttackPiggy(BuildingData buildingData, bool interactive)
        {
            // Rubble has to exist before the piggy bank sequence starts. The hammer height then
            // follows the loaded model's offset, which may be null when no model is loaded.
            MakeSureRubbleExist(buildingData);
            MediatedView.ShowPiggyBankSequence(interactive);
            var currentComponent = GetCurrentBuildingOffset();
            MediatedView.SetPiggyHammerHeight(currentComponent);
            CacheBuildingData(buildingData);
            SetMainUIVisibilitySignal.Dispatch(new GUI.MainPanel.Signals.SetMainUIVisibilitySignalContext{ ShowNavButton = false });
        }

        public IPromise LiberateBuilding(BuildingData buildingData, BasePlayer occupier)
        {
            // The view's promise is returned to the caller unchanged; the data is cached at once,
            // without waiting for the promise to settle.
            var promise = MediatedView.TakeBackBuilding(occupier);
            CacheBuildingData(buildingData);
            return promise;
        }
        
        public void DamageBuilding(BuildingData buildingData, bool animate)
        {
            // Tiles whose view exposes no Damageable still receive the smoke offset and the cached
            // data.
            if(MediatedView.Damageable != null)
                DamageService.ApplyDamage(MediatedView.Damageable, animate);
            MediatedView.DamageSmokeOffset = _damagedSmokeOffset;
            CacheBuildingData(buildingData);
        }

        public void FixBuilding(BuildingData buildingData)
        {
            if (MediatedView.Damageable == null)
                return;
            // With no Damageable, nothing is fixed and the data is not cached either, so the
            // snapshot keeps its previous state.
            MediatedView.Damageable.Fix();
            CacheBuildingData(buildingData);
        }
        
        public void DestroyBuilding(BuildingData buildingData, bool interactive)
        {
            MakeSureRubbleExist(buildingData);
            MediatedView.ShowDestroySequence(interactive);
            CacheBuildingData(buildingData);
        }
        
        public void ClaimBonus()
        {
            MediatedView.ClaimHoverPrice();
        }
        
        public void SetupSaleQuest(BuildingData buildingData)
        {
            UpdateForSaleNoticeVisibility(buildingData);
        }

        public void PointBunnies(ShowBunnysPointingToQuestSignalData pointingBunniesData, bool isDependency)
        {
            MediatedView.ShowBunnys(pointingBunniesData, isDependency);
        }

        public void RecoverBuilding(BuildingData buildingData)
        {
            // Goes through the upgrade path with auto-placement enabled. Like any upgrade, it
            // needs a cached snapshot to exist already.
            UpgradeBuilding(buildingData, true);
        }

        public IPromise TransformToIcon()
        {
            // The model first animates into an icon, then the icon flies to the inventory button;
            // the returned promise settles after the flight.
            return MediatedView.TransformToIcon().Then(() => {
                                                                 return FlyToInventoryButton();
                                                             });
        }
        
        public IPromise TransformToBuilding()
        {
            // The reverse order: the icon flies back from the inventory button, and only after
            // that does the view restore the building.
            return FlyFromInventoryButton().Then(() => {
                                                            MediatedView.TransformToBuildingPlace();
                                                       });
        }
        
        private IPromise FlyToInventoryButton()
        {
            // ShowIndication is false, so only the flying landmark icon is used; the resource
            // indicator gets no visible change.
            GUI.ResourceChangeIndicator.Signals.ResourceIndicationContext indicationContext = new GUI.ResourceChangeIndicator.Signals.ResourceIndicationContext{
                WorldPosition = MediatedView.LandmarkIconPosition,
                ResourceType = GUI.ResourceChangeIndicator.ResourceType.Landmark,
                ResourceAmount = 1,
                ShowIndication = false,
            };
            
            return ResourcesIndicationService.IndicateResources(indicationContext);
        }
        
        private IPromise FlyFromInventoryButton()
        {
            GUI.ResourceChangeIndicator.Signals.ResourceIndicationContext indicationContext = new GUI.ResourceChangeIndicator.Signals.ResourceIndicationContext{
                WorldPosition = MediatedView.LandmarkIconPosition,
                ResourceType = GUI.ResourceChangeIndicator.ResourceType.Landmark,
                ResourceAmount = 1,
                ShowIndication = false,
                IsReversed = true,
            };
            
            return ResourcesIndicationService.IndicateResources(indicationContext);
        }
        
        
        /// <summary>
        /// Counts as an upgrade when the level rises or when the landmark appears or disappears.
        /// For example, level 2 to level 3 is an upgrade, and level 3 without a landmark to level 3
        /// with one is also an upgrade. Level 3 to level 2 with the same landmark state is not, so
        /// it falls through to a hard switch.
        /// </summary>
        private bool IsUpgrade(BuildingData buildingData)
        {
            if (_currentBuildingData == null)
            {
                return false;
            }

            if (_currentBuildingData.Level < buildingData.Level 
                || _currentBuildingData.LandmarkId.HasValue != buildingData.LandmarkId.HasValue)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Reads _currentBuildingData without a null check, so a snapshot must already exist.
        /// SetupBuilding only sends data here after IsUpgrade has confirmed that one does.
        /// </summary>
        public void UpgradeBuilding(BuildingData buildingData, 
            bool isAutoPlaceLandmarks = false, 
            bool isCrane = false, 
            Action callback = null)
        {
            var buildingOffset = GetCurrentBuildingOffset();
            float currentBuildingOffset;
            var isNonBuildingModelDependency = BuildingUtils.IsDependency(buildingData.Type);
            // A tile with level 0, no landmark and a type that is not a dependency counts as fresh
            // ground. It takes the creation branch below.
            var isMyLegacyNormalBuilding = _currentBuildingData.Level > 0 || isNonBuildingModelDependency || _currentBuildingData.LandmarkId.HasValue;
            var isLandmarkFirstBuilt = !_currentBuildingData.LandmarkId.HasValue && buildingData.LandmarkId.HasValue;
            var isLandmarkUpgrade = _currentBuildingData.LandmarkId.HasValue && buildingData.LandmarkId.HasValue;
            var isLandmarkRevertToEmpty = _currentBuildingData.Level == 0 
                                          && _currentBuildingData.LandmarkId.HasValue 
                                          && !buildingData.LandmarkId.HasValue;

            UpgradeAnimationType upgradeAnimationType;
        
            if (!isMyLegacyNormalBuilding)
            {
                if (buildingData.LandmarkId.HasValue)
                {
                    upgradeAnimationType = isAutoPlaceLandmarks ? UpgradeAnimationType.AutoPlaceLandmark : UpgradeAnimationType.LandmarkCreation;
                    // AddOnce makes the view's landing relay exactly one LandmarkLandedSignal
                    // carrying this tile's Id.
                    MediatedView.LandmarkLandedSignal.AddOnce(() => LandmarkLandedSignal.Dispatch(Id));
                }
                else
                {
                    upgradeAnimationType = UpgradeAnimationType.Creation;
                }

                currentBuildingOffset = BuildingResourceProvider.GetForSaleSignOffset().LocalQuestOffset.y;
            }
            else
            {
                if (isLandmarkRevertToEmpty)
                {
                    upgradeAnimationType = UpgradeAnimationType.LandmarkRevertToEmpty;
                }
                else if (isLandmarkFirstBuilt)
                {
                    upgradeAnimationType = isAutoPlaceLandmarks ? UpgradeAnimationType.AutoPlaceLandmark : UpgradeAnimationType.UpgradeToLandmark;
                    MediatedView.LandmarkLandedSignal.AddOnce(() => LandmarkLandedSignal.Dispatch(Id));
                }
                else if (isLandmarkUpgrade)
                {
                    // An existing landmark that is currently destroyed is repaired rather than
                    // upgraded.
                    upgradeAnimationType = BuildingUtils.IsDestroyed(_currentBuildingData) ? UpgradeAnimationType.Repair : UpgradeAnimationType.LandmarkUpgrade;
                }
                else
                {
                    upgradeAnimationType = isNonBuildingModelDependency ? UpgradeAnimationType.NonLandmarkUpgrade : UpgradeAnimationType.Repair;
                    upgradeAnimationType = buildingData.LandmarkId.HasValue ? UpgradeAnimationType.UpgradeToLandmark : upgradeAnimationType;
                }

                currentBuildingOffset = buildingOffset != null ? buildingOffset.LocalQuestOffset.y : 0f;
            }

            // The crane flag overrides every choice above and forces Repair.
            upgradeAnimationType = isCrane ? UpgradeAnimationType.Repair : upgradeAnimationType;
            
            var promise = isCrane ? GetCranePromise(buildingData.HighestLevel) : LoadBuildingAsync(buildingData);
            
            promise.Then((loadedBuilding) =>
            {
                // The old model is pooled only once the new one has arrived, so the tile never
                // sits empty while a load is in progress.
                PoolBuildingModel(true);
                SetCurrentLoadedBuilding(loadedBuilding);
                UpdateForSaleNoticeVisibility(buildingData);
                ApplyBuildingModel(buildingData);
                CacheBuildingData(buildingData);
                if (_dependencyDefinition != null)
                    MediatedView.SetupDependencyConstruction(_dependencyDefinition);
            }).Catch(e =>
            {
                // The callback runs only when loading fails or a newer load supersedes this one.
                if (callback != null) callback.SafeInvoke();
            });
        }

        private void HardSwitchBuilding(BuildingData buildingData, bool isRebuilding = false)
        {
            // Unlike an upgrade, a hard switch clears the model and the sign immediately, before
            // the new load starts.
            PoolBuildingModel();
            PoolForSaleSign();
            LoadAndApplyCurrentBuildingModel(buildingData, isRebuilding);
        }

        private void LoadAndApplyCurrentBuildingModel(BuildingData buildingData, bool isRebuilding = false)
        {
            var promise = GetBuildingPromise(buildingData, isRebuilding, Id);
            if (promise == null)
            {
                SetCurrentLoadedBuilding(null);
                ApplyBuildingModel(buildingData);
                return;
            }
            
            // Post-switch work such as damage state, rubble and hover price runs only after a
            // successful load. A superseded load rejects, and this Then is skipped.
            promise.Then((loadedBuilding) => {
                                SetCurrentLoadedBuilding(loadedBuilding);
                                ApplyBuildingModel(buildingData);
                                PostBuildingSwitch(buildingData, isRebuilding);
                            });
        }
        
        private void ApplyBuildingModel(BuildingData buildingData)
        {
            // A missing model reaches the view as a null GameObject, so ApplyBuilding is still
            // called for empty tiles.
            GameObject newBuilding = _currentLoadedBuilding == null ? null : _currentLoadedBuilding.GameObject;
            MediatedView.ApplyBuilding(newBuilding, buildingData);
            this.GetSignal<Building.Signals.BoardGraphicChangedSignal>().Dispatch();
        }

        private void PostBuildingSwitch(BuildingData buildingData, bool isRebuilding = false)
        {
            PoolHoverPrice();
            
            // The smoke offset is captured before DamageBuilding below, because DamageBuilding
            // passes it straight on to the view.
            var currentBuildingOffset = GetCurrentBuildingOffset();
            if(currentBuildingOffset != null)
                _damagedSmokeOffset = currentBuildingOffset.LocalQuestOffset;

            // Damage and repair apply only to built levels. At level 0, damage is shown as rubble
            // further down.
            if (buildingData.Level > 0)
            {
                if (buildingData.IsDamaged)
                    DamageBuilding(buildingData, false);
                else
                    FixBuilding(buildingData);
            }

            // Level-0 damage shows rubble unless the tile is being rebuilt. A damaged piggy bank
            // shows rubble at any level. Every other case returns the rubble to the pool.
            var shouldShowDamagedAnimation = buildingData.IsDamaged && buildingData.Level == 0 && !isRebuilding;
            var showPiggyDamageAnimation = buildingData.IsDamaged && buildingData.Type == BuildingType.PiggyBank;
            if (shouldShowDamagedAnimation || showPiggyDamageAnimation)
            {
                ShowDestroyedBuilding(buildingData);
            }
            else
            {
                PoolRubbleModel();
            }

            if (!BoardModel.IsOwnBoard)
            {
                // Hover prices appear only when visiting another player's board, and they use the
                // mingle tile linked to this building index.
                var currentMingleTile = BoardModel.CurrenMingleTileTypeDistribution.FirstOrDefault(tile => tile.LinkedBuildingIndex == Id);
                
                if (ShouldDisplayMinglePrice(currentMingleTile))
                {
                    // Only reached when the mingle tile is non-null. Bonus resources are used when
                    // the owner has a bonus reward and the tile defines them; otherwise the base
                    // resources are used.
                    MediatedView.ShowHoverPrice((BoardModel.BoardOwner.IsBonusReward && currentMingleTile.BonusResources != null) ? currentMingleTile.BonusResources.Value : currentMingleTile.BaseResources, BoardModel.BoardOwner.IsBonusReward);
                }
            }

            // _currentBuildingData still holds the previous state here, unless DamageBuilding or
            // FixBuilding above has already cached the new data. The repair sound plays on the
            // change from damaged to undamaged.
            if (buildingData.Type == BuildingType.PiggyBank 
                && _currentBuildingData != null 
                && _currentBuildingData.IsDamaged 
                && !buildingData.IsDamaged)
            {
                SFXManager.Play("RepairBuilding2");
            }

            UpdateForSaleNoticeVisibility(buildingData);
            CacheBuildingData(buildingData);
        }

        /// <summary>
        /// Checks the tile's state in BoardModel, not the incoming data. A price is shown only for
        /// damage, destroy or occupy mingle tiles, and only when the building is not at level 0
        /// while damaged.
        /// </summary>
        private bool ShouldDisplayMinglePrice(RemotePathTileData remoteTile)
        {
            var buildingTileData = BoardModel.BuildingTiles[Id];
            var buildingData = buildingTileData.BuildingData;
            var isSpanishDestroyed = buildingData.IsDamaged && buildingData.Level == 0;
            var remoteTileIsInteractive = remoteTile != null 
                                          && (remoteTile.Type == MingleTileType.Damage 
                                              || remoteTile.Type == MingleTileType.Destroy 
                                              || remoteTile.Type == MingleTileType.Occupy);

            return !isSpanishDestroyed && remoteTileIsInteractive;
        }

        private void ShowDestroyedBuilding(BuildingData buildingData)
        {
            MakeSureRubbleExist(buildingData);
            PoolBuildingModel();
            MediatedView.ShowDestroyedBuilding();
        }

        private void MakeSureRubbleExist(BuildingData buildingData)
        {
            // Rubble is fetched and applied only once; later calls reuse the existing model until
            // PoolRubbleModel clears it.
            if (_currentRubbleModel == null)
            {
                _currentRubbleModel = BuildingResourceProvider.GetRubble(buildingData);
                MediatedView.ApplyRubble(_currentRubbleModel);
            }
        }

        private BuildingOffsetData GetCurrentBuildingOffset()
        {
            return _currentLoadedBuilding != null ? _currentLoadedBuilding.BuildingOffsetData : null;
        }

        private IPromise<ILoadedBuilding> GetCranePromise(int level)
        {
            // The promise is resolved before it is returned, so callbacks attached with Then run
            // at once, inside the caller's own frame.
            var promise = new Promise<ILoadedBuilding>();
            var loadedBuilding = CraneLoader.GetCrane(level);
            promise.Resolve(loadedBuilding);
            return promise;
        }

        private IPromise<ILoadedBuilding> GetBuildingPromise(BuildingData buildingData, bool isRebuilding, int buildingIndex)
        {
            BuildingUpgradeData quickExpansionData;
            // A pending quick expansion takes precedence over both rebuilding and normal loading,
            // and shows the crane at the quick-recovery target level.
            if (QuestModel.TryGetQuickExpansionBuilding(buildingIndex, out quickExpansionData))
            {
                return GetCranePromise(quickExpansionData.QuickRecoveryTargetLevel);
            }
            
            var promise = isRebuilding ? GetCranePromise(buildingData.HighestLevel) : LoadBuildingAsync(buildingData);
            return promise;
        }

        private Promise<ILoadedBuilding> LoadBuildingAsync(BuildingData buildingData)
        {
            var promise = new Promise<ILoadedBuilding>();

            // Runs on this MonoBehaviour, so the load coroutine stops if the tile's GameObject is
            // destroyed or deactivated.
            StartCoroutine(LoadBuildingAsyncCoroutine(buildingData, promise));

            return promise;
        }

        private IEnumerator LoadBuildingAsyncCoroutine(BuildingData buildingData, Promise<ILoadedBuilding> promiseToResolve)
        {
            // Starting a load replaces the shared token, which marks every older load still
            // running on this tile as stale.
            var originalBuildingLoadToken = TokenUtils.GenerateRandomToken();
            _currentBuildingLoadToken = originalBuildingLoadToken;
            ILoadedBuilding loadedBuilding = null;
            
            var getBuildingPromise = BuildingResourceProvider.GetBuilding(buildingData);
            // When the provider returns no load promise, the coroutine resolves with null. Callers
            // then apply an empty tile.
            if (getBuildingPromise == null)
            {
                promiseToResolve.Resolve(null);
                yield break;
            }
            
            bool didComplete = false;
            
            getBuildingPromise.Then(internalLoadedBuilding => {
                            didComplete = true;
                            loadedBuilding = internalLoadedBuilding;

                            // Covers a load that completes after this coroutine has already
                            // stopped waiting because it was superseded. That result is cleaned up
                            // here, because nothing else will take it.
                            if (_currentBuildingLoadToken != originalBuildingLoadToken
                                && loadedBuilding != null 
                                && loadedBuilding.GameObject != null)
                            {
                                loadedBuilding.CleanUp();
                            }
                        })
                        .Catch(e =>
                        {
                            _logger.Log(e.Message, LogLevelType.Error);
                            // On a failed load, loadedBuilding stays null. If the load was not
                            // superseded, the outer promise then resolves with null and is not
                            // rejected.
                            didComplete = true;
                        });
            
            // Waits frame by frame until the load finishes or a newer load replaces the token,
            // whichever happens first.
            while(!didComplete && _currentBuildingLoadToken == originalBuildingLoadToken)
            { 
                yield return null;
            }
            
            // A superseded load cleans up any model it already received, then rejects, so its Then
            // callbacks never apply stale data.
            if (_currentBuildingLoadToken != originalBuildingLoadToken)
            {
                if (loadedBuilding != null && loadedBuilding.GameObject != null)
                {
                    loadedBuilding.CleanUp();
                }

                var errorMessage = $"{LOGGER_PREFIX}-{Id}: Building load aborted due to new building load";
                
                _logger.Log(errorMessage, LogLevelType.Warn);
                
                promiseToResolve.RejectWithGenericException(errorMessage);
            }
            else
            {
                promiseToResolve.Resolve(loadedBuilding);
            }
        }

        /// <summary>
        /// notify controls whether the shared offset dictionary is updated. Dispose passes false,
        /// so the entry for this Id is left in place.
        /// </summary>
        private void SetCurrentLoadedBuilding(ILoadedBuilding loadedBuilding, bool notify = true)
        {
            _currentLoadedBuilding = loadedBuilding;
            if (loadedBuilding == null)
            {
                // With no model there is no occupy anchor, so the view's occupy top is cleared.
                MediatedView.SetOccupyTop(null);
                
                if(notify)
                    BuildingTileBuildingOffsetDictionary.ClearBuildingOffset((byte)Id);
            }
            else
            {
                var occupyOffset = GetOccupyOffset();
                MediatedView.SetOccupyTop(occupyOffset);
                
                if (notify)
                    BuildingTileBuildingOffsetDictionary.UpdateBuildingOffset((byte)Id, _currentLoadedBuilding.BuildingOffsetData);
            }
        }

        private Vector3? GetOccupyOffset()
        {
            // Looks for a node in the model whose name starts with OCCUPY_NULL_NAME. Its world
            // position is converted into the model's local space; when no such node exists, the
            // result is null.
            var startsWithTransform = GameObjectUtils.FindStartsWithNamedNode(_currentLoadedBuilding.GameObject, OCCUPY_NULL_NAME);
            if (startsWithTransform == null)
            {
                return null;
            }

            return _currentLoadedBuilding.GameObject.transform.InverseTransformPoint(startsWithTransform.position);
        }

        private void UpdateForSaleNoticeVisibility(BuildingData buildingData)
        {
            // Returns silently when the tile list is missing or this Id lies outside it, so calls
            // made before the board is filled do nothing.
            if(BoardModel.BuildingTiles == null)
                return;
            if(Id >= BoardModel.BuildingTiles.Count)
                return;
            if (!BoardModel.IsOwnBoard)
            {
                return;
            }

            // A built level never shows the sign, so any sign held is returned to the pool first.
            if (buildingData.Level > 0)
            {
                PoolForSaleSign();
            }
            
            // If we have an association with a building model, we do not care for the legacy quest ground(a.k.a. the forSaleSigns)
            if (_currentLoadedBuilding != null && _currentLoadedBuilding.GameObject != null || !BoardModel.IsOwnBoard)
            {
                return;
            }

            BuildingUpgradeData buildingUpgradeData;
            var tryResult = QuestModel.TryGetBuildingUpgradeData(Id, out buildingUpgradeData);
            // Only a regular upgrade quest on empty ground shows a sign.
            var activateForSaleNotice = tryResult && buildingUpgradeData.QuestType == QuestType.Regular;
            
            if (activateForSaleNotice && BuildingUtils.IsEmptyGround(buildingData))
            {
                if (_currentForSaleSign == null)
                {
                    // An existing sign is reused, so repeated calls only resize and reposition it.
                    _currentForSaleSign = BuildingResourceProvider.GetForSaleSign();
                }

                var allPathTilesByBuildingId = BoardModel.GetAllPathTilesByBuildingId((byte)Id);
                // The sign is sized by the number of path tiles linked to this building. For
                // example, 3 linked tiles give a tile size of 3.
                _currentForSaleSign.SetTileSize(allPathTilesByBuildingId.Length);

                MediatedView.PositionSign(_currentForSaleSign);
            }
        }

        private void PoolBuildingModel(bool notify = true)
        {
            if (_currentLoadedBuilding == null)
            {
                return;
            }

            // The view is told before CleanUp runs, while the model is still there.
            MediatedView.OnPoolBuilding();
            
            _currentLoadedBuilding.CleanUp();

            SetCurrentLoadedBuilding(null, notify);
        }

        private void PoolForSaleSign()
        {
            if (_currentForSaleSign == null)
            {
                return;
            }

            BuildingResourceProvider.ReturnForSaleSign(_currentForSaleSign);
            
            _currentForSaleSign = null;
        }

        private void PoolRubbleModel()
        {
            if (_currentRubbleModel == null)
            {
                return;
            }
            
            MediatedView.OnPoolRubble();

            // Returned together with the cached data, which at this point can still describe the
            // building the rubble was made for.
            BuildingResourceProvider.ReturnRubble(_currentBuildingData, _currentRubbleModel);

            _currentRubbleModel = null;
        }
        
        private void PoolHoverPrice()
        {
            MediatedView.DestroyHoverPrice();
        }

        private void CacheBuildingData(BuildingData buildingData)
        {
            // A clone is stored, so later mutations of the caller's object do not change the
            // snapshot that IsUpgrade and IsEquivalent compare against.
            _currentBuildingData = buildingData.Clone();
        }

        public void Dispose()
        {
            // Releases everything the tile holds before destroying it. The model is pooled without
            // notifying, so the shared offset dictionary keeps its entry.
            MediatedView.OnPoolBuilding();
            
            PoolBuildingModel(false);
            PoolRubbleModel();
            PoolForSaleSign();
            
            MediatedView.Dispose();

            UnityEngine.Object.Destroy(gameObject);
        }

        public void SetVisiblity(bool visible, bool animate)
        {
            MediatedView.SetVisible(visible, animate);

            if (!visible)
                return;

            // Showing the tile again applies cached damage once more, so a damaged building looks
            // damaged after becoming visible.
            if (_currentBuildingData == null || !_currentBuildingData.IsDamaged)
                return;

            DamageBuilding(_currentBuildingData, animate);
        }
    }
}
