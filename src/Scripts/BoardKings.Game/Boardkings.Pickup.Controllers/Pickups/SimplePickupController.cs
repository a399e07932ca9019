/*
 * Spawns a pooled pickup model for a purchase item type and animates it. InitializePickup finds
 * the first matching settings entry and its pool, then creates the item at zero scale with a
 * random starting rotation. Show scales the item up, starts a looping spin, and starts a hover
 * that begins after the show animation ends. Hide shrinks the item, and once the sequence
 * completes it kills the looping tweens and returns the item to the pool. Show and Hide do nothing
 * until an item has been created. While the item hovers, the shadow's scale follows its height.
 */
using System;
using System.Collections;
using System.Linq;
using BoardKings.Economy;
using BoardKings.Effects;
using BoardKings.Utils;
using DG.Tweening;
using MideRel.Extensions;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BoardKings.Pickup
{
    public class SimplePickupController : MonoBehaviour
    {
        /// <summary>
        /// Height above _minHeight is divided by this to shrink the shadow; 0.45 above the minimum
        /// gives 1 - 0.45 / 0.9 = 0.5, so half of ShadowSize.
        /// </summary>
        private const float HOVER_HEIGHT_TO_SHADOW_SCALE_CORRELATION = 0.9f;
        
        [SerializeField] private float _showDuration;
        [SerializeField] private float _hideDuration;

        [SerializeField] private Transform _shadow;
        
        [SerializeField] private PickupSettings[] _pickupsSettings;
        [SerializeField] private PickupRotations[] _pickupStartingRotations;
        
        [SerializeField] private AnimationCurve _scaleCurve;
        [SerializeField] private AnimationCurve _rotationCurve;
        [SerializeField] private AnimationCurve _hoverCurve;

        [SerializeField] private float _minHeight;
        [SerializeField] private float _maxHeight;
        [SerializeField] private float _hoverDuration;

        [SerializeField] private float _idleRotationDuration;
        
        private Transform _transform;
        
        private PickupSettings _currentItemSettings;
        private FastPool _currentPool;
        private Transform _currentItem;
        private Tweener _hoverTween;
        private Tweener _rotationTween;
        private Tweener _shadowTween;
        /// <summary>
        /// Null when no starting rotations are configured, and then Show and Hide skip their
        /// rotation tweens.
        /// </summary>
        private PickupRotations? _pickupRotation;

        public void Awake()
        {
            _transform = transform;
            // The shadow stays hidden until an item whose settings have ShowShadow is initialized.
            _shadow.gameObject.SafeSetActive(false);
        }

        /// <summary>
        /// Returns without creating an item if there are no settings, no entry for the type, or no
        /// pool for that prefab. Otherwise it moves this transform to the position and builds the
        /// item.
        /// </summary>
        public void InitializePickup(PurchaseItemType itemType, Vector3 position, bool randomHeight = false)
        {
            if (_pickupsSettings.IsNullOrEmpty())
            {
                return;
            }
            
            PickupSettings settings = _pickupsSettings.FirstOrDefault(setting => setting.PickupType == itemType);

            if (settings == null)
            {
                return;
            }

            _currentPool = FastPoolManager.GetPool(settings.Prefab, true);

            if (_currentPool == null)
            {
                return;
            }

            _currentItemSettings = settings;
            _shadow.gameObject.SafeSetActive(_currentItemSettings.ShowShadow);
            _transform.position = position;
            CreateItem(randomHeight);
        }

        public void Show()
        {
            if (_currentItem == null || _currentItemSettings == null)
            {
                return;
            }

            var targetScale = _currentItemSettings.Scale;

            // Grows from the zero scale set in CreateItem up to the configured Scale.
            _currentItem.DOScale(targetScale, _showDuration)
                .SetEase(_scaleCurve);
            if (_currentItemSettings.ShowShadow)
            {
                _shadow.DOScale(_currentItemSettings.ShadowSize, _showDuration)
                    .SetEase(_scaleCurve);
            }

            if (_pickupRotation.HasValue)
            {
                // Spins toward the end rotation plus the item's base Rotation and restarts
                // forever. FastBeyond360 lets the rotation pass full turns.
                _rotationTween = _currentItem.DOLocalRotate(_pickupRotation.Value.EndRotation + _currentItemSettings.Rotation, _idleRotationDuration, RotateMode.FastBeyond360)
                    .SetEase(_rotationCurve)
                    .SetLoops(-1, LoopType.Restart);
            }

            // The hover coroutine waits _showDuration first, so it starts once the scale-up has
            // finished.
            StartCoroutine(StartIdleAnimation());
        }

        public void Hide()
        {
            if (_currentItem == null || _currentItemSettings == null)
            {
                return;
            }

            // Stops a pending hover coroutine so it cannot start new looping tweens after hiding
            // has begun.
            StopAllCoroutines();

            Tweener scaleTween = _currentItem.DOScale(Vector3.zero, _hideDuration)
                .SetEase(_scaleCurve);
            
            if (_currentItemSettings.ShowShadow)
            {
                _shadow.DOScale(Vector3.zero, _hideDuration)
                    .SetEase(_scaleCurve);
            }

            // Scale-down and the optional rotation back to the starting angle both start at time
            // 0. The completion callback runs only after the longer of the two finishes.
            Sequence sequence = DOTween.Sequence();
            sequence.Insert(0f, scaleTween);
            
            if (_pickupRotation.HasValue)
            {
                Tweener rotationTween = _currentItem.DOLocalRotate(_pickupRotation.Value.StartingRotation + _currentItemSettings.Rotation, _hideDuration, RotateMode.FastBeyond360)
                    .SetEase(_rotationCurve);
                sequence.Insert(0f, rotationTween);
            }

            sequence.onComplete += () =>
            {
                _hoverTween.Kill(false);

                if (_rotationTween != null)
                {
                    _rotationTween.Kill(false);
                }
                
                if (_shadowTween != null)
                {
                    _shadowTween.Kill(false);
                }
                
                // The item goes back to its pool instead of being destroyed.
                _currentPool.FastDestroy(_currentItem);
                _hoverTween = null;
                _rotationTween = null;
            };
        }

        /// <summary>
        /// Instantiates from the current pool under this transform. It resets each body's scale and
        /// sets the layer to 0 on each body and its direct children only. The item starts at zero
        /// scale, at a random height between min and max or at min. If starting rotations exist,
        /// one is picked at random.
        /// </summary>
        private void CreateItem(bool randomHeight = false)
        {
            var animationResourceControl = _currentPool.FastInstantiate<AnimationResourceControl>(_transform);
            animationResourceControl.ObjectBodies.ForEach(objectBody =>
            {
                objectBody.localScale = Vector3.one;
                objectBody.gameObject.layer = 0;
                foreach (Transform child in objectBody)
                {
                    child.gameObject.layer = 0;
                }
            });

            _currentItem = animationResourceControl.transform;
            _shadow.localScale = Vector3.zero;
            _currentItem.localScale = Vector3.zero;
            _currentItem.localPosition = new Vector3(0f, randomHeight ? UnityEngine.Random.Range(_minHeight, _maxHeight) : _minHeight);
            _pickupRotation = null;
            
            if (_pickupStartingRotations.IsNullOrEmpty())
            {
                return;
            }
            
            
            // The integer Random.Range excludes its upper bound, so any index from 0 to Length - 1
            // can be chosen.
            PickupRotations pickupRotations = _pickupStartingRotations[UnityEngine.Random.Range(0, _pickupStartingRotations.Length)];
            // Sets the world rotation to the chosen start angle plus the item's base Rotation.
            _currentItem.eulerAngles = pickupRotations.StartingRotation + _currentItemSettings.Rotation;
            _pickupRotation = pickupRotations;
        }

        /// <summary>
        /// Raises the item to _maxHeight, skipping ahead along the hover timeline in proportion to
        /// its current height. It then loops the item between max and min with a yoyo, and the
        /// shadow tween loops with it.
        /// </summary>
        private IEnumerator StartIdleAnimation()
        {
            yield return new WaitForSeconds(_showDuration);
            // Example: a height of 0.5 with _maxHeight 1 and _hoverDuration 2 starts progress at
            // 1, so the climb takes about one second.
            float progressMade = _currentItem.localPosition.y / _maxHeight * _hoverDuration;
            var currentPosition = _currentItem.localPosition;
            var topMostPosition = new Vector3(currentPosition.x, _maxHeight, currentPosition.z);

            while (progressMade < _hoverDuration)
            {
                progressMade += Time.deltaTime;
                
                _currentItem.localPosition = Vector3.Lerp(currentPosition, topMostPosition, _hoverCurve.Evaluate(progressMade / _hoverDuration));
                // The shadow shrinks as the item rises above _minHeight, using the
                // height-to-shadow constant.
                _shadow.localScale = _currentItemSettings.ShadowSize * (1f - (_currentItem.localPosition.y - _minHeight) / HOVER_HEIGHT_TO_SHADOW_SCALE_CORRELATION);
                
                yield return null;
            }

            // Snaps to the exact top, because the last frame can overshoot or stop short.
            _currentItem.localPosition = topMostPosition;

            // Loops between the top and _minHeight forever; it is killed only in Hide's completion
            // callback.
            _hoverTween = _currentItem.DOLocalMoveY(_minHeight, _hoverDuration)
                .SetEase(_hoverCurve)
                .SetLoops(-1, LoopType.Yoyo);
            
            if (_currentItemSettings.ShowShadow)
            {
                var targetScale = _currentItemSettings.ShadowSize;
                // The shadow scales toward ShadowSize and back, in step with the hover loop.
                _shadowTween = _shadow.DOScale(targetScale, _hoverDuration)
                    .SetEase(_hoverCurve)
                    .SetLoops(-1, LoopType.Yoyo);
            }
        }
    }
}
