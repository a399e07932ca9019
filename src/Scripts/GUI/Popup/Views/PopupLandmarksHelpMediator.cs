/*
 * Drives the landmarks help popup. After injection it requests a rendered sprite of a level-1,
 * skin-1 regular building and places it in the view's images once the promise resolves. While
 * enabled it closes the landmarks bottom panel, and on disable it reopens the landmark bar with
 * immediate animation.
 */
using BoardKings.Building;
using BoardKings.GUI.BottomPanel.Signals;
using BoardKings.Landmarks.Data;
using BoardKings.Landmarks.Signals;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
    public class PopupLandmarksHelpMediator : BasePopupHelpMediator
    {
        [Inject]
        public PopupLandmarksHelpView PopupLandmarksHelpView { get; private set; }
        [Inject]
        public IBuildingPhotoBoothService BuildingPhotoBoothService { get; private set; }
        [Inject]
        public BottomPanelViewCloseSignal BottomPanelViewCloseSignal { get; private set; }
        [Inject]
        public OpenLandmarkBarSignal OpenLandmarkBarSignal { get; private set; }

        protected override PopupType PopupType => PopupType.LandmarksHelp;
        protected override PopupView MediatedBasePopupView => PopupLandmarksHelpView;

        [PostConstruct]
        public void SetBuildingImage()
        {
            BuildingData buildingData = new BuildingData
            {
                SkinVariation = 1, // should be hard coded to skin 1 
                Level = 1, // should be hard coded to lvl 1
                Type = BuildingType.Regular
            };

            // The sprite arrives asynchronously, so the building images keep their previous
            // sprites until this promise resolves.
            BuildingPhotoBoothService.GetSpriteForBuilding(buildingData, false)
                .Then(buildingImg =>              
                {
                    PopupLandmarksHelpView.SetBuildingImage(buildingImg);
                }
            );
        }
        
        public override void OnEnabled()
        {
            base.OnEnabled();
            BottomPanelViewCloseSignal.Dispatch(BottomPanel.BottomPanelViewType.Landmarks, false);
        }
        public override void OnDisabled()
        {
            // The landmark bar is reopened before base.OnDisabled runs.
            LandmarkBarTriggerData landmarkBarTriggerData = new LandmarkBarTriggerData
            {
                ImmediateAnimation = true
            };
            OpenLandmarkBarSignal.Dispatch(landmarkBarTriggerData);
            base.OnDisabled();
        }
    }
}
