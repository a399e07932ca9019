/*
 * Scales its container by the inverse of the golden aspect ratio; a ratio of 2 gives a scale of
 * 0.5 on x and y.
 */
using UnityEngine;
using Utils.GUI;

namespace BoardKings.GUI.Popup
{
    public class PopupLandmarkUnlockedView : PopupView, IScreenUIAdjustable
    {
        [SerializeField]
        private RectTransform _containerRectTransform;

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            float scale = 1f / canvasScreenManager.GoldenAspectRatio;

            _containerRectTransform.localScale = new Vector3(scale, scale, 1f);
        }
    }
}
