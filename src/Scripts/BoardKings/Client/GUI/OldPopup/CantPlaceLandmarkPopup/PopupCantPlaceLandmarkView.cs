/*
 * Shows why a landmark can't be placed by switching child objects of the popup on or off. SetText
 * takes one reason and sets every serialized object in a single call, so objects left on by an
 * earlier reason are switched off on the next call. One of two icons is picked by reason group.
 * Each message object stays active only for its own reason.
 */
using BoardKings.Utils;
using UnityEngine;
using BoardKings.Landmarks;

namespace BoardKings.GUI.Popup
{
    public class PopupCantPlaceLandmarkView : PopupView
    {
	    [SerializeField] private GameObject _bulldozerIcon;
	    [SerializeField] private GameObject _exclamationMarkIcon;
	    [SerializeField] private GameObject _revertText;
	    [SerializeField] private GameObject _capacityText;

        [SerializeField] private GameObject _buildingDamaged;
        [SerializeField] private GameObject _buildingDestroyed;
        [SerializeField] private GameObject _buildingOccupied;
        [SerializeField] private GameObject _buildingExpanding;
        [SerializeField] private GameObject _landmarkDamaged;
        [SerializeField] private GameObject _landmarkDestroyed;
        [SerializeField] private GameObject _landmarkOccupyed;


        /// <summary>
        /// BuildingSomethingElseBuilt and BuildingIsModified match no message object here, so for
        /// them only the bulldozer icon shows and every message object is hidden.
        /// </summary>
        public void SetText(CantPlaceLandmarkReasonType reason)
        {
            // These three reasons show the bulldozer icon and every other reason shows the
            // exclamation icon, so exactly one of the two is active after each call.
            var bulldozer = reason == CantPlaceLandmarkReasonType.BuildingSomethingElseBuilt ||
                            reason == CantPlaceLandmarkReasonType.LandmarkCapacityReached ||
                            reason == CantPlaceLandmarkReasonType.BuildingIsModified;
            GameObjectUtils.SafeSetActive(_bulldozerIcon, bulldozer);
            GameObjectUtils.SafeSetActive(_exclamationMarkIcon, !bulldozer);

            // LandmarkCapacityReached turns on both the bulldozer icon and the capacity text, so
            // it shows two objects where most reasons show one.
            GameObjectUtils.SafeSetActive(_revertText, reason == CantPlaceLandmarkReasonType.BuildingIsAlreadyLandmark);
            GameObjectUtils.SafeSetActive(_capacityText, reason == CantPlaceLandmarkReasonType.LandmarkCapacityReached);

            GameObjectUtils.SafeSetActive(_buildingDamaged, reason == CantPlaceLandmarkReasonType.BuildingDamaged);
            GameObjectUtils.SafeSetActive(_buildingDestroyed, reason == CantPlaceLandmarkReasonType.BuildingDestroyed);
            GameObjectUtils.SafeSetActive(_buildingExpanding, reason == CantPlaceLandmarkReasonType.BuildingQuickExpanding);
            GameObjectUtils.SafeSetActive(_buildingOccupied, reason == CantPlaceLandmarkReasonType.BuildingOccupyed);
            GameObjectUtils.SafeSetActive(_landmarkDamaged, reason == CantPlaceLandmarkReasonType.LandmarkDamaged);
            GameObjectUtils.SafeSetActive(_landmarkDestroyed, reason == CantPlaceLandmarkReasonType.LandmarkDestroyed);
            GameObjectUtils.SafeSetActive(_landmarkOccupyed, reason == CantPlaceLandmarkReasonType.LandmarkOccupyed);
        }
    }
}
