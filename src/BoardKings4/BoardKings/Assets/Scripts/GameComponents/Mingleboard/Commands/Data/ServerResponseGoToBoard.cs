/*
 * Reply to a go-to-board request. The success command copies the travel number, tile position and
 * dice from it, and loads the board, owner and tile data into the board model.
 */
using BoardKings.Board.Data;
using BoardKings.Game.Communication;
using BoardKings.Player;
using System.Collections.Generic;

namespace BoardKings.Mingleboard.Data
{
	public class ServerResponseGoToBoard : BaseServerResponse
	{
		#region Public Memebers
		public int TravelNumber { get; set; }

		public List<RemotePathTileData> RemoteBoardTileData { get; set; }

		public MinglePlayer OwnerPlayerData { get; set; }

		public BoardData OtherPlayerBoard;

		public byte CurrentTilePosition { get; set; }

		public byte CurrentDice { get; set; }

		public int BonusPercentages { get; set; }

		public int RoundsCount { get; set; }

		#endregion
	}
}
