/*
 * Flies pooled resource objects from a world position to this view's on-screen spot, or the other
 * way when reversed. StartAnimate caps the count and spawns objects, either all at once or with
 * random gaps. Each object then runs its own coroutine that moves, scales and spins it along
 * inspector curves. When an object lands it returns to the pool, pulses this transform's scale,
 * dispatches ObjectReachedDestinationSignal and resolves the caller's promise. Requests made while
 * inactive are cached and replayed in OnEnable, and OnDisable resolves every outstanding promise.
 * Initialize must run first so the pool exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.Utils;
using MideRel.Extensions;
using RSG;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.Serialization;

namespace BoardKings.Effects
{
    public class BasicResourcesAnimationView : View
    {
	    #region Constants

	    /// <summary>
	    /// Depth in front of MainCamera at which this view's screen position is turned back into a
	    /// world point.
	    /// </summary>
	    private const float DISTANCE_FROM_CAMERA = 5f;
	    /// <summary>
	    /// Cap per StartAnimate call, e.g. a count of 120 plays 30 objects.
	    /// </summary>
	    private const int MAX_ANIMATED_OBJECTS_COUNT = 30;
	    /// <summary>
	    /// Extra depth for the reversed start point and for the reference point used in the facing
	    /// rotation.
	    /// </summary>
	    private const float TARGET_POSITION_FORWARD_OFFSET = 1f;

	    #endregion

		#region SerializeFields

		[SerializeField] protected AnimationResourceControl _animatedPrefab;
		[SerializeField] private ResourceType _targetResource;
		/// <summary>
		/// Fraction of _animationDuration that may be randomly removed per object; 0.25 with a
		/// duration of 3 gives between 2.25 and 3 seconds.
		/// </summary>
		[Range(0f, 1f)][SerializeField] private float _randomnessDuration;
		/// <summary>
		/// Upper bound of the random wait between spawns; 0 spawns every object in the same frame.
		/// </summary>
		[Range(0f, 1f)][SerializeField] private float _startDelay;

		[Header("ROTATION")]
		[Range(0f, 360f)][SerializeField] private float _startAngleOffset;
		/// <summary>
		/// Degrees the offset pivot turns over the flight, reduced by a random share up to
		/// _rotationTargetRandomnes.
		/// </summary>
		[Range(0f, 1440f)][SerializeField] private float _rotationTargetAngle;
		[Range(0f, 1f)][SerializeField] private float _rotationTargetRandomnes;

		[SerializeField] private bool _isBillboard;

		/// <summary>
		/// Height above the start of the raised point that objects aim at before the direction
		/// curve moves their aim to the real destination.
		/// </summary>
		[SerializeField] private float _startUpDestinationHeight = 10;
		[SerializeField] private bool _autoInitialize = true;

		[Header("CURVES")]
		[SerializeField] private AnimationCurve _animCurveXOffset = AnimationCurve.Linear(0, 0, 1, 0);
		[SerializeField] private AnimationCurve _animCurveAtoBprogressRemap = AnimationCurve.Linear(0, 0, 1, 1);
		[SerializeField] private AnimationCurve _animCurveRotationRemap = AnimationCurve.Linear(0, 0, 1, 1);
		[SerializeField] private AnimationCurve _animCurveBodyLocalRotation = AnimationCurve.Linear(0, 0, 1, 0);
		/// <summary>
		/// 0 aims at the raised point and 1 at the destination; the default constant 1 sends
		/// objects straight to the target.
		/// </summary>
		[SerializeField] private AnimationCurve _animCurveDirectionUpToTarget = AnimationCurve.Linear(0, 1, 1, 1);

		[Header("DURATION")]
		[Range(0f, 20f)][SerializeField] private float _animationDuration = 3f;

		[Header("MOVE")]
		[Range(0f, 10f)][SerializeField] private float _maxMotionRadius = 1;
		/// <summary>
		/// Fraction of _maxMotionRadius that may be randomly removed per object.
		/// </summary>
		[Range(0f, 1f)][SerializeField] private float _randomnessMotionRadius = 1f;

		[Header("SCALE")]
		[Range(1f, 10f)][SerializeField] private float _scaleStart = 3;
		[Range(0.1f, 3f)][SerializeField] private float _scaleEnd = 1;

		[Range(0f, 360f)][SerializeField] private float _startRandomAngle = 360;
		[Range(0f, 5f)][SerializeField] private float _localRotationInRounds = 1f;
		[Range(0f, 1f)][SerializeField] private float _lookAtTargetRotation = 1f;

		[Header("UI DESTINATION")]
		[SerializeField] private AnimationCurve _animCurveDestinationUIAnimation = AnimationCurve.Linear(0, 0, 1, 1);
		[SerializeField] private float _animationUIDuration = 0.6f;
		/// <summary>
		/// Peak extra scale of the landing pulse; 0.8 scales this transform to 1.8 when the curve
		/// reaches 1.
		/// </summary>
		[SerializeField] private float _animationUIMultiplyer = 0.8f;

		/// <summary>
		/// Number of objects preloaded into the pool.
		/// </summary>
		[SerializeField] private int _poolingCount = 20;

		#endregion

		#region Privates

		private readonly List<CachedEffectData> _cachedEffects = new List<CachedEffectData>();

		private Vector3 _startWorldPoint = Vector3.zero;
		private Transform _destinationUITarget;

		private Coroutine _animatingCoroutine;
		private Coroutine _animatingUICoroutine;

		/// <summary>
		/// Objects in flight, kept so OnDisable can return them to the pool.
		/// </summary>
		private List<GameObject> _animatingObjects = new List<GameObject>();

		private FastPool _animationResourcesPool;

		/// <summary>
		/// Promises not yet resolved by a landing; OnDisable resolves whatever is left.
		/// </summary>
		private readonly List<Promise> _pendingPromises = new List<Promise>();

		#endregion

		#region Signals

		/// <summary>
		/// Dispatched once per landed object, not once per StartAnimate call.
		/// </summary>
		public readonly Signal ObjectReachedDestinationSignal = new Signal();

		#endregion

		#region Properties

		public Camera MainCamera { get; set; }

		public Camera UICamera { get; set; }

		public ResourceType TargetResource { get { return _targetResource; } }

		#endregion

		public void Initialize()
		{
			//POOLING//
			_animationResourcesPool = FastPoolManager.GetPool(_animatedPrefab, true);
			_animationResourcesPool.WarmOnLoad = true;
			_animationResourcesPool.ParentOnCache = true;
			_animationResourcesPool.PreloadCount = _poolingCount;
			// Pool objects are preloaded under FastPoolManager's transform.
			_animationResourcesPool.Init(FastPoolManager.Instance.transform);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			PlayCachedEffects();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			// Objects still in flight go back to the pool, and promises of cached requests join
			// the pending list, so every caller's promise is resolved even though its animation
			// will not finish.
			for (int i = 0; i < _animatingObjects.Count; i++)
				DestroyPrefab(_animatingObjects[i]);
			_animatingObjects.Clear();
			foreach (var cachedEffect in _cachedEffects)
				_pendingPromises.Add(cachedEffect.Promise);
			ClearCachedEffects();
			ResolvePendingPromises();
		}

		private void ResolvePendingPromises()
		{
			// Copies and clears the list before resolving, so code that runs on resolution and
			// touches the list does not change the one being walked.
			var pending = _pendingPromises.ToArray();
			_pendingPromises.Clear();
			foreach (var pendingPromise in pending)
			{
				// Null entries and promises no longer pending are skipped.
				if (pendingPromise != null && pendingPromise.CurState == PromiseState.Pending)
					pendingPromise.Resolve();
			}
		}

		public void StartAnimate(long count, Vector3 worldPosition, Promise promise, bool isReversed = false)
		{
			// While inactive the request is only stored and replays unchanged on the next
			// OnEnable.
			if (!gameObject.activeInHierarchy)
			{
				CacheEffect(count, worldPosition, promise, isReversed);
				return;
			}
			// One promise may cover several calls but is listed only once.
			if (!_pendingPromises.Contains(promise))
				_pendingPromises.Add(promise);
			// Clamps to the cap; a count of zero or less spawns nothing, so the promise stays
			// pending until OnDisable.
			count = (long)Mathf.Min(count, MAX_ANIMATED_OBJECTS_COUNT);

			// Shared field: a later call moves the spawn point of objects that a delayed spawner
			// has not yet created.
			_startWorldPoint = worldPosition;

			if (_startDelay == 0)
			{
				StartAnimatingObjectsAtOneFrame(count, promise, isReversed);
			}
			else
			{   
				// Stopping coroutine if it is animating wtight now
				if (_animatingCoroutine != null)
				{
					// The earlier spawner's remaining objects are never spawned; those already
					// flying continue and can still resolve its promise.
					StopCoroutine(_animatingCoroutine);	
				}
				
				//apply start delay
				_animatingCoroutine = StartCoroutine(StartAnimatingObjectsWithDelay(count, promise, isReversed));
			}
		}

		private void StartAnimatingObjectsAtOneFrame(long count, Promise promise, bool isReversed)
		{
			for (int coin = 0; coin < count; coin++)
			{
				var newCoin = InitPrefab();
				StartCoroutine(AnimateObject(newCoin, promise, isReversed));
			}
		}

		private IEnumerator StartAnimatingObjectsWithDelay(long count, Promise promise, bool isReversed)
		{
			var coins = 0;
			while (coins < count)
			{   //coins animation
				var newCoin = InitPrefab();
				StartCoroutine(AnimateObject(newCoin, promise, isReversed));
				++coins;
				// The wait comes after each spawn, so the first object appears at once.
				yield return new WaitForSeconds(UnityEngine.Random.Range(0, _startDelay));
			}
		}

		private AnimationResourceControl InitPrefab()
		{
			return _animationResourcesPool.FastInstantiate<AnimationResourceControl>(_startWorldPoint);
		}

		private IEnumerator AnimateObject(AnimationResourceControl animatedPrefab, Promise promise, bool isReversed)
		{
			var localTime = 0f;
			// All bodies are hidden first because a pooled object may come back with several
			// active, then one random body is shown.
			foreach (var body in animatedPrefab.ObjectBodies)
			{
				body.gameObject.SafeSetActive(false);;
			}
			animatedPrefab.transform.localScale = Vector3.one;

			_animatingObjects.Add(animatedPrefab.gameObject);

			var xOffset = animatedPrefab.XOffSet;

			var objectBody = animatedPrefab.ObjectBodies.GetRandom();
			objectBody.gameObject.SafeSetActive(true);

			var animatedPrefabPosition = animatedPrefab.transform.position;
			// Reversed swaps the ends: the flight starts at the destination pushed
			// TARGET_POSITION_FORWARD_OFFSET deeper and ends at the spawn position.
			var startPoint = isReversed ? CalculateDestinationPoint(_forwardOffset: TARGET_POSITION_FORWARD_OFFSET) : animatedPrefabPosition;
			var destinationPointForwardOffsetted = isReversed ? animatedPrefabPosition : CalculateDestinationPoint(_forwardOffset: TARGET_POSITION_FORWARD_OFFSET);
			var startUpwardDestination = startPoint + Vector3.up * _startUpDestinationHeight;

			// E.g. radius 1 and randomness 1 give a sideways offset anywhere from 0 to 1.
			var randomizedXOffset   = _maxMotionRadius - UnityEngine.Random.Range(0, _maxMotionRadius * _randomnessMotionRadius);
			var randomizedDuration  = _animationDuration - UnityEngine.Random.Range(0, _animationDuration * _randomnessDuration);
			var randomizedStartAngle = UnityEngine.Random.Range(0, _startRandomAngle) + _startAngleOffset;
			var randomizedDestinationAngle  = randomizedStartAngle + _rotationTargetAngle - UnityEngine.Random.Range(0, _rotationTargetAngle * _rotationTargetRandomnes);

			xOffset.localEulerAngles = Vector3.up * randomizedStartAngle;

			while (localTime < randomizedDuration)
			{
				// Recomputed every frame in forward mode, so the target follows this view and the
				// cameras if they move.
				var destinationPoint = isReversed ? animatedPrefabPosition : CalculateDestinationPoint(_forwardOffset: 0);

				var progressLinear          = localTime / randomizedDuration;
				var progressXOffset         = _animCurveXOffset.Evaluate(progressLinear);
				var progressAtoB            = _animCurveAtoBprogressRemap.Evaluate(progressLinear);
				var progressRotation        = _animCurveRotationRemap.Evaluate(progressLinear);
				var progressBodyLocalRotation = _animCurveBodyLocalRotation.Evaluate(progressLinear);
				var progressDirectionUpToTarget = _animCurveDirectionUpToTarget.Evaluate(progressLinear);

				objectBody.localPosition   = Vector3.right * (randomizedXOffset * progressXOffset);
				objectBody.localScale      = Vector3.Lerp(Vector3.one * (isReversed ? _scaleEnd : _scaleStart), Vector3.one * (isReversed ? _scaleStart : _scaleEnd),progressAtoB);
				objectBody.localEulerAngles = Vector3.Lerp(Vector3.zero, new Vector3(0, 360f * _localRotationInRounds, 0), progressBodyLocalRotation);

				// The aim blends from the raised point to the destination by the direction curve,
				// then the position moves from the start toward that aim by the A-to-B curve.
				var lerpedDestinationPoint = Vector3.Lerp(startUpwardDestination, destinationPoint, progressDirectionUpToTarget);
				animatedPrefab.transform.position = Vector3.Lerp(startPoint, lerpedDestinationPoint, progressAtoB);

				// In forward mode both points lie on the camera ray through the target at
				// different depths, so this faces along that ray.
				var destinationRotation = Quaternion.LookRotation(destinationPoint - destinationPointForwardOffsetted, Vector3.up);
				animatedPrefab.transform.rotation = Quaternion.Lerp(Quaternion.Euler(Vector3.up), destinationRotation, progressDirectionUpToTarget * _lookAtTargetRotation);

				xOffset.localEulerAngles = Vector3.Lerp(Vector3.up * randomizedStartAngle, Vector3.up * randomizedDestinationAngle, progressRotation);

				if (_isBillboard)
				{
					animatedPrefab.transform.LookAt(MainCamera.transform);
				}

				// The loop ends on the first frame where time reaches the duration, so the last
				// drawn frame is slightly short of progress 1.
				localTime += Time.deltaTime;
				yield return null;
			}

			_animatingObjects.Remove(animatedPrefab.gameObject);
			DestroyPrefab(animatedPrefab.gameObject);
			StartAnimateDestinationUIObject();
			ObjectReachedDestinationSignal.Dispatch();

			// The first object to land resolves the promise; later landings find it no longer
			// pending, e.g. with 10 objects it resolves at the earliest landing.
			_pendingPromises.Remove(promise);
			if (promise.CurState == PromiseState.Pending)
			{
				promise.Resolve();
			}
		}

		private void DestroyPrefab(GameObject obj)
		{
			_animationResourcesPool.FastDestroy(obj);
		}

		private Vector3 CalculateDestinationPoint(float _forwardOffset)
		{
			// The UI camera projects this view to the screen and MainCamera projects it back at a
			// fixed depth, placing the world target visually over the UI element.
			var positionInCameraSpace = CalculatePositionInUICameraSpace();
			return MainCamera.ScreenToWorldPoint(new Vector3
			{
				x = positionInCameraSpace.x,
				y = positionInCameraSpace.y,
				z = DISTANCE_FROM_CAMERA + _forwardOffset
			});
		}

		private Vector3 CalculatePositionInUICameraSpace()
		{
			return UICamera.WorldToScreenPoint(transform.position);
		}

		/// <summary>
		/// Scales this transform to 1 plus curve times multiplier, then resets it to 1.
		/// </summary>
		private IEnumerator AnimateDestinationUIObject()
		{
			var localTime = 0f;

			while (localTime < _animationUIDuration)
			{
				var progressLinear      = localTime / _animationUIDuration;
				var progressUiAnimation = _animCurveDestinationUIAnimation.Evaluate(progressLinear);

				_destinationUITarget.localScale = Vector3.one * (1 + progressUiAnimation * _animationUIMultiplyer);

				localTime += Time.deltaTime;
				yield return null;
			}

			_destinationUITarget.localScale = Vector3.one;
		}

		private void StartAnimateDestinationUIObject()
		{
			_destinationUITarget = transform;

			// Each landing restarts the pulse; the new coroutine sets the scale every frame, so a
			// pulse cut off mid-way does not leave a stuck scale once it ends.
			if (_animatingUICoroutine != null)
			{
				StopCoroutine(_animatingUICoroutine);
			}

			_animatingUICoroutine = StartCoroutine(AnimateDestinationUIObject());
		}

		#region Cache effects methods

		private void CacheEffect(long count, Vector3 worldPosition, Promise promise, bool isReversed)
		{
			_cachedEffects.Add(new CachedEffectData
			{
				Amount = count,
				Position = worldPosition,
				Promise = promise,
				isReversed = isReversed
			});
		}

		private void PlayCachedEffects()
		{
			foreach (var cachedEffect in _cachedEffects)
			{
				// The view is active here, so these calls animate instead of caching again.
				StartAnimate(cachedEffect.Amount, cachedEffect.Position, cachedEffect.Promise, cachedEffect.isReversed);
			}

			ClearCachedEffects();
		}

		private void ClearCachedEffects()
		{
			_cachedEffects.Clear();
		}

		/// <summary>
		/// Snapshot of a StartAnimate call made while inactive.
		/// </summary>
		private class CachedEffectData
		{
			public long Amount;
			public Vector3 Position;
			public Promise Promise;
			public bool isReversed;
		}

		#endregion
	}
}
