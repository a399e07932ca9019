/*
 * Empty response; the command only needs to know the update succeeded.
 */
using BoardKings.Game.Communication;

namespace BoardKings.GameSettings.Communications
{
	public class ServerResponseUpdateSettings : BaseServerResponse
	{
	
	}
}
