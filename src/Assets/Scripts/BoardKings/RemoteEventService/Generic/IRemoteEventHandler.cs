/*
 * Handler that receives one event's data as a raw string.
 */
namespace BoardKings.RemoteEventService.Generic
{
	public interface IRemoteEventHandler
	{
		void Handle( string data );
	}
}
