/*
 * Preset tutorial answer for the piggy bank mini game, with a nullable resource gain. Skipping it
 * sends a default mini game request to the mock server.
 */
using BoardKings.Economy;
using BoardKings.Game.ServerMock.Server;
using BoardKings.MiniGames.PiggyBank.Communication.ServerObjects;

namespace BoardKings.Tutorial.Server
{
	public class BakedPiggyBankMiniGameResponse : BaseBakedResponse<ServerResponsePiggyBankMiniGame>
    {
        public BKResource? GainedResources { get; set; }

        public override void SkipStep(IMockServer targetServer, MockServerPlayerData playerData)
        {
            targetServer.MockPiggyBankMiniGame(new ServerRequestPiggyBankMiniGame());
        }
    }
}
