/*
 * Layout transition response that extends the upgrade-perk response with a list of start-layout
 * prizes and a list of dice results stored as bytes.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.LevelUp.Communication;

namespace BoardKings.Layouts
{
    public class ServerResponseLayoutTransition : ServerResponseSelectUpgradePerk
    {
        public List<BKResource> StartLayoutAvailablePrizes { get; set; }
        public List<byte> ThrowDiceResults { get; set; }
    }
}
