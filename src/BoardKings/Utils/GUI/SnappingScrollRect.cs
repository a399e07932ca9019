/*
 * The drag handlers stop any running snap while the user drags and, on release, snap to the child
 * nearest the content's current position; code can also snap at once or step to the next child.
 * Each snap clamps the index, clears the velocity and either sets the position directly or lerps
 * to it over _snapDuration in a coroutine, with IsSnapping true while it runs.
 */
using BoardKings.Utils.Animation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BoardKings.Utils.GUI
{
	/// <summary>
	/// Snaps the content of a scroll rect so that one of its child elements sits at the content's origin.
	/// </summary>
	public class SnappingScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[SerializeField]
		private ScrollRect _scrollRect;

		[SerializeField]
		private float _snapDuration = 0.3f;

		private int _currentIndex;
		private Coroutine _snapCoroutine;

		public bool IsSnapping { get; private set; }
		public bool IsDragging { get; private set; }

		public void OnBeginDrag(PointerEventData eventData)
		{
			StopSnapping();
			IsDragging = true;
		}

		/// <summary>
		/// Left empty, but Unity's event system only sends begin and end drag to an object that
		/// implements IDragHandler.
		/// </summary>
		public void OnDrag(PointerEventData eventData)
		{
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			IsDragging = false;
			SnapToElement(ClosestElementIndex(), false);
		}

		public void ImmediatelySnapToElement(int index)
		{
			SnapToElement(index, true);
		}

		public void FocusNextElement()
		{
			// At the last child the clamp keeps the index there, so this re-snaps to that same
			// child.
			SnapToElement(_currentIndex + 1, false);
		}

		private void SnapToElement(int index, bool immediate)
		{
			RectTransform content = _scrollRect.content;
			int count = content.childCount;
			if (count == 0)
			{
				return;
			}

			StopSnapping();
			// With 4 children, index 7 becomes 3 and index -1 becomes 0.
			_currentIndex = Mathf.Clamp(index, 0, count - 1);
			_scrollRect.velocity = Vector2.zero;

			Vector2 from = content.anchoredPosition;
			Vector2 to = TargetPosition(_currentIndex);

			// A coroutine cannot start on an inactive object, so the position is set directly
			// then.
			if (immediate || !gameObject.activeInHierarchy)
			{
				content.anchoredPosition = to;
				return;
			}

			IsSnapping = true;
			_snapCoroutine = StartCoroutine(BKAnimationUtils.AnimateValue(_snapDuration, (progress, isDone) =>
			{
				content.anchoredPosition = Vector2.Lerp(from, to, progress);
				if (isDone)
				{
					IsSnapping = false;
					_snapCoroutine = null;
				}
			}));
		}

		private void StopSnapping()
		{
			if (_snapCoroutine != null)
			{
				StopCoroutine(_snapCoroutine);
				_snapCoroutine = null;
			}

			IsSnapping = false;
		}

		private Vector2 TargetPosition(int index)
		{
			Vector2 position = _scrollRect.content.anchoredPosition;
			Vector2 elementPosition = ((RectTransform)_scrollRect.content.GetChild(index)).anchoredPosition;

			if (_scrollRect.vertical)
			{
				// Negating the element's position brings it to the content's origin, so an element
				// at y -300 gives content y 300; only the scrolling axis changes.
				position.y = -elementPosition.y;
			}
			else
			{
				position.x = -elementPosition.x;
			}

			return position;
		}

		private int ClosestElementIndex()
		{
			int closest = _currentIndex;
			float bestDistance = float.MaxValue;
			Vector2 current = _scrollRect.content.anchoredPosition;

			for (int i = 0; i < _scrollRect.content.childCount; i++)
			{
				float distance = (TargetPosition(i) - current).sqrMagnitude;
				if (distance < bestDistance)
				{
					bestDistance = distance;
					closest = i;
				}
			}

			return closest;
		}
	}
}
