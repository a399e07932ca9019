/*
 * Request body for the auto-place call, adding no fields to its base.
 */
namespace BoardKings.Landmarks
{
	using Game.Communication;

	public class ServerRequestAutoPlaceLandmarks : BaseServerRequest
	{
	}
}
