/*
 * Defines the Police_Refresh_Accepted event. Its three nullable public fields are not set by the
 * constructor, so the caller assigns them after creating the event.
 */
namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsEventPoliceRefreshAccepted : BaseBKAnalyticsSessionEvent
	{
		#region Private Attributes
		#endregion

		#region Public Attributes
		public int? PoliceOnRegular;
		public int? TilesAtRisk;
		public int? PriceGems;
		#endregion

		#region Constructor

		public BKAnalyticsEventPoliceRefreshAccepted() : base("Police_Refresh_Accepted") 
		{
		}

		#endregion

		
	}
}
