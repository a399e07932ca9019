/*
 * Builds the Landmark_Item_Autoplace analytics event from the number of landmarks auto-placed, the
 * number of landmark slots, and two string-keyed dictionaries for bonus types and open landmarks.
 */
using System.Collections.Generic;
using MideRel.Extensions;

namespace BoardKings.Analytics.Events.Landmarks
{
    public class BKAnalyticsEventAutoPlaceLandmark : BaseBKAnalyticsSessionEvent
    {
        
        public BKAnalyticsEventAutoPlaceLandmark(int numberOfLandmarksUsed, int landmarksSlots, Dictionary<string, string> landMarkBonusType,Dictionary<string, long> openLandmarks) : base("Landmark_Item_Autoplace")
        {

            AutoLandmarksUsed = numberOfLandmarksUsed;
            MaxLandmark = landmarksSlots;
            // Each dictionary is stored only when IsNullOrEmpty returns false. Otherwise the
            // property stays null instead of holding an empty map.
            if (!landMarkBonusType.IsNullOrEmpty()) LandMarkBonusType = landMarkBonusType;
            if (!openLandmarks.IsNullOrEmpty()) OwnedLandmarks = openLandmarks;
        }
        public int MaxLandmark { get; set; }
        public int AutoLandmarksUsed { get; set; }
        
        public Dictionary<string, string> LandMarkBonusType { get; set; }
        public Dictionary<string, long> OwnedLandmarks { get; set; }

    }
}
