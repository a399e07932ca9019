/*
 * Owns two BuildingInfoController popups and alternates between them, so an already open popup is
 * told to close while the other shows the new building. Both controllers are activated in Awake
 * and stay active; their animators and IsOpen flags handle visibility.
 */
using BoardKings.Building;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GUI.BuildingInfoPanel
{
    public class BuildingInfoView : View
    {
        [SerializeField] private BuildingInfoController _currentBuildingInfo;
        [SerializeField] private BuildingInfoController _secondBuildingInfo;

        private void Awake()
        {
            _currentBuildingInfo.gameObject.SetActive(true);
            _secondBuildingInfo.gameObject.SetActive(true);
        }

        public void ShowBuildingInfo(BuildingData tileData, Vector3 buildingTopWorldPosition)
        {
            // If the current popup is open, it starts closing and the two references swap, so this
            // show goes to the other controller.
            if (_currentBuildingInfo.IsOpen)
            {
                _currentBuildingInfo.HideBuildingInfo();
                var tempControl = _currentBuildingInfo;
                _currentBuildingInfo = _secondBuildingInfo;
                _secondBuildingInfo = tempControl;
            }

            _currentBuildingInfo.GetComponentInChildren<BuildingInfoController>().ShowBuildingInfo(tileData, buildingTopWorldPosition);
        }

        public void SyncBuildingInfoPositions()
        {
            // Only the current popup follows the camera; a popup closing after a swap keeps its
            // last position.
            if (_currentBuildingInfo.IsOpen)
            {
                _currentBuildingInfo.SyncCanvasPosition();
            }
        }
        
        public void ClosePanels()
        {
            if (_currentBuildingInfo.IsOpen)
            {
                _currentBuildingInfo.HideBuildingInfo();
            }
            if (_secondBuildingInfo.IsOpen)
            {
                _secondBuildingInfo.HideBuildingInfo();
            }
        }
    }
}
