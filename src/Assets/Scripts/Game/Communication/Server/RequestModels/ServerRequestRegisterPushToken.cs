/*
 * Request payload carrying a device push token and a language string.
 */
namespace BoardKings.Game.Communication.Server
{
	public class ServerRequestRegisterPushToken : BaseServerRequest
	{
		public string DeviceToken { get; set; }

		public string Language { get; set; }
	}
}
