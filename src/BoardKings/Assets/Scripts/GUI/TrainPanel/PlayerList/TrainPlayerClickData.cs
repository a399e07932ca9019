/*
 * Payload sent when a train player is clicked. Neither click handler in these files sets
 * RevengeTimeEndTimeStamp, so it stays null.
 */
using BoardKings.Mingleboard.Data;
using BoardKings.Player;

namespace BoardKings.GUI.TrainPanel.PlayerList
{
    public class TrainPlayerClickData
    {
        public BasePlayer Player;
        public TravelType TravelType;
        public bool IsSuggested;
        public long? RevengeTimeEndTimeStamp;
    }
}
