/*
 * Moves and animates a player's avatar on the board as a Unity view. Each tile has a stack of
 * occupants, and the view registers with a tile's stack to get a token whose pivot gives its
 * position. The same order runs around every move: PreAnyMovementTasks releases the old token,
 * PreTileMovementTasks registers on the target stack, the animation runs, and
 * PostTileMovementTasks subscribes to pivot changes and snaps to the pivot. Step moves pick a hop
 * animation per step from serialized tile rules, jumps travel between arbitrary positions, and a
 * pooled jail view follows the avatar. Borrowed animation tokens back IsAnimating.
 */
using MideRel.JellyTween;
using System.Collections;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using System.Collections.Generic;
using System;
using BoardKings.Building;
using BoardKings.Core;
using BoardKings.GameCamera;
using BoardKings.Jail;
using BoardKings.Mingleboard.Data;
using BoardKings.Path;
using BoardKings.Player.AvatarInfoPanel;
using BoardKings.Player.Helpers;
using BoardKings.Utils.Tokens;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine.UI;

namespace BoardKings.Player.Base
{
    public class BasePlayerView : View, ITileStackContent, IAvatarInfoPanelHolder
    {
        #region Event Handlers

        public event Action AvatarPanelHidden;

        public event Action AvatarPanelShown;

        public event Action PlayerViewAnimated;

        public event Action AvatarPanelAnchorUpdated;

        /// <summary>
        /// Raised with the previous and the new tile index; null means the avatar is off the path.
        /// </summary>
        public event Action<byte?, byte?> TileChanged;

        public event Action<PlayerStepAnimationData> PlayerStepAnimationFinished;

        #endregion

        #region Serialized edited properties

        /// <summary>
        /// Peak height of the bounce that OnTweenChanged computes from _tweenerOnY.
        /// </summary>
        [SerializeField]
        private float _maxY;

        [Tooltip("Collection of step tweens that the player object can perform when moving from one pathtile to another pathtile")]
        [SerializeField]
        PlayerStepAnimationData[] _movementAnimationData;

        [Tooltip("The default stepping animation to use for most tiles")]
        [SerializeField]
        PlayerViewMovementAnimationType _defaultMoveAnimationType;

        /// <summary>
        /// Checked in array order by GetMovementAnimationTypeForStep; the first entry that passes
        /// its filters and matches the step decides the animation.
        /// </summary>
        [Tooltip("Assignments of specific stepping tweens to specific tiles and stepping-types")]
        [SerializeField]
        PlayerStepDataToTileAssignment[] _tileMovementAnimationAssignments;

        [SerializeField]
        private GameObject _jailAnimationPrefab;

        [SerializeField]
        private Transform _jailCameraPositionMarker;

        [SerializeField]
        private Transform _modelNode;

        [SerializeField]
        private float _jailHeight = 1f;

        [SerializeField]
        private float _maxJumpYValue = 5;

        [SerializeField]
        private float _jumpDuration = 0.5f;

        [SerializeField]
        private AnimationCurve _jumpCurve;

        /// <summary>
        /// Each running animation borrows a token and returns it when done; IsAnimating is true
        /// while any are borrowed.
        /// </summary>
        private readonly TokenManager _animationTokens = new TokenManager();

        #endregion

        #region Private properties

        private ValueToTween _tweenerOnY;

        private Transform _cachedTransform;
        private byte? _currentPathTileIndex;
        private Vector3 _topPivotOffset;
        /// <summary>
        /// Membership in the current tile's stack; its pivot supplies the avatar's position, and it
        /// is null while the avatar is detached from every tile.
        /// </summary>
        private ITileStackToken _currentStackToken;
        private JailAnimationView _jailAnimationView;

        [Serializable]
        public class PlayerStepAnimationData
        {
            public PlayerViewMovementAnimationType AnimationType;
            public float PostStepDelay;
            public float StepDuration;
            public AnimationCurve JumpCurve;
            public bool UseCameraShake;
            public CameraShakeData ShakeCameraOnLanding;
        }

        [Serializable]
        public class PlayerStepDataToTileAssignment
        {
            public PlayerViewMovementAnimationType AnimationType;

            [Header("When/Where?")]
            public BuildingType BuildingType;
            public MingleTileType MingleTileType;
            public bool WhenTileHasCop;
            public bool OnlyIfStealIsActive;
            public bool OnlyIfBuildingNotDestroyed;
            public bool OnlyIfBuildingNotDamaged;

            [Header("Board types")]
            public bool OnLocalBoard;
            public bool OnMingleBoard;

            [Header("Step types")]
            public bool Landing;

            public bool Passby;
        }

        public enum PlayerViewMovementAnimationType
        {
            Normal,
            SlowMotion1,
            SlowMotion2
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Signals are created in the constructor, so the public signal properties are non-null
        /// from the moment the component exists.
        /// </summary>
        public BasePlayerView()
        {
            FinishedMoveSignal = new Signal();
            PlayerSteppedSignal = new Signal<PlayerStepMoveData>();
            PoolAvatar = new Signal<GameObject>();
            SteppedOnAnotherAvatarSignal = new Signal<BasePlayerView>();
        }

        protected override void Awake()
        {
            base.Awake();
            // The tweener is added at runtime and reports each value to OnTweenChanged, which
            // turns it into a height.
            _tweenerOnY = gameObject.AddComponent<ValueToTween>();
            _tweenerOnY.OnValueChanged = OnTweenChanged;

        }

        /// <summary>
        /// Maps the tween value to a triangular height that rises linearly to _maxY at half of
        /// Target and falls back to zero at Target; with Target 2 and _maxY 1, the values 0.5, 1
        /// and 1.5 give heights 0.5, 1 and 0.5.
        /// </summary>
        private void OnTweenChanged(float currentValue)
        {
            if (currentValue < _tweenerOnY.Target * 0.5f)
            {
                CachedTransform.SetPositionY(_maxY * currentValue / (_tweenerOnY.Target * 0.5f));
            }
            else
            {
                CachedTransform.SetPositionY(_maxY * (_tweenerOnY.Target - currentValue) / (_tweenerOnY.Target * 0.5f));                
            }
        }

        #endregion

        #region Movement

        /// <summary>
        /// Places the avatar off the path. The stack token is released first, so no stack pivot
        /// moves the avatar afterward, and the tile index becomes null, raising TileChanged.
        /// </summary>
        public void SetupPositionOnNonTile(Vector3 postion, DirectionType direction)
        {
            PreAnyMovementTasks();

            CachedTransform.position = postion;
            var directionPoint = Point.GetDirectionPointFromType(direction);
            // The direction point's x and y become world x and z, so the avatar faces along the
            // ground plane.
            CachedTransform.forward = new Vector3(directionPoint.x, 0f, directionPoint.y);
            PlayerViewAnimated.SafeInvoke();
            SetCurrentPathTileIndex(null);
        }

        public void SetupPositionOnTile(byte pathTileIndex, Vector3 postion, DirectionType direction, IPathTileStackManager pathTileStackManager)
        {
            var stepData = new PlayerStepMoveData
            {
                PathTileIndex = pathTileIndex,
                WorldPosition = postion
            };

            PreTileMovementTasks(stepData, pathTileStackManager);

            // Snaps to the pivot's target position first; PostTileMovementTasks below then sets
            // the position again from the pivot's current position and subscribes to its changes.
            WorldPosition = _currentStackToken.Pivot.TargetPosition;
            var directionPoint = Point.GetDirectionPointFromType(direction);
            CachedTransform.forward = new Vector3(directionPoint.x, 0f, directionPoint.y);
            PlayerViewAnimated.SafeInvoke();
            SetCurrentPathTileIndex(pathTileIndex);

            PostTileMovementTasks();
        }

        public Vector3 WorldPosition
        {
            get
            {
                return CachedTransform.position;
            }
            protected set
            {
                // Keeps the jail view on the avatar whenever the position is set, including
                // positions pushed by stack pivot changes.
                CachedTransform.position = value;
                if (IsJailShowing)
                {
                    CachedJailAnimationView.SetPosition(value);
                }
            }
        }

        /// <summary>
        /// Showing the jail needs the avatar to be on a tile, because it reads the current stack.
        /// The view then leaves that stack and re-registers in it with the flag set to true instead
        /// of the false used by tile moves, and resubscribes through PostTileMovementTasks. Hiding
        /// only toggles the jail view.
        /// </summary>
        private void ToggleJail(bool isShowJail, bool skipAnimation = false, Action onEnd = null)
        {
            var position = WorldPosition;
            CachedJailAnimationView.ToggleJail(position, isShowJail, skipAnimation, onEnd);

            if (isShowJail)
            {
                var currentStack = _currentStackToken.Stack;
                PreAnyMovementTasks();

                currentStack.RegisterToStack(this, out _currentStackToken,true);
                PostTileMovementTasks();
            }
        }

        /// <summary>
        /// Starts the step-by-step move as a coroutine and returns at once; completion is reported
        /// through FinishedMoveSignal and then onEnd.
        /// </summary>
        public void SimpleMovePlayerOnPositions(TileMovementContext tileMovementContext, float speed = 1, Action onEnd = null)
        {
            StartCoroutine(MovePlayerCoroutine(tileMovementContext, speed, onEnd));
        }

        /// <summary>
        /// Detaches from the stack and clears the tile index before the jump, so no pivot pulls the
        /// avatar back mid-air; the returned promise is dispatched when the animation ends.
        /// </summary>
        public IPromise JumpPlayerToPosition(Vector3 placeToJumpFrom, Vector3 placeToJumpTo, Vector3 targetScale)
        {
            var promise = new Promise();
            PreAnyMovementTasks();
            SetCurrentPathTileIndex(null);
            StartCoroutine(PlayerJumpAnimation(placeToJumpFrom, placeToJumpTo, targetScale, promise.Dispatch));
            return promise;
        }

        private IEnumerator PlayerJumpAnimation(Vector3 placeToJumpFrom, Vector3 placeToJumpTo, Vector3 targetScale, Action onEnd)
        {
            var animationToken = _animationTokens.GetToken();

            float deltaJumpTime = 0;

            // A zero from-position means the jump starts from wherever the avatar currently is.
            var startingPos = placeToJumpFrom == Vector3.zero ? CachedTransform.position : placeToJumpFrom;
            var startingScale = CachedTransform.localScale;

            while (deltaJumpTime <= 1)
            {
                // Progress grows by the frame's share of _jumpDuration: with _jumpDuration 0.5 and
                // 0.02 s frames it advances 0.04 per frame, and the loop ends once it passes 1.
                deltaJumpTime += Mathf.Clamp01(Time.deltaTime / _jumpDuration);
                var newPosition = Vector3.Lerp(startingPos, placeToJumpTo, deltaJumpTime);

                // The first half raises the avatar over the start height along _jumpCurve
                // evaluated from 0 to 1; the second half mirrors it from 1 back to 0 over the
                // target height, so progress 0.25 and 0.75 both use the curve at 0.5.
                if (deltaJumpTime < 0.5f)
                {
                    newPosition.y = placeToJumpFrom.y + (_maxJumpYValue * _jumpCurve.Evaluate(deltaJumpTime / .5f));
                }
                else
                {
                    newPosition.y = placeToJumpTo.y + (_maxJumpYValue * _jumpCurve.Evaluate(1 - (deltaJumpTime -0.5f) / .5f));
                }
                CachedTransform.position = newPosition;
                // Scale blends toward targetScale with the same progress as the position.
                CachedTransform.localScale = Vector3.Lerp(startingScale, targetScale, deltaJumpTime);
                yield return null;
            }

            // The token is returned before onEnd runs, so this jump no longer counts toward
            // IsAnimating inside the callback.
            _animationTokens.ReturnToken(animationToken);
            onEnd.SafeInvoke();
        }

        public IPromise JumpFromWorldToTile(Vector3 fromWorldPosition, ITileStepData targetTileStepData,
            IPathTileStackManager tileStackManager, Vector3 targetScale)
        {
            var promise = new Promise();
            
            // Registering on the target stack first fixes the pivot whose target position the jump
            // aims at; subscription and the final snap happen in the completion callback.
            PreTileMovementTasks(targetTileStepData, tileStackManager);
            StartCoroutine(PlayerJumpAnimation(fromWorldPosition, _currentStackToken.Pivot.TargetPosition,
                targetScale, () =>
                {
                    PlayerViewAnimated.SafeInvoke();
                    FinishedMoveSignal.Dispatch();
                    PostTileMovementTasks();
                    promise.Dispatch();
                }));
            return promise;
        }

        public void DetachFromBoard()
        {
            PreAnyMovementTasks();
        }

        private void SetCurrentPathTileIndex(byte? pathTileIndex)
        {
            // Invoked before the assignment, so the first argument is still the previous index.
            TileChanged.SafeInvoke(_currentPathTileIndex, pathTileIndex);
            _currentPathTileIndex = pathTileIndex;
        }

        /// <summary>
        /// Handlers are removed before Release, so the old stack's pivot changes stop moving this
        /// avatar; with no token this does nothing, so repeated calls are harmless.
        /// </summary>
        void PreAnyMovementTasks()
        {
            if (_currentStackToken != null)
            {
                _currentStackToken.PivotPositionChanged -= OnStackPivotPositionChanged;
                _currentStackToken.StackPivotCountChanged -= OnCurrentStackPivotCountChange;
                _currentStackToken.Release();
                _currentStackToken = null;
            }
        }

        void PreTileMovementTasks(ITileStepData tileStepData, IPathTileStackManager tileStackManager)
        {
            PreAnyMovementTasks();

            // RegisterToStack hands back the new token through out; a null token means no stack
            // took the avatar, and the exception reports the tile index.
            var currentStack = tileStackManager.GetStackForPathTile(tileStepData);
            currentStack.RegisterToStack(this, out _currentStackToken, false);
            if (_currentStackToken == null)
            {
                throw new Exception("Could not find stack for tile: " + tileStepData.PathTileIndex);
            }
        }

        /// <summary>
        /// Must follow a registration, because it dereferences the token and adds handlers without
        /// checking for existing ones; each call has to be paired with a PreAnyMovementTasks that
        /// removes them. A stack with more than one member moves the panel to the low anchor and
        /// announces that this avatar landed on another.
        /// </summary>
        void PostTileMovementTasks()
        {
            _currentStackToken.PivotPositionChanged += OnStackPivotPositionChanged;
            _currentStackToken.StackPivotCountChanged += OnCurrentStackPivotCountChange;
            WorldPosition = _currentStackToken.Pivot.CurrentPosition;

            var panelAnchor = _currentStackToken.Stack.RegisteredStackMembersCount > 1
                ? AvatarPanelAnchorType.Low
                : AvatarPanelAnchorType.Height;

            SetAvatarPanelPivot(panelAnchor);

            if (panelAnchor == AvatarPanelAnchorType.Low)
            {
                SteppedOnAnotherAvatarSignal.Dispatch(this);
            }
        }

        /// <summary>
        /// Keeps the anchor rule in step with the stack while the avatar stays put; unlike
        /// PostTileMovementTasks it does not dispatch SteppedOnAnotherAvatarSignal.
        /// </summary>
        private void OnCurrentStackPivotCountChange(int pivotCount)
        {
            var panelAnchor = pivotCount > 1
                ? AvatarPanelAnchorType.Low
                : AvatarPanelAnchorType.Height;

            SetAvatarPanelPivot(panelAnchor);
        }

        /// <summary>
        /// Returns the first entry of the given type and throws when none exists, so
        /// _movementAnimationData needs at least a Normal entry, which is the fallback of
        /// GetMovementAnimationTypeForStep.
        /// </summary>
        private PlayerStepAnimationData GetMovementAnimationDataByType(PlayerViewMovementAnimationType animationType)
        {
            foreach (var movementAnimationDatum in _movementAnimationData)
            {
                if (movementAnimationDatum.AnimationType == animationType)
                {
                    return movementAnimationDatum; 
                }
            }

            throw new NotSupportedException("No suitable animation data of type: " +  animationType);
        }

        /// <summary>
        /// An entry is skipped when it needs active steal while RollsToUnlock is not zero, needs an
        /// undestroyed building while the building's level is 0, or needs an undamaged building
        /// while it is damaged. A mingle-board step then matches an OnMingleBoard entry by cop,
        /// building type or mingle tile type, and a local step matches an OnLocalBoard entry by cop
        /// or building type. In both cases the entry's Landing or Passby flag must fit the step. If
        /// nothing matches, the result is Normal.
        /// </summary>
        private PlayerViewMovementAnimationType GetMovementAnimationTypeForStep(
            TileMovementContext movementContext, int stepIndex, bool isLanding)
        {
            var stepData = movementContext.PlayerMoveData.Steps[stepIndex];
            var buildingView = movementContext.BoardModel.GetAttachedBuilding(stepData.PathTileIndex);
            var buildingData = buildingView.BuildingData;
            var isBuildingUnowned = buildingData.Level == 0;
            var isBuildingDamaged = buildingData.IsDamaged;
            var isOnMingleBoard = stepData.MingleTileType.HasValue;
            var isStealActive = movementContext.StealModel.RollsToUnlock == 0;

            foreach (var animationAssignment in _tileMovementAnimationAssignments)
            {
                // The last step of a move is a landing, so only entries with Landing set can match
                // it; earlier steps need Passby.
                var rightMomentTile = (isLanding && animationAssignment.Landing) || (!isLanding && animationAssignment.Passby);
                var isRightForTileCop = stepData.HasCop && animationAssignment.WhenTileHasCop;
                var isRightForBuilding = animationAssignment.BuildingType == stepData.BuildingType;

                if (!isStealActive && animationAssignment.OnlyIfStealIsActive)
                {
                    continue;
                }
                if (isBuildingUnowned && animationAssignment.OnlyIfBuildingNotDestroyed)
                {
                    continue;
                }
                if (isBuildingDamaged && animationAssignment.OnlyIfBuildingNotDamaged)
                {
                    continue;
                }

                if (isOnMingleBoard && animationAssignment.OnMingleBoard)
                {
                    var isRightForMingleTileType = animationAssignment.MingleTileType == stepData.MingleTileType;

                    if (isRightForTileCop || isRightForBuilding || isRightForMingleTileType)
                    {
                        if (rightMomentTile)
                        {
                            return animationAssignment.AnimationType;                            
                        }
                    }
                }
                else if (!isOnMingleBoard && animationAssignment.OnLocalBoard)
                {
                    if (isRightForTileCop || isRightForBuilding)
                    {
                        if (rightMomentTile)
                        {
                            return animationAssignment.AnimationType;                            
                        }
                    }
                }
            }
            return PlayerViewMovementAnimationType.Normal;
        }

        private PlayerStepAnimationData GetMovementAnimationDataForStep(TileMovementContext tileMovementContext, int stepIndex, bool isLanding)
        {
            var tweenType = GetMovementAnimationTypeForStep(tileMovementContext, stepIndex, isLanding);
            var tweenData = GetMovementAnimationDataByType(tweenType);
            return tweenData;
        }

        /// <summary>
        /// Hops to one step's tile. Registration on the target stack happens first so its pivot is
        /// the destination, and the pivot's current position is read every frame, so the hop
        /// follows the pivot if the stack rearranges. The playback speed multiplies StepDuration: a
        /// 0.3 s step at speed 2 lasts 0.6 s.
        /// </summary>
        private IEnumerator AnimateToTile(TileMovementContext tileMovementContext, PlayerStepAnimationData animationData, int stepIndex, float animationPlaybackSpeed = 1)
        {
            var tileStepData = tileMovementContext.PlayerMoveData.Steps[stepIndex];
            var animationCurve = animationData.JumpCurve;
            var animationPostDelay = animationData.PostStepDelay;
            var animationDuration = animationData.StepDuration * animationPlaybackSpeed;
            
            PreTileMovementTasks(tileStepData, tileMovementContext.PathTileStackManager);

            var jumpFromPosition = CachedTransform.position;
            var cachedStackToken = _currentStackToken;

            var elapsed = 0f;
            var animationToken = _animationTokens.GetToken();
            bool cancelAnimation;
            do
            {
                // No wait on the first pass, so the first frame of the hop is applied as soon as
                // the coroutine starts.
                if (elapsed > 0)
                {
                    yield return null;
                }
                
                // Clamping makes the last frame land exactly on t = 1, ending at the pivot plus
                // the curve's end height.
                elapsed = Mathf.Min(elapsed + Time.deltaTime, animationDuration);

                var t = elapsed / animationDuration;
                var localHeight = animationCurve.Evaluate(t);
                
                var currentJumpVector = new Vector3(0, localHeight, 0);
                var currentJumpBasePosition = Vector3.Lerp(jumpFromPosition, _currentStackToken.Pivot.CurrentPosition, t);
                var currentJumpPosition = currentJumpBasePosition + currentJumpVector;

                CachedTransform.position = currentJumpPosition;

                // If another move releases or replaces the stack token during the hop, this loop
                // ends after the current frame.
                cancelAnimation = !ReferenceEquals(cachedStackToken, _currentStackToken);

                PlayerViewAnimated.SafeInvoke();

            } while (elapsed < animationDuration && !cancelAnimation);

            _animationTokens.ReturnToken(animationToken);
            PlayerStepAnimationFinished.SafeInvoke(animationData);
            PlayerViewAnimated.SafeInvoke();
            // The token is returned and the step reported before resubscribing and snapping to the
            // pivot; the post-step delay then keeps the caller waiting, since it yields on this
            // coroutine.
            PostTileMovementTasks();

            yield return new WaitForSeconds(animationPostDelay);
        }

        /// <summary>
        /// Runs only while subscribed through PostTileMovementTasks, keeping the avatar on its
        /// pivot as the stack shifts.
        /// </summary>
        private void OnStackPivotPositionChanged(Vector3 worldPosition)
        {
            WorldPosition = worldPosition;
        }

        #endregion

        #region Enumerators

        /// <summary>
        /// Drives a full move. The animation for every step is chosen up front, then each step is
        /// hopped in order, turning toward the next step's position or, after the last step, toward
        /// FinalFacingDirection. A move with no steps finishes at once.
        /// </summary>
        IEnumerator MovePlayerCoroutine(TileMovementContext tileMovementContext, float playbackSpeed, Action onEnd)
        {
            var moveData = tileMovementContext.PlayerMoveData;
            var tileStackManager = tileMovementContext.PathTileStackManager;

            if (moveData.Steps.Count <= 0)
            {
                FinishedMoveSignal.Dispatch();
                onEnd.SafeInvoke();
                yield break;
            }

            CachedTransform.forward = moveData.Steps[0].WorldPosition - CachedTransform.position;

            // Because every step's data is chosen before moving, a missing animation type throws
            // before the avatar leaves its tile, and all choices use the board state as it was at
            // the start.
            var animationDataByStepIndex = new PlayerStepAnimationData[moveData.Steps.Count];
            
            for (var currentTileIndex = 0; currentTileIndex < moveData.Steps.Count; ++currentTileIndex)
            {
                // Only the last step is a landing: with three steps, indices 0 and 1 are passbys
                // and index 2 lands.
                var isLanding = currentTileIndex + 1 == moveData.Steps.Count;
                animationDataByStepIndex[currentTileIndex] = GetMovementAnimationDataForStep(tileMovementContext, currentTileIndex, isLanding);
            }
            
            for (int currentTileIndex = 0; currentTileIndex < moveData.Steps.Count; ++currentTileIndex)
            {
                var stepData = moveData.Steps[currentTileIndex];

                // This outer token also covers the post-step delay and the facing update, after
                // AnimateToTile has returned its own token, so IsAnimating stays true between
                // hops.
                var animationToken = _animationTokens.GetToken();

                yield return StartCoroutine(AnimateToTile(tileMovementContext, animationDataByStepIndex[currentTileIndex], currentTileIndex, playbackSpeed));

                if (currentTileIndex < moveData.Steps.Count - 1)
                {
                    CachedTransform.forward = moveData.Steps[currentTileIndex + 1].WorldPosition - stepData.WorldPosition;
                }
                else
                {
                    var tempDirection = Point.GetDirectionPointFromType(moveData.FinalFacingDirection);
                    CachedTransform.forward = new Vector3(tempDirection.x, 0f, tempDirection.y);
                }

                // The tile index changes only after the hop completes, so TileChanged reports
                // arrival rather than departure.
                SetCurrentPathTileIndex(stepData.PathTileIndex);
                _animationTokens.ReturnToken(animationToken);

                PlayerViewAnimated.SafeInvoke();
                PlayerSteppedSignal.Dispatch(stepData);
            }

            FinishedMoveSignal.Dispatch();
            onEnd.SafeInvoke();
        }
        #endregion

        #region Jail
        public JailAnimationView JailAnimationView
        {
            get { return _jailAnimationView; }
        }

        protected ITileStackToken CurrentStackToken{ get { return _currentStackToken; } }
        public bool IsJailShowing
        {
            get
            {
                // Reads the field rather than CachedJailAnimationView, so checking the state does
                // not create a pooled jail view.
                return _jailAnimationView != null ? CachedJailAnimationView.IsJailShowing : false;
            }
        }

        public void ShowJail(bool skipAnimation, Action onEnd = null)
        {
            ToggleJail(true, skipAnimation, onEnd);
        }

        public void HideJail(Action onEnd = null)
        {
            // Going through CachedJailAnimationView creates the jail view on first use; it is
            // toggled only when it is showing.
            if (CachedJailAnimationView.IsJailShowing)
            {
                ToggleJail(false, false, onEnd);
            }
        }

        public void HideJailInstant()
        {
            // Hides without animation and without checking whether the jail is shown.
            ToggleJail(false, true);
        }

        private JailAnimationView CachedJailAnimationView
        {
            get
            {
                if (_jailAnimationView == null)
                {
                    // The jail view comes from a pool on first use and is parented to this view's
                    // parent, so it is not a child of the avatar and follows it only through
                    // WorldPosition.
                    var jailPool = FastPoolManager.GetPool(_jailAnimationPrefab, true);
                    _jailAnimationView = jailPool.FastInstantiate<JailAnimationView>(transform.parent);
                }
                return _jailAnimationView;
            }
        }

        #endregion

        #region From MonoBehaviours

        public Transform GetJailCameraMarkerTransform()
        {
            return _jailCameraPositionMarker;
        }

        #endregion

        #region Public Interface


        #region Public properties

        public GameObject AvatarModel {get; private set; }

        private Transform CachedTransform
        {
            get
            {
                // The transform is looked up once; later reads return the stored reference.
                if (_cachedTransform == null)
                {
                    _cachedTransform = transform;
                }
                return _cachedTransform;
            }
        }

        public AvatarPanelAnchorType AvatarPanelAnchor { get; private set; }

        #endregion

        #region Signals
        public Signal FinishedMoveSignal { get; private set; }

        public Signal<PlayerStepMoveData> PlayerSteppedSignal { get; private set; }

        public Signal<GameObject> PoolAvatar { get; private set; }

        public Signal<BasePlayerView> SteppedOnAnotherAvatarSignal { get; private set; }

        #endregion

        #region Avatar pivot

        public float AvatarPanelPivotDistanceRadius
        {
            get
            {
                // Only the Height anchor uses the larger 0.7 radius; the low anchor and any other
                // value use 0.5.
                switch (AvatarPanelAnchor)
                {
                    default:
                        return 0.5f;
                    case AvatarPanelAnchorType.Height:
                        return 0.7f;
                }
            }
        }

        public Vector3 AvatarPanelPivotOrigin
        {
            get
            {
                // Midway between feet and top: with a jail height of 1, the origin is 0.5 above
                // the feet.
                return BottomPivot + (TopPivot - BottomPivot)*0.5f;
            }
        }

        public Vector3 TopPivot
        {
            get
            {
                // While jailed, the top sits _jailHeight above the feet; otherwise it uses the
                // offset measured from the avatar model in ApplyAvatar.
                return IsJailShowing ? BottomPivot + Vector3.up * _jailHeight : BottomPivot + _topPivotOffset;
            }
        }

        public Vector3 BottomPivot
        {
            get
            {
                // The transform position is the avatar's base point.
                return CachedTransform.position;
            }
        }

        #endregion

        public void SetAvatarPanelPivot(AvatarPanelAnchorType anchor)
        {
            // Raises AvatarPanelAnchorUpdated on every call, even when the anchor is unchanged.
            AvatarPanelAnchor = anchor;
            AvatarPanelAnchorUpdated.SafeInvoke();
        }

        #region Animation

        public bool IsAnimating
        {
            get
            {
                return _animationTokens.BorrowedTokenCount > 0;
            }
        }

        /// <summary>
        /// Replaces the displayed model. The previous one is handed to PoolAvatar for reuse, the
        /// new one is parented under _modelNode keeping its local transform, and the top pivot
        /// offset is measured from it. Passing null clears AvatarModel but leaves the last offset
        /// in place.
        /// </summary>
        public void ApplyAvatar(GameObject avatarModelInstance)
        {
            if (AvatarModel!= null)
            {
                PoolAvatar.Dispatch(AvatarModel);
            }

            AvatarModel = avatarModelInstance;

            if (avatarModelInstance !=null)
            {
                var instanceTransform = avatarModelInstance.transform;
                instanceTransform.SetParent(_modelNode,false);
                _topPivotOffset = PlayerAvatarModelHelper.GetModelTopPivotOffset(instanceTransform);
            }
        }

        public void ShowHide(bool isShown)
        {
            // Toggles the whole GameObject; hiding it also stops any coroutines running on this
            // view.
            gameObject.SetActive(isShown);
        }

        #endregion

        #endregion

    }
}
