/*
 * Fills hashes on mock requests and can check the next request's board hash.
 */
namespace BoardKings.Game.Communication.Fake
{
	public interface IMockRequestHasher
	{
		void VerifyBoardHashOnNextRequest();

		void FillHashes(MockBaseServerRequest request);
	}
}
