/*
 * Server reply to a jail fine payment: resources from the base class, plus the new board index,
 * board data and a quest list that may be null.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Board.Data;
using BoardKings.Game.Communication;

namespace BoardKings.Police.Communication
{
    public class ServeResponsePayJailFine : BaseServerPlayerResourceResponse
    {
        public List<BuildingUpgradeData> QuestList { get; set; }

        public byte NewPosition { get; set; }

        public BoardData PlayerBoardData;
    }
}
