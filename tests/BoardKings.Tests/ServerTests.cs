using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Server;
using BoardKings.Logs;
using MideRel.Configuration.Interfaces;
using MideRel.ServerComms.GameServerComms;
using MideRel.ServerComms.Interfaces;
using MideRel.ServerComms.MetaData;
using Xunit;

namespace BoardKings.Tests
{
	// The server path (jobs.md 0.3): the communicator that the shipped BKServerConfiguration chooses (Mock), answered by the game's MockServer.
	public class ServerTests
	{
		private static Response<TResponse> Send<TRequest, TResponse>(string endPoint, TRequest request)
			where TRequest : class where TResponse : class
		{
			var run = GameRun.Start(1);
			IServerCommunicator communicator = run.Get<IConfigurationManager>().GetConfiguration<BKServerConfiguration>()
				.Instatiate(run.Get<IBKLoggingService>());
			run.Binder.injector.Inject(communicator);

			Response<TResponse> answer = null;
			communicator.SendRequest<TRequest, TResponse>(endPoint, request, response => answer = response);
			run.Frames(5);
			Assert.NotNull(answer);
			return answer;
		}

		// A2: the login request is answered by the mock server with a session for the player.
		[Fact]
		public void LoginIsAnsweredByTheMockServer()
		{
			var answer = Send<ServerRequestLogin, ServerResponseLogin>(ServerEndpointsConsts.LOGIN, new ServerRequestLogin { UDID = "device-1" });

			Assert.Equal(ResponseStatusType.Ok, answer.ServerResponse.ResponseStatus);
			Assert.Equal(ServerResponseStatusType.OK, answer.ResponseData.Result);
			Assert.False(string.IsNullOrEmpty(answer.ResponseData.Key));
			Assert.False(string.IsNullOrEmpty(answer.ResponseData.Player.SessionToken));
			Assert.NotNull(answer.ResponseData.Board);
		}
	}
}
