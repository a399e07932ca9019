/*
 * Processes events from a server response, raising events for message data strings and for a
 * finished bulk with its oplog metadata.
 */
using BoardKings.Game.Communication;
using System;

namespace BoardKings.RemoteEventService.OpLogs
{
	public interface IOpLogEventProvider
	{
		event Action<string> MessageDataReceived;

		event Action<RemotePlayerOplogMetadata> MessageBulkFinishedProcessing;

		void ProcessEventsFromResponse( BaseServerResponse response );
	}
}
