/*
 * Passes a server response's missing op-log entries one at a time to MessageDataReceived, in list
 * order, then raises MessageBulkFinishedProcessing once with the response's most recent op-log
 * metadata.
 */
using System;
using BoardKings.Game.Communication;
using MideRel.Extensions;
using MideRel.Logs;

namespace BoardKings.RemoteEventService.OpLogs {
    public class OpLogEventProvider : IOpLogEventProvider {
        public event Action<string> MessageDataReceived;
        public event Action<RemotePlayerOplogMetadata> MessageBulkFinishedProcessing;

        public void ProcessEventsFromResponse(BaseServerResponse response) {
            if (response == null)
            {
                JellyLogger.Log("Cannot process oplog entries from null response.");
                return;
            }

            if (response.ClientMissingOpLogEntries == null)
            {
                JellyLogger.Log("Cannot process null oplog entries.");
            } else
            {
                foreach (string oplogEvent in response.ClientMissingOpLogEntries)
                {
                    MessageDataReceived.SafeInvoke(oplogEvent);
                }
            }

            // Runs even when the entry list is null, so listeners still get the metadata; a null
            // response returns earlier and raises nothing.
            MessageBulkFinishedProcessing.SafeInvoke(response.MostRecentOplogMetadata);
        }
    }
}
