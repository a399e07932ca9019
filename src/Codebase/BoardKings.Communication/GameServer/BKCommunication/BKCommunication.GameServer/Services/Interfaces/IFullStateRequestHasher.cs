
/*
 * Fills hashes into a full-state request; a write-only flag controls the board hash.
 */
namespace BoardKings.Game.Communication.Fake
{
	public interface IFullStateRequestHasher
	{
		bool ShouldSendBoardHash { set; }
		void FillHashes(FullStateServerRequest request);
	}
}
