/*
 * Lets a touch area beside the shop list act like the list itself. Begin, drag and end drag events
 * go to both the plain ScrollRect and the SnappingScrollRect, so dragging here scrolls and snaps
 * as if on the content. Potential-drag and scroll events go only to the ScrollRect. A tap without
 * a drag moves the snapping list to its next element.
 */
using BoardKings.Utils.GUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BoardKings.GUI.Shop
{
    public class ShopNextRowTouchZone : MonoBehaviour, IPointerClickHandler, IDragHandler, IEndDragHandler, IBeginDragHandler, IInitializePotentialDragHandler, IScrollHandler
    {
        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private SnappingScrollRect _snappingScrollRect;

        public void OnBeginDrag(PointerEventData eventData)
        {
            _scrollRect.OnBeginDrag(eventData);
            // Both components get every drag phase in the same order, so the snapping logic tracks
            // the same gesture the scroll rect moves.
            _snappingScrollRect.OnBeginDrag(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _scrollRect.OnEndDrag(eventData);
            _snappingScrollRect.OnEndDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            _scrollRect.OnDrag(eventData);
            _snappingScrollRect.OnDrag(eventData);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A tap moves the list forward by one element instead of scrolling.
            _snappingScrollRect.FocusNextElement();
        }

        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            _scrollRect.OnInitializePotentialDrag(eventData);
        }

        public void OnScroll(PointerEventData eventData)
        {
            _scrollRect.OnScroll(eventData);
        }
    }
}
