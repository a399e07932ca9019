/*
 * Optional full-state snapshot; FullStateUpdateCommand applies only the fields that are non-null
 * or have a value.
 */
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Mingleboard.Data;
using System.Collections.Generic;

namespace BoardKings.Game.Communication
{
	public class MockBaseStateResponse
	{
		public MockBaseStateResponse()
		{
		}

		public BoardData FullPlayerBoard { get; set; }

		public BKResource? FullPlayerResources { get; set; }

		public List<BuildingUpgradeData> FullQuests { get; set; }

		public List<RemotePathTileData> FullRemoteBoardTileData { get; set; }

		/// <summary>
		/// Stored as a byte, so positions range from 0 to 255; null leaves the position unchanged.
		/// </summary>
		public byte? NewPlayerPosition { get; set; }
	}
}
