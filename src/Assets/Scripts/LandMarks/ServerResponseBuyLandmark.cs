/*
 * Reply to a purchase, adding nothing to its player-resource base response.
 */
namespace BoardKings.Landmarks
{
	using BoardKings.Game.Communication;

	public class ServerResponseBuyLandmark : BaseServerPlayerResourceResponse
	{
		
	}
}
