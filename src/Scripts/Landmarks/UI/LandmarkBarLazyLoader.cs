/*
 * Opens or closes the landmark bar in response to building clicks, building on the lazy panel
 * loader. It subscribes to building clicks after injection and unsubscribes on destroy. A click
 * closes the bar unless the landmark feature cap is reached and the feature flag allows
 * click-to-show. Otherwise it requests the bar with the clicked building and a building-press
 * trigger. OpenPanel gates opening again: it shows a critical coming-soon popup while the cap is
 * not reached, and does nothing while the feature is locked.
 */
using BoardKings.Analytics.Events.Landmarks;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Game.FeatureFlags;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Landmarks.Data;
using BoardKings.Utils.GUI;
using MideRel.Logs;
using MideRel.UI.DynamicScrollList;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Landmarks.UI
{
    public class LandmarkBarLazyLoader : LazyUILoader
    {
        [Inject]
        public BuildingClickedSignal BuildingClickedSignal { get; set; }
        
        [Inject]
        public ILandmarkService LandmarkService { get; private set; }

        [Inject]
        public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        /// <summary>
        /// PostConstruct runs after injection, so BuildingClickedSignal is already set here.
        /// </summary>
        [PostConstruct]
        public void RegisterToBuildingClick()
        {
            BuildingClickedSignal.AddListener(OnBuildingSelected);
        }

        private void OnBuildingSelected(BuildingTileData buildingTileData)
        {
            if (!LandmarkService.IsLandmarksFeatureCapReached 
                || !FeatureFlagsModel.IsAbleToClickOnBuildingToShowLandmarks)
            {
                TryClosePanel(UIPanelType.LandmarkBar, null);
                return;
            }

            LandmarkBarTriggerData landmarkBarTriggerData = new LandmarkBarTriggerData
            {
                BuildingTileData = buildingTileData,
                TriggerBy = BKAnalyticsLandmarkScreenOpenTriggerType.BuildingPress
            };

            TryOpenPanel(UIPanelType.LandmarkBar, landmarkBarTriggerData);
        }

        /// <summary>
        /// Here a failed cap check shows the coming-soon popup instead of closing the panel, and a
        /// locked feature blocks opening silently.
        /// </summary>
        protected override void OpenPanel(object context)
        {
            if (!LandmarkService.IsLandmarksFeatureCapReached)
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.LandmarksComingSoon, null, PopupPriorityType.Critical));
                return;
            }

            if (LandmarkService.IsLandmarksFeatureLock)
            {
                return;
            }

            base.OpenPanel(context);
        }

        /// <summary>
        /// Unsubscribing keeps the signal from calling into a destroyed loader.
        /// </summary>
        protected override void OnDestroy()
        {
            BuildingClickedSignal.RemoveListener(OnBuildingSelected);
            base.OnDestroy();
        }
    }
}
