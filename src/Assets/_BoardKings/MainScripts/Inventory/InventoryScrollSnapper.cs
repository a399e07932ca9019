/*
 * Snaps a horizontally scrolled content holder so that one item sits at the content origin. After
 * a drag ends, a coroutine watches the ScrollRect velocity each frame and keeps the content in
 * bounds. Once the velocity falls below _velocitySnapCap it turns inertia off and snaps to the
 * item nearest the snapping centre. Snaps animate anchoredPosition along an easing curve and
 * report the move through three signals: deactivate the old index, item changed, and activate the
 * new index. Initialize must supply the item list before any positioning or snapping.
 */
using System.Collections;
using System.Collections.Generic;
using BoardKings.Utils.Animation;
using MideRel.Utils;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Inventory
{
    public class InventoryScrollSnapper : MonoBehaviour
    {
        [SerializeField] private AnimationCurve _easeInCurve;
        [SerializeField] private RectTransform _contentHolder;
        [SerializeField] private Transform _snappingCenter;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private float _velocitySnapCap;
        [SerializeField] private float _snapRelativeDurationMin;
        [SerializeField] private float _snapRelativeDurationMax;

        /// <summary>
        /// _targetItemIndex is where the running snap goes; _currentIndex takes that value once the
        /// snap has started.
        /// </summary>
        private int _targetItemIndex;
        private float _currentVelocity;
        private int _currentIndex;
        private Coroutine _animationCoroutine;
        private Coroutine _velocityCoroutine;
        private List<InventoryThemeBoxController> _scrollItems;
        /// <summary>
        /// True only while AwaitLowVelocityThreshold runs, so a new drag can cancel it.
        /// </summary>
        private bool _currentlyEvaluatingVelocity;

        public readonly Signal<int> ItemChanged = new Signal<int>();
        public readonly Signal<int> RequestBoxActivate = new Signal<int>();
        public readonly Signal<int> RequestBoxDeActivate = new Signal<int>();

        public Transform SnappingCenter => _snappingCenter;

        public void Initialize(List<InventoryThemeBoxController> scrolledItems)
        {
            _scrollItems = scrolledItems;
        }

        public void SetScrollActiveState(bool isEnabled)
        {
            _scrollRect.enabled = isEnabled;
        }

        public void ApplyContentPositionToIndex(int currentActiveIndex)
        {
            _currentIndex = currentActiveIndex;
            // The coroutine runs on the helper object rather than on this component.
            JBMonoHelper.HelperGameObject.StartCoroutine(DelayedSetContentPosition());
        }

        private IEnumerator DelayedSetContentPosition()
        {
            // Item positions are read only after two frames have ended.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            SetContentPosition(_currentIndex);
        }

        private int GetClosetItemId()
        {
            // Returns the ThemeIndex whose transform is horizontally closest to the snapping
            // centre in world space. The first item only seeds the distance and leaves the result
            // at 0, the first item's index when indices follow list order. On equal distance a
            // later item wins, because only a strictly smaller stored distance skips it.
            float? closetItemDist = null;
            int name = 0;
            foreach (var scrollItem in _scrollItems)
            {
                float dist = Mathf.Abs(_snappingCenter.transform.position.x - scrollItem.transform.position.x);
                if (closetItemDist == null)
                {
                    closetItemDist = dist;
                    continue;
                }
                    
                if (closetItemDist < dist)
                {
                    continue;
                }
                    
                closetItemDist = dist;
                name = scrollItem.ThemeIndex;
            }
            return name;
        }

        private void SetContentPosition(int id)
        {
            _contentHolder.anchoredPosition = GetItemPosition(id);
        }

        private Vector2 GetItemPosition(int id)
        {
            var itemRect = _scrollItems[id].transform.GetComponent<RectTransform>();
            if (itemRect == null)
            {
                return Vector2.zero;
            }
            
            // Content x is the item's anchored x negated, so an item at x = 600 is reached with
            // the content at x = -600; y is kept. An item without a RectTransform gives the zero
            // vector.
            float x = -itemRect.anchoredPosition.x;
            return new Vector2(x, _contentHolder.anchoredPosition.y);
        }

        public void SnapToItemIndex(int itemIndex)
        {
            _targetItemIndex = itemIndex;
            // Snapping to the current index only re-centres, and no signals fire.
            if (_currentIndex != _targetItemIndex)
            {
                RequestBoxDeActivate.Dispatch(_currentIndex);
                ItemChanged.Dispatch(itemIndex);
            }
            ApplySnap();
        }

        public void ForceItemToCenter(int itemIndex)
        {
            _contentHolder.anchoredPosition = GetItemPosition(itemIndex);
        }

        private void ApplySnap()
        {
            var from = _contentHolder.anchoredPosition;
            var to = GetItemPosition(_targetItemIndex);
            // Distance is measured in half screen widths, and Mathf.Lerp clamps it to 0..1.
            // Example: with width 1080, a 270 px move gives 0.5, a duration halfway between min
            // and max; a move of 540 px or more gives max.
            float distance = Mathf.Abs(from.x - to.x) / (Screen.width / 2f);
            float duration =  Mathf.Lerp(_snapRelativeDurationMin, _snapRelativeDurationMax, distance);
            // A snap already in progress is stopped so two animations never write the position at
            // once.
            if(_animationCoroutine != null)
            {
                StopCoroutine(_animationCoroutine);
                _animationCoroutine = null;
            }
            _animationCoroutine = StartCoroutine(BKAnimationUtils.AnimateValue(duration, (val, isDone) =>
            {
                float curveVal = _easeInCurve.Evaluate(val);
                // LerpUnclamped lets curve values outside 0..1 overshoot the target.
                _contentHolder.anchoredPosition = Vector2.LerpUnclamped(from, to, curveVal);
            }));

            // Checked before _currentIndex changes, so activation is requested only for a real
            // change.
            if (_currentIndex != _targetItemIndex)
            {
                RequestBoxActivate.Dispatch(_targetItemIndex);
            }

            _currentIndex = _targetItemIndex;
        }

        private IEnumerator AwaitLowVelocityThreshold()
        {
            _currentlyEvaluatingVelocity = true;
            bool waitForLowVelosity = true;
            while (waitForLowVelosity)
            {
                // Bounds are enforced every frame while the content coasts.
                CheckForBounds();
                _currentVelocity = Mathf.Abs(_scrollRect.velocity.x);
                if (_currentVelocity < _velocitySnapCap)
                {
                    waitForLowVelosity = false;
                    // With inertia off, ScrollRect stops coasting and the snap animation owns the
                    // position.
                    _scrollRect.inertia = false;
                }

                yield return null;
            }

            SnapToItemIndex(GetClosetItemId());
            _currentlyEvaluatingVelocity = false;
        }

        public void CheckForBounds()
        {
            // Keeps content x between -(content width + half screen) and +half screen. Example:
            // width 1080 and content width 3000 give -3540..540; a position outside that range
            // also switches inertia off.
            float halfScreenWidth = Screen.width / 2f;
            var position = _contentHolder.anchoredPosition;
            if(position.x > halfScreenWidth || position.x < -_contentHolder.rect.width - halfScreenWidth)
            {
                _scrollRect.inertia = false;
            }
            position.x = Mathf.Clamp(position.x, -_contentHolder.rect.width - halfScreenWidth, halfScreenWidth);
            _contentHolder.anchoredPosition = position;
        }
        public void OnStartDrag()
        {
            // A new drag cancels a pending snap and turns inertia back on for the fling.
            if (_currentlyEvaluatingVelocity && _velocityCoroutine != null)
            {
                StopCoroutine(_velocityCoroutine);
                _velocityCoroutine = null;
                _currentlyEvaluatingVelocity = false;
            }
            _scrollRect.inertia = true;
        }

        public void OnEndDrag()
        {
            // Called when a drag ends; the snap happens only after the velocity has dropped.
            _velocityCoroutine = StartCoroutine(AwaitLowVelocityThreshold());
        }
    }
}
