/*
 * Request base carrying hashes of the client's board, resources, quests and remote tiles, plus its
 * board position.
 */
namespace BoardKings.Game.Communication.Fake
{
	public class MockBaseServerRequest
	{
		public MockBaseServerRequest()
		{
		}

		public string BoardHash { get; set; }

		public string ResourcesHash { get; set; }

		public string QuestsHash { get; set; }

		public string RemoteTilesHash { get; set; }

		public int PlayerPosition { get; set; }
	}
}
