/*
 * Plays a resource-gain effect. Up to 30 pooled objects spawn at a world position and fly to the
 * point on screen where UICamera sees this view's transform, and that point is turned back into
 * MainCamera world space at a fixed depth. Each object returns to the pool on arrival and restarts
 * a scale pulse on this transform. Requests made while the GameObject is inactive are queued,
 * replayed in OnEnable and cleared in OnDisable. MainCamera and UICamera must be assigned before
 * any animation runs, and Initialize must have set up the pool.
 */
using System.Collections;
using BoardKings.GUI.ResourceChangeIndicator;
using ResourceChangeIndicator = BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.Utils;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Effects
{
    public class ResourcesAnimationView : strange.extensions.mediation.impl.View
    {
        #region cached effect data

        /// <summary>
        /// Holds one request made while inactive, so that it can be replayed on enable.
        /// </summary>
        private class CachedEffectData
        {
            public long Amount;
            public Vector3 Position;
        };

        #endregion

        #region consts

        /// <summary>
        /// Depth in front of MainCamera at which the on-screen destination is placed in world
        /// space.
        /// </summary>
        const float DISTANCE_FROM_CAMERA = 5f;
        /// <summary>
        /// Caps the number of objects per request, so a count of 100 spawns 30.
        /// </summary>
        const int MAX_ANIMATED_OBJECTS_COUNT = 30;
        /// <summary>
        /// Extra depth for a second point on the same screen ray, which is used only to orient the
        /// objects.
        /// </summary>
        const float TARGET_POSITION_FORWARD_OFFSET = 1f;

        #endregion

        #region properties

        public Camera MainCamera { get; set; }
        public Camera UICamera { get; set; }

        public ResourceChangeIndicator.ResourceChangeType TargetResource { get { return _targetResource; } }

        #endregion

        #region private serialized variables

        [SerializeField]
        private float _startUpDestinationHeight = 10f;

        [SerializeField] private AnimationResourceControl _animatedPrefab;
        [SerializeField] private ResourceChangeIndicator.ResourceChangeType _targetResource;

        [Header("CURVES")]
        [SerializeField] private AnimationCurve _animCurveXOffset = AnimationCurve.Linear(0f, 0f, 1f, 0f);
        /// <summary>
        /// Remaps linear progress into the start-to-target blend, which also drives the scale
        /// blend.
        /// </summary>
        [SerializeField] AnimationCurve _animCurveAtoBprogressRemap = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        [SerializeField] AnimationCurve _animCurveRotationRemap = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        [SerializeField] AnimationCurve _animCurveBodyLocalRotation = AnimationCurve.Linear(0f, 0f, 1f, 0f);
        /// <summary>
        /// Blends the moving target from the rising point to the destination. The default constant
        /// 1 aims straight at the destination.
        /// </summary>
        [SerializeField] AnimationCurve _animCurveDirectionUpToTarget = AnimationCurve.Linear(0f, 1f, 1f, 1f);

        [Header("DURATION")]
        [Range(0f, 20f)]
        [SerializeField] private float _animationDuration = 3f;

        [Header("MOVE")]
        [SerializeField, Range(0, 10)] private float _maxMotionRadius = 1f;
        [SerializeField, Range(0f, 1f)] private float _randomnessMotionRadius = 1f;
        /// <summary>
        /// Shortens each duration by a random fraction up to this value. For example, 3 s with 0.5
        /// gives between 1.5 and 3 s.
        /// </summary>
        [SerializeField, Range(0f, 1f)] private float _randomnessDuration = 0;
        /// <summary>
        /// At zero all objects spawn in one frame. Otherwise this is the longest random wait
        /// between spawns.
        /// </summary>
        [SerializeField, Range(0f, 1f)] private float _startDelay = 0;

        [Header("SCALE")]
        [SerializeField] [Range(1f, 10f)] private float _scaleStart = 3;
        [SerializeField] [Range(0.1f, 3f)] private float _scaleEnd = 1;

        [Header("ROTATION")]
        [SerializeField] [Range(0, 360)] private float _startAngleOffset = 0f;
        /// <summary>
        /// The end yaw is the start yaw plus this angle, minus a random value up to this angle
        /// times _rotationTargetRandomnes. With 60 and 1 the end yaw lands between 0 and 60 degrees
        /// past the start.
        /// </summary>
        [SerializeField] [Range(0, 1440)] private float _rotationTargetAngle = 60f;
        [SerializeField, Range(0, 1)] private float _rotationTargetRandomnes = 1f;
        [SerializeField, Range(0, 360)] private float _startRandomAngle = 360f;

        /// <summary>
        /// Number of full turns of the body over the flight, where 1 equals 360 degrees.
        /// </summary>
        [SerializeField, Range(0, 5)] private float _localRotationInRounds = 1f;
        /// <summary>
        /// Weight applied to the look-at rotation, from none at 0 to full at 1.
        /// </summary>
        [SerializeField, Range(0, 1)] private float _lookAtTargetRotation = 1f;

        [Header("UI DESTINATION")]
        [SerializeField] AnimationCurve _animCurveDestinationUIAnimation = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        [SerializeField] private float _animationUIDuration = .6f;
        /// <summary>
        /// Peak extra scale of the pulse. A curve value of 1 with 0.8 scales the transform to 1.8.
        /// </summary>
        [SerializeField] private float _animationUIMultiplyer = .8f;

        /// <summary>
        /// Number of instances preloaded into the pool.
        /// </summary>
        [SerializeField] private int _poolingCount = 20;
        #endregion

        #region private variables

        private FastPool _animationResourcesPool;

        private Transform _destinationUITarget;

        /// <summary>
        /// Start point read by InitPrefab at each spawn, so it holds the position from the latest
        /// StartAnimate call.
        /// </summary>
        private Vector3 _startWorldPoint = Vector3.zero;

        private Coroutine _animatingCoroutine;
        private Coroutine _animatingUICoroutine;

        private readonly System.Collections.Generic.List<CachedEffectData> _cachedEffects = new System.Collections.Generic.List<CachedEffectData>();

        #endregion

        #region inherited

        [PostConstruct]
        public void Initialize()
        {
            _animationResourcesPool = FastPoolManager.GetPool(_animatedPrefab, true);
            _animationResourcesPool.WarmOnLoad = true;
            _animationResourcesPool.ParentOnCache = true;
            _animationResourcesPool.PreloadCount = _poolingCount;
            _animationResourcesPool.Init(FastPoolManager.Instance.transform);
        }

        #endregion

        #region meta

        protected override void OnEnable()
        {
            base.OnEnable();
            // Replays the requests that were queued while inactive.
            PlayCachedEffects();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Discards anything still queued, so only requests made during the next inactive
            // period are replayed.
            ClearCachedEffects();
        }

        #endregion

        #region public

        public void StartAnimate(long count, Vector3 worldPosition)
        {
            // Coroutines cannot start on an inactive GameObject, so the request is queued instead.
            // The cap is applied when the request is replayed.
            if (!gameObject.activeInHierarchy)
            {
                CacheEffect(count, worldPosition);
                return;
            }
            
            count = (long)Mathf.Min(count, MAX_ANIMATED_OBJECTS_COUNT);

            _startWorldPoint = worldPosition;
            if (_startDelay == 0)
            {
                StartAnimatingObjectsAtOneFrame(count);
            }
            else
            {
                // A new delayed request stops the previous spawning coroutine, while objects
                // already in flight keep animating.
                if (_animatingCoroutine != null)
                {
                    StopCoroutine(_animatingCoroutine);
                }
                _animatingCoroutine = StartCoroutine(StartAnimatingObjectsWithDelay(count));
            }
        }

        private void StartAnimatingObjectsAtOneFrame(long count)
        {
            // Each object gets its own coroutine, and all of them start in this frame.
            for (int i = 0; i < count; i++)
            {
                AnimationResourceControl newCoin = InitPrefab();
                StartCoroutine(AnimateObject(newCoin));
            }
        }

        private IEnumerator StartAnimatingObjectsWithDelay(long count)
        {
            int coins = 0;
            while (coins < count)
            {
                AnimationResourceControl newCoin = InitPrefab();
                StartCoroutine(AnimateObject(newCoin));
                coins++;
                // Waits a random time up to _startDelay after every spawn, including the last.
                yield return new WaitForSeconds(Random.Range(0f, _startDelay));
            }
        }

        #endregion

        private AnimationResourceControl InitPrefab()
        {
            return _animationResourcesPool.FastInstantiate<AnimationResourceControl>(worldPosition: _startWorldPoint);
        }

        IEnumerator AnimateObject(AnimationResourceControl animatedPrefab)
        {
            float localTime = 0;
            // Hides every body variant and then shows one random variant, so each object displays
            // a single body.
            foreach (var bodyPart in animatedPrefab.ObjectBodies)
            {
                GameObjectUtils.SafeSetActive(bodyPart.gameObject, false);
            }

            Transform xOffSetTransform = animatedPrefab.XOffSet;
            Transform randomBody = animatedPrefab.ObjectBodies.GetRandom();
            GameObjectUtils.SafeSetActive(randomBody.gameObject, true);
            Vector3 startPoint = animatedPrefab.transform.position;
            
            // The destination depth is DISTANCE_FROM_CAMERA. The pinpoint lies one unit deeper on
            // the same screen ray and is computed once.
            Vector3 destinationPoint = CalculateDestinationPoint(0);
            Vector3 destinationPinpoint = CalculateDestinationPoint(TARGET_POSITION_FORWARD_OFFSET);
            // A Lerp factor of 0 returns its first argument, so this point is
            // _startUpDestinationHeight straight above the start.
            Vector3 VerticalUpPoint = Vector3.Lerp(startPoint + Vector3.up * _startUpDestinationHeight, destinationPoint, 0);

            float motionRadiusXOffset = _maxMotionRadius - Random.Range(0f, _maxMotionRadius * _randomnessMotionRadius);
            float animationDuration = _animationDuration - Random.Range(0f, _animationDuration * _randomnessDuration);

            float bodyRotationStartAngle = Random.Range(0, _startRandomAngle) + _startAngleOffset;
            // For example, a start of 100 with a target angle of 60 and randomness of 1 gives an
            // end yaw between 100 and 160.
            float bodyRotationTargetAngle = bodyRotationStartAngle + _rotationTargetAngle - Random.Range(0, _rotationTargetAngle * _rotationTargetRandomnes);

            xOffSetTransform.localEulerAngles = Vector3.up * bodyRotationStartAngle;


            float t;
            float motionProgressLinear;
            float motionProgressAtoB;
            float rotationProgress;
            float localRotationProgress;
            float directionUpToTargetProgress;

            while (localTime < animationDuration)
            {
                // Recomputed every frame so that objects follow the destination if the cameras or
                // this view move.
                destinationPoint = CalculateDestinationPoint(0);

                motionProgressLinear = localTime / animationDuration;
                t = _animCurveXOffset.Evaluate(motionProgressLinear);
                motionProgressAtoB = _animCurveAtoBprogressRemap.Evaluate(motionProgressLinear);
                rotationProgress = _animCurveRotationRemap.Evaluate(motionProgressLinear);
                localRotationProgress = _animCurveBodyLocalRotation.Evaluate(motionProgressLinear);
                directionUpToTargetProgress = _animCurveDirectionUpToTarget.Evaluate(motionProgressLinear);

                // Offsets the visible body sideways relative to the flight path.
                xOffSetTransform.localPosition = Vector3.right * (motionRadiusXOffset * t);

                randomBody.localScale = Vector3.Lerp(Vector3.one * _scaleStart, Vector3.one * _scaleEnd, motionProgressAtoB);
                randomBody.localEulerAngles = Vector3.Lerp(Vector3.zero, new Vector3(0, 360 * _localRotationInRounds, 0), localRotationProgress);

                Vector3 changingTarget = Vector3.Lerp(VerticalUpPoint, destinationPoint, directionUpToTargetProgress);
                // The moving target slides from the rising point to the destination, and the
                // object moves from its start toward that target by the remapped progress.
                animatedPrefab.transform.position = Vector3.Lerp(startPoint, changingTarget, motionProgressAtoB);
                // The direction runs from the deeper pinpoint back to the destination, which is
                // along the screen ray toward MainCamera.
                Quaternion lookRotation = Quaternion.LookRotation(destinationPoint - destinationPinpoint, Vector3.up);
                animatedPrefab.transform.rotation = Quaternion.Lerp(Quaternion.Euler(Vector3.up), lookRotation, directionUpToTargetProgress * _lookAtTargetRotation);

                xOffSetTransform.localEulerAngles = Vector3.Lerp(Vector3.up * bodyRotationStartAngle, Vector3.up * bodyRotationTargetAngle, rotationProgress);
                // If the randomised duration is zero the loop never runs, and the object returns
                // to the pool at once.
                localTime += Time.deltaTime;

                yield return null;
            }

            DestroyPrefab(animatedPrefab.gameObject);
            // Every arrival restarts the pulse, so a burst of arrivals keeps resetting it to its
            // start.
            StartAnimateDestinationUIObject();
        }

        void DestroyPrefab(GameObject obj)
        {
            _animationResourcesPool.FastDestroy(obj);
        }

        private Vector3 CalculateDestinationPoint(float _forwardOffset)
        {
            var destinationPosition = CalculatePositionInUICameraSpace();
            // Places the UI point at a fixed depth from MainCamera so that flying objects reach a
            // world position in front of that camera.
            return MainCamera.ScreenToWorldPoint(new Vector3(destinationPosition.x, destinationPosition.y, DISTANCE_FROM_CAMERA + _forwardOffset));
        }

        private Vector3 CalculatePositionInUICameraSpace()
        {
            // Only x and y of the result are used. The depth is replaced in
            // CalculateDestinationPoint.
            var pos = UICamera.WorldToScreenPoint(transform.position);
            return pos;
        }

        private IEnumerator AnimateDestinationUIObject()
        {
            float localTime = 0;
            while (localTime < _animationUIDuration)
            {
                float progressLinear = localTime / _animationUIDuration;
                float progressUiAnimation = _animCurveDestinationUIAnimation.Evaluate(progressLinear);
                // Scale follows 1 plus the curve value times the multiplier, so the default linear
                // curve grows from 1 toward 1.8.
                _destinationUITarget.localScale = Vector3.one * (1f + progressUiAnimation * _animationUIMultiplyer);
                localTime += Time.deltaTime;

                yield return null;
            }

            // The last frame can stop short of the curve's end, so the scale is reset to exactly
            // 1.
            _destinationUITarget.localScale = Vector3.one;
        }

        private void StartAnimateDestinationUIObject()
        {
            _destinationUITarget = transform;
            // Stops the previous pulse so that only one coroutine writes the scale at a time.
            if (_animatingUICoroutine != null)
            {
                StopCoroutine(_animatingUICoroutine);
            }
            _animatingUICoroutine = StartCoroutine(AnimateDestinationUIObject());
        }

        private void CacheEffect(long count, Vector3 worldPosition)
        {
            _cachedEffects.Add(new CachedEffectData {Amount = count, Position = worldPosition});
        }

        private void PlayCachedEffects()
        {
            foreach (var cachedEffect in _cachedEffects)
            {
                // The object is active during OnEnable, so these requests animate and are not
                // queued again.
                StartAnimate(cachedEffect.Amount, cachedEffect.Position);
            }

            ClearCachedEffects();
        }

        private void ClearCachedEffects()
        {
            _cachedEffects.Clear();
        }
    }
}
