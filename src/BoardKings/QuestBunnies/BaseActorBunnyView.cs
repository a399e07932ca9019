/*
 * Drives a quest bunny character that hops between points, follows a path of points, leaps along a
 * curved arc, and cycles through weighted random idle animations. Public calls such as MoveBunny,
 * JumpBunny and MoveBunnyOnPath first stop whatever is running, store a new promise in
 * _movementPromise and start a coroutine that resolves it when the motion finishes. An interrupted
 * motion's promise is resolved early by StopAllMovement. The bunny model can be swapped at
 * runtime; each swap re-reads its animator, body node and shadow node. A LateUpdate pass keeps a
 * ground shadow under the body that shrinks as the body rises.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Cutscenes.Action;
using BoardKings.Utils;
using MideRel.Extensions;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.QuestBunnies
{
    public abstract class BaseActorBunnyView : BaseQuestBunnyView
    {
        /// <summary>
        /// Height above the ground at which the shadow scale reaches zero; at half this height
        /// (0.3) the shadow is drawn at half size.
        /// </summary>
        private const float JUMP_HEIGHT_TO_SHADOW_SCALE_CORRELATION = 0.6f;
        private const string SHADOW_OBJECT_NAME = "SHADOW";
        
        /// <summary>
        /// One weighted idle clip; PlayIdleAnimations gives each entry a slice of a shared integer
        /// range sized by its probability, and a random roll inside that range picks the clip.
        /// </summary>
        [Serializable]
		public class IdleAnimation
        {
            [SerializeField] private string _animationName;
            [SerializeField] private int _probability;
            [SerializeField] private float _animationDuration;

            /// <summary>
            /// Cached on first read so the name is hashed only once, not on every play.
            /// </summary>
            private int? _animationHash;

            public int RandomNumberRangeBeginning { get; private set; }
            public int RandomNumberRangeEnd { get; private set; }
            public float AnimationDuration => _animationDuration;
            public int AnimationHash
            {
                get
                {
                    if (!_animationHash.HasValue)
                    {
                        _animationHash = Animator.StringToHash(_animationName);
                    }

                    return _animationHash.Value;
                }
            }

            /// <summary>
            /// Places this entry's slice directly after the previous one: with probabilities 3 then
            /// 5, the first gets 0..3 and the second gets 3..8.
            /// </summary>
            public void CalculateNumberRange(int previousMax)
            {
                RandomNumberRangeBeginning = previousMax;
                RandomNumberRangeEnd = previousMax + _probability;
            }
        }

	    /// <summary>
	    /// A waypoint for MoveBunnyOnPath; EndRotation is applied once the bunny arrives at Point.
	    /// </summary>
	    public struct BunnyPathPoint
	    {
	        public Vector3 Point { get; set; }
	        public Quaternion EndRotation { get; set; }
	    }

        [SerializeField] private string _bunnyObjectName;
        /// <summary>
        /// Instantiated model under this transform; replaced and destroyed by SetBunny.
        /// </summary>
        [SerializeField] private GameObject _bunnyHolder;
        [SerializeField] private Animator _bunnyAnimator;
        [Tooltip("The offset of the holder compared to the wrapper (used to center the pivot around the bunny itself)")]
        [SerializeField] private Vector3 _bunnyHolderOffset;
        [Tooltip("This curve describes the speed of the bunny compared to the jump height (for many steps)")]
        [SerializeField] private AnimationCurve _jumpToSpeedCurve;
        [Tooltip("This curve describes the Y motion when the bunny jumps from A to B (for one motion)")]
        [SerializeField] private AnimationCurve _longJumpCurve;
        [SerializeField] private float _moveSpeed;
        /// <summary>
        /// Pause after a walk or path ends before its promise resolves; JumpBunny does not wait.
        /// </summary>
        [SerializeField] private float _postMoveWaitDuration;
        [SerializeField] private float _jumpDuration;
        [SerializeField] private float _maxJumpYValue;
        [SerializeField] private float _shadowHeightOnGround;
        [SerializeField] private Transform _shadowTransform;
        [SerializeField] private IdleAnimation[] _idleAnimations;

        private UnityEngine.Coroutine _idleAnimationsCoroutine;
        /// <summary>
        /// Promise of the motion currently running, kept so StopAllMovement can resolve it if the
        /// motion is cut short.
        /// </summary>
        private Promise _movementPromise;

        private static readonly int JUMP_ANIMATION_PARAMETER_HASH = Animator.StringToHash("Jumping");
		private static readonly int DEFAULT_ANIMATION_STATE = Animator.StringToHash("Default");

		private Action _onLifecycleEnded;
        /// <summary>
        /// Local Y of the body node at rest, read after the holder offset is applied;
        /// MoveBunnyToEndPosition compares against it to detect when a hop has lifted the body.
        /// </summary>
        private float _startingY;
		
        /// <summary>
        /// Dispatched when a move or jump starts; BunnyChangedSignal follows when it ends, on
        /// SetPosition and on SwitchBunny.
        /// </summary>
        public readonly Signal BunnyChangingSignal = new Signal();
        public readonly Signal BunnyChangedSignal = new Signal();
		public readonly Signal<int> IdleAnimationBeganPlaying = new Signal<int>();
        /// <summary>
        /// Carries the startAtPosition flag passed to InitializeAsDefault.
        /// </summary>
        public readonly Signal<bool> OnInitialized = new Signal<bool>();
		public readonly Signal OnLifecycleEndedSignal = new Signal();

        public override QuestBunnyBehaviorType BehaviorType => QuestBunnyBehaviorType.Actor;
		public float MoveSpeed => _moveSpeed;

        public bool IsInitialized { get; private set; }

        public bool StartAtPosition { get; private set; }

		//---------------------------------------------------------------------
		// Public
		//---------------------------------------------------------------------

        public virtual void InitializeAsDefault(IQuestBunnyLocationProvider locationProvider, GameObject bunny = null,
            Action onLifecycleEnded = null, bool startAtPosition = false)
        {
            // Sets up locations, optionally swaps the model, marks the view initialized and raises
            // OnInitialized, then offsets the holder and records the rest height. Unlike Spawn,
            // this path sets IsInitialized.
            this.InitializeLocationProvider(locationProvider);
            if (bunny != null)
            {
                this.SetBunny(bunny);
            }

            this.InitializeInner(onLifecycleEnded, startAtPosition);
            
            if (_bunnyHolder != null)
            {
                _bunnyHolder.transform.localPosition = _bunnyHolderOffset;
            }
            
            // Read only after the holder offset is applied, so hop detection measures from the
            // real resting height.
            _startingY = this.BunnyTransform.localPosition.y;
        }

        public void Spawn(IQuestBunnyLocationProvider locationProvider, Vector3 spawnPoint, Quaternion rotation, 
            Action onLifecycleEnded = null, GameObject bunny = null)
        {
            this.InitializeLocationProvider(locationProvider);
            // Spawn stores the callback directly and never sets IsInitialized or raises
            // OnInitialized.
            this._onLifecycleEnded = onLifecycleEnded;
            if (bunny != null)
            {
                this.SetBunny(bunny);
            }

            // Goes through the SetPosition override, so any running motion is stopped and
            // BunnyChangedSignal fires.
            this.SetPosition(spawnPoint, rotation);
            if (_bunnyHolder != null)
            {
                _bunnyHolder.transform.localPosition = _bunnyHolderOffset;
            }
            
            _startingY = this.BunnyTransform.localPosition.y;
        }

        public void GoBackToOrigin()
        {
            if (!gameObject.activeSelf)
            {
                return;
            }
            
            // Walks from the end location back to the start and ends the lifecycle only after the
            // walk's promise resolves, including when the walk is interrupted.
            MoveBunny(EndLocation, StartLocation)
               .Then(() => EndLifecycle());
        }

        public void SetBunnySpeed(float speed, float animatorSpeed = 1.0f)
        {
            // Changes ground speed for later hops; animatorSpeed also changes how quickly the hop
            // animation lifts the body, and travel happens only while the body is lifted.
            _moveSpeed = speed;
            if (_bunnyAnimator != null)
            {
                _bunnyAnimator.speed = animatorSpeed;
            }
        }

        public void SwitchBunny(GameObject bunny)
        {
            // The idle coroutine runs on the old model's animator, so it is stopped before the
            // swap and restarted afterwards only if it was already running.
            var isPlayingIdleAnimation = _idleAnimationsCoroutine != null;
            StopIdleAnimations();
            SetBunny(bunny);
            if (_bunnyHolder != null)
            {
                _bunnyHolder.transform.localPosition = _bunnyHolderOffset;
            }
            _startingY = BunnyTransform.localPosition.y;
            if (isPlayingIdleAnimation)
            {
                PlayIdleAnimations();
            }
            OnBunnyChanged();
        }

        public IPromise MoveBunny(Transform start, Transform end)
        {
            return this.MoveBunny(start.position, end.position, end.rotation);
        }

        public IPromise MoveBunny(Vector3 start, Vector3 end, Quaternion endRotation)
        {
            if (!gameObject.activeSelf)
            {
                return Promise.Resolved();
            }
            
            var promise = new Promise();
     
            // Must come before storing the new promise: StopAllMovement resolves whatever
            // _movementPromise holds, so the previous motion's promise is settled and the new one
            // stays pending.
            StopAllMovement();
            _movementPromise = promise;
            StartCoroutine(MoveBunnyBetweenPoints(start, end, endRotation, promise));
            
            return promise;

        }

        /// <summary>
        /// Jumps the bunny to a new location forward. The jump motion is based on a custom curve (and not physics)
        /// </summary>
        /// <param name="start">Starting position</param>
        /// <param name="end">Ending position</param>
        /// <param name="forward">The bunny's forward after the jump</param>
        /// <returns>A promise that tells when the motion has ended</returns>
        public IPromise JumpBunny(Vector3 start, Vector3 end, Vector3 forward, float? jumpDuration = null)
        {
            if (!gameObject.activeSelf)
            {
                return Promise.Resolved();
            }

            var promise = new Promise();
            StopAllMovement();
            _movementPromise = promise;
            // Without an explicit duration the serialized _jumpDuration is used.
            StartCoroutine(JumpBunnyToLocation(start, end, forward, jumpDuration ?? _jumpDuration, promise));

            return promise;
        }

		public IPromise MoveBunnyOnPath(List<BunnyPathPoint> pathPoints)
	    {
			// An inactive object cannot run coroutines, so the promise is resolved at once, as it
			// is for a null or empty path.
			if (!gameObject.activeSelf || pathPoints.IsNullOrEmpty())
			{
				return Promise.Resolved();
			}

			var promise = new Promise();
			StopAllMovement();
			_movementPromise = promise;
			StartCoroutine(MoveBunnyOnPathCoroutine(pathPoints, promise));

			return promise;
	    }

        /// <summary>
        /// The bunny keeps picking one of many idle animations at random
        /// </summary>
        public void PlayIdleAnimations()
        {
            if (!gameObject.activeSelf)
            {
                return;
            }
            
            StopIdleAnimations();
            if (_idleAnimations.IsNullOrEmpty())
            {
                return;
            }

            // Ranges are rebuilt on every call; with probabilities 2, 3, 5 the slices are 0..2,
            // 2..5 and 5..10.
            int currentMin = 0;
            for (int i = 0; i < _idleAnimations.Length; i++)
            {
                _idleAnimations[i].CalculateNumberRange(currentMin);
                currentMin = _idleAnimations[i].RandomNumberRangeEnd;
            }
            
            _idleAnimationsCoroutine = StartCoroutine(PlayRandomIdleAnimations());
        }

        public override void SetPosition(Vector3 newPosition, Quaternion newRotation)
        {
            StopAllMovement();
            base.SetPosition(newPosition, newRotation);
            OnBunnyChanged();
        }

        public void SetPosition(Transform newPosition)
        {
            this.SetPosition(newPosition.position, newPosition.rotation);
        }

        public override bool ToggleShowHideByBoardOwnership(bool isOnBoard)
        {
            StopAllMovement();
            
            return base.ToggleShowHideByBoardOwnership(isOnBoard);
        }

        public void StopAllMovement()
        {
            // With no animator set this returns without stopping coroutines or resolving the
            // pending promise.
            if (_bunnyAnimator == null)
            {
                return;
            }
            
            _bunnyAnimator.SetBool(JUMP_ANIMATION_PARAMETER_HASH, false);
            // Also ends the idle coroutine, so its handle is cleared to keep StopIdleAnimations
            // and SwitchBunny from treating it as running.
            StopAllCoroutines();
	        _idleAnimationsCoroutine = null;
            _bunnyAnimator.Play(DEFAULT_ANIMATION_STATE);

            // The field is cleared before Resolve so a callback that starts a new motion stores
            // its own promise without it being overwritten here.
            Promise interruptedPromise = _movementPromise;
            _movementPromise = null;
            if (interruptedPromise != null && interruptedPromise.CurState == PromiseState.Pending)
            {
                interruptedPromise.Resolve();
            }
        }

		public void PlayAnimation(BunnyAnimationType animationType)
		{
			switch (animationType)
			{
				// Idle restarts the weighted random idle loop.
				case BunnyAnimationType.Idle:
					PlayIdleAnimations();
                    break;
				case BunnyAnimationType.Talk:

					break;
			}
		}
        
        public void EndLifecycle()
        {
            // Runs the callback stored by InitializeAsDefault or Spawn, then notifies signal
            // listeners.
            _onLifecycleEnded.SafeInvoke();
	        OnLifecycleEndedSignal.Dispatch();
        }
        
        //---------------------------------------------------------------------
        // Life-cycle
        //---------------------------------------------------------------------
        
        private void LateUpdate()
        {
            // Runs after animation has moved the body this frame, so the shadow tracks the final
            // pose.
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
            {
                return;
            }

            Vector3 position = BunnyTransform.position;
            // Example: body at y 0.45 with ground at 0.15 gives a height of 0.3 and a shadow scale
            // of 1 − 0.3/0.6 = 0.5.
            float heightAboveGround = position.y - _shadowHeightOnGround;
            _shadowTransform.position = new Vector3(position.x, _shadowHeightOnGround, position.z);
            _shadowTransform.localScale = Vector3.one * (1 - heightAboveGround / JUMP_HEIGHT_TO_SHADOW_SCALE_CORRELATION);
        }

        //---------------------------------------------------------------------
        // Movement
        //---------------------------------------------------------------------

        private IEnumerator MoveBunnyBetweenPoints(Vector3 startPosition, Vector3 endPosition, 
            Quaternion endRotation, Promise callbackPromise)
        {
            OnBunnyChanging();
            
            if (_bunnyAnimator != null)
            {
                _bunnyAnimator.SetBool(JUMP_ANIMATION_PARAMETER_HASH, true);   
            }

            // The bunny is snapped to the start and turned to face the end before the hop loop
            // begins.
            transform.position = startPosition;
            Vector3 direction = (endPosition - startPosition).normalized;
            Quaternion rotation = Quaternion.LookRotation(direction);
            transform.rotation = rotation;

            // Hops run until the position matches endPosition exactly; MoveTowards lands on the
            // target once the remaining distance is within one step.
            yield return MoveBunnyToEndPosition(endPosition);

            if (_bunnyAnimator != null)
            {
	            _bunnyAnimator.SetBool(JUMP_ANIMATION_PARAMETER_HASH, false);   
            }
            
            // Snaps to the exact end and the requested facing, replacing the travel-direction
            // rotation.
            transform.position = endPosition;
            transform.rotation = endRotation;
            
            OnBunnyChanged();

            yield return new WaitForSeconds(_postMoveWaitDuration);
            callbackPromise.Resolve();
        }

	    private IEnumerator MoveBunnyOnPathCoroutine(List<BunnyPathPoint> pathPoints, Promise callbackPromise)
	    {
		    OnBunnyChanging();

			// The first waypoint is a teleport; travel starts from the second point, so a
			// single-point path only repositions the bunny.
			BunnyPathPoint lastPoint = pathPoints.First();
			this.transform.position = lastPoint.Point;
			this.transform.rotation = lastPoint.EndRotation;

			if (_bunnyAnimator != null)
			{
				_bunnyAnimator.SetBool(JUMP_ANIMATION_PARAMETER_HASH, true);
			}
			
			for (var i = 1; i < pathPoints.Count; ++i)
			{
				BunnyPathPoint pathPoint = pathPoints[i];
				Vector3 direction = (pathPoint.Point - lastPoint.Point).normalized;
				Quaternion rotation = Quaternion.LookRotation(direction);

				// Faces along the current segment while travelling; each waypoint's EndRotation is
				// applied only on arrival.
				transform.rotation = rotation;

				yield return MoveBunnyToEndPosition(pathPoint.Point);
				
				transform.position = pathPoint.Point;
				transform.rotation = pathPoint.EndRotation;

				lastPoint = pathPoint;
			}

			if (_bunnyAnimator != null)
			{
				_bunnyAnimator.SetBool(JUMP_ANIMATION_PARAMETER_HASH, false);
			}
            
			OnBunnyChanged();
			yield return new WaitForSeconds(_postMoveWaitDuration);
			callbackPromise.Resolve();
	    }

        private IEnumerator MoveBunnyToEndPosition(Vector3 endPosition)
        {
            while (this.transform.position != endPosition)
            {
                if (_bunnyAnimator != null)
                {
                    // Set every frame so the hop animation keeps playing throughout the travel.
                    _bunnyAnimator.SetBool(JUMP_ANIMATION_PARAMETER_HASH, true);   
                }

                // Movement happens only while the animated body is above its rest height, so the
                // bunny advances during the airborne part of each hop and pauses on landing; speed
                // scales with the curve value at the current lift.
                if (BunnyTransform.localPosition.y > _startingY)
                {
                    var currentSpeed = _moveSpeed * _jumpToSpeedCurve.Evaluate(BunnyTransform.localPosition.y - _startingY) * Time.deltaTime;
                    transform.position = Vector3.MoveTowards(transform.position, endPosition, currentSpeed);
                }

                yield return null;
            }
        }

        //---------------------------------------------------------------------
        // Idle
        //---------------------------------------------------------------------

        private IEnumerator PlayRandomIdleAnimations()
        {
            if (_bunnyAnimator == null)
            {
                yield break;
            }

            IdleAnimation firstIdleAnimtion = _idleAnimations[0];
            IdleAnimation lastIdleAnimation = _idleAnimations[_idleAnimations.Length - 1];
            // Random.Range with ints excludes the upper bound, so with slices 0..2, 2..5, 5..10
            // the roll is 0 to 9.
            var randomNumber = UnityEngine.Random.Range(firstIdleAnimtion.RandomNumberRangeBeginning, 
                                                        lastIdleAnimation.RandomNumberRangeEnd); 
            while (true)
            {
                // A null result plays nothing and rolls again next frame.
                IdleAnimation chosenAnimation = GetIdleAnimation(randomNumber);
                if (chosenAnimation != null)
                {
                    // Layer −1 and time 0 restart the chosen state from its start even if it is
                    // already playing.
                    _bunnyAnimator.Play(chosenAnimation.AnimationHash, -1, 0f);
                    IdleAnimationBeganPlaying.Dispatch(chosenAnimation.AnimationHash);
                    yield return new WaitForSeconds(chosenAnimation.AnimationDuration);
                }

                randomNumber = UnityEngine.Random.Range(firstIdleAnimtion.RandomNumberRangeBeginning,
                    lastIdleAnimation.RandomNumberRangeEnd);
                // One frame yield keeps the loop from running several iterations inside a single
                // frame.
                yield return null;
            }
        }

        private IdleAnimation GetIdleAnimation(int randomNumber)
        {
            for (int i = 0; i < _idleAnimations.Length; i++)
            {
                IdleAnimation idleAnimation = _idleAnimations[i];
                // Bounds are inclusive and entries are scanned in order, so a roll on a shared
                // boundary such as 2 picks the earlier entry.
                if (idleAnimation.RandomNumberRangeBeginning <= randomNumber && idleAnimation.RandomNumberRangeEnd >= randomNumber)
                {
                    return idleAnimation;
                }
            }

            return null;
        }

        //---------------------------------------------------------------------
        // Jump
        //---------------------------------------------------------------------

        private IEnumerator JumpBunnyToLocation(Vector3 startingPosition, Vector3 targetPosition, Vector3 forward, 
            float jumpDuration, Promise callbackPromise)
        {
            OnBunnyChanging();
            
            Quaternion startingRotation = transform.rotation;
            Quaternion finalRotation = Quaternion.LookRotation(forward);
            float time = 0;
            while (time <= 1)
            {
                // Progress per frame is frame time over duration; with 0.5 s and 0.02 s frames
                // each step adds 0.04, giving about 25 frames.
                time += Mathf.Clamp01(Time.deltaTime / jumpDuration);
                this.transform.rotation = Quaternion.Lerp(startingRotation, finalRotation, time);
                var newPosition = Vector3.Lerp(startingPosition, targetPosition, time);
                // The first half of the arc is measured from the start height and the second half
                // from the target height, so the bunny can jump between different ground levels.
                if (time < 0.5f)
                {
                    newPosition.y = startingPosition.y + _maxJumpYValue * _longJumpCurve.Evaluate(time);
                }
                else
                {
                    newPosition.y = targetPosition.y + _maxJumpYValue * _longJumpCurve.Evaluate(time);
                }
                
                this.transform.position = newPosition;

                yield return null;
            }

            // Sets the exact requested facing after the lerped rotation.
            this.transform.forward = forward;
            
            OnBunnyChanged();
            
            callbackPromise.Resolve();
        }

        private void StopIdleAnimations()
        {
            if (_idleAnimationsCoroutine != null)
            {
                StopCoroutine(_idleAnimationsCoroutine);
                _idleAnimationsCoroutine = null;
            }
        }

        private void SetBunny(GameObject bunny)
        {
            if (bunny == null)
            {
                return;
            }

            // The old model is hidden before Destroy, since Destroy removes the object only at the
            // end of the frame.
            if (_bunnyHolder != null)
            {
                _bunnyHolder.SafeSetActive(false);
                Destroy(_bunnyHolder);
            }

            // The new model is parented to this transform and reset locally; callers reapply
            // _bunnyHolderOffset afterwards.
            _bunnyHolder = Instantiate(bunny, transform);
            _bunnyHolder.transform.localPosition = Vector3.zero;
            _bunnyHolder.transform.localRotation = Quaternion.identity;
            _bunnyAnimator = _bunnyHolder.GetComponent<Animator>();
            // Body and shadow are found by node name inside the new model, so movement and shadow
            // code follow the new model.
            BunnyTransform = GameObjectUtils.FindNamedNode(_bunnyHolder, _bunnyObjectName);
            _shadowTransform = GameObjectUtils.FindNamedNode(_bunnyHolder, SHADOW_OBJECT_NAME);
        }
        
        protected virtual void OnBunnyChanging()
        {
            BunnyChangingSignal.Dispatch();	
        }

        protected virtual void OnBunnyChanged()
        {
            BunnyChangedSignal.Dispatch();	
        }
    }
}
