/*
 * Travel request parameters; TravelToType and IsSuggested also feed travel analytics.
 */
namespace BoardKings.Mingleboard.Data
{
	public class RequestGoToBoardData
	{
		#region Public Memebers
		public TravelType TravelToType;

		public bool IsSuggested;

		public byte? RevengeIndex;

		public string FriendFBID;

		#endregion
	}
}
