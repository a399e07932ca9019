/*
 * Configures the landmarks coming-soon popup so the OK button, the close button and the background
 * each close it, and fills the named text entry with the score needed for the next landmark cap.
 */
using BoardKings.Player;
using UnityEngine;
using BoardKings.Landmarks;

namespace BoardKings.GUI.Popup
{
    public class PopupLandmarksComingSoonMediator : BasePopupMediator
    {
        [Inject]
        public PopupLandmarksComingSoonView PopupLandmarksComingSoonView { get; private set; }
        [Inject]
        public ILandmarkService LandmarkService { get; private set; }
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        private const string OK_BUTTON_NAME = "okButton";
        private const string CLOSE_BUTTON_NAME = "closeButton";
        private const string BACKGROUND_NAME = "background";
        private const string AMOUNT_OF_BUNNIES_TO_UNLOCK_TEXT = "AmountOfBunniesToUnlock";

        protected override PopupType PopupType => PopupType.LandmarksComingSoon;
        protected override PopupView MediatedBasePopupView => PopupLandmarksComingSoonView;

        protected override void OnInitialize()
        {
            var config = new PopupConfig();
            config.SetClickToClose(OK_BUTTON_NAME);
            config.SetClickToClose(CLOSE_BUTTON_NAME);
            config.SetClickToClose(BACKGROUND_NAME);
            
            // When NextLandmarksCapScore is null the text entry is not set, so the popup keeps
            // whatever that text already shows.
            if (LandmarkService.NextLandmarksCapScore != null)
            {
                config.SetText(AMOUNT_OF_BUNNIES_TO_UNLOCK_TEXT, LandmarkService.NextLandmarksCapScore.ToString());
            }

            config.ApplyToPopup(PopupLandmarksComingSoonView);
        }
    }
}
