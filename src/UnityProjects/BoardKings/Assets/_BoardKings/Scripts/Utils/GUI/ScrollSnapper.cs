/*
 * Snaps a horizontal ScrollRect so one list item sits under a snapping center. When a drag ends,
 * OnEndDrag starts a coroutine that clamps the content each frame and waits for the horizontal
 * velocity to fall below a cap. It then snaps to the item nearest the center. A snap animates the
 * content's anchored x along an ease curve, and its duration grows with the distance travelled.
 * The signals announce drag start, item activation and the change of selection, which fires either
 * before the animation or when it finishes. Initialize must supply the items before any snapping
 * call does anything.
 */
using System.Collections;
using System.Collections.Generic;
using BoardKings.Utils.Animation;
using MideRel.Extensions;
using MideRel.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Utils.GUI
{
    public class ScrollSnapper : MonoBehaviour
    {
        #region signals.

        public readonly strange.extensions.signal.impl.Signal OnDragStarted = new strange.extensions.signal.impl.Signal();
        /// <summary>
        /// ItemChanged carries the newly selected index and RequestItemDeActivate the previous one.
        /// SelectNewItem always dispatches them together.
        /// </summary>
        public readonly strange.extensions.signal.impl.Signal<int> ItemChanged = new strange.extensions.signal.impl.Signal<int>();
        /// <summary>
        /// Dispatched by ApplySnap as soon as a snap targets a different index, before any
        /// animation has run.
        /// </summary>
        public readonly strange.extensions.signal.impl.Signal<int> RequestItemActivate = new strange.extensions.signal.impl.Signal<int>();
        public readonly strange.extensions.signal.impl.Signal<int> RequestItemDeActivate = new strange.extensions.signal.impl.Signal<int>();

        #endregion
        
        #region inner outlets

        [SerializeField]
        private AnimationCurve _easeInCurve;
        [SerializeField]
        private RectTransform _contentHolder;
        [SerializeField]
        private Transform _snappingCenter;
        [SerializeField]
        private ScrollRect _scrollRect;
        
        #endregion

        #region configuration settings.

        /// <summary>
        /// Absolute horizontal velocity below which a released drag counts as settled and the snap
        /// begins.
        /// </summary>
        [SerializeField]
        private float _velocitySnapCap;
        /// <summary>
        /// Duration bounds for a snap. ApplySnap interpolates between them by the distance
        /// travelled as a fraction of half the screen width.
        /// </summary>
        [SerializeField]
        private float _snapRelativeDurationMin;
        [SerializeField]
        private float _snapRelativeDurationMax;
        /// <summary>
        /// When false, CheckForBounds uses half the screen width as the margin instead of
        /// _maxOutOfBounds.
        /// </summary>
        [SerializeField]
        private bool _useProvidedMaxOutOfBounds;
        [SerializeField]
        private float _maxOutOfBounds;
        [Tooltip("This field is only relevant if sticky is false, min distance for scroller to snap to next item")]
        [SerializeField]
        private float _snappingDistance;
        [Tooltip("Whether or not the scroll should snap to closest item, regardless of distance")]
        [SerializeField]
        private bool _sticky = true;
        [Tooltip("Whether or not the selection should trigger events before full snapping")]
        [SerializeField]
        private bool _earlySelectionEvents = true;

        #endregion

        /// <summary>
        /// ApplySnap sets _currentIndex to this target as soon as the snap starts, not when its
        /// animation ends.
        /// </summary>
        private int _targetItemIndex;
        private float _currentVelocity;
        private int _currentIndex;
        private Coroutine _animationCoroutine;
        private Coroutine _awaitLowVelocityThresholdCoroutine;
        private List<ISnappingListItem> _scrollItems;

        public Transform SnappingCenter => _snappingCenter;
        public bool IsScrollActive => _scrollRect.enabled;

        /// <summary>
        /// An item's ItemIndex is used to index this list in GetItemPosition, so each item's
        /// ItemIndex is expected to equal its position in the list.
        /// </summary>
        public void Initialize(List<ISnappingListItem> scrolledItems)
        {
            _scrollItems = scrolledItems;
        }

        public void SetScrollActiveState(bool isEnabled)
        {
            _scrollRect.enabled = isEnabled;
        }

        /// <summary>
        /// Records the index and defers the jump by two frames; no activation or selection signals
        /// are dispatched on this path.
        /// </summary>
        public void ApplyContentPositionToIndex(int currentActiveIndex)
        {
            if (_scrollItems.IsNullOrEmpty() || currentActiveIndex >= _scrollItems.Count)
            {
                return;
            }

            _currentIndex = currentActiveIndex;
            JBMonoHelper.HelperGameObject.StartCoroutine(DelayedSetContentPosition());
        }

        private IEnumerator DelayedSetContentPosition()
        {
            //content rebuild takes multiple frames, the first try is either early or doesn't work
            //at all due to order of execution.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            
            SetContentPosition(_currentIndex);
        }

        /// <summary>
        /// Returns the ItemIndex with the smallest absolute x distance to the snapping center, or
        /// -1 when there are no items. Because only a strictly larger distance is skipped, a tie
        /// goes to the later item. isNeighbour records whether the current item lies right of the
        /// center, since a negative distance means the item's x is greater than the center's.
        /// </summary>
        private int GetClosestItemId()
        {
            if (_scrollItems.IsNullOrEmpty())
            {
                return -1;
            }

            float? bestDistance = null; 
            float measuredDistance = 0f;
            int bestKey = 0;
            bool isNeighbour = false;
            foreach (var scrolledItem in _scrollItems)
            {
                float distance = _snappingCenter.transform.position.x - scrolledItem.transform.position.x;
                float absDistance = Mathf.Abs(distance);
                if (scrolledItem.ItemIndex == _currentIndex)
                {
                    isNeighbour = distance < 0;
                }
                
                if (bestDistance == null)
                {
                    bestDistance = absDistance;
                    measuredDistance = distance;
                    continue;
                }

                if (bestDistance < absDistance)
                {
                    continue;
                }
                
                measuredDistance = distance;
                
                //best distance has either been null or it had larger distance. we want the closest item to the center.
                bestDistance = absDistance;
                bestKey = scrolledItem.ItemIndex;
            }

            // In non-sticky mode the result can move one step beyond the closest item. This
            // happens when the closest item is on the same side as the current item and farther
            // than _snappingDistance, and the result is clamped to the list. Example: the current
            // item is right of the center, the closest item has a distance of -40 and
            // _snappingDistance is 30, so bestKey drops by 1.
            if (!_sticky)
            {
                if ((isNeighbour && measuredDistance < 0f) || (!isNeighbour && measuredDistance > 0f))
                {
                    if (bestDistance > _snappingDistance)
                    {
                        bestKey += isNeighbour ? -1 : 1;

                        if (bestKey < 0)
                        {
                            bestKey = 0;
                        }
                        else if (bestKey >= _scrollItems.Count)
                        {
                            bestKey = _scrollItems.Count - 1;
                        }
                    }
                }
            }

            return bestKey;
        }

        private void SetContentPosition(int id)
        {
            _contentHolder.anchoredPosition = GetItemPosition(id);
        }

        /// <summary>
        /// Returns zero for an index past the end or for an item without a RectTransform. The
        /// content's y is kept, so only the horizontal position changes.
        /// </summary>
        private Vector2 GetItemPosition(int id)
        {
            if (_scrollItems.IsNullOrEmpty() || id >= _scrollItems.Count)
            {
                return Vector2.zero;
            }

            RectTransform itemRect = _scrollItems[id].transform.GetComponent<RectTransform>();

            if (itemRect == null)
            {
                return Vector2.zero;
            }
            
            //let's go in opposite direction as the content rect is positioning left and the
            //item rect is positioning right
            float xPos = -itemRect.anchoredPosition.x;

            return new Vector2(xPos, _contentHolder.anchoredPosition.y);
        }

        public void SnapToItemIndex(int itemIndex, bool immediate = false)
        {
            // This guard also absorbs the -1 that GetClosestItemId returns for an empty list.
            if (_scrollItems.IsNullOrEmpty() || itemIndex >= _scrollItems.Count || itemIndex < 0)
            {
                return;
            }
            _targetItemIndex = itemIndex;
            // With early events, deactivation and the change signal fire here, before ApplySnap
            // has moved anything.
            if (_earlySelectionEvents)
            {
                SelectNewItem(_currentIndex, itemIndex);
            }
            ApplySnap(immediate);
        }

        /// <summary>
        /// Jumps instantly, without signals and without changing _currentIndex.
        /// </summary>
        public void ForceItemToCenter(int itemIndex)
        {
            if (_scrollItems.IsNullOrEmpty() || itemIndex >= _scrollItems.Count || itemIndex < 0)
            {
                return;
            }

            _contentHolder.anchoredPosition = GetItemPosition(itemIndex);
        }

        private void ApplySnap(bool immediate = false)
        {
            Vector2 from = _contentHolder.anchoredPosition;
            Vector2 to = GetItemPosition(_targetItemIndex);
            // Example: a move of 540 on a screen 1080 pixels wide gives a ratio of 1 and the
            // maximum duration. Mathf.Lerp clamps, so any longer move also takes the maximum.
            float distanceRatio = Mathf.Abs(from.x - to.x) / (Screen.width / 2f);
            float targetDuration = Mathf.Lerp(_snapRelativeDurationMin, _snapRelativeDurationMax, distanceRatio);

            // Stopping the running snap keeps two animations from writing the content position at
            // once.
            if (_animationCoroutine != null)
            {
                StopCoroutine(_animationCoroutine);
                _animationCoroutine = null;
            }
            
            // The previous index is captured because _currentIndex is overwritten below, before
            // the animation callback's late selection event runs.
            int initializeCurrentIndex = _currentIndex;

            if (immediate)
            {
                _contentHolder.anchoredPosition = to;

                if (!_earlySelectionEvents)
                {
                    SelectNewItem(initializeCurrentIndex, _targetItemIndex);
                }
            }
            else
            {
                _animationCoroutine = StartCoroutine(BKAnimationUtils.AnimateValue(targetDuration,
                (val, isDone) =>
                {
                    float animationProgress = _easeInCurve.Evaluate(val);
                    // LerpUnclamped lets curve values outside 0 to 1 overshoot past the target.
                    _contentHolder.anchoredPosition = Vector2.LerpUnclamped(from, to, animationProgress);

                    if (!_earlySelectionEvents && isDone)
                    {
                        SelectNewItem(initializeCurrentIndex, _targetItemIndex);
                    }
                }));
            }

            // Activation is requested at once, even for animated snaps, and only when the target
            // differs.
            if (_currentIndex != _targetItemIndex)
            {
                RequestItemActivate.Dispatch(_targetItemIndex);
            }

            _currentIndex = _targetItemIndex;
        }

        private void SelectNewItem(int oldItem, int newItem)
        {
            // Re-snapping to the same item dispatches nothing.
            if (oldItem == newItem)
            {
                return;
            }
            
            RequestItemDeActivate.Dispatch(oldItem);
            ItemChanged.Dispatch(newItem);
        }
        
        /// <summary>
        /// Clamps and samples the velocity every frame. Once the velocity is under the cap, inertia
        /// is switched off so the ScrollRect stops drifting and the snap animation alone moves the
        /// content.
        /// </summary>
        private IEnumerator AwaitLowVelocityThreshold()
        {
            bool waitForLowVelocity = true;

            while (waitForLowVelocity)
            {
                CheckForBounds();
                _currentVelocity = Mathf.Abs(_scrollRect.velocity.x);

                if (_currentVelocity < _velocitySnapCap)
                {
                    waitForLowVelocity = false;
                    _scrollRect.inertia = false;
                }

                yield return null;
            }

            SnapToItemIndex(GetClosestItemId());
        }

        /// <summary>
        /// The allowed x runs from minus the content width minus the margin up to plus the margin.
        /// Example: content 2000 wide with a margin of 540 allows -2540 to 540. Leaving that range
        /// also stops inertia before the value is clamped.
        /// </summary>
        public void CheckForBounds()
        {
            float maxBounds = _maxOutOfBounds;

            if (!_useProvidedMaxOutOfBounds)
            {
                maxBounds = Screen.width / 2f;
            }

            Vector2 rectPos = _contentHolder.anchoredPosition;

            if (rectPos.x > maxBounds || rectPos.x < -_contentHolder.rect.width - maxBounds)
            {
                _scrollRect.inertia = false;
            }

            rectPos.x = Mathf.Clamp(rectPos.x, -_contentHolder.rect.width - maxBounds, maxBounds);
            _contentHolder.anchoredPosition = rectPos;
        }

        /// <summary>
        /// Cancels any pending settle wait and re-enables the inertia that the settle loop or the
        /// bounds check turned off.
        /// </summary>
        public void OnStartDrag()
        {
            OnDragStarted.Dispatch();
            this.SafeStopCoroutine(ref _awaitLowVelocityThresholdCoroutine);
            _scrollRect.inertia = true;
        }

        public void OnEndDrag()
        {
            _awaitLowVelocityThresholdCoroutine = StartCoroutine(AwaitLowVelocityThreshold());
        }
    }
}
