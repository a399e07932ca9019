/*
 * Event channel contract: handlers register per event name, Send takes a name and loose
 * parameters, the channel connects and disconnects, and oplog metadata changes raise an event.
 */
using System;
using BoardKings.Game.Communication;

namespace BoardKings.RemoteEventService.Generic
{
	public interface IRemoteEventChannel
	{
		event Action<RemotePlayerOplogMetadata> RemotePlayerOplogMetadataChanged;

		void RegisterHandler( string eventName, IRemoteEventHandler eventHandler );

		void UnregisterHandler( string eventName, IRemoteEventHandler eventHandler );

		void UnregisterAllHandlers();

		void Send( string eventName, params object[] parameters );

		void Connect();

		void Disconnect();
	}
}
