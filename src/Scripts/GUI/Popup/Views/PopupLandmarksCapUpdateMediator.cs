/*
 * On each show, counts the placed landmarks and reads the landmark cap, then passes both, along
 * with the delayed dispatcher, to the view, which updates the cap label.
 */
using BoardKings.Landmarks;
using BoardKings.Utils.DelayDispatch;
using System.Linq;

namespace BoardKings.GUI.Popup
{
    public class PopupLandmarksCapUpdateMediator : BasePopupMediator
    {
        [Inject]
        public PopupLandmarksCapUpdateView PopupLandmarksCapUpdateView { get; private set; }
        [Inject]
        public ILandmarkService LandmarkService { get; private set; }
        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        protected override PopupType PopupType => PopupType.LandmarksCapUpdate;
        protected override PopupView MediatedBasePopupView => PopupLandmarksCapUpdateView;

        protected override void OnPopupShown(PopupView source)
        {
            base.OnPopupShown(source);
            
            int landmarkTiles = LandmarkService.Landmarks.Count(landmark => landmark.IsPlaced);
            // The cap is a byte, so it lies between 0 and 255 before SetTiles receives it as an
            // int.
            byte totalTiles = LandmarkService.LandmarksCap;
            PopupLandmarksCapUpdateView.SetTiles(landmarkTiles, totalTiles, DelayedDispatcher);
        }

    }
}
