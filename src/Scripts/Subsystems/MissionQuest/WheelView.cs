/*
 * Builds and spins a prize wheel made of slice objects under one parent, and drives its rotation
 * with DOTween. InitializeWheel must run first: it clears old slices, clones the slice prefab and
 * sets the slice count. GenerateWheel or SetupWheel then lays out one slice per slot and fills in
 * each slice's view. StartWheel plays a short wind-up that chains into an endless spin while blur
 * images fade in. PlayStopAnimation kills those tweens, turns the wheel onto a target slice, fades
 * the blur out and resolves its promise when the wheel halts.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.MissonQuest;
using BoardKings.Platformer;
using BoardKings.Utils;
using DG.Tweening;
using MideRel.Extensions;
using Pathfinding.Util;
using RSG;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace BoardKings.GUI.MissionQuest
{
    /// <summary>
    /// ExecuteInEditMode makes Awake run in the editor as well, so the blur images are also reset
    /// to transparent there.
    /// </summary>
    [ExecuteInEditMode]
    public class WheelView : MonoBehaviour
    {
        /// <summary>
        /// Settings for one blur fade: the alpha the blur images tween to, the length of the tween
        /// in seconds, and its ease. One instance is used for the fade-in during the spin and one
        /// for the fade-out on stop.
        /// </summary>
        [System.Serializable]
        public class FadeConfiguration
        {
            public float targetAlpha;
            public float duration = 1f;
            public Ease ease = Ease.OutCubic;
        }

        /// <summary>
        /// Slices are named by index so that GetSliceForID can find existing children by name and
        /// reuse them.
        /// </summary>
        private const string SLICE_NAME_FORMAT = "Slice_{0}";

        /// <summary>
        /// Degrees the wind-up tween adds to the current angle before the endless spin takes over.
        /// </summary>
        private const float START_ROTATION_OFFSET = 25f;
        private const float DEFAULT_WHEEL_CYCLE_DURATION = 0.5f;
        /// <summary>
        /// Defaults for the speed multipliers. For example, 0.5 s per cycle times 2 gives a
        /// 1-second wind-up.
        /// </summary>
        private const int WHEEL_START_SPEED_FACTOR = 2;
        private const int WHEEL_STOPING_SPEED_FACTOR = 3;

        [SerializeField]
        private RectTransform _sliceParent;
        
        [SerializeField]
        private AnimationCurve _startCurve;

        [SerializeField]
        private Ease[] _endEasingOptions;

        [Header("Blur effect")]
        [SerializeField]
        private FadeConfiguration _fadeInConfig;
        [SerializeField]
        private FadeConfiguration _fadeOutConfig;
        [SerializeField]
        private Image[] _blurImages;

        [Header("Speed configurations")]
        [SerializeField]
        [Tooltip("how long for a full cycle to complete")]
        private float _wheelCycleDuration = DEFAULT_WHEEL_CYCLE_DURATION;
        [SerializeField]
        [Tooltip("how much to speed up stopping sequence")]
        private float _wheelStartFactor = WHEEL_START_SPEED_FACTOR;
        [SerializeField]
        [Tooltip("how much to speed up stopping sequence")]
        private float _wheelStopFactor = WHEEL_STOPING_SPEED_FACTOR;

        /// <summary>
        /// Clone of the definition's slice prefab, parented under _sliceParent; SetupWheel keeps it
        /// inactive and GetSliceForID uses it as the template for new slices.
        /// </summary>
        private GameObject _slicePrefab;
        private Sequence _blurInAnimationSequence;
        private Sequence _blurOutAnimationSequence;
        private Tweener _startTweener;
        private Tweener _loopTweener;
        private Tweener _stopTweener;


        /// <summary>
        /// Last requested stop slice, kept so StopWheelImmediatly can stop on the same slice;
        /// DestroyWheel resets it to 0.
        /// </summary>
        private int _targetSliceID;

        private List<WheelSlice> _wheelSlices = new List<WheelSlice>();
        /// <summary>
        /// Index-to-slice cache, replaced with an empty map on every SetupWheel.
        /// </summary>
        private Dictionary<int, WheelSlice> _slicesByIdMap = new Dictionary<int, WheelSlice>();

        public byte NumberOfSlices
        {
            get;
            set;
        }

        /// <summary>
        /// Angle of one slice in degrees, e.g. 45 for 8 slices; with NumberOfSlices at 0 the float
        /// division gives infinity.
        /// </summary>
        private float RotationBase
        {
            get
            {
                return 360f / NumberOfSlices;
            }
        }

        /// <summary>
        /// Half a slice angle, used to offset every slice by half a slot.
        /// </summary>
        private float RotationDiff
        {
            get
            {
                return RotationBase / 2f;
            }
        }

        /// <summary>
        /// Requires InitializeWheel to have run, since the prefab clone is null before that and
        /// after DestroyWheel.
        /// </summary>
        public WheelSlice PrefabSlice
        {
            get
            {
                return _slicePrefab.GetComponent<WheelSlice>();
            }
        }

        public PlatformerBundle PlatformerBundle
        {
            get;
            set;
        }

        /// <summary>
        /// The order matters. DestroyWheel clears the old slices and the cached target before the
        /// new prefab clone is made, and NumberOfSlices must be set before any layout or stop math,
        /// which divides by it.
        /// </summary>
        public void InitializeWheel(PlatformerWheelDefinitions bundle)
        {
            DestroyWheel();
            _slicePrefab = Instantiate(bundle.SlicePrefab, _sliceParent.transform);
            NumberOfSlices = bundle.WheelSlotNumber;
        }

        /// <summary>
        /// Boss wheels pass false to GetRandomWheel and get non-coin slots; regular wheels get coin
        /// slots only, one per NumberOfSlices.
        /// </summary>
        public void GenerateWheel(bool isBoss = false)
        {
            MissionWheelConfig cfg = GetRandomWheel(NumberOfSlices, !isBoss);
            SetupWheel(cfg);
        }

        private MissionWheelConfig GetRandomWheel(int wheelSize, bool isRegular = true)
        {
            var slots = new List<WheelSlot>();
            for (int i = 0; i < wheelSize; ++i)
            {
                WheelSlot	slot = GetRandomSlot(isRegular);
                slots.Add(slot);
            }
            return new MissionWheelConfig
            {
                WheelSlots = slots.ToArray()
            };
        }

        /// <summary>
        /// Regular slots are coins worth 1 to 25, because the int overload of Random.Range excludes
        /// its upper bound. Otherwise the type comes from BKEnumUTils with Coins passed in, and the
        /// value is 6 for DoubleFireBall or the type's integer value for any other type.
        /// </summary>
        private WheelSlot GetRandomSlot(bool isRegular)
        {
            var type = isRegular ? WheelSlotType.Coins : BKEnumUTils.GetRandomEnumValue<WheelSlotType>(WheelSlotType.Coins);
            var value = isRegular ? Random.Range(1, 26) : (type == WheelSlotType.DoubleFireBall ? 6 : (int)type);
            return new WheelSlot
            {
                Value = value,
                Type = type
            };
        }

        /// <summary>
        /// Starts every blur image fully transparent, keeping its RGB, so the first spin's fade-in
        /// is visible.
        /// </summary>
        private void Awake()
        {
            foreach (var image in _blurImages) {
                var startColor = image.color;
                startColor.a = 0;
                image.color = startColor;
            }
        }

        /// <summary>
        /// Lays out one slice per slot and rotates each into place. It hands each slice the
        /// bundle's wheel definitions, then updates each view with its slot, its index and whether
        /// it holds the top value. PlatformerBundle must be set before this runs.
        /// </summary>
        public void SetupWheel(MissionWheelConfig wheelConfig)
        {
            Vector2 startPosition = Vector2.zero;
            GameObjectUtils.SafeSetActive(_slicePrefab, false);

            // Includes inactive children, so slices hidden earlier can still be found by name and
            // reused.
            _wheelSlices = _sliceParent.GetComponentsInChildren<WheelSlice>(true).ToList();
            
            _slicesByIdMap = new Dictionary<int, WheelSlice>();
            var orderedSlots = new List<WheelSlot>();
            var orderedSlices = new List<WheelSlice>();
            for (int i = 0; i < wheelConfig.WheelSlots.Length; ++i) {
                WheelSlot currentSlot = wheelConfig.WheelSlots[i];
                WheelSlice slice = GetSliceForID(i);
				
                // Slice i sits at -(RotationDiff + i * RotationBase) degrees. With 8 slices, slice
                // 0 is at -22.5 and slice 1 at -67.5, going clockwise.
                Quaternion rotation = Quaternion.Euler(0, 0, -RotationDiff - i * RotationBase);
                
                var sliceRect = slice.transform as RectTransform;
                if (sliceRect != null) {
                    sliceRect.anchoredPosition = startPosition;
                    sliceRect.localRotation    = rotation;
                }
                slice.SetSlideParameters(PlatformerBundle.WheelDefinitions);
                
                orderedSlots.Add(currentSlot);
                orderedSlices.Add(slice);
            }
                
            // Max throws on a config with no slots. Every slot that ties for the highest value is
            // flagged, not only the first.
            var highestSlotValue = wheelConfig.WheelSlots.Max(slot => slot.Value);

            for (int i = 0; i < orderedSlots.Count; ++i)
            {
                var isHigherSlot = orderedSlots[i].Value == highestSlotValue;
                orderedSlices[i].UpdateView(orderedSlots[i], i, isHigherSlot);
            }

        }

        /// <summary>
        /// Kills any running fades and rotations first, so tweens from an earlier spin or stop
        /// cannot fight over the transform. The wind-up then turns the wheel a further 25 degrees
        /// over _wheelCycleDuration * _wheelStartFactor seconds along _startCurve, and its
        /// completion starts PlayLoopAnimation.
        /// </summary>
        public void StartWheel()
        {
            KillSequence(_blurOutAnimationSequence, _blurInAnimationSequence);
            KillTweener(_stopTweener, _loopTweener, _startTweener);
			
            var addedRotation = START_ROTATION_OFFSET + transform.localEulerAngles.z;
            var endPosition = new Vector3(0, 0, addedRotation);
            _startTweener = transform
                .DOLocalRotate(endPosition, _wheelCycleDuration * _wheelStartFactor, RotateMode.FastBeyond360)
                .SetEase(_startCurve)
                .OnComplete(PlayLoopAnimation);
			_startTweener.Play();
        }

        /// <summary>
        /// Stops on the last requested slice on the fast path, at 0.3 of the normal duration.
        /// </summary>
        public IPromise StopWheelImmediatly()
        {
            return PlayStopAnimation(_targetSliceID, true);
        }

        /// <summary>
        /// Returns a promise that resolves when the stop rotation completes.
        /// </summary>
        public IPromise PlayStopAnimation(int sliceId, bool immediatly = false)
        {
            Promise promise = new Promise();

            _targetSliceID = sliceId;
            KillSequence(_blurOutAnimationSequence, _blurInAnimationSequence);
            KillTweener(_loopTweener, _startTweener, _stopTweener);

            var startRotation = transform.localRotation.eulerAngles.z;
            // NumberOfSlices * RotationBase is 360, so this angle equals sliceId * RotationBase
            // modulo 360, which brings slice sliceId to where slice 0 sits at zero rotation. With
            // 8 slices, slice 2 gives -360 - 45 * 6 = -630, the same as 90.
            var stopRotation = -360f - RotationBase * (NumberOfSlices - _targetSliceID);
            var rotationDiff = startRotation - stopRotation;
            var speedResolver = immediatly ? 0.3f : 1f;
            // The duration scales with the distance turned. From 100 degrees to -630 is 730
            // degrees, so with the defaults it takes 730 * (3 * 0.5) / 360, about 3.04 s, or about
            // 0.91 s when immediate.
            var distanceTime = Mathf.Abs(rotationDiff * (_wheelStopFactor * _wheelCycleDuration) / 360f) * speedResolver;

            // The rotation is added to the current angle (LocalAxisAdd), so the wheel lands
            // exactly on stopRotation. Because eulerAngles gives a start from 0 to 360, for a
            // sliceId below NumberOfSlices the turn is always negative, the same direction as the
            // spin loop.
            var targetPosition = new Vector3(0, 0, stopRotation - startRotation);
            
            // A random ease from the configured options varies how the wheel slows; Linear is the
            // fallback.
            var easeId = _endEasingOptions.IsNullOrEmpty() ? Ease.Linear : _endEasingOptions[Random.Range(0, _endEasingOptions.Length)];

            _stopTweener = transform
                .DOLocalRotate(targetPosition, distanceTime, RotateMode.LocalAxisAdd)
                .SetLoops(1, LoopType.Incremental)
                .SetEase(easeId)
                .OnComplete(promise.Resolve);

            _stopTweener.Play();
            
            // The blur fades out alongside the stop, shortened by the same factor when immediate.
            _blurOutAnimationSequence = DOTween.Sequence();
            foreach (var image in _blurImages) {
                _blurOutAnimationSequence.Insert(0, image.DOFade(_fadeOutConfig.targetAlpha, _fadeOutConfig.duration * speedResolver).SetEase(_fadeOutConfig.ease));
            }
            _blurOutAnimationSequence.Restart(true, -1);
            return promise;
        }

        /// <summary>
        /// Runs when the wind-up completes. It spins the wheel one full turn backwards every
        /// _wheelCycleDuration seconds, linearly and repeating until killed, while the blur images
        /// fade in.
        /// </summary>
        private void PlayLoopAnimation()
        {
            KillSequence(_blurOutAnimationSequence, _blurInAnimationSequence);
            KillTweener(_startTweener, _loopTweener);
			
            // The end angle is relative to where the wind-up left the wheel, so the loop starts
            // without a jump.
            var endValue = new Vector3(0, 0, -360 + transform.localEulerAngles.z);
            _loopTweener = transform.DOLocalRotate(endValue, _wheelCycleDuration, RotateMode.FastBeyond360)
                .SetEase(Ease.Linear)
                .SetLoops(-1);
           
            _blurInAnimationSequence = DOTween.Sequence();
            foreach (var image in _blurImages) {
                _blurInAnimationSequence.Insert(0, image.DOFade(_fadeInConfig.targetAlpha, _fadeInConfig.duration).SetEase(_fadeInConfig.ease));
            }
            _blurInAnimationSequence.Restart(true, -1);
        }

        /// <summary>
        /// Kills each non-null tweener, last argument first; null entries for tweens never started
        /// are skipped.
        /// </summary>
        private void KillTweener(params Tweener[] list)
        {
            for (var i = list.Length - 1; i > -1; i--)
            {
                Tweener media = list[i];
                media?.Kill();
            }
        }

        private void KillSequence(params Sequence[] list)
        {
            for (int i = list.Length - 1; i > -1; i--)
            {
                Sequence media = list[i];
                media?.Kill();
            }
        }


        /// <summary>
        /// Looks first in the per-setup cache, then among existing children by name. It only
        /// instantiates a new slice from the hidden prefab clone when neither has one. A slice
        /// found by name is not added to the cache. Activation happens on every cache miss.
        /// </summary>
        private WheelSlice GetSliceForID(int id) 
		{
			string sliceName = string.Format(SLICE_NAME_FORMAT, id);

            WheelSlice wheelSlice;
            if (!_slicesByIdMap.TryGetValue(id, out wheelSlice))
            {
                wheelSlice = _wheelSlices.FirstOrDefault(item => item.gameObject.name == sliceName);
                if (wheelSlice == null)
				{
                    // New slices are named by index and tracked, so later setups find them by
                    // name.
                    wheelSlice = Instantiate(_slicePrefab, _sliceParent).GetComponent<WheelSlice>();
                    wheelSlice.gameObject.name = sliceName;
                    _wheelSlices.Add(wheelSlice);
                    _slicesByIdMap.Add(id, wheelSlice);
				}

				wheelSlice.gameObject.SafeSetActive(true);
			}

			return wheelSlice;
		}

        /// <summary>
        /// Clears all slice state ahead of InitializeWheel creating a new prefab clone.
        /// </summary>
        private void DestroyWheel()
        {
            _slicesByIdMap.Clear();
            _targetSliceID = 0;
            foreach (WheelSlice s in _wheelSlices)
            {
                // Destroy only takes effect at the end of the frame, so detaching first keeps the
                // dying slices out of the GetComponentsInChildren search of a SetupWheel in the
                // same frame.
                s.transform.parent = null;
                Destroy(s.gameObject);
            }
            _wheelSlices.ClearFast();
            _slicePrefab = null;
        }
    }
}
