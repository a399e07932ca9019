/*
 * Request body carrying the wanted push-enabled flag to the server.
 */
using BoardKings.Game.Communication;

namespace BoardKings.GameSettings.Communications
{
	public class ServerRequestUpdateSettings : BaseServerRequest
	{
		public bool	IsPushEnabled { get; set; }
	}
}
