/*
 * Runs the popup that explains why a landmark can't be placed. The confirm button, the background
 * and the back action all lead to OnConfirm, which only closes the view. When the popup is shown,
 * the context is read as a reason and passed to the view's SetText.
 */
using BoardKings.Utils;
using BoardKings.GUI.Popup;
using BoardKings.Landmarks;

namespace BoardKings.GUI.Popup
{
    public class PopupCantPlaceLandmarkMediator : BasePopupMediator
    {
        private const string CONFIRM_BUTTON_NAME = "ConfirmButton";
        private const string BACKGROUND_NAME = "background";

        [Inject]
        public PopupCantPlaceLandmarkView PopupView
        {
            get;
            set;
        }

        protected override PopupView MediatedBasePopupView
        {
            get { return PopupView; }
        }

        protected override PopupType PopupType
        {
            get { return PopupType.CantPlaceLandmark; }
        }

        protected override void OnInitialize()
        {
            var popupConfig = new PopupConfig();
            popupConfig.SetOnClick(CONFIRM_BUTTON_NAME, OnConfirm);
            popupConfig.SetOnClick(BACKGROUND_NAME, OnConfirm);
            popupConfig.ApplyToPopup(MediatedBasePopupView);
        }

        protected override void OnBackClicked()
        {
            OnConfirm();
        }

        private void OnConfirm()
        {
            PopupView.Close();
        }

        protected override void OnPopupShown(PopupView source)
        {
            // Context holds a boxed enum; any other type skips SetText and leaves the view's
            // objects as the last call set them.
            if (source.Context != null && source.Context is CantPlaceLandmarkReasonType)
            {
                var reason = (CantPlaceLandmarkReasonType)source.Context;
                PopupView.SetText(reason);
            }
        }
    }
}
