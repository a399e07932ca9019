/*
 * Drives the on-board visuals of one pooled building tile. It parents a building or rubble model
 * under a placeholder and turns it to face the tile's direction. It switches between intact,
 * damaged and destroyed looks, shows the occupying player's sign and the quest-pointer bunnies,
 * and runs the destroy, occupy, take-back and piggy-bank mini-games from prefab pools. The fields
 * _buildingModel, _currentSkin, _isDestroyed and _isOccupied together decide what is visible: the
 * model shows only with a skin set and while not destroyed. Initialize must run before anything
 * that logs or builds a sign, and OnPool returns the tile to a blank state for reuse.
 */
using BoardKings.Board;
using BoardKings.Core;
using BoardKings.GameCamera;
using BoardKings.Minigames.Occupy.TakeBack;
using BoardKings.MiniGames.Destroy;
using BoardKings.MiniGames.Occupy;
using BoardKings.MiniGames.PiggyBank;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Quests.Signals;
using BoardKings.Themes.Data;
using BoardKings.Utils;
using MideRel.Logs;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Building
{
    public class BuildingTileView : View
    {
        /// <summary>
        /// IsShowingDamaged counts both this state and the idle-damaged state as damaged.
        /// </summary>
        private const string DAMAGE_ANIMATION_STATE = "building damage";
        private const string IDLE_DAMAGED_ANIMATION_STATE = "Idle Damaged";
        private const string IDLE_ANIMATION_STATE = "Idle";
        
        /// <summary>
        /// Container for rubble models; it is activated only while the tile shows as destroyed.
        /// </summary>
        [SerializeField]
        private GameObject _rubble;
        /// <summary>
        /// ChangeBoardSkin copies the skin's "_Color_Map" texture into this material.
        /// </summary>
        [SerializeField]
        private Material _damagedMaterial;
        /// <summary>
        /// Parent for the building model and every mini-game instance; its rotation is composed
        /// into the model's rotation, and its world position is the fallback spot for the occupy
        /// sign and the piggy bank.
        /// </summary>
        [SerializeField]
        private Transform _modelPlaceholder;
        [SerializeField]
        private GameObject _destroyMiniGamePrefab;
        [SerializeField]
        private GameObject _occupyMiniGamePrefab;
        [SerializeField]
        private GameObject _occupyTakeBackPrefab;
        [SerializeField]
        private GameObject _piggyBankMiniGamePrefab;
        [SerializeField]
        private GameObject _trainTransitionPrefab;
        [SerializeField]
        private ParticleSystem _damageSmokeParticleSystem;
        [SerializeField]
        private GameObject _trainOffsetMarker;
        [SerializeField]
        private UpgradeAnimationController _upgradeAnimationController;
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private float _nameDistance;
        /// <summary>
        /// Base local position of the smoke; DamageSmokeOffset is measured from this point.
        /// </summary>
        [SerializeField]
        private Vector3 _damagedBuildingSmokeOffset;
        [SerializeField]
        private OccupySignView _occupyPlayerView;

        /// <summary>
        /// Bunnies prefab used unless the quest data asks for the fix variant below.
        /// </summary>
        [SerializeField] 
        private GameObject _bunnysPointingToQuestPrefab;
        
        [SerializeField] 
        private GameObject _bunnysPointingToQuestFixPrefab;

        /// <summary>
        /// Dispatched after an upgrade animation swaps in the new model; OnPool clears its
        /// listeners so a reused tile keeps no stale handlers.
        /// </summary>
        public readonly Signal OnUpgradeSwitchBuilding = new Signal();

        /// <summary>
        /// Null when the tile has no model; ShowHideBuilding does nothing while it is null.
        /// </summary>
        private GameObject _buildingModel;

        /// <summary>
        /// Taken from the last applied rubble and told the piggy-bank hit result; null if that
        /// rubble lacks the component.
        /// </summary>
        private MiniGamePiggyBankDebrisView _miniGamePiggyBankDebrisView;

        /// <summary>
        /// Set by ApplyBuilding and used to orient the sign, the bunnies and each mini-game.
        /// </summary>
        private DirectionType _currentDirection;
        private bool _isOccupied;
        private bool _isDestroyed;
        /// <summary>
        /// Null until ChangeBoardSkin runs and again after OnPool; the model stays hidden while it
        /// is null.
        /// </summary>
        private IBoardSkinData _currentSkin;
        private MiniGameDestroyView _destroyMiniGame;
        private MiniGameOccupyView _occupyMiniGame;
        private OccupyTakeBackView _occupyTakeBack;
        private MiniGamePiggyBankView _piggyBankMiniGame;

        private IGameCameraService _gameCameraService;
        private IProfilePictureProvider _profilePictureProvider;

        /// <summary>
        /// The shown bunnies and the pool they came from, kept so they go back to that same pool.
        /// </summary>
        private GameObject _bunnysPointingToQuest;
        private FastPool _bunnysPool;

        /// <summary>
        /// Name prefix searched for in this tile's hierarchy to find the anchor for the occupy
        /// sign.
        /// </summary>
        private readonly string OCCUPY_MARKER_NAME = "occupy_top";

        private IJellyLogger _logger;

        /// <summary>
        /// Anchor for the sign and the mini-games. CacheOccupyTop falls back to the tile's own
        /// transform, so it is null only after ShowDestroyedBuilding or OnPool.
        /// </summary>
        public Transform LocalOccupyTop { get; private set; }

        /// <summary>
        /// A byte, so 0 to 255; OnPool resets it to 0 and it appears in the piggy-bank error log.
        /// </summary>
        public byte BuildingTileIndex { get; private set; }

        /// <summary>
        /// Must be called before the sign, occupy, take-back or logging paths run, because they use
        /// these services.
        /// </summary>
        public void Initialize(IProfilePictureProvider profilePictureProvider, IGameCameraService gameCameraService, IJellyLogger logger)
        {
            _profilePictureProvider = profilePictureProvider;
            _gameCameraService = gameCameraService;
            _logger = logger;

        }

        public void SetBuildingTileIndex(byte index)
        {
            BuildingTileIndex = index;
        }

        /// <summary>
        /// Reads animator layer 0. The setter plays a state only when the requested look differs
        /// from the current one: true jumps straight to Idle Damaged without the damage clip, and
        /// false plays Idle.
        /// </summary>
        public bool IsShowingDamaged
        {
            get
            {
                var currentAnimatorStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
                return currentAnimatorStateInfo.IsName(IDLE_DAMAGED_ANIMATION_STATE) ||
                       currentAnimatorStateInfo.IsName(DAMAGE_ANIMATION_STATE);
            }
            set
            {
                if (value != IsShowingDamaged)
                {
                    _animator.Play(value ? IDLE_DAMAGED_ANIMATION_STATE : IDLE_ANIMATION_STATE);
                }
            }
        }

        /// <summary>
        /// Offset relative to the base smoke position; for example, with a base of (0,1,0), setting
        /// (0.5,0,0) puts the smoke at (0.5,1,0) and the getter returns (0.5,0,0).
        /// </summary>
        public Vector3 DamageSmokeOffset
        {
            get { return _damageSmokeParticleSystem.transform.localPosition - _damagedBuildingSmokeOffset; }
            set { _damageSmokeParticleSystem.transform.localPosition = _damagedBuildingSmokeOffset + value; }
        }

        /// <summary>
        /// A null sign is logged as a warning and ignored; otherwise the sign is placed at the
        /// placeholder, facing the tile's current direction.
        /// </summary>
        public void RepositionForSaleSignUnderTile(ForSaleSignController sign)
        {
            if (sign == null)
            {
                _logger.Log("Cannot reposition null ForSaleSignController", LogLevelType.Warn);
                return;
            }
            sign.PositionAt(_modelPlaceholder, GetBuildingDirection(_currentDirection));
        }

        /// <summary>
        /// Destroy is deferred until the end of the frame, whereas DestroyImmediate removes the
        /// model at once; the reference is cleared in both cases.
        /// </summary>
        public void RemoveBuilding(bool immediate = false)
        {
            if (immediate)
            {
                Object.DestroyImmediate(_buildingModel);
            }
            else
            {
                Object.Destroy(_buildingModel);
            }

            _buildingModel = null;
        }

        /// <summary>
        /// A null building keeps whatever model is already held, but the direction and the rest of
        /// the reset still apply.
        /// </summary>
        public void ApplyBuilding(GameObject building, DirectionType direction)
        {
            _currentDirection = direction;

            if (building != null)
            {
                var t = building.transform;
                t.SetParent(_modelPlaceholder);
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;
                t.localScale = Vector3.one;
                // Forward is set in world space first, then the placeholder's rotation is
                // appended, so the model follows any tilt of the placeholder.
                t.forward = GetBuildingDirection(direction);
                t.rotation *= _modelPlaceholder.transform.rotation;

                _buildingModel = building;
            }
            
            // Clears any occupation without animation, hiding the sign and resetting the occupied
            // flag.
            TakeBackBuilding();
            // The anchor is searched for again because the new model may contain a different
            // occupy_top node.
            CacheOccupyTop(true);
            _rubble.SetActive(false);
            _isDestroyed = false;
            // The model stays hidden until a skin has been applied.
            ShowHideBuilding(ShouldShowBuilding());
            
            if (_isOccupied)
            {
                ShowHideOccupySign(true);
            }

            ChangeBuildingToCurrentSkin();
        }

        /// <summary>
        /// The new model is hidden at once. The swap waits for the animation controller's switch
        /// signal; AddOnce runs it a single time, then ApplyBuilding makes the model visible and
        /// this view raises its own signal. The animation receives both height offsets and the
        /// placeholder's world height.
        /// </summary>
        public void UpgradeBuilding(GameObject building, DirectionType direction, UpgradeAnimationType type, float currentOffset, float nextOffset)
        {
            if (building != null) building.SetActive(false);

            _upgradeAnimationController.OnUpgradeSwitchBuilding.AddOnce(() =>
            {
                ApplyBuilding(building, direction);
                UpgradeSwitchBuilding();
            });

            _upgradeAnimationController.PlayUpgradeAnimation(type, currentOffset, nextOffset, _modelPlaceholder.transform.position.y);
        }

        /// <summary>
        /// Routes on the Show flag: true spawns bunnies and false returns them to the pool.
        /// </summary>
        public void ShowBunnys(ShowBunnysPointingToQuestSignalData showBunnysPointingToQuestSignalData, DirectionType direction, bool isDependency)
        {
            if (showBunnysPointingToQuestSignalData.Show)
            {
                ShowBunnys(direction, showBunnysPointingToQuestSignalData, isDependency);
            }
            else
            {
                HideBunnys();
            }
        }

        private bool ShouldShowBuilding()
        {
            return _buildingModel != null && _currentSkin != null && !_isDestroyed;
        }

        /// <summary>
        /// Pools are keyed by prefab, so a fix quest and a normal quest draw from separate pools.
        /// </summary>
        private FastPool GetBunnysPointingToQuestPool(ShowBunnysPointingToQuestSignalData showBunnysPointingToQuestSignalData)
        {
            var bunnyDirection = _bunnysPointingToQuestPrefab;
            if (showBunnysPointingToQuestSignalData.FixQuest)
                bunnyDirection = _bunnysPointingToQuestFixPrefab;
            return FastPoolManager.GetPool(bunnyDirection);
        }

        /// <summary>
        /// Only one bunny group can exist at a time; while one is shown, later data is ignored
        /// until HideBunnys runs.
        /// </summary>
        private void ShowBunnys(DirectionType direction, ShowBunnysPointingToQuestSignalData showBunnysPointingToQuestSignalData, bool isDependency)
        {
            if (_bunnysPointingToQuest != null)
            {
                return;
            }

            _bunnysPool = GetBunnysPointingToQuestPool(showBunnysPointingToQuestSignalData);
            _bunnysPool.ParentOnCache = true;

            _bunnysPointingToQuest = _bunnysPool.FastInstantiate().gameObject;
            
            var t = _bunnysPointingToQuest.transform;
            t.parent = gameObject.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.forward = GetBuildingDirection(direction);
            // The offset is added after the rotation, in the tile's local space.
            t.localPosition += showBunnysPointingToQuestSignalData.Offset;

            // For example, with direction Up and no parent rotation, forward is (0,0,1) and right
            // is (1,0,0), so the group shifts one unit to -x and then faces (1,0,1), which is 45
            // degrees to the side.
            if (isDependency)
            {
                t.localPosition -= t.right;
                t.forward = GetBuildingDirection(direction) + t.right;
            }
            

        }

        /// <summary>
        /// Both fields are cleared so the next show picks its pool afresh from the quest data.
        /// </summary>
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

        private void UpgradeSwitchBuilding()
        {
            OnUpgradeSwitchBuilding.Dispatch();
        }

        /// <summary>
        /// With forceRecache false, an existing anchor is kept as it is.
        /// </summary>
        private void CacheOccupyTop(bool forceRecache)
        {
            if (LocalOccupyTop != null && !forceRecache)
            {
                return;
            }
            var foundTransform = GameObjectUtils.FindStartsWithNamedNode(gameObject, OCCUPY_MARKER_NAME);

            if (foundTransform == null)
            {
                LocalOccupyTop = transform;
            }
            else
            {
                LocalOccupyTop = foundTransform;
            }
        }

        /// <summary>
        /// The rubble is parented and turned here but stays inactive until ShowDestroyedBuilding
        /// turns the container on. A null model leaves the previous debris view in place.
        /// </summary>
        public void ApplyRubble(PoolableRubbleModel rubbleModel, DirectionType direction)
        {
            if (rubbleModel != null)
            {
                var t = rubbleModel.Rubble.transform;
                t.SetParent(_rubble.transform);
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;
                t.forward = GetBuildingDirection(direction);

                _miniGamePiggyBankDebrisView = rubbleModel.Rubble.GetComponent<MiniGamePiggyBankDebrisView>();
            }
        }

        /// <summary>
        /// While the tile is destroyed the sign stays hidden, but the occupied flag is still set.
        /// </summary>
        public void OccupyBuilding(BasePlayer player)
        {
            SetupOccupyMarker(player);
            _isOccupied = true;
        }

        private void SetupOccupyMarker(BasePlayer player)
        {
            ShowHideOccupySign(true);
            _occupyPlayerView.SetupView(player, _profilePictureProvider);
        }

        /// <summary>
        /// Showing the sign is refused on a destroyed tile, but hiding it always works. The
        /// placeholder position is set first as a fallback for a missing anchor.
        /// </summary>
        private void ShowHideOccupySign(bool show)
        {
            if (show && _isDestroyed)
            {
                return;
            }

            _occupyPlayerView.gameObject.SetActive(show);

            if (show)
            {
                _occupyPlayerView.transform.position = _modelPlaceholder.position;
                if (LocalOccupyTop == null)
                {
                    return;
                }
                _occupyPlayerView.transform.position = LocalOccupyTop.position;
                _occupyPlayerView.transform.forward = GetBuildingDirection(_currentDirection);
            }
        }

        /// <summary>
        /// Down maps to -z and Up to +z; any other value gives a zero vector.
        /// </summary>
        private Vector3 GetBuildingDirection(DirectionType direction)
        {
            switch (direction)
            {
                case DirectionType.Left:
                    return Vector3.left;
                case DirectionType.Right:
                    return Vector3.right;
                case DirectionType.Down:
                    return Vector3.back;
                case DirectionType.Up:
                    return Vector3.forward;
            }

            return Vector3.zero;
        }

        /// <summary>
        /// Restores the model's look to intact and undamaged, and resets the smoke offset to its
        /// base. It then drops the reference without destroying the model, so a later OnPool will
        /// not destroy it.
        /// </summary>
        public void OnPoolBuilding()
        {
            ShowHideBuilding(true);
            IsShowingDamaged = false;
            DamageSmokeOffset = Vector3.zero;
            _buildingModel = null;
        }

        /// <summary>
        /// Resets the piggy-bank break animation, if the rubble has one, and hides the rubble
        /// container.
        /// </summary>
        public void OnPoolRubble()
        {
            if (_miniGamePiggyBankDebrisView)
            {
                _miniGamePiggyBankDebrisView.ResetBreakAnimation();
            }
            _rubble.SetActive(false);
        }

        /// <summary>
        /// Full reset for reuse. A model still referenced here is destroyed, which is why
        /// OnPoolBuilding must run first if the model is to survive. Open mini-games are cleaned up
        /// and returned to their pools, the bunnies are returned, and both flags are cleared.
        /// </summary>
        public void OnPool()
        {
            StopAllCoroutines();            
            HideBunnys();
            
            _currentSkin = null;
            
            if (_buildingModel != null)
            {
                RemoveBuilding();
            }
            
            BuildingTileIndex = 0;
            TakeBackBuilding();
            LocalOccupyTop = null;
            ResetDestroyMiniGame();
            ResetOccupyMiniGame();
            // The piggy bank is cleaned through its own cleanup; its post-cleanup listener,
            // registered in ShowPiggyBankSequence, returns it to the pool.
            if (_piggyBankMiniGame != null) _piggyBankMiniGame.ForceCleanup();
            OnUpgradeSwitchBuilding.RemoveAllListeners();
            _isDestroyed = false;
            _isOccupied = false;
        }

        /// <summary>
        /// The sign is hidden before the destroyed flag is set. The model is hidden because
        /// ShouldShowBuilding now fails, the anchor is cleared, and the animator returns to Idle so
        /// no damaged state plays over the rubble.
        /// </summary>
        public void ShowDestroyedBuilding()
        {
            ShowHideOccupySign(false);
            _isDestroyed = true;
            _rubble.SetActive(true);
            ShowHideBuilding(ShouldShowBuilding());
            LocalOccupyTop = null;
            _animator.Play(IDLE_ANIMATION_STATE);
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
        /// The sign is hidden while the mini-game runs. At the highlight the tile switches to its
        /// destroyed look, and when the game finishes the sign returns if the tile is still
        /// occupied.
        /// </summary>
        public void ShowDestroySequence(bool interactive)
        {
            if (_isOccupied)
            {
                ShowHideOccupySign(false);
            }

            // A running destroy game is finished and pooled before the new one starts.
            if (_destroyMiniGame != null) OnDestroyMiniGameFinished();

            _destroyMiniGame = InstantiateMiniGame<MiniGameDestroyView>(_destroyMiniGamePrefab);
            // Passing false for worldPositionStays places the instance at the placeholder's local
            // origin.
            _destroyMiniGame.transform.SetParent(_modelPlaceholder, false);
            _destroyMiniGame.MiniGameHighlight.AddListener(OnDestroyMiniGameHighlight);
            _destroyMiniGame.MiniGameFinished.AddListener(OnDestroyMiniGameFinished);
            _destroyMiniGame.Initialize(LocalOccupyTop, GetBuildingDirection(_currentDirection), interactive);
        }

        private void OnDestroyMiniGameHighlight()
        {
            ShowDestroyedBuilding();
        }

        private void OnDestroyMiniGameFinished()
        {
            if (_isOccupied)
            {
                ShowHideOccupySign(true);
            }
            
            _destroyMiniGame.MiniGameHighlight.RemoveListener(OnDestroyMiniGameHighlight);
            _destroyMiniGame.MiniGameFinished.RemoveListener(OnDestroyMiniGameFinished);
            ResetDestroyMiniGame();
        }

        /// <summary>
        /// Listeners are removed before the forced cleanup, so no signal raised during cleanup
        /// reaches this view.
        /// </summary>
        private void ResetDestroyMiniGame()
        {
            if (_destroyMiniGame == null)
            {
                return;
            }

            _destroyMiniGame.MiniGameHighlight.RemoveListener(OnDestroyMiniGameHighlight);
            _destroyMiniGame.MiniGameFinished.RemoveListener(OnDestroyMiniGameFinished);
            _destroyMiniGame.ForceMiniGameCleanup();
            KillMiniGameInstance(_destroyMiniGamePrefab, _destroyMiniGame);
            _destroyMiniGame = null;
        }

        /// <summary>
        /// Clears the current occupation first. A running occupy game is finished before the new
        /// one starts, which applies that game's occupier.
        /// </summary>
        public void ShowOccupySequence(bool interactive, BasePlayer occupiedBy)
        {
            TakeBackBuilding();

            if (_occupyMiniGame != null) OnOccupyMiniGameFinished();

            _occupyMiniGame = InstantiateMiniGame<MiniGameOccupyView>(_occupyMiniGamePrefab);
            _occupyMiniGame.transform.SetParent(_modelPlaceholder, false);
            _occupyMiniGame.MiniGameHighlight.AddListener(OnOccupyMiniGameHighlight);
            _occupyMiniGame.MiniGameFinished.AddListener(OnOccupyMiniGameFinished);

            var forward = GetBuildingDirection(_currentDirection);
            _occupyMiniGame.Initialize(occupiedBy, LocalOccupyTop, forward, interactive, _profilePictureProvider);
        }

        /// <summary>
        /// Does nothing; it is added and removed together with the finish handler.
        /// </summary>
        private void OnOccupyMiniGameHighlight()
        {
        }
        
        /// <summary>
        /// The occupier is read and applied, which shows the sign and sets the flag, before the
        /// instance goes back to its pool.
        /// </summary>
        private void OnOccupyMiniGameFinished()
        {
            _occupyMiniGame.MiniGameHighlight.RemoveListener(OnOccupyMiniGameHighlight);
            _occupyMiniGame.MiniGameFinished.RemoveListener(OnOccupyMiniGameFinished);
            OccupyBuilding(_occupyMiniGame.Occupier);
            ResetOccupyMiniGame();
        }

        private void ResetOccupyMiniGame()
        {
            if (_occupyMiniGame == null)
            {
                return;
            }

            _occupyMiniGame.MiniGameHighlight.RemoveListener(OnOccupyMiniGameHighlight);
            _occupyMiniGame.MiniGameFinished.RemoveListener(OnOccupyMiniGameFinished);
            _occupyMiniGame.ForceMiniGameCleanup();
            KillMiniGameInstance(_occupyMiniGamePrefab, _occupyMiniGame);
            _occupyMiniGame = null;
        }

        /// <summary>
        /// Always hides the sign and clears the occupied flag. With animate set, a take-back view
        /// is spawned at the anchor, facing the tile; it receives the previous occupier, which may
        /// be null, and returns itself to its pool when its animation ends.
        /// </summary>
        public void TakeBackBuilding(bool animate = false, BasePlayer occupiedBy = null)
        {
            ShowHideOccupySign(false);
            _isOccupied = false;
            if (animate)
            {
                // This view is taken from the pool directly, not through InstantiateMiniGame.
                _occupyTakeBack = FastPoolManager.GetPool(_occupyTakeBackPrefab).FastInstantiate<OccupyTakeBackView>();
                _occupyTakeBack.transform.SetParent(_modelPlaceholder, false);
                _occupyTakeBack.transform.forward = GetBuildingDirection(_currentDirection);
                CacheOccupyTop(false);
                if (LocalOccupyTop != null)
                {
                    _occupyTakeBack.transform.position = LocalOccupyTop.position;
                }

                _occupyTakeBack.Initialize(occupiedBy, _profilePictureProvider, _gameCameraService);
                _occupyTakeBack.OnTakeBackAnimationFinished.AddOnce(OnTakeBackAnimationFinished);
            }
        }

        private void OnTakeBackAnimationFinished()
        {
            ResetOccupyTakeBackSequence();
        }

        private void ResetOccupyTakeBackSequence()
        {
            if (_occupyTakeBack == null)
            {
                return;
            }

            KillMiniGameInstance(_occupyTakeBackPrefab, _occupyTakeBack);
            _occupyTakeBack = null;
        }

        /// <summary>
        /// A running piggy bank is force-cleaned, and its post-cleanup listener is expected to
        /// return it to the pool. The new game is placed at the placeholder's world position,
        /// facing the tile. Its first hammer hit shows the debris result and the destroyed look.
        /// </summary>
        public void ShowPiggyBankSequence(bool isInteractive)
        {
            if (_piggyBankMiniGame != null) _piggyBankMiniGame.ForceCleanup();

            _piggyBankMiniGame = InstantiateMiniGame<MiniGamePiggyBankView>(_piggyBankMiniGamePrefab);
            _piggyBankMiniGame.transform.SetParent(_modelPlaceholder, false);

            
            var piggyConfig = new MiniGamePiggyBankConfig
            {
                PiggyBankForward = GetBuildingDirection(_currentDirection),
                PiggyBankPosition = _modelPlaceholder.position,
                IsInteractive = isInteractive
            };
            _piggyBankMiniGame.OnHammerHit.AddOnce(OnPiggyBankMiniGameHitCallback);
            _piggyBankMiniGame.MiniGamePostCleanup.AddOnce(ResetPiggyBankMiniGame);
            _piggyBankMiniGame.Setup(piggyConfig);
        }

        /// <summary>
        /// Does nothing without a running piggy bank. The hammer height is the y of the model's
        /// LocalQuestOffset, or 0 if no data is given; an offset of (0,2.5,0) gives 2.5.
        /// </summary>
        public void SetPiggyHammerHeight(BuildingOffsetData piggyModel)
        {
            if(_piggyBankMiniGame==null)
                return;

            var hasPiggyModel = piggyModel != null;
            var hammerHeight = hasPiggyModel ? piggyModel.LocalQuestOffset.y : 0f;
            _piggyBankMiniGame.SetHammerHeight(hammerHeight);
        }

        /// <summary>
        /// Even if the debris view is missing and an error is logged, the tile still switches to
        /// its destroyed look.
        /// </summary>
        private void OnPiggyBankMiniGameHitCallback(CarrotAmountType carrotAmountType)
        {
            if (_miniGamePiggyBankDebrisView != null)
            {
                _miniGamePiggyBankDebrisView.SetCarrotExplosionAndParticles(carrotAmountType);
            }
            else
            {
                _logger.Log("Cannot find rubbleModel for buildingTile {" +
                            BuildingTileIndex + "} (Piggybank)", LogLevelType.Error);
            }
            ShowDestroyedBuilding();
        }

        private void ResetPiggyBankMiniGame()
        {
            if (_piggyBankMiniGame == null)
            {
                return;
            }

            KillMiniGameInstance(_piggyBankMiniGamePrefab, _piggyBankMiniGame);
            _piggyBankMiniGame = null;
        }

        /// <summary>
        /// Sets the pool's notification mode to Interface on every call, before taking an instance.
        /// </summary>
        private T InstantiateMiniGame<T>(GameObject prefab) where T : MonoBehaviour
        {
            var miniGamePool = FastPoolManager.GetPool(prefab);
            miniGamePool.NotificationType = PoolItemNotificationType.Interface;
            return miniGamePool.FastInstantiate<T>();
        }

        /// <summary>
        /// The prefab must be the one the instance was taken with, so it returns to the same pool.
        /// </summary>
        private void KillMiniGameInstance<T>(GameObject prefab, T miniGameInstance) where T : MonoBehaviour
        {
            var miniGamePool = FastPoolManager.GetPool(prefab);
            miniGamePool.FastDestroy(miniGameInstance);
        }

        /// <summary>
        /// A null skin is ignored and the previous skin is kept. While the animator is in a damaged
        /// state, the model and rubble are not reskinned here, though the damaged material's
        /// texture is still updated.
        /// </summary>
        public void ChangeBoardSkin(IBoardSkinData currentBoardSkinData)
        {
            if (currentBoardSkinData == null)
            {
                return;
            }
            
            _damagedMaterial.SetTexture("_Color_Map", currentBoardSkinData.ColorMap.GetTexture("_Color_Map"));
            _currentSkin = currentBoardSkinData;
            
            ShowHideBuilding(ShouldShowBuilding());
            
            if (!IsShowingDamaged)
            {
                ChangeBuildingToCurrentSkin();
            }
        }

        private void ChangeBuildingToCurrentSkin()
        {
            if (_currentSkin == null)
            {
                return;
            }

            if (_buildingModel != null)
            {
                _buildingModel.ChangeBoardSkin(_currentSkin);
            }
            
            // The rubble is reskinned only when a rubble model has been applied under the
            // container.
            if (_rubble.transform.childCount > 0)
            {
                _rubble.ChangeBoardSkin(_currentSkin);
            }
        }

        /// <summary>
        /// Plays the damage clip; IsShowingDamaged reports true both during it and afterwards in
        /// Idle Damaged.
        /// </summary>
        public void AnimateDamagedState()
        {
            _animator.Play(DAMAGE_ANIMATION_STATE);
        }
    }
}
