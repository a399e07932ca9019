/*
 * Builds the Landmark_Remove_Screen_Close analytics event with two optional counts: items removed
 * and remove popups opened.
 */
namespace BoardKings.Analytics.Events.Landmarks
{
    public class BKAnalyticsEventLandmarkRemoveScreenClose : BaseBKAnalyticsSessionEvent
    {
        #region Constructor

        public BKAnalyticsEventLandmarkRemoveScreenClose(int? totalItemsRemoved, int? totalPopUpRemoveOpen) : base("Landmark_Remove_Screen_Close")
        {
            // Both zero and null become null, so a count of 0 is reported the same as a missing
            // count, while a count of 3 stays 3.
            TotalItemsRemoved = totalItemsRemoved == 0 ? null : totalItemsRemoved;
            TotalPopUpRemoveOpen = totalPopUpRemoveOpen == 0 ? null : totalPopUpRemoveOpen;
        }

        #endregion

        [System.ComponentModel.DefaultValue(null)]
        public int? TotalItemsRemoved { get; set; }
        [System.ComponentModel.DefaultValue(null)]
        public int? TotalPopUpRemoveOpen { get; set; }
        
    }
}
