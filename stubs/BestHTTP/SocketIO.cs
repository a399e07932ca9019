// Stand-in for BestHTTP's Socket.IO client (BestHTTP.SocketIO): there is no server, so a manager never connects; Open fails as a refused connection does ("error", then "disconnect" to the handlers) and the manager stays closed.
using System;
using System.Collections.Generic;
using BestHTTP.SocketIO.Events;

namespace BestHTTP.SocketIO.Events
{
	public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);

	public enum SocketIOEventTypes { Connect, Disconnect, Event, Error }
}

namespace BestHTTP.SocketIO
{
	public class SocketOptions
	{
		public bool AutoConnect = true;
		public int ReconnectionAttempts = int.MaxValue;
		public bool QueryParamsOnlyForHandshake = true;
	}

	public class Packet
	{
		public string EventName { get; private set; }
		public string Payload { get; private set; }

		internal Packet(string eventName, string payload)
		{
			EventName = eventName;
			Payload = payload;
		}
	}

	public class Socket
	{
		private readonly Dictionary<string, List<SocketIOCallback>> _handlers = new Dictionary<string, List<SocketIOCallback>>();

		internal Socket() { }

		internal static string NameOf(SocketIOEventTypes type)
		{
			return type.ToString().ToLowerInvariant();
		}

		public void On(string eventName, SocketIOCallback callback)
		{
			List<SocketIOCallback> list;
			if (!_handlers.TryGetValue(eventName, out list))
				_handlers[eventName] = list = new List<SocketIOCallback>();
			list.Add(callback);
		}

		public void On(SocketIOEventTypes type, SocketIOCallback callback)
		{
			On(NameOf(type), callback);
		}

		public void Off(SocketIOEventTypes type, SocketIOCallback callback)
		{
			List<SocketIOCallback> list;
			if (_handlers.TryGetValue(NameOf(type), out list))
				list.Remove(callback);
		}

		// Not connected: nothing is sent.
		public Socket Emit(string eventName, params object[] args)
		{
			return this;
		}

		internal void Raise(string eventName, params object[] args)
		{
			List<SocketIOCallback> list;
			if (!_handlers.TryGetValue(eventName, out list))
				return;
			Packet packet = new Packet(eventName, args.Length > 0 ? Convert.ToString(args[0]) : "");
			foreach (SocketIOCallback callback in list.ToArray())
				callback(this, packet, args);
		}
	}

	public class SocketManager
	{
		public enum States { Initial, Closed, Opening, Open }

		private readonly Dictionary<string, Socket> _sockets = new Dictionary<string, Socket>();

		private readonly Uri _uri;

		public SocketManager(Uri uri, SocketOptions options)
		{
			_uri = uri;
			State = States.Initial;
		}

		public States State { get; private set; }

		public Socket Socket { get { return GetSocket("/"); } }

		public Socket GetSocket(string nsp)
		{
			Socket socket;
			if (!_sockets.TryGetValue(nsp, out socket))
				_sockets[nsp] = socket = new Socket();
			return socket;
		}

		// There is no server to reach: the attempt fails at once, the sockets get "error" and "disconnect", and the manager is closed.
		public void Open()
		{
			State = States.Closed;
			string error = "Socket.IO: no server at " + _uri;
			foreach (Socket socket in new List<Socket>(_sockets.Values))
			{
				socket.Raise(Socket.NameOf(SocketIOEventTypes.Error), error);
				socket.Raise(Socket.NameOf(SocketIOEventTypes.Disconnect));
			}
		}

		public void Close()
		{
			State = States.Closed;
		}

		// Not connected: nothing is sent.
		public void EmitAll(string eventName, params object[] args) { }
	}
}
