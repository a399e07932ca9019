/*
 * Normal throw request payload carrying a multiplier id, plus an optional debug building type and
 * debug dice results.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Game.Communication;

namespace BoardKings.Dice.Communication
{
    public class ServerRequestThrowDice : BaseServerRequest
    {
        public BuildingType? DebugBuildingType { get; set; }
        public List<byte> DebugDiceResult { get; set; }
        public int MultiplierId { get; set; }
    }
}
