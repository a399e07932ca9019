/*
 * Connects to a Socket.IO service at a fixed URI and passes each incoming event's first argument,
 * as JSON text, to the handlers registered under that event's name. Connect closes any old socket
 * manager and builds a fresh one. Disconnect detaches the event listener and closes the manager,
 * and Send emits through whichever manager currently exists.
 */
using System;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using BoardKings.RemoteEventService.Generic;
using MideRel.Logs;
using BoardKings.Game.Communication;

namespace BoardKings.RemoteEventService.SocketIO
{
    public class SocketIORemoteEventChannel : BaseRemoteEventChannel
    {
        public readonly Uri Uri;

        private SocketManager _socketManager;

        public SocketIORemoteEventChannel(Uri uri)
        {
            Uri = uri;
        }

        public override event Action<RemotePlayerOplogMetadata> RemotePlayerOplogMetadataChanged;

        public override void Connect()
        {
            // Only an open or opening manager blocks reconnection; a closed or failed one is
            // discarded below and replaced.
            if (_socketManager != null 
                && (_socketManager.State == SocketManager.States.Open || _socketManager.State == SocketManager.States.Opening))
            {
                JellyLogger.Log("SocketIO already connected or is connecting", LogLevelType.Warn);
                return;
            }

            Disconnect();

            JellyLogger.Log("Connecting to socketio service...");

            var socketOptions = new SocketOptions();
            _socketManager = new SocketManager(Uri, socketOptions);
            _socketManager.Socket.On(SocketIOEventTypes.Event, OnEvent);
            _socketManager.Socket.On(SocketIOEventTypes.Connect, OnConnected);
            _socketManager.Open();
        }

        public override void Disconnect()
        {
            if (_socketManager == null)
            {
                return;
            }

            JellyLogger.Log("Disconnecting from socketio service.");
            _socketManager.Socket.Off(SocketIOEventTypes.Event, OnEvent);
            _socketManager.Close();
            // Connect and Send check whether this field is null to tell that no manager exists.
            _socketManager = null;
        }

        private void OnEvent(Socket socket, Packet packet, params object[] args)
        {
            string eventName = packet.EventName;
            JellyLogger.Log("Event received via SocketIO: " + eventName);

            try
            {
                // Assumes at least one argument and that it is a string; a missing or differently
                // typed argument throws and lands in the catch below.
                string json = (string)args[0];
                RemoteEventHandlerCollection handlers = GetHandlersForEvent(eventName);
                handlers.Handle(json);
            }
            catch (Exception e)
            {
                // Any failure, including one raised by a handler, is logged with the raw payload
                // and swallowed, so it does not propagate into the socket callback.
                string message = string.Format("Failed to parse socketIO message:\n{0}\n{1}", e.Message, packet.Payload);
                JellyLogger.Log(message, LogLevelType.Error);
            }
        }

        public override void Send(string eventName, params object[] parameters)
        {
            if (_socketManager == null)
            {
                JellyLogger.Log("Cannot send while no socket io client is connected", LogLevelType.Error);
                return;
            }

            _socketManager.EmitAll(eventName, parameters);
        }

        private void OnConnected(Socket socket, Packet packet, params object[] args)
        {
            JellyLogger.Log("SocketIO Connection established");
        }
    }
}
