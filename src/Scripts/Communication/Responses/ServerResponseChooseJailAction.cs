/*
 * Server reply to a jail action choice, carrying the player's board data, an optional new
 * position, and quest, local quest item tile and mission energy lists.
 */
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Game.Communication;

namespace Police.Communication
{
    public class ServerResponseChooseJailAction : BaseServerPlayerResourceResponse
    {
        public BoardData PlayerBoardData;

        /// <summary>
        /// Nullable, so the reply can carry no position change.
        /// </summary>
        public byte? NewPosition { get; set; }

        public List<BuildingUpgradeData> QuestList { get; set; }
        public List<int> LocalQuestItemTiles { get; set; }
        public List<int> MissionEnergyItems { get; set; }
    }
}
