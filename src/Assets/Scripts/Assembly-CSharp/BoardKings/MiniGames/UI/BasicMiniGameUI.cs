/*
 * A generic full-screen mini-game overlay that attaches itself to a canvas and turns pointer input
 * into its OnClick event. Both pointer methods raise the same event.
 */
using System;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BoardKings.MiniGames.UI
{
    public class BasicMiniGameUI : MonoBehaviour, IPointerClickHandler
    {
        public event Action OnClick;

        /// <summary>
        /// Fills the parent canvas with stretched anchors and a reset transform. SetParent with
        /// false discards the previous world placement.
        /// </summary>
        public void PutInCanvas(Canvas parentCanvas)
        {
            RectTransform rectTransform = GetComponent<RectTransform>();
            rectTransform.SetParent(parentCanvas.transform, false);
            rectTransform.localScale = Vector3.one;
            rectTransform.localPosition = Vector3.zero;
            rectTransform.anchorMax = new Vector2(1, 1);
            rectTransform.anchorMin = new Vector2(0, 0);
            rectTransform.pivot = new Vector2(0.5f, 0.5f);

            rectTransform.localRotation = Quaternion.identity;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick.SafeInvoke();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            OnClick.SafeInvoke();
        }
    }
}
