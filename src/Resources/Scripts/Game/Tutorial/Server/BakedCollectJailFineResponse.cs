/*
 * Preset tutorial answer for collecting a jail fine, with a nullable fine amount. Skipping it
 * sends an empty collect request to the mock server.
 */
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Police.Communication;

namespace BoardKings.Tutorial.Server
{
	public class BakedCollectJailFineResponse : BaseBakedResponse<ServerResponseCollectJailFine>
    {
        public BKResource? JailFine { get; set; }

        public override void SkipStep(IMockServer targetServer, MockServerPlayerData playerData)
        {
            targetServer.MockCollectJailFine(new BaseServerRequest());
        }
    }
}
