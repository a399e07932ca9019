/*
 * Reply to a reward collection: the next collection time and interval, plus a path tile index for
 * a new cop.
 */
namespace BoardKings.Landmarks
{
	using Economy;
	using BoardKings.Game.Communication;

	public class ServerResponseCollectLandmarkReward : BaseServerPlayerResourceResponse
	{
		public long? NextCollectionUnixTimestamp { get; set; }
		public byte? NewCopPosition { get; set; }
		public int CollectionIntervalInSeconds { get; set; }
	}
}
