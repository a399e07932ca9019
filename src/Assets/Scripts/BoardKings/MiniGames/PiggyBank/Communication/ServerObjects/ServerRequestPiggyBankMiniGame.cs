/*
 * Piggy bank request payload whose only field is the player's steal percent.
 */
using BoardKings.Game.Communication;

namespace BoardKings.MiniGames.PiggyBank.Communication.ServerObjects
{
    public class ServerRequestPiggyBankMiniGame : BaseServerRequest
    {
        public float PlayerStealPercent;
    }
}
