/*
 * Drives a bunny character: it swaps in a bunny prefab, moves it between points with promise-based
 * coroutines, plays weighted random idle animations and keeps a ground shadow under it. Setup
 * happens through InitializeAsDefault or Spawn, which store the location provider, optionally
 * instantiate the bunny and record its resting height. Every movement call first runs
 * StopAllMovement, which stops all coroutines, resets the animator and resolves any pending
 * movement promise, so only one movement or idle loop runs at a time. Walking moves the bunny
 * forward only while the jump animation lifts the bunny node above its resting height, and
 * LateUpdate then places and scales the shadow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using BoardKings.Cutscenes.Action;
using BoardKings.Utils;

using MideRel.Extensions;

using RSG;

using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

using UnityEngine;
using Random = UnityEngine.Random;

namespace BoardKings.DependencyBunnies
{
    /// <summary>
    /// A bunny that is added as a dependency to the game, as opposed to a dynamically loaded bunny
    /// </summary>
    public abstract class BaseDependencyBunnyView : View
    {
        /// <summary>
        /// The offset of the holder compared to the wrapper (used to center the pivot around the bunny itself)
        /// </summary>
        [Tooltip("The offset of the holder compared to the wrapper (used to center the pivot around the bunny itself)")][SerializeField] private Vector3 _bunnyHolderOffset;
        /// <summary>
        /// This curve describes the speed of the bunny compared to the jump height (for many steps)
        /// </summary>
        [Tooltip("This curve describes the speed of the bunny compared to the jump height (for many steps)")][SerializeField] private AnimationCurve _jumpToSpeedCurve;
        /// <summary>
        /// This curve describes the Y motion when the bunny jumps from A to B (for one motion)
        /// </summary>
        [Tooltip("This curve describes the Y motion when the bunny jumps from A to B (for one motion)")][SerializeField] private AnimationCurve _longJumpCurve;

        [SerializeField] private string _bunnyObjectName;
        [SerializeField] private GameObject _bunnyHolder;
        [SerializeField] private Animator _bunnyAnimator;
        [SerializeField] private Transform _bunnyTransform;
        [SerializeField] private float _moveSpeed;
        [SerializeField] private float _postMoveWaitDuration;
        [SerializeField] private float _jumpDuration;
        [SerializeField] private float _maxJumpYValue;
        [SerializeField] private float _shadowHeightOnGround;
        [SerializeField] private Transform _shadowTransform;
        [SerializeField] private IdleAnimation[] _idleAnimations;

        /// <summary>
        /// Non-null while the idle loop runs; SwitchBunny reads it to decide whether to restart
        /// idles after the swap.
        /// </summary>
        private Coroutine _idleAnimationsCoroutine;
        /// <summary>
        /// Promise of the movement in progress; StopAllMovement resolves it if it is still pending,
        /// so callers waiting on an interrupted move still continue.
        /// </summary>
        private Promise _movementPromise;
        private Action _onLifecycleEnded;
        /// <summary>
        /// Resting local Y of the bunny node, captured after the holder offset is applied;
        /// horizontal movement only happens while the node is above this value.
        /// </summary>
        private float _startingY;

        /// <summary>
        /// Null until InitializeAsDefault or Spawn runs, so StartLocation and EndLocation cannot be
        /// read before then.
        /// </summary>
        protected IDependencyBunnyLocationProvider _locationProvider;

        #region Getters

        /// <summary>
        /// Indicates the type of the bunny for spawn points/display and parent transform.
        /// </summary>
        public abstract DependencyBunnyType BunnyType { get; }

        public Transform BunnyTransform => _bunnyTransform;

        public Transform StartLocation => _locationProvider.GetSpawnLocation(BunnyType);

        public Transform EndLocation => _locationProvider.GetDisplayLocation(BunnyType);

        public float MoveSpeed => _moveSpeed;

        public bool IsInitialized { get; private set; } = false;

        public bool StartAtPosition { get; private set; } = false;

        public bool ShouldShowOnBoard { get; set; }

        public bool ShouldShowOnMingle { get; set; }

        #endregion
        #region Signals

        public readonly Signal BunnyChangingSignal = new Signal();
        public readonly Signal BunnyChangedSignal = new Signal();

        public readonly Signal<int> IdleAnimationBeganPlaying = new Signal<int>();

        /// <summary>
        /// For semi-synchronous initializations. Will trigger when bunny view is done initializing.
        /// </summary>
        public readonly Signal<bool> OnInitialized = new Signal<bool>();
        /// <summary>
        /// Will dispatch upon reaching end of lifecycle (either the end of a long movement, or the end of initialization).
        /// </summary>
        public readonly Signal OnLifecycleEndedSignal = new Signal();

        #endregion

        #region Constants

        private static readonly int JUMP_ANIMATION_PARAMETER_HASH = Animator.StringToHash("Jumping");
        private static readonly int DEFAULT_ANIMATION_STATE = Animator.StringToHash("Default");

        #endregion
        #region Public functions

        /// <summary>
        /// SetBunny has to run before the holder offset is applied, because it resets the holder's
        /// local position to zero. OnInitialized is dispatched inside InitializeInner, which is
        /// before the offset and _startingY are set.
        /// </summary>
        public virtual void InitializeAsDefault(IDependencyBunnyLocationProvider locationProvider, GameObject bunny = null, Action onLifecycleEnded = null, bool startAtPosition = false)
        {
            _locationProvider = locationProvider;

            if (bunny != null)
                SetBunny(bunny);

            InitializeInner(onLifecycleEnded, startAtPosition);

            if (_bunnyHolder != null)
                _bunnyHolder.transform.localPosition = _bunnyHolderOffset;

            _startingY = BunnyTransform.localPosition.y;
        }

        /// <summary>
        /// Called when the bunny is created dynamically (i.e. not an intrinsic part of the game scene).
        /// </summary>
        public void Spawn(IDependencyBunnyLocationProvider locationProvider, Vector3 spawnPoint, Quaternion rotation, Action onLifecycleEnded = null, GameObject bunny = null)
        {
            _locationProvider = locationProvider;
            _onLifecycleEnded = onLifecycleEnded;

            if (bunny != null)
                SetBunny(bunny);

            SetPosition(spawnPoint, rotation);

            if (_bunnyHolder != null)
                _bunnyHolder.transform.localPosition = _bunnyHolderOffset;

            _startingY = BunnyTransform.localPosition.y;
        }

        /// <summary>
        /// Goes back to its starting point (spawn point), usually after the action with it is done.
        /// </summary>
        public void GoBackToOrigin()
        {
            //do not move an already deleted bunny view
            if (!gameObject.activeSelf)
                return;

            // Runs from display location back to spawn location. Because StopAllMovement resolves
            // interrupted promises, EndLifecycle also runs if this move is cut short.
            MoveBunny(EndLocation, StartLocation)
                .Then(() =>
                {
                    EndLifecycle();
                });
        }

        /// <summary>
        /// Set the bunny's movement speed, as well as the animator speed.
        /// </summary>
        public void SetBunnySpeed(float speed, float animatorSpeed = 1f)
        {
            _moveSpeed = speed;
            _bunnyAnimator.speed = animatorSpeed;
        }

        /// <summary>
        /// Changes the object to which the view refers
        /// </summary>
        public void SwitchBunny(GameObject bunny)
        {
            // The animator reference is replaced by SetBunny, so the idle loop is stopped here and
            // restarted on the new animator if it was running.
            bool wasPlayingIdleAnimation = _idleAnimationsCoroutine != null;
            StopIdleAnimations();

            SetBunny(bunny);

            if (_bunnyHolder != null)
                _bunnyHolder.transform.localPosition = _bunnyHolderOffset;

            _startingY = BunnyTransform.localPosition.y;

            if (wasPlayingIdleAnimation)
                PlayIdleAnimations();

            OnBunnyChanged();
        }

        /// <summary>
        /// The bunny finishes with the end transform's rotation, not the travel direction.
        /// </summary>
        public IPromise MoveBunny(Transform start, Transform end)
        {
            return MoveBunny(start.position, end.position, end.rotation);
        }

        public IPromise MoveBunny(Vector3 start, Vector3 end, Quaternion endRotation)
        {
            //do not move an already deleted bunny view
            if (!gameObject.activeSelf)
                return Promise.Resolved();

            Promise p = new Promise();

            // StopAllMovement resolves the previous promise before the new one is stored in
            // _movementPromise.
            StopAllMovement();

            _movementPromise = p;
            StartCoroutine(MoveBunnyBetweenPoints(start, end, endRotation, p));

            return p;
        }

        public IPromise JumpBunny(Vector3 start, Vector3 end, Vector3 forward, float? jumpDuration = null)
        {
            //do not move an already deleted bunny view
            if (!gameObject.activeSelf)
                return Promise.Resolved();

            Promise p = new Promise();

            StopAllMovement();
            _movementPromise = p;
            StartCoroutine(JumpBunnyToLocation(start, end, forward, jumpDuration ?? _jumpDuration, p));

            return p;
        }

        public IPromise MoveBunnyOnPath(List<BunnyPathPoint> pathPoints)
        {
            //do not move an already deleted bunny view
            if (!gameObject.activeSelf || pathPoints.IsNullOrEmpty())
                return Promise.Resolved();

            Promise p = new Promise();

            StopAllMovement();
            _movementPromise = p;
            StartCoroutine(MoveBunnyOnPathCoroutine(pathPoints, p));

            return p;
        }

        public void PlayIdleAnimations()
        {
            //do not move an already deleted bunny view
            if (!gameObject.activeSelf)
                return;

            StopIdleAnimations();

            if (_idleAnimations.IsNullOrEmpty())
                return;

            // Builds back-to-back number ranges from each entry's probability. Example:
            // probabilities 3 and 5 give ranges 0–3 and 3–8.
            int lastMax = 0;
            for (int i = 0; i < _idleAnimations.Length; ++i)
            {
                _idleAnimations[i].CalculateNumberRange(lastMax);
                lastMax = _idleAnimations[i].RandomNumberRangeEnd;
            }

            _idleAnimationsCoroutine = StartCoroutine(PlayRandomIdleAnimations());
        }

        public void SetPosition(Vector3 newPosition, Quaternion newRotation)
        {
            StopAllMovement();

            transform.rotation = newRotation;
            transform.position = newPosition;

            OnBunnyChanged();
        }

        public void SetPosition(Transform newPosition)
        {
            SetPosition(newPosition.position, newPosition.rotation);
        }

        /// <summary>
        /// Returns whether the bunny should be shown or hidden based on which board is visible.
        /// </summary>
        public bool ToggleShowHideByBoardOwnership(bool isOnBoard)
        {
            StopAllMovement();

            bool doShow = (isOnBoard ? ShouldShowOnBoard : ShouldShowOnMingle);
            gameObject.SetActive(doShow);

            return doShow;
        }

        public void StopAllMovement()
        {
            _bunnyAnimator.SetBool(JUMP_ANIMATION_PARAMETER_HASH, false);
            // This also ends the idle loop, which is why the coroutine handle is cleared next.
            StopAllCoroutines();
            _idleAnimationsCoroutine = null;
            _bunnyAnimator.Play(DEFAULT_ANIMATION_STATE);

            // The field is cleared before Resolve, so a continuation that starts a new movement
            // stores its own promise and it is not overwritten afterwards. A promise that already
            // completed is not resolved a second time.
            Promise interruptedPromise = _movementPromise;
            _movementPromise = null;
            if (interruptedPromise != null && interruptedPromise.CurState == PromiseState.Pending)
                interruptedPromise.Resolve();
        }

        public void PlayAnimation(BunnyAnimationType animationType)
        {
            // Only Idle starts playback here.
            switch (animationType)
            {
                case BunnyAnimationType.Idle:
                    PlayIdleAnimations();
                    break;
                case BunnyAnimationType.Talk:
                    break;
            }
        }

        #endregion
        #region Private/Protected methods

        public void EndLifecycle()
        {
            // The stored callback runs before the signal is dispatched.
            _onLifecycleEnded.SafeInvoke();
            OnLifecycleEndedSignal.Dispatch();
        }

        /// <summary>
        /// Runs after animation has moved the bunny node for the frame, so the shadow follows the
        /// current pose.
        /// </summary>
        private void LateUpdate()
        {
            UpdateShadow();
        }

        private void InitializeInner(Action onLifecycleEnded, bool startAtPosition)
        {
            IsInitialized = true;
            _onLifecycleEnded = onLifecycleEnded;
            StartAtPosition = startAtPosition;

            OnInitialized.Dispatch(startAtPosition);
        }

        private void UpdateShadow()
        {
            if (_shadowTransform == null)
                return;

            Vector3 bunnyCenterPosition = _bunnyTransform.position;
            // Example: ground at 0 and bunny node at 0.3 gives height 0.3 and scale 1 − 0.3/0.6 =
            // 0.5. At 0.6 the scale reaches 0, and above that it goes negative.
            float height = bunnyCenterPosition.y - _shadowHeightOnGround;
            _shadowTransform.position = new Vector3(bunnyCenterPosition.x, _shadowHeightOnGround, bunnyCenterPosition.z);
            _shadowTransform.localScale = Vector3.one * (1 - height / JUMP_HEIGHT_TO_SHADOW_SCALE_CORRELATION);
        }

        /// <summary>
        /// A coroutine that moves the bunny from the starting point to the ending point.
        /// </summary>
        private IEnumerator MoveBunnyBetweenPoints(Vector3 startPosition, Vector3 endPosition, Quaternion endRotation, Promise callbackPromise)
        {
            // Order: changing signal, jump flag on, snap to start, face travel direction, walk,
            // snap to end pose, changed signal, wait _postMoveWaitDuration, then resolve.
            OnBunnyChanging();

            _bunnyAnimator.SetBool(JUMP_ANIMATION_PARAMETER_HASH, true);
            transform.position = startPosition;

            Vector3 direction = (endPosition - startPosition).normalized;
            Quaternion rotation = Quaternion.LookRotation(direction);
            transform.rotation = rotation;

            yield return MoveBunnyToEndPosition(endPosition);

            _bunnyAnimator.SetBool(JUMP_ANIMATION_PARAMETER_HASH, false);
            transform.position = endPosition;
            transform.rotation = endRotation;

            OnBunnyChanged();

            yield return new WaitForSeconds(_postMoveWaitDuration);

            callbackPromise.Resolve();
        }

        private IEnumerator MoveBunnyOnPathCoroutine(List<BunnyPathPoint> pathPoints, Promise callbackPromise)
        {
            OnBunnyChanging();

            // The first point is a teleport. Each later point is one walked leg, so three points
            // give two legs, and a single point only places the bunny and waits.
            BunnyPathPoint lastPoint = pathPoints.First();
            transform.position = lastPoint.Point;
            transform.rotation = lastPoint.EndRotation;

            _bunnyAnimator.SetBool(JUMP_ANIMATION_PARAMETER_HASH, true);

            for (int i = 1 ; i < pathPoints.Count ; ++i)
            {
                BunnyPathPoint pathPoint = pathPoints[i];

                Vector3 direction = (pathPoint.Point - lastPoint.Point).normalized;
                Quaternion rotation = Quaternion.LookRotation(direction);
                // Faces along the leg; the point's EndRotation is applied only on arrival and is
                // replaced again when the next leg starts.
                transform.rotation = rotation;

                yield return MoveBunnyToEndPosition(pathPoint.Point);

                transform.position = pathPoint.Point;
                transform.rotation = pathPoint.EndRotation;

                lastPoint = pathPoint;
            }

            _bunnyAnimator.SetBool(JUMP_ANIMATION_PARAMETER_HASH, false);

            OnBunnyChanged();

            yield return new WaitForSeconds(_postMoveWaitDuration);

            callbackPromise.Resolve();
        }

        private IEnumerator MoveBunnyToEndPosition(Vector3 endPosition)
        {
            // Loops once per frame until the bunny reaches the end position. On frames where the
            // bunny node is at or below _startingY, the bunny does not advance.
            while (transform.position != endPosition)
            {
                _bunnyAnimator.SetBool(JUMP_ANIMATION_PARAMETER_HASH, true);

                if (BunnyTransform.localPosition.y > _startingY)
                {
                    //the bunny speed is also dependent on the height of the jump
                    //i.e. when it jumps, it goes faster
                    float relativeMoveSpeed = _moveSpeed * _jumpToSpeedCurve.Evaluate(BunnyTransform.localPosition.y - _startingY) * Time.deltaTime;
                    transform.position = Vector3.MoveTowards(transform.position, endPosition, relativeMoveSpeed);
                }
                yield return null;
            }
        }

        private IEnumerator PlayRandomIdleAnimations()
        {
            IdleAnimation firstIdleAnimtion = _idleAnimations[0];
            IdleAnimation lastIdleAnimation = _idleAnimations[_idleAnimations.Length - 1];
            // Random.Range with ints excludes the maximum, so with ranges 0–3 and 3–8 it draws 0
            // to 7. GetIdleAnimation uses inclusive bounds and checks entries in order, so 3 picks
            // the first entry.
            int randomNumber = Random.Range(firstIdleAnimtion.RandomNumberRangeBeginning, lastIdleAnimation.RandomNumberRangeEnd);

            while (true)
            {
                IdleAnimation chosenAnimation = GetIdleAnimation(randomNumber);

                // When nothing matches, no animation plays; a new number is drawn and the loop
                // waits one frame.
                if (chosenAnimation != null)
                {
                    // Restarts the state from normalized time 0 on the default layer lookup (−1),
                    // so the same idle chosen twice plays again from the start.
                    _bunnyAnimator.Play(chosenAnimation.AnimationHash, -1, 0);
                    IdleAnimationBeganPlaying.Dispatch(chosenAnimation.AnimationHash);

                    yield return new WaitForSeconds(chosenAnimation.AnimationDuration);
                }

                randomNumber = Random.Range(firstIdleAnimtion.RandomNumberRangeBeginning, lastIdleAnimation.RandomNumberRangeEnd);

                yield return null;
            }
        }

        private IdleAnimation GetIdleAnimation(int randomNumber)
        {
            for (int i = 0; i < _idleAnimations.Length; ++i)
            {
                IdleAnimation animation = _idleAnimations[i];
                // Bounds are inclusive on both ends, so a value on a shared boundary goes to the
                // earlier entry.
                if (animation.RandomNumberRangeBeginning <= randomNumber && animation.RandomNumberRangeEnd >= randomNumber)
                    return animation;
            }

            return null;
        }

        private IEnumerator JumpBunnyToLocation(Vector3 startingPosition, Vector3 targetPosition, Vector3 forward, float jumpDuration, Promise callbackPromise)
        {
            OnBunnyChanging();

            Quaternion startingRotation = transform.rotation;
            Quaternion finalRotation = Quaternion.LookRotation(forward);

            // Normalized progress: each frame adds deltaTime/jumpDuration, clamped to at most 1.
            // The final pass can carry time past 1, and Vector3.Lerp and Quaternion.Lerp clamp it
            // to the target. A zero duration gives steps of 1, so the jump takes two frames.
            float time = 0f;
            while (time <= 1f)
            {
                time += Mathf.Clamp01(Time.deltaTime / jumpDuration);

                transform.rotation = Quaternion.Lerp(startingRotation, finalRotation, time);

                Vector3 newPosition = Vector3.Lerp(startingPosition, targetPosition, time);

                // Height before the midpoint is measured from the start Y and after it from the
                // target Y, so the curve's offset is applied relative to each end's height.
                if (time < 0.5f)
                    newPosition.y = startingPosition.y + _maxJumpYValue * _longJumpCurve.Evaluate(time);
                else
                    newPosition.y = targetPosition.y + _maxJumpYValue * _longJumpCurve.Evaluate(time);

                transform.position = newPosition;

                yield return null;
            }

            // Snaps the facing exactly to the requested forward. Unlike walking, there is no
            // post-move wait before resolving.
            transform.forward = forward;

            OnBunnyChanged();

            callbackPromise.Resolve();
        }

        private void StopIdleAnimations()
        {
            // Stops only the idle loop and leaves any movement coroutine running.
            if (_idleAnimationsCoroutine != null)
            {
                StopCoroutine(_idleAnimationsCoroutine);
                _idleAnimationsCoroutine = null;
            }
        }

        private void SetBunny(GameObject bunny)
        {
            if (bunny == null)
                return;

            if (_bunnyHolder != null)
            {
                // Destroy takes effect later in the frame, so the old holder is hidden first to
                // keep it from showing alongside the new one.
                _bunnyHolder.SafeSetActive(false);
                Destroy(_bunnyHolder);
            }

            // The prefab is instantiated as a child of this view. The animator, bunny node and
            // shadow node are then looked up on the new copy by name.
            _bunnyHolder = Instantiate(bunny, transform);
            _bunnyHolder.transform.localPosition = Vector3.zero;
            _bunnyHolder.transform.localRotation = Quaternion.identity;
            _bunnyAnimator = _bunnyHolder.GetComponent<Animator>();

            _bunnyTransform = _bunnyHolder.FindNamedNode(_bunnyObjectName);
            _shadowTransform = _bunnyHolder.FindNamedNode(SHADOW_OBJECT_NAME);
        }

        protected virtual void OnBunnyChanging()
        {
            BunnyChangingSignal.Dispatch();
        }

        protected virtual void OnBunnyChanged()
        {
            BunnyChangedSignal.Dispatch();
        }

        #endregion

        /// <summary>
        /// One weighted idle entry; its probability becomes a slice of a shared number line through
        /// CalculateNumberRange.
        /// </summary>
        [Serializable]
        public class IdleAnimation
        {
            #region Private fields

            [SerializeField] private string _animationName;
            [SerializeField] private int _probability;
            [SerializeField] private float _animationDuration;

            /// <summary>
            /// Hash is computed from the name on first use and cached afterwards.
            /// </summary>
            private int? _animationHash;

            #endregion

            public IdleAnimation() :base()
            {
            }

            #region Getters

            public int RandomNumberRangeBeginning { get; private set; }

            public int RandomNumberRangeEnd { get; private set; }

            public float AnimationDuration => _animationDuration;

            public int AnimationHash
            {
                get
                {
                    if (!_animationHash.HasValue)
                        _animationHash = Animator.StringToHash(_animationName);

                    return _animationHash.Value;
                }
            }

            #endregion

            /// <summary>
            /// The range runs from previousMax to previousMax + probability, and the end is fed in
            /// as the next entry's start. A probability of 0 gives an entry whose beginning and end
            /// are the same number.
            /// </summary>
            public void CalculateNumberRange(int previousMax)
            {
                RandomNumberRangeBeginning = previousMax;
                RandomNumberRangeEnd = previousMax + _probability;
            }
        }

        /// <summary>
        /// One path stop: where the bunny lands and which way it faces on arrival.
        /// </summary>
        public struct BunnyPathPoint
        {
            public Vector3 Point { get; set; }
            public Quaternion EndRotation { get; set; }
        }

        #region Constants

        /// <summary>
        /// Height above ground at which the shadow scale formula reaches zero.
        /// </summary>
        private const float JUMP_HEIGHT_TO_SHADOW_SCALE_CORRELATION = 0.6f;
        /// <summary>
        /// Name of the child node that UpdateShadow positions and scales, looked up on each new
        /// bunny copy.
        /// </summary>
        private const string SHADOW_OBJECT_NAME = "SHADOW";

        #endregion
    }
}
