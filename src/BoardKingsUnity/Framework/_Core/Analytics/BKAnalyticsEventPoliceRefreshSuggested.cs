/*
 * Defines the Police_Refresh_Suggested event with the same three nullable public fields as the
 * accepted event, which stay null until the caller assigns them.
 */
namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsEventPoliceRefreshSuggested : BaseBKAnalyticsSessionEvent
	{
		#region Private Attributes
		#endregion

		#region Public Attributes
		public int? PoliceOnRegular;
		public int? TilesAtRisk;
		public int? PriceGems;
		#endregion

		#region Constructor

		public BKAnalyticsEventPoliceRefreshSuggested() : base("Police_Refresh_Suggested") 
		{
		}

		#endregion

		
	}
}
