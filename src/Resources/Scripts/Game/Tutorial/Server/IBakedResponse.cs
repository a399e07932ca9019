/*
 * A prepared mock server response for a tutorial step. It can change player data before and after
 * the response is produced, or be skipped against a target mock server.
 */
using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Tutorial.Server;

namespace BoardKings.Commands.Interfaces
{
	public interface IBakedResponse
	{
		void SkipStep(IMockServer targetServer, MockServerPlayerData playerData);

		void PreProcess(MockServerPlayerData playerData, TutorialServerContext serverContext);

		void PostProcess(MockServerPlayerData playerData, TutorialServerContext serverContext, BaseServerResponse response);
	}
}
