/*
 * Attack throw request payload, with optional debug values for the remote tile type and the dice
 * results.
 */
using System.Collections.Generic;
using BoardKings.Game.Communication;
using BoardKings.Mingleboard.Data;

namespace BoardKings.Dice.Communication
{
    public class ServerRequestAttackThrowDice : BaseServerRequest
    {
        public MingleTileType? DebugRemoteTileType { get; set; }
        public List<byte> DebugDiceResult;
    }
}
