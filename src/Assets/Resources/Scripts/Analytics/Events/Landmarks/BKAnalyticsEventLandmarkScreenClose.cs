/*
 * Session event named "Landmark_Screen_Close" that carries landmark screen totals. Each total is
 * nullable and defaults to null, so it can stay unset. LandmarksBoardCapacity is a plain int and
 * is 0 when never assigned.
 */
using System.ComponentModel;
namespace BoardKings.Analytics.Events.Landmarks
{
    public class BKAnalyticsEventLandmarkScreenClose : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventLandmarkScreenClose() : base("Landmark_Screen_Close") { }

        [DefaultValue(null)]
        public int? TotalItemsBought { get; set; }

        [DefaultValue(null)]
        public int? TotalGemsSpent { get; set; }

        [DefaultValue(null)]
        public int? TotalItemsUsed { get; set; }

        [DefaultValue(null)]
        public int? TotalItemsRemoved { get; set; }

        [DefaultValue(null)]
        public int? TotalItemsInventory { get; set; }

        public int LandmarksBoardCapacity { get; set; }
    }
}
