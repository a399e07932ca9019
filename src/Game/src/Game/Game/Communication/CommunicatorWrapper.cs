/*
 * Pairs a server communicator with its server address; both are set once in the constructor and
 * cannot be changed afterwards.
 */
using MideRel.ServerComms.Interfaces;

namespace BoardKings.Game.Communication
{
	public class CommunicatorWrapper
	{
		public IServerCommunicator Communicator {get; private set;}
		public string ServerAddress {get; private set;}

		public CommunicatorWrapper(IServerCommunicator communicator, string serverAddress)
		{
			Communicator = communicator;
			ServerAddress = serverAddress;
		}
	}
}
