/*
 * Server payload for a full-state sync. The board, resources, quests, remote tiles and player
 * position are each nullable, so a response can carry any subset of them.
 */
using System;
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Mingleboard.Data;

namespace BoardKings.Game.Communication
{
    [Serializable]
    public class FullStateServerResponse
    {
        public BoardData FullPlayerBoard { get; set; }
        public BKResource? FullPlayerResources { get; set; }
        public List<BuildingUpgradeData> FullQuests { get; set; }
        public List<RemotePathTileData> FullRemoteBoardTileData { get; set; }
        public byte? NewPlayerPosition { get; set; }

		/// <summary>
		/// True if at least one of the five parts is present; false when all are null.
		/// </summary>
		public bool HasFullStateUpdates()
		{
			return FullPlayerResources != null
				|| FullPlayerBoard != null
				|| FullQuests    != null
				|| FullRemoteBoardTileData     != null
				|| NewPlayerPosition != null;
        }
    }
}
