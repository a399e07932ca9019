/*
 * A virtualized scroll list that keeps items only for the rows in view, creating and disposing
 * them through an IDynamicListProvider and caching the live ones by data index. Scroll state is a
 * virtual position along one axis plus the first visible item's offset within one
 * item-plus-spacing step. Drags, inertia and the elastic pull-back all move that position through
 * HandleDragging, which then re-lays out the items. Once Setup supplies a provider, Update
 * recomputes how many items fit, then applies inertia and, after movement stops, elasticity. A
 * click reaches an item only when pointer down and pointer up hit the same item while the list is
 * still.
 */
using System;
using System.Collections.Generic;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MideRel.UI.DynamicScrollList
{
	public abstract class BaseDynamicScrollList<T> : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler,
		IPointerUpHandler where T : IDynamicListItem
	{
        [Tooltip("Sets if this scroller is vertical (default) or horizontal")]
        [SerializeField]
        private ScrollAxisType _scrollAxis;

        [Tooltip("The offset of the first item's pivot")]
		[SerializeField]
		protected Vector2 _zeroItemPositionOffset = Vector2.zero;

        [Tooltip("Sort order of the list items (left/right, bottom/top)")]
        [SerializeField]
        private SortDirectionType _sortDirection;
 
		[Tooltip("The spacing between items")]
		[SerializeField]
		private float _itemSpacing = 10f;

		[Tooltip("Enable this to make the list auto-calculate the maximum/minimum items to display")]
		[SerializeField]
		private bool _autoCalculateSize = true;

		[Tooltip("The maximum amount of items the list will contain simultaneously")]
		[SerializeField]
		private int _maxConcurrentItems = 10;

		[Tooltip("The min amount of items to contain when scrolling all the way to the end")]
		[SerializeField]
		private int _minConcurrentItems = 3;

        [Tooltip("Should show half items when scrolled to the end")]
        [SerializeField]
        private bool _showHalfItemsAtMax;

		[Tooltip("Maximum inertial velocity")]
		[SerializeField]
		private float _maxIneriaVelocity = 20f;

		[Tooltip("Inertia decelleration")]
		[SerializeField]
		private float _inertiaDecceleration = 0.4f;

		[Tooltip("Toggle inertia")]
		[SerializeField]
		private bool _inertia = true;

		[Tooltip("Elastic edge range")]
		[SerializeField]
		private float _elasticEdgeRange = 10f;

		[Tooltip("Pushback force/speed of the elastic edge")] 
		[SerializeField]
		private float _elasticForce = 3f;

        /// <summary>
        /// Holds the last measured list size along the scroll axis plus one item size;
        /// UpdateTrackListHeight recomputes the item counts only when this changes.
        /// </summary>
        private float _lastListHeight;

		private IDynamicListProvider<T> _provider;

		private RectTransform _cachedRectTransform;

		private Vector2 _originDragPosition;

		private float _lastDragVelocity;
		private bool _isDragging;

		/// <summary>
		/// Data index of the first shown item, derived from _virtualListPosition on each refresh;
		/// the previous value tells the refresh which cached items to dispose.
		/// </summary>
		private int _firstVisibleItemDataIndex;
		/// <summary>
		/// Offset of the first item within one step, kept in [0, step) during normal scrolling; in
		/// the elastic range it follows the raw position and can be negative.
		/// </summary>
		private float _firstVisibleItemOffset;

		/// <summary>
		/// Scroll distance from the start along the axis: 0 is the start, CalculateMaxListRange is
		/// the end, and values past either one are elastic overshoot.
		/// </summary>
		private float _virtualListPosition;
		/// <summary>
		/// Extra scroll range added at the end so that a partial item can be shown; it is zero
		/// unless _showHalfItemsAtMax is set.
		/// </summary>
		private float _remainingItemSize;

		/// <summary>
		/// Instance id of the RectTransform of the item that got pointer down; it is cleared on
		/// every pointer down and after every pointer up.
		/// </summary>
		private int? _lastPointerDownInstanceId;
		protected readonly Dictionary<int, T> _listItemCacheByDataIndex = new Dictionary<int, T>();
		public bool IsDragging { get { return _isDragging; } }
		/// <summary>
		/// Any nonzero last delta counts as scrolling, including the delta from an ongoing drag.
		/// </summary>
		public bool IsScrolling { get { return !(_lastDragVelocity == 0f); } }

        private RectTransform CachedRectTransform
		{
			get
			{
				if (_cachedRectTransform == null)
				{
					_cachedRectTransform = GetComponent<RectTransform>();
				}
				return _cachedRectTransform;
			}
		}

        /// <summary>
        /// One step along the axis, item size plus spacing. It throws until Setup has supplied a
        /// provider.
        /// </summary>
        private float TotalItemScrollAxisSize
        {
            get
            {
				if (_provider == null)
				{
					throw new Exception("Cannot get row height for uninitialzied list.");
				}
				return ItemScrollAxisSize + _itemSpacing;
            }
        }

        private float ItemScrollAxisSize
        {
            get
            {
                switch (_scrollAxis)
                {
                    case ScrollAxisType.Horizontal:
                        return _provider.ItemWidth;
                    case ScrollAxisType.Vertical:
                        return _provider.ItemHeight;
                    default:
                        throw new Exception("Unknown scroll axis: " + _scrollAxis);
                }
            }
        }

        /// <summary>
        /// Sign applied to drag deltas and item offsets. With 1, each next item is placed one step
        /// lower along the axis (down or left); with -1, one step higher.
        /// </summary>
        private int ScrollSortDirection
        {
            get
            {
                switch (_sortDirection)
                {
                    case SortDirectionType.Ascending:
                        return 1;
                    case SortDirectionType.Descending:
                       return -1;
                    default:
                        throw new Exception("Unknown sort direction: " + _sortDirection);
                }
            }
        }

        /// <summary>
        /// Clear disposes the cached items through the old provider before it is replaced, so this
        /// order matters. The scroll position is not reset; call SnapToTop for that.
        /// </summary>
        public virtual void Setup(IDynamicListProvider<T> provider)
		{
			Clear();

			_provider = provider;
			CalculateRemainingItemSize();

			RefreshAllItemPositionsAndData();
		}

		public void ForceRefresh()
		{
			RefreshAllItemPositionsAndData();
		}

		public void Clear()
		{
			ClearAllCachedItems();
			_provider = null;
		}

		public void SnapToTop()
		{
			ResetPositionsToTop();
			RefreshAllItemPositionsAndData();
		}

		/// <summary>
		/// Example: 20 items, step 110, _minConcurrentItems 3 and no remainder give a max of 1870;
		/// progress 0.5 sets the position to 935 and the offset to 935 % 110 = 55. Progress outside
		/// 0..1 is clamped to the ends.
		/// </summary>
		public void ScrollTo(float progress01)
		{
			float max = CalculateMaxListRange();
			float pos = Mathf.Clamp(max * progress01, 0f, max);
			_virtualListPosition = pos;
			_firstVisibleItemOffset = _virtualListPosition % TotalItemScrollAxisSize;
			RefreshAllItemPositionsAndData();
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			// A pointer down during inertia only stops the list and is not forwarded to items, so
			// a tap that stops scrolling never becomes a click.
			bool isListScrolling = !(_lastDragVelocity == 0f);
			_lastDragVelocity = 0f;
			_lastPointerDownInstanceId = null;
			if (isListScrolling)
			{
				return;
			}

			// PropagateEvent walks up from the hit object and records each IDynamicListItem it
			// finds, so the outermost item below the list is recorded last.
			PropagateEvent(eventData.pointerCurrentRaycast.gameObject, delegate (IDynamicListItem listItem)
			{
				OnListItemPointerDown(listItem);
			});
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			// A nonzero last delta means the list moved, so this release does not count as a
			// click.
			if (_lastDragVelocity != 0f)
			{
				return;
			}

			PropagateEvent(eventData.pointerCurrentRaycast.gameObject, delegate (IDynamicListItem listItem)
			{
				OnListItemPointerUp(listItem);
			});
		}

		private void OnListItemPointerDown(IDynamicListItem listItem)
		{
			_lastPointerDownInstanceId = listItem.RectTransform.GetInstanceID();
		}

		private void OnListItemPointerUp(IDynamicListItem listItem)
		{
			// A click needs the same item object for down and up, compared by RectTransform
			// instance id.
			if (_lastPointerDownInstanceId.HasValue && _lastPointerDownInstanceId.Value == listItem.RectTransform.GetInstanceID())
			{
				listItem.OnListItemClick();
			}
			_lastPointerDownInstanceId = null;
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			_lastDragVelocity = 0f;
			_isDragging = true;
			// The drag origin is the press position, so the first OnDrag delta covers all movement
			// since the press, not since dragging began.
			_originDragPosition = eventData.pointerPressRaycast.screenPosition;
		}

		public void OnDrag(PointerEventData eventData)
        {
            _isDragging = true;

            Vector2 movedPosition = eventData.pointerCurrentRaycast.screenPosition;
			// Takes the change on the scroll axis since the previous drag position, then advances
			// the origin so each call applies only new movement.
			float currentVerticalDragDelta = (GetScrollAxisOffset(movedPosition) - GetScrollAxisOffset(_originDragPosition));
            _originDragPosition = movedPosition;

            HandleDragging(currentVerticalDragDelta * ScrollSortDirection);
        }

		private float GetScrollAxisOffset(Vector2 offsetVector)
		{
			switch (_scrollAxis)
			{
				case ScrollAxisType.Horizontal:
					return offsetVector.x;
				case ScrollAxisType.Vertical:
					return offsetVector.y;
				default:
					throw new Exception("Invalid scroll axis type");	
			}
		}

		/// <summary>
		/// Returns the rect's width for a horizontal list or its height for a vertical one.
		/// </summary>
		private float GetScrollAxisOffset(Rect rect)
		{
			return GetScrollAxisOffset(new Vector2(rect.width, rect.height));
		}

		private Vector2 GetScrollAxisVector(float offset)
		{
			switch (_scrollAxis)
			{
				case ScrollAxisType.Horizontal:
					return new Vector2(offset, 0);
				case ScrollAxisType.Vertical:
					return new Vector2(0, offset);
				default:
					throw new Exception("Invalid scroll axis type");
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			_isDragging = false;
		}

		/// <summary>
		/// Walks from deepChild up through its parents, calling action for each component of type K
		/// it finds. It stops before checking the list's own transform or the root, so components
		/// on those are never reached.
		/// </summary>
		private void PropagateEvent<K>(GameObject deepChild, Action<K> action)
		{
			if (deepChild == null)
			{
				return;
			}
			for (Transform transform = deepChild.transform; transform != null; transform = transform.parent)
			{
				if (transform.parent == null || transform == base.transform)
				{
					return;
				}
				K component = transform.GetComponent<K>();
				if (component != null)
				{
					action(component);
				}
			}
		}

		private void ResetPositionsToTop()
		{
			_virtualListPosition = 0f;
			_firstVisibleItemOffset = 0f;
			_lastDragVelocity = 0f;
		}

		private float CalculateMaxListRange()
		{
			if (_provider == null)
			{
				return 0f;
			}

			// The max scroll is all items minus the _minConcurrentItems still shown at the end,
			// plus _remainingItemSize. Example: 10 items, step 100, min 3 and remainder 0 give
			// 700; with fewer items than min the result clamps to 0.
			return Mathf.Max(0f, _provider.Count * TotalItemScrollAxisSize - _minConcurrentItems * TotalItemScrollAxisSize + _remainingItemSize);
		}

		private void CalculateRemainingItemSize()
		{
            if (_showHalfItemsAtMax)
            {
                // This is the part of a step that the viewport leaves uncovered. Example: viewport
                // 450 and step 100 give 450 % 100 = 50, so the remainder is 100 - 50 = 50.
                _remainingItemSize = TotalItemScrollAxisSize - GetScrollAxisOffset(CachedRectTransform.rect) % TotalItemScrollAxisSize;
            }
            else
            {
                _remainingItemSize = 0;
            }
		}

		private void UpdateHandleInertia()
		{
			if (_inertia && IsScrolling)
			{
				// Reduces the speed by _inertiaDecceleration per second, caps it at
				// _maxIneriaVelocity and keeps its sign; once it reaches 0, IsScrolling turns
				// false. HandleDragging then stores the value back as the velocity.
				_lastDragVelocity = (Mathf.Clamp(Mathf.Abs(_lastDragVelocity) - _inertiaDecceleration * Time.deltaTime, 0f, _maxIneriaVelocity) * Mathf.Sign(_lastDragVelocity));
				HandleDragging(_lastDragVelocity);
			}
		}

		private void UpdateHandleElasticity()
		{
			// This is the fraction of the overshoot removed this frame, at most 1. Example:
			// deltaTime 0.02 and force 3 give 0.06, so 6% of the overshoot is pulled back.
			float force = Mathf.Min(Time.deltaTime * _elasticForce, 1);
		    
            // The overshoot must stay under one step, so a range that is too large is logged and
            // reduced to the step minus 1.
            if (_elasticEdgeRange >= TotalItemScrollAxisSize)
			{
				JellyLogger.Log("BaseDynamicScrollList: Elastic Edge Range cannot be bigger than item height.", LogLevelType.Error);
				_elasticEdgeRange = Mathf.Max(0, TotalItemScrollAxisSize - 1);
			}

			if (_virtualListPosition < 0)
			{
				// A negative position moves forward by a fraction of its overshoot, easing back
				// toward 0 over several frames.
				HandleDragging(-_virtualListPosition * force);
			}
			else
			{
                float max = CalculateMaxListRange();
				if (_virtualListPosition > max)
				{
					float remainder = max - _virtualListPosition;
					HandleDragging(remainder * force);
				}
			}

			// HandleDragging stored the pull-back amount as the velocity; zeroing it stops the
			// next frame from treating that amount as inertia.
			_lastDragVelocity = 0;
		}

        private void UpdateTrackListHeight()
        {
            if (!_autoCalculateSize)
			{
				return;
			}

            float listSize = GetScrollAxisOffset(CachedRectTransform.rect) + ItemScrollAxisSize;
			if (listSize != _lastListHeight)
			{
				// Example: viewport 470 plus item 90 gives a size of 560; with a step of 100, max
				// = 1 + round(5.6) = 7, and min is ceil(5.6) - 1 = 5 with half items or floor(5.6)
				// - 1 = 4 without.
				_maxConcurrentItems = 1 + (int)Mathf.RoundToInt(listSize / TotalItemScrollAxisSize);
                float exactCount = listSize / TotalItemScrollAxisSize;
                if (_showHalfItemsAtMax)
                {
					_minConcurrentItems = Mathf.CeilToInt(exactCount) - 1;
                }
                else
                {
                    _minConcurrentItems = Mathf.FloorToInt(exactCount) - 1;
                }
				CalculateRemainingItemSize();
				_lastListHeight = listSize;
				// Items are re-laid out at once, so the new counts take effect in the same frame.
				RefreshAllItemPositionsAndData();
			}
        }

		private void Update()
		{
			if (_provider == null)
			{
				return;
			}

			// This runs before the drag check, so size changes are picked up while dragging too.
			UpdateTrackListHeight();
			
			if (_isDragging)
			{
				return;
			}

			UpdateHandleInertia();
			// Elasticity waits until inertia has decayed to zero.
			if (IsScrolling)
			{
				return;
			}

			UpdateHandleElasticity();
		}

		private void HandleDragging(float currentVerticalDragDelta)
		{
			float maxListRange = CalculateMaxListRange();

			_lastDragVelocity = currentVerticalDragDelta;
			_virtualListPosition = _virtualListPosition + currentVerticalDragDelta;

			// Outside 0..max the offset follows the raw position, and its remainder can be
			// negative below 0. Inside, the delta is added and the result wrapped into [0, step).
			// Example: step 100, offset 10, delta -30: -20 % 100 = -20, then (100 - 20) % 100 =
			// 80.
			bool elasticRange = (_virtualListPosition < 0 || _virtualListPosition > maxListRange);
			if (elasticRange)
			{
				_firstVisibleItemOffset = _virtualListPosition % TotalItemScrollAxisSize;
			}
			else
			{
				_firstVisibleItemOffset = (TotalItemScrollAxisSize + (_firstVisibleItemOffset + currentVerticalDragDelta) % TotalItemScrollAxisSize) % TotalItemScrollAxisSize;
			}

			// Overshoot past the elastic range is clamped to the range edge and stops any inertia.
			if (_virtualListPosition < -_elasticEdgeRange)
			{
				_virtualListPosition = -_elasticEdgeRange;
				_firstVisibleItemOffset = -_elasticEdgeRange;
				_lastDragVelocity = 0;
			}
			else if (_virtualListPosition > maxListRange + _elasticEdgeRange)
			{
				_virtualListPosition = maxListRange + _elasticEdgeRange;
				_firstVisibleItemOffset = (maxListRange + _elasticEdgeRange) % TotalItemScrollAxisSize;
				_lastDragVelocity = 0;
			}

			RefreshAllItemPositionsAndData();
		}

		private void ClearAllCachedItems()
		{
			// _provider must be set whenever the cache is not empty; Clear empties the cache
			// before it drops the provider.
			foreach (T item in _listItemCacheByDataIndex.Values)
			{
				_provider.DisposeItem(item);
			}
			_listItemCacheByDataIndex.Clear();
		}

		private void RefreshAllItemPositionsAndData()
		{
			if (_provider == null)
			{
				return;
			}

			int previousFirstVisibleItemDataIndex = _firstVisibleItemDataIndex;
			// The cast truncates toward zero, so any position in (-step, step) maps to index 0 and
			// an overshoot before the start still shows the first item.
			_firstVisibleItemDataIndex = (int) (_virtualListPosition / TotalItemScrollAxisSize);
			int totalItemCount = _provider.Count;
			float currentItemOffset = _firstVisibleItemOffset * ScrollSortDirection;

			// The count is capped by the items left after the first one, by the item limit and by
			// the total. Example: 12 items, first index 10 and max 7 give 2.
			int itemsToDisplay = Mathf.Min(new int[]
			{
				totalItemCount - _firstVisibleItemDataIndex, 
				_maxConcurrentItems, 
				totalItemCount
			});

			int lastVisibleItem = _firstVisibleItemDataIndex + itemsToDisplay - 1;

			// Scans _maxConcurrentItems slots from the previous first index and disposes cached
			// items that fall outside the new window.
			for (int i = 0; i < _maxConcurrentItems; i++)
			{
				int index = previousFirstVisibleItemDataIndex + i;
				bool inItemsToDisplay = !(index < _firstVisibleItemDataIndex || index > lastVisibleItem);
				if (inItemsToDisplay)
				{
					continue;
				}

				T cachedItem;
				if (_listItemCacheByDataIndex.TryGetValue(index, out cachedItem))
				{
					_provider.DisposeItem(cachedItem);
					_listItemCacheByDataIndex.Remove(index);
				}
			}
			// Reuses the cached item for each index, or creates one and parents it under the list
			// without keeping its world position; each item's position is then set from the
			// running offset.
			for (int j = 0; j < itemsToDisplay; j++)
			{
				int index = _firstVisibleItemDataIndex + j;

				T item;
				if (!_listItemCacheByDataIndex.TryGetValue(index, out item))
				{
					item = _provider.CreateItem(index);
					item.RectTransform.SetParent(CachedRectTransform, false);
					_listItemCacheByDataIndex[index] = item;
				}

				Vector2 vector = GetScrollAxisVector(currentItemOffset) + _zeroItemPositionOffset;
				item.RectTransform.anchoredPosition = new Vector2(vector.x, vector.y);
				// The next item is placed one step further, in the direction set by
				// ScrollSortDirection.
				currentItemOffset -= TotalItemScrollAxisSize * ScrollSortDirection;
			}
		}
	}
}
