/*
 * Presents one board tile's building: its pooled proxy, the building model, rubble, damage
 * effects, occupy sign, mini-games, hover price and quest-pointing bunnies. The services
 * Initialize overload must run first, because it takes a proxy from a pool and nearly every other
 * method works through that proxy. ApplyBuilding attaches a model and wires damage, occupy and
 * dependency parts. The building is shown only while a model and a skin are both present and it is
 * not destroyed, so ChangeBoardSkin and ShowDestroyedBuilding recheck that rule. The piggy-bank
 * and destroy mini-games are pooled per prefab and report back through signal callbacks. Those
 * callbacks publish events and return the instances to their pools.
 */
using BoardKings.Audio.SFX;
using BoardKings.Building;
using BoardKings.Building.Damage;
using BoardKings.Economy;
using BoardKings.GameCamera;
using BoardKings.Layouts.Definitions;
using BoardKings.MiniGames.Destroy;
using BoardKings.MiniGames.Occupy;
using BoardKings.MiniGames.PiggyBank;
using BoardKings.Minigames.Occupy.TakeBack;
using BoardKings.Occupy;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Quests.Signals;
using BoardKings.Scriptables;
using BoardKings.Services;
using BoardKings.Themes.Data;
using BoardKings.Types;
using BoardKings.Utils;
using RSG;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Board
{
    public class BuildingTileView : View
    {
        /// <summary>
        /// Substrings matched in child object names to find the dependency modules that
        /// SetupDependencyConstruction switches on or off.
        /// </summary>
        private const string PART_1 = "Piece_1";
        private const string PART_2 = "Piece_2";
        private const string PART_3 = "Piece_3";
        private const string IDLE_ANIMATION_STATE = "Idle";
        private const string ANIMATION_EVENT_LANDMARK_LANDED = "LandmarkLandedEvent";
        private const string ANIMATION_EVENT_LANDMARK_HOVER_START = "LandmarkHoverEvent";
        /// <summary>
        /// These two names are used both as animator state names to play and as the animation
        /// events whose promises resolve when the transform finishes.
        /// </summary>
        private const string ANIMATION_EVENT_LANDMARK_TRANSFORM_TO_ICON = "LandmarkToIcon";
        private const string ANIMATION_EVENT_ICON_TRANSFORM_TO_LANDMARK = "IconToLandmark";
        private const string TOILET_DAMAGE_PREFAB_PATH = "Damage/ToiletDamage";
        /// <summary>
        /// Prefix of the node inside a building model that anchors the occupy sign.
        /// </summary>
        private const string OCCUPY_NULL_NAME = "occupy_top";
        private static readonly int SpawnBuildingHash = Animator.StringToHash("Spawn");
        private static readonly int BreakPiggyHash = Animator.StringToHash("Break");

        public readonly Signal BuildingInitializedSignal = new Signal();
        public readonly Signal LandmarkLandedSignal = new Signal();
        public readonly Signal OnUpgradeSwitchBuilding = new Signal();
        public readonly Signal OnUpgradeAnimationComplete = new Signal();

        [SerializeField]
        private ScriptableBuildingAssetContainer _assetContainer;

        /// <summary>
        /// Last computed world-space top point, kept so the getter can still return it while no
        /// model is attached.
        /// </summary>
        private Vector3? _minigameTopPosition;
        private GameObject _buildingModel;
        private IDamageable _damager;
        private bool _isDestroyed;
        private IBoardSkinData _currentSkin;
        private OccupyTakeBackView _occupyTakeBack;
        private ISFXManager _sfxManager;
        private IBKEventService _bkEventService;
        private MiniGameOccupyView _occupyMiniGame;
        private MiniGamePiggyBankView _piggyBankMiniGame;
        private MiniGameDestroyView _destroyMiniGame;
        private MingleHoverPrice _hoverPrice;
        private GameObject _bunnysPointingToQuest;
        private FastPool _bunnysPool;
        private FastPool _poolForBuildingContainer;
        private BuildingTileProxy _proxy;
        private DefinitionDependency _definitionDependency;
        private DamageType _damageType;
        private List<GameObject> _dependencyModules;
        private IPlayerEngagementService _engagementService;
        private string _piggyEngagementToken;

        public int Id { get; private set; }

        /// <summary>
        /// While a model is attached, the top point is recomputed each read by transforming the
        /// local offset through the model. Otherwise the cached value is returned, which
        /// ShowDestroyedBuilding clears to null.
        /// </summary>
        public Vector3? MinigameTopPosition
        {
            get
            {
                if (_buildingModel != null)
                {
                    _minigameTopPosition = _buildingModel.transform.TransformPoint(MinigiameLocalPosition);
                }

                return _minigameTopPosition;
            }
        }

        public Vector3 LandmarkIconPosition
        {
            get
            {
                return _proxy.LandmarkIconPosition;
            }
        }

        /// <summary>
        /// Expressed relative to the container's base smoke offset. For example, with a base of
        /// (0,1,0), setting (0,0.5,0) puts the smoke at local (0,1.5,0), and the getter then
        /// returns (0,0.5,0).
        /// </summary>
        public Vector3 DamageSmokeOffset
        {
            get
            {
                return _proxy.DamageSmoke.transform.localPosition - _assetContainer.DamagedBuildingSmokeOffset;
            }

            set
            {
                _proxy.DamageSmoke.transform.localPosition = _assetContainer.DamagedBuildingSmokeOffset + value;
            }
        }

        /// <summary>
        /// Local offset of the top point inside the model, set through SetOccupyTop; zero when no
        /// offset is given.
        /// </summary>
        private Vector3 MinigiameLocalPosition { get; set; }

        /// <summary>
        /// Copies the definition's id and pose onto this view, then announces that the building is
        /// initialized.
        /// </summary>
        public void Initialize(DefinitionBuilding definition)
        {
            Id = definition.Id;

            transform.position = definition.transform.position;
            transform.rotation = definition.transform.rotation;

            BuildingInitializedSignal.Dispatch();
        }

        /// <summary>
        /// Takes the proxy from the pool shared for the proxy prefab and parents it here. Cached
        /// proxies stay parented and get no pool notifications. Animation events from the proxy are
        /// routed to OnAnimationEvent.
        /// </summary>
        public void Initialize
        (IProfilePictureProvider profilePictureProvider
        , IGameCameraService gameCameraService
        , ISFXManager sfxManager
        , IOccupyService occupyService
        , DamageType damageType
        , IBKEventService bkEventService
        , IPlayerEngagementService engagementService)
        {
            _poolForBuildingContainer = FastPoolManager.GetPool(_assetContainer.BuildingProxy, true);
            _poolForBuildingContainer.ParentOnCache = true;
            _poolForBuildingContainer.NotificationType = PoolItemNotificationType.None;
            _proxy = _poolForBuildingContainer.FastInstantiate<BuildingTileProxy>(transform);
            _sfxManager = sfxManager;
            _proxy.AnimationEventDelegator.AnimationEventFiredSignal.AddListener(OnAnimationEvent);

            _damageType = damageType;
            _bkEventService = bkEventService;
            _engagementService = engagementService;

            _proxy.OccupyHandler.Initialize(profilePictureProvider, gameCameraService, sfxManager, occupyService, bkEventService);
        }

        public void SetVisible(bool isVisible, bool animate)
        {
            _proxy.gameObject.SetActive(isVisible);

            if (animate && isVisible)
            {
                _proxy.Animator.SetTrigger(SpawnBuildingHash);
            }
        }

        /// <summary>
        /// Returns the proxy to its pool after cleaning it, then releases any piggy-bank mini-game
        /// still held.
        /// </summary>
        public void Dispose()
        {
            _proxy.Cleanup();

            _poolForBuildingContainer.FastDestroy<BuildingTileProxy>(_proxy);
            ResetPiggyBankMiniGame();
        }

        public void PositionSign(ForSaleSignController sign)
        {
            sign.PositionAt(_proxy.ModelRoot);
        }

        public IDamageable Damageable
        {
            get
            {
                return _damager;
            }
        }

        /// <summary>
        /// The incoming model is hidden first. For AutoPlaceLandmark it is applied at once and both
        /// signals fire synchronously. For other types the swap waits for the animation's switch
        /// point and completion is forwarded once. AddOnce keeps the handlers from piling up across
        /// upgrades.
        /// </summary>
        public void UpgradeBuilding(GameObject building, BuildingData buildingData, UpgradeAnimationType type, float currentOffset, float nextOffset)
        {
            if (building != null)
            {
                building.SetActive(false);
            }

            if (type == UpgradeAnimationType.AutoPlaceLandmark)
            {
                ApplyBuilding(building, buildingData);
                UpgradeSwitchBuilding();
                OnUpgradeAnimationComplete.Dispatch();
                return;
            }

            _proxy.UpgradeAnimationController.OnUpgradeSwitchBuilding.AddOnce(() => { ApplyBuilding(building, buildingData); UpgradeSwitchBuilding(); });
            _proxy.UpgradeAnimationController.OnUpgradeAnimationComplete.AddOnce(OnUpgradeAnimationComplete.Dispatch);
            _proxy.UpgradeAnimationController.PlayUpgradeAnimation(type, currentOffset, nextOffset, _proxy.ModelRoot.transform.position.y);
        }

        /// <summary>
        /// A null skin is ignored and keeps the previous one. Otherwise visibility is rechecked,
        /// since a building stays hidden until a skin is known, and the model is re-skinned.
        /// </summary>
        public void ChangeBoardSkin(IBoardSkinData currentBoardSkinData)
        {
            if (currentBoardSkinData == null)
            {
                return;
            }

            _currentSkin = currentBoardSkinData;

            ShowHideBuilding(ShouldShowBuilding());
            ChangeBuildingToCurrentSkin();
        }

        /// <summary>
        /// With a model, it is reset under the proxy's model root, and damage, occupy and
        /// dependency parts are set up on it. Even without a model, rubble is hidden and the
        /// destroyed flag is cleared. buildingData is read in both cases.
        /// </summary>
        public void ApplyBuilding(GameObject building, BuildingData buildingData)
        {
            if (building != null)
            {
                var transform = building.transform;
                transform.SetParent(_proxy.ModelRoot);
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
                transform.localScale = Vector3.one;

                _buildingModel = building;

                ApplyDamageDriver(buildingData);
                ApplyOccupyHandler(buildingData);
                SetupDependencyConstruction(_definitionDependency);
            }

            _proxy.Rubble.SetActive(false);

            _isDestroyed = false;

            ShowHideBuilding(ShouldShowBuilding());
            ChangeBuildingToCurrentSkin();

            _proxy.OccupyHandler.ShowHideOccupySign(buildingData.OccupiedBy != null);
        }

        /// <summary>
        /// A null definition clears both the stored definition and the module list. Otherwise
        /// modules are found again and each Piece_1, Piece_2 or Piece_3 child follows the matching
        /// flag. Names are checked in that order, and the first match wins.
        /// </summary>
        public void SetupDependencyConstruction(DefinitionDependency definition)
        {
            if (definition == null)
            {
                _definitionDependency = null;
                _dependencyModules = null;
                return;
            }

            FindDependencyModules();
            for (var i = 0; i < _dependencyModules.Count; i++)
            {
                var moduleToGlueToLandmark = _dependencyModules[i];
                var name = moduleToGlueToLandmark.name;

                if (name.Contains(PART_1))
                {
                    moduleToGlueToLandmark.gameObject.SetActive(definition.Part_1);
                    continue;
                }

                if (name.Contains(PART_2))
                {
                    moduleToGlueToLandmark.gameObject.SetActive(definition.Part_2);
                    continue;
                }

                if (name.Contains(PART_3))
                {
                    moduleToGlueToLandmark.gameObject.SetActive(definition.Part_3);
                    continue;
                }

                moduleToGlueToLandmark.gameObject.SetActive(true);
            }

            _definitionDependency = definition;
        }

        /// <summary>
        /// Rebuilds the list on each call from every child transform under this view whose name
        /// contains one of the part names.
        /// </summary>
        private void FindDependencyModules()
        {
            _dependencyModules = new List<GameObject>();
            gameObject.ApplyActionOnAllChildren<Transform>
            (child =>
            {
                var name = child.name;
                if (name.Contains(PART_1) ||
                    name.Contains(PART_2) ||
                    name.Contains(PART_3))
                {
                    _dependencyModules.Add(child.gameObject);
                }
            });
        }

        public IPromise TakeBackBuilding(BasePlayer occupiedBy)
        {
            return _proxy.OccupyHandler.TakeBackBuilding(occupiedBy);
        }

        public void SetOccupyTop(Vector3? occupyTop)
        {
            if (!occupyTop.HasValue)
            {
                MinigiameLocalPosition = Vector3.zero;
                return;
            }

            MinigiameLocalPosition = occupyTop.Value;
        }

        public void OccupyBuilding(BasePlayer player)
        {
            _proxy.OccupyHandler.OccupyBuilding(player);
        }

        /// <summary>
        /// Hides the occupy sign and removes damage before showing rubble. Setting the destroyed
        /// flag makes ShouldShowBuilding false, so the model is hidden. The cached top point is
        /// dropped, and the proxy animator is put back to its idle state.
        /// </summary>
        public void ShowDestroyedBuilding()
        {
            _proxy.OccupyHandler.ShowHideOccupySign(false);

            RemoveDamageEffect();

            _isDestroyed = true;

            _proxy.Rubble.SetActive(true);
            ShowHideBuilding(ShouldShowBuilding());

            _minigameTopPosition = null;

            _proxy.Animator.Play(IDLE_ANIMATION_STATE);
        }

        /// <summary>
        /// A null model is ignored; otherwise the rubble is placed at the origin of the proxy's
        /// rubble holder, which ChangeBuildingToCurrentSkin later re-skins.
        /// </summary>
        public void ApplyRubble(PoolableRubbleModel rubbleModel)
        {
            if (rubbleModel != null)
            {
                var transform = rubbleModel.Rubble.transform;
                transform.SetParent(_proxy.Rubble.transform);
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
            }
        }

        public void ShowOccupySequence(bool interactive, BasePlayer occupiedBy)
        {
            _proxy.OccupyHandler.ShowOccupySequence(interactive, occupiedBy);
        }

        /// <summary>
        /// A piggy bank still running is force-cleaned and returned to its pool before a new one is
        /// taken. The hit and cleanup callbacks are attached once per instance.
        /// </summary>
        public void ShowPiggyBankSequence(bool isInteractive)
        {
            if (_piggyBankMiniGame != null)
            {
                _piggyBankMiniGame.ForceCleanup();
                ResetPiggyBankMiniGame();
            }

            _piggyBankMiniGame = InstantiateMiniGame<MiniGamePiggyBankView>(_assetContainer.PiggyBankMiniGamePrefab);
            _piggyBankMiniGame.transform.SetParent(_proxy.ModelRoot, false);

            var config = new MiniGamePiggyBankConfig
            {
                PiggyBankPosition = _proxy.ModelRoot.position,
                IsInteractive = isInteractive
            };

            _piggyBankMiniGame.OnHammerHit.AddOnce(OnPiggyBankMiniGameHitCallback);
            _piggyBankMiniGame.MiniGamePostCleanup.AddOnce(OnPiggyCleanUp);

            SetupPiggybankMinigame(config);
        }

        /// <summary>
        /// A null offset model gives a hammer height of zero; nothing happens if no piggy bank is
        /// active.
        /// </summary>
        public void SetPiggyHammerHeight(BuildingOffsetData piggyModel)
        {
            if (_piggyBankMiniGame == null)
            {
                return;
            }

            var hasModel = piggyModel != null;
            var piggyHeight = hasModel ? piggyModel.LocalQuestOffset.y : 0f;
            _piggyBankMiniGame.SetHammerHeight(piggyHeight);
        }

        /// <summary>
        /// The price shown is the resource's Keys amount. It is placed at the top point when one is
        /// available, or at the model root otherwise.
        /// </summary>
        public void ShowHoverPrice(BKResource priceResource, bool showBonusIcon)
        {
            var priceAmount = priceResource.Keys;

            _hoverPrice = Instantiate(_assetContainer.MingleHoverPricePrefab, transform, false);
            _hoverPrice.Initialize(MinigameTopPosition == null ? _proxy.ModelRoot.position : MinigameTopPosition.Value);
            _hoverPrice.SetPrice(priceAmount, showBonusIcon);
        }

        /// <summary>
        /// The hover price removes itself through DestroyHoverPrice when its play finishes.
        /// </summary>
        public void ClaimHoverPrice()
        {
            if (_hoverPrice == null)
            {
                return;
            }

            _hoverPrice.Play(DestroyHoverPrice);
        }

        public IPromise TransformToIcon()
        {
            _proxy.Animator.Play(ANIMATION_EVENT_LANDMARK_TRANSFORM_TO_ICON);

            return _proxy.AnimationEventDelegator.GetPromiseToAnimationEvent(ANIMATION_EVENT_LANDMARK_TRANSFORM_TO_ICON);
        }

        public IPromise TransformToBuildingPlace()
        {
            _proxy.Animator.Play(ANIMATION_EVENT_ICON_TRANSFORM_TO_LANDMARK);

            return _proxy.AnimationEventDelegator.GetPromiseToAnimationEvent(ANIMATION_EVENT_ICON_TRANSFORM_TO_LANDMARK);
        }

        /// <summary>
        /// Resets the view for a model going back to its pool: damage is removed and the model is
        /// shown again. The smoke goes back to the base offset, and the model and dependency
        /// references are dropped.
        /// </summary>
        public void OnPoolBuilding()
        {
            RemoveDamageEffect();
            ShowHideBuilding(true);
            DamageSmokeOffset = Vector3.zero;

            _dependencyModules = null;
            _definitionDependency = null;
            _buildingModel = null;
        }

        public void OnPoolRubble()
        {
            _proxy.Rubble.SetActive(false);
        }

        public void DestroyHoverPrice()
        {
            if (_hoverPrice != null)
            {
                Destroy(_hoverPrice.gameObject);
                _hoverPrice = null;
            }
        }

        /// <summary>
        /// A previous destroy mini-game is finished first, which also publishes its
        /// BuildingDestroyed event. The new one gets the top point in both world and local form.
        /// </summary>
        public void ShowDestroySequence(bool interactive)
        {
            _proxy.OccupyHandler.ShowHideOccupySign(false);

            if (_destroyMiniGame != null)
            {
                OnDestroyMiniGameFinished();
            }

            _destroyMiniGame = InstantiateMiniGame<MiniGameDestroyView>(_assetContainer.DestroyMiniGamePrefab);
            _destroyMiniGame.transform.SetParent(_proxy.ModelRoot, false);
            _destroyMiniGame.MiniGameHighlight.AddListener(OnDestroyMiniGameHighlight);
            _destroyMiniGame.MiniGameFinished.AddListener(OnDestroyMiniGameFinished);
            _destroyMiniGame.Initialize(MinigameTopPosition, MinigiameLocalPosition, interactive);
        }

        public void ShowBunnys(ShowBunnysPointingToQuestSignalData showBunnysPointingToQuestSignalData, bool isDependency)
        {
            if (showBunnysPointingToQuestSignalData.Show)
            {
                InnerShowBunnies(showBunnysPointingToQuestSignalData, isDependency);
                return;
            }

            HideBunnys();
        }

        /// <summary>
        /// Engagement is retained only for interactive games; OnPiggyCleanUp releases it.
        /// </summary>
        private void SetupPiggybankMinigame(MiniGamePiggyBankConfig miniGameConfig)
        {
            _piggyBankMiniGame.Setup(miniGameConfig);

            if (!miniGameConfig.IsInteractive)
            {
                return;
            }

            _piggyEngagementToken = _engagementService.RetainEngagement();
        }

        /// <summary>
        /// The fix is applied before removal. Only drivers that are components are destroyed, since
        /// the toilet-paper driver is a plain object.
        /// </summary>
        private void RemoveDamageEffect()
        {
            if (_damager != null)
            {
                _damager.Fix();

                var damagerComponent = _damager as MonoBehaviour;
                if (damagerComponent != null)
                {
                    Destroy(damagerComponent);
                }

                _damager = null;
            }
        }

        /// <summary>
        /// Only Regular buildings get damage. The Regular driver is added as a component on the
        /// model. The toilet-paper driver needs the top point, which is available here because the
        /// model was assigned before this call.
        /// </summary>
        private void ApplyDamageDriver(BuildingData buildingData)
        {
            if (buildingData.Type != BuildingType.Regular)
            {
                return;
            }

            switch (_damageType)
            {
                case DamageType.Regular:
                    var cachedDamageDriver = _buildingModel.AddComponent<BuildingDamageDriver>();
                    cachedDamageDriver.Initialize(_proxy.Animator, buildingData.LandmarkId != null);
                    _damager = cachedDamageDriver;
                    break;

                case DamageType.ToiletPaper:
                    var toiletDamageDriver = new BuildingToiletWrapperDriver();
                    toiletDamageDriver.Initialize(_proxy, MinigameTopPosition.Value, Resources.Load<GameObject>(TOILET_DAMAGE_PREFAB_PATH));
                    _damager = toiletDamageDriver;
                    break;
            }
        }

        /// <summary>
        /// The anchor is found by name prefix inside the model, and the occupying player is applied
        /// when present.
        /// </summary>
        private void ApplyOccupyHandler(BuildingData buildingData)
        {
            var occupyTopTransform = _buildingModel.FindStartsWithNamedNode(OCCUPY_NULL_NAME);
            _proxy.OccupyHandler.SetOccupyAnchor(occupyTopTransform);

            if (buildingData.OccupiedBy != null)
            {
                OccupyBuilding(buildingData.OccupiedBy);
            }

            _proxy.OccupyHandler.ShowHideOccupySign(buildingData.OccupiedBy != null);
        }

        /// <summary>
        /// The building is shown destroyed and the rubble animator, if present, plays its break
        /// trigger. Dependency parts are re-applied from the stored definition.
        /// </summary>
        private void OnPiggyBankMiniGameHitCallback(CarrotAmountType carrotAmountType)
        {
            ShowDestroyedBuilding();

            var rubbleAnimator = _proxy.Rubble.GetComponentInChildren<Animator>();
            if (rubbleAnimator != null)
            {
                rubbleAnimator.SetTrigger(BreakPiggyHash);
            }

            if (_definitionDependency != null)
            {
                SetupDependencyConstruction(_definitionDependency);
            }
        }

        /// <summary>
        /// Releases the token retained for an interactive game and publishes PiggyBroken before
        /// returning the instance to its pool.
        /// </summary>
        private void OnPiggyCleanUp()
        {
            if (_piggyEngagementToken != null)
            {
                _engagementService.ReleaseEngagement(_piggyEngagementToken);
            }

            _bkEventService.PublishEvent(BKEventType.PiggyBroken);
            ResetPiggyBankMiniGame();
        }

        private void ResetPiggyBankMiniGame()
        {
            if (_piggyBankMiniGame == null)
            {
                return;
            }

            KillMiniGameInstance(_assetContainer.PiggyBankMiniGamePrefab, _piggyBankMiniGame);
            _piggyBankMiniGame = null;
        }

        private void UpgradeSwitchBuilding()
        {
            OnUpgradeSwitchBuilding.Dispatch();
        }

        /// <summary>
        /// GetPool with the same prefab yields the pool the instance came from, so each mini-game
        /// goes back to its own pool.
        /// </summary>
        private void KillMiniGameInstance<T>(GameObject prefab, T miniGameInstance) where T : MonoBehaviour
        {
            var pool = FastPoolManager.GetPool(prefab, true);
            pool.FastDestroy(miniGameInstance);
        }

        /// <summary>
        /// Mini-game pools notify items through an interface, unlike the proxy pool. The instance
        /// is created without a parent, and callers reparent it while keeping its local pose.
        /// </summary>
        private T InstantiateMiniGame<T>(GameObject prefab) where T : MonoBehaviour
        {
            var pool = FastPoolManager.GetPool(prefab, true);
            pool.NotificationType = PoolItemNotificationType.Interface;
            pool.ParentOnCache = true;

            return pool.FastInstantiate<T>(null);
        }

        private bool ShouldShowBuilding()
        {
            return _buildingModel != null && _currentSkin != null && !_isDestroyed;
        }

        private void ShowHideBuilding(bool show)
        {
            if (_buildingModel == null)
            {
                return;
            }

            _buildingModel.SetActive(show);
        }

        /// <summary>
        /// Rubble is re-skinned only once a rubble model has been placed under it.
        /// </summary>
        private void ChangeBuildingToCurrentSkin()
        {
            if (_currentSkin == null)
            {
                return;
            }

            if (_buildingModel != null)
            {
                ThemeUtils.ChangeBoardSkin(_buildingModel, _currentSkin);
            }

            if (_proxy.Rubble.transform.childCount > 0)
            {
                ThemeUtils.ChangeBoardSkin(_proxy.Rubble, _currentSkin);
            }
        }

        /// <summary>
        /// Only one group of bunnies exists at a time; later calls are ignored until HideBunnys
        /// runs. For dependencies, adding the right vector to forward turns the group 45 degrees to
        /// its right.
        /// </summary>
        private void InnerShowBunnies(ShowBunnysPointingToQuestSignalData showBunnysPointingToQuestSignalData, bool isDependency)
        {
            if (_bunnysPointingToQuest != null)
            {
                return;
            }

            _bunnysPool = GetBunnysPointingToQuestPool(showBunnysPointingToQuestSignalData);
            _bunnysPool.ParentOnCache = true;
            _bunnysPointingToQuest = _bunnysPool.FastInstantiate(null).gameObject;
            var newTransform = _bunnysPointingToQuest.transform;
            newTransform.parent = gameObject.transform;
            newTransform.localPosition = Vector3.zero;
            newTransform.localRotation = Quaternion.identity;

            if (isDependency)
            {
                newTransform.forward += newTransform.right;
            }
        }

        /// <summary>
        /// The fix-quest flag selects a different prefab, so the chosen pool is stored for
        /// HideBunnys to return the object to.
        /// </summary>
        private FastPool GetBunnysPointingToQuestPool(ShowBunnysPointingToQuestSignalData showBunnysPointingToQuestSignalData)
        {
            var prefabToSpawn = _assetContainer.BunniesPointingToQuestPrefab;
            if (showBunnysPointingToQuestSignalData.FixQuest)
            {
                prefabToSpawn = _assetContainer.BunniesPointingToFixQuestPrefab;
            }

            return FastPoolManager.GetPool(prefabToSpawn, true);
        }

        private void HideBunnys()
        {
            if (_bunnysPointingToQuest == null)
            {
                return;
            }

            _bunnysPool.FastDestroy(_bunnysPointingToQuest);

            _bunnysPointingToQuest = null;
            _bunnysPool = null;
        }

        private void OnDestroyMiniGameHighlight()
        {
            ShowDestroyedBuilding();
        }

        /// <summary>
        /// Unsubscribes before publishing BuildingDestroyed and releasing the instance, so later
        /// signals from the pooled object do not reach this view.
        /// </summary>
        private void OnDestroyMiniGameFinished()
        {
            _destroyMiniGame.MiniGameHighlight.RemoveListener(OnDestroyMiniGameHighlight);
            _destroyMiniGame.MiniGameFinished.RemoveListener(OnDestroyMiniGameFinished);
            _bkEventService.PublishEvent(BKEventType.BuildingDestroyed);
            ResetDestroyMiniGame();
        }

        private void ResetDestroyMiniGame()
        {
            if (_destroyMiniGame == null)
            {
                return;
            }

            _destroyMiniGame.ForceMiniGameCleanup();
            KillMiniGameInstance(_assetContainer.DestroyMiniGamePrefab, _destroyMiniGame);
            _destroyMiniGame = null;
        }

        /// <summary>
        /// The landed event also raises LandmarkLandedSignal; names other than the two handled here
        /// are ignored.
        /// </summary>
        private void OnAnimationEvent(string animationEventName)
        {
            switch (animationEventName)
            {
                case ANIMATION_EVENT_LANDMARK_LANDED:
                    LandmarkLandedSignal.Dispatch();
                    _sfxManager.Play("LandmarkLand");
                    break;

                case ANIMATION_EVENT_LANDMARK_HOVER_START:
                    _sfxManager.Play("LandmarkHover");
                    break;
            }
        }
    }
}
