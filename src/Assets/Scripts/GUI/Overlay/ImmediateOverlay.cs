/*
 * Overlay that shows and hides instantly by toggling its GameObject, with no fade, and raises
 * Clicked when the pointer clicks it.
 */
using System;
using MideRel.Extensions;
using UnityEngine.EventSystems;

namespace BoardKings.GUI.Overlay
{
    public class ImmediateOverlay : BasicOverlay, IPointerClickHandler
    {
        public override event Action Clicked;

        public override void Show()
        {
            gameObject.SetActive(true);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Clicked.SafeInvoke();
        }
    }
}
