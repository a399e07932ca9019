/*
 * Targets for a remote-board trip: the revenge candidates and one random target.
 */
using System.Collections.Generic;
using BoardKings.Player;

namespace BoardKings.TrainSystem.Signals
{
    public class TravelToRemoteBoardData
    {
        public List<BasePlayer> RevengeList { get; set; }

        public BasePlayer RandomTarget { get; set; }
    }
}
