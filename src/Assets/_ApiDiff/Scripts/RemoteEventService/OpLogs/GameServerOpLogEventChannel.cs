/*
 * Adapts op-log messages pushed by an op-log provider to the remote event channel interface. Once
 * connected, every incoming JSON message goes to the handlers registered under one fixed event
 * name. Each bulk-finished notification is raised again as RemotePlayerOplogMetadataChanged.
 * Connect and Disconnect subscribe to and unsubscribe from the provider's two events, with
 * _isConnected guarding against double subscription, and Send does nothing.
 */
using System;
using BoardKings.RemoteEventService.Generic;
using MideRel.Extensions;
using MideRel.Logs;
using BoardKings.Game.Communication;

namespace BoardKings.RemoteEventService.OpLogs {

    public class GameServerOpLogEventChannel : BaseRemoteEventChannel {

        // Game server only sends one event: new board message oplog event.
        private const string OP_LOG_EVENT_NAME = "newboardmessage";

        private readonly IOpLogEventProvider _opLogEventProvider;

        public GameServerOpLogEventChannel(IOpLogEventProvider eventProvider) {
            _opLogEventProvider = eventProvider;
        }

        private bool _isConnected { get; set; }

        public override void Send(string eventName, params object[] parameters) {
            //As of right now we don't support sending events via game server.
        }

        public override void Connect() {
            // Without this guard a second Connect would add the handlers again, and each message
            // would then be handled twice.
            if (_isConnected) {
                JellyLogger.Log("GameServerOpLogEventService: Already connected", LogLevelType.Warn);
                return;
            }

            _isConnected = true;

            _opLogEventProvider.MessageDataReceived += OnOpLogEvent;
            _opLogEventProvider.MessageBulkFinishedProcessing
                += OnRemotePlayerOplogMetadataChanged; 
        }

        public override void Disconnect() {
            _isConnected = false;

            _opLogEventProvider.MessageDataReceived -= OnOpLogEvent;
            _opLogEventProvider.MessageBulkFinishedProcessing
                -= OnRemotePlayerOplogMetadataChanged;
        }

        private void OnRemotePlayerOplogMetadataChanged(RemotePlayerOplogMetadata remotePlayerOplogMetadata) {
            if (RemotePlayerOplogMetadataChanged != null) {
                RemotePlayerOplogMetadataChanged
                .SafeInvoke(remotePlayerOplogMetadata);
            }
        }

        public override event Action<RemotePlayerOplogMetadata> RemotePlayerOplogMetadataChanged;

        private void OnOpLogEvent(string json) {
            // Messages arriving after Disconnect are dropped here; the metadata path has no such
            // check.
            if (!_isConnected)
                return;

            string eventName = OP_LOG_EVENT_NAME;
            RemoteEventHandlerCollection handlers = GetHandlersForEvent(eventName);
            handlers.Handle(json);
        }
    }
}
