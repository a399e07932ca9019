/*
 * Server reply to a steal. ShowStealResultCommand needs both nullable indexes set before it shows
 * the victims, gained resources, chosen skin and king. The reply also carries a king player and a
 * roll count.
 */
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Player;

namespace BoardKings.Steal.Communication
{
    public class ServerResponseSteal : BaseServerResponse
    {
        public ServerResponseSteal()
        {
        }
        
        public MinglePlayer[] VictimsPlayers { get; set; }
        public BKResource GainedResources { get; set; }
        public byte? SelectedSkinIndex { get; set; }
        public byte? KingPlayerIndex { get; set; }
        public MinglePlayer CarrotKingPlayer { get; set; }
        public int RollsToUnlockKing { get; set; }
    }
}
