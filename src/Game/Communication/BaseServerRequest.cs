/*
 * Common request fields (session token, id, platform and last received oplog metadata), on top of
 * the inherited state hashes and position.
 */
using BoardKings.Game.Communication.Fake;

namespace BoardKings.Game.Communication
{
	public class BaseServerRequest : MockBaseServerRequest
	{
		public BaseServerRequest()
		{
		}

		public string SessionToken { get; set; }
		
		public string Id { get; set; }

		public PlatformType Platform { get; set; }
		
		public RemotePlayerOplogMetadata LastReceivedOpLog { get; set; }
	}
}
