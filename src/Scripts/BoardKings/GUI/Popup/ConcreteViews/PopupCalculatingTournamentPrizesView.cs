using BoardKings.GUI.Popup;
using Utils.GUI;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
    public class PopupCalculatingTournamentPrizesView : PopupView, IScreenUIAdjustable
    {
	    [SerializeField] private RectTransform _popupRectTransform;

        // Adjust UI size as per screen size using screen's aspect ratio between width:height
        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            var scaleRatio = 1f / canvasScreenManager.GoldenAspectRatio;

            _popupRectTransform.localScale = new Vector3(scaleRatio, scaleRatio, 1f);
        }
    }
}
