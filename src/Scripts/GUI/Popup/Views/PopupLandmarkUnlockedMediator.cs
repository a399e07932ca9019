/*
 * Mediates the landmark-unlocked popup and scales its view to the screen once, when the mediator
 * registers, using the injected canvas screen manager.
 */
using UnityEngine;

namespace BoardKings.GUI.Popup
{
    public class PopupLandmarkUnlockedMediator : BasePopupMediator
    {
        [Inject]
        public PopupLandmarkUnlockedView PopupLandmarkUnlockedView { get; private set; }
        [Inject]
        public global::Utils.GUI.ICanvasScreenManager CanvasScreenManager { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();
            // Scaling runs at registration, not on each show.
            PopupLandmarkUnlockedView.AdjustUIToScreenSize(CanvasScreenManager);
        }

        protected override PopupType PopupType => PopupType.LandmarksUnlocked;
        protected override PopupView MediatedBasePopupView => PopupLandmarkUnlockedView;        
    }
}
