/*
 * Piggy bank server response that adds two resources to the base player-resource response: the
 * steal gain and the board owner's resources.
 */
using BoardKings.Game.Communication;
using BoardKings.Economy;

namespace BoardKings.MiniGames.PiggyBank.Communication.ServerObjects
{
    public class ServerResponsePiggyBankMiniGame : BaseServerPlayerResourceResponse
    {
        public BKResource PiggyBankStealGainResources { get; set; }

        public BKResource BoardOwnerResources { get; set; }
        
    }
}
