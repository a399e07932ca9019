/*
 * Request message for traveling to another board, carrying the travel type, an optional revenge
 * index and a friend id. ToString joins the three fields into one labeled string.
 */
using BoardKings.Board.Data;
using BoardKings.Game.Communication;
using BoardKings.Player;

namespace BoardKings.Mingleboard.Data
{
	public class ServerRequestGoToBoard : BaseServerRequest
	{
		#region Public Members
		public TravelType TravelToType;

		public byte? RevengeIndex;

		public string FriendFBID;
		#endregion

		#region Public Methods

		public override string ToString()
		{
			return "AttackType: " + TravelToType + "RevengeIndex: " + RevengeIndex + " FBID: " + FriendFBID;
		}
		#endregion
	}
}
