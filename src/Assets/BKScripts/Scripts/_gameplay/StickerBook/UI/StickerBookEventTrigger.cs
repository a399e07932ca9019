/*
 * Passes pointer events from the book to every view under the pointer, not only the topmost one.
 * It does this by raycasting through the parent GraphicRaycaster and looking for a handler on each
 * hit or its parents. Click, down and up events are dropped while a drag is in progress.
 */
using System;
using System.Collections.Generic;
using BoardKings.GUI.Counter;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BoardKings.GUI.StickerBook
{
	/// <summary>
	/// Reimplementation of standard Unity's EventTrigger, to support raycast events on multiple elements under drag pointer.
	/// </summary>
	public class StickerBookEventTrigger : EventTrigger
	{
		GraphicRaycaster _rayCaster;
		bool _isDragging;
		#region EventTrigger overrides
		public override void OnBeginDrag (PointerEventData eventData)
		{
			// Set before forwarding, so click, down and up are ignored until the drag ends.
			_isDragging = true;
			base.OnBeginDrag (eventData);
			ApplyEventOnRaycastedObjects<ClickCounterView> (eventData, (stickerView) => { stickerView.OnBeginDrag (eventData);});
		}

		public override void OnEndDrag (PointerEventData eventData)
		{
			_isDragging = false;
			base.OnEndDrag (eventData);
		}

		public override void OnPointerClick (PointerEventData eventData)
		{
			if(_isDragging)
			{
				return;
			}
			ApplyEventOnRaycastedObjects<IStickerPointerClickHandler> (eventData, (stickerView) => { stickerView.OnPointerClick (eventData);});
		}

		public override void OnPointerDown (PointerEventData eventData)
		{
			if(_isDragging)
			{
				return;
			}
			ApplyEventOnRaycastedObjects<ClickCounterView> (eventData, (stickerView) => { stickerView.OnPointerDown (eventData);});
		}

		public override void OnPointerUp (PointerEventData eventData)
		{
			if(_isDragging)
			{
				return;
			}
			ApplyEventOnRaycastedObjects<ClickCounterView> (eventData, (stickerView) => { stickerView.OnPointerUp (eventData);});
		}

		public override void OnPointerExit (PointerEventData eventData)
		{
			base.OnPointerExit (eventData);
			ApplyEventOnRaycastedObjects<ClickCounterView> (eventData, (stickerView) => { stickerView.OnPointerExit (eventData);});
		}
		#endregion


		private void Start()
		{
			// Looked up once; the forwarding methods depend on it being found.
			_rayCaster = GetComponentInParent<GraphicRaycaster> ();
		}

		/// <summary>
		/// Raycasts once and invokes the action for each hit whose object or parent has a T. Two
		/// hits under the same view invoke that view twice.
		/// </summary>
		private void ApplyEventOnRaycastedObjects<T> (PointerEventData eventData, Action<T> eventToApply)
		{
			List<RaycastResult> raycastResults = new List<RaycastResult> ();
			_rayCaster.Raycast(eventData, raycastResults);

			foreach(RaycastResult result in raycastResults)
			{
				T view = result.gameObject.GetComponentInParent<T> ();
				if(view != null)
				{
					eventToApply.Invoke (view);
				}
			}
		}
	}
}
