/*
 * Turns messages from the tutorial event provider into realtime events, as if the server had
 * pushed them. While connected, each message is wrapped in an envelope with a sequence number
 * starting at 1000 and the current time in ticks. The envelope is serialized to JSON and handed to
 * the handlers registered for one fixed event name. Send does nothing, and Connect and Disconnect
 * subscribe and unsubscribe from the provider.
 */
using System;
using BoardKings.RemoteEventService.Generic;
using BoardKings.RemoteEventService.Messages.Players;
using BoardKings.RemoteEventService.Messages.Players.Common;
using BoardKings.Game.Communication;
using Newtonsoft.Json;
using BoardKings.Tutorial.Server.Realtime;

namespace BoardKings.Tutorial.Server
{
	public class TutorialRealtimeEventChannel : BaseRemoteEventChannel
	{
		private const int DEFAULT_START_SEQUENCE_ID = 1000;
		private const string TUTORIAL_EVENT_NAME = "newboardmessage";

		private readonly ITutorialEventProvider _tutorialEventProvider;
		private AssemblyIgnoringTypedBinder _serializationBinder;

		private bool _isConnected { get; set; }

		/// <summary>
		/// Increments once per delivered message and is never reset, including across reconnects.
		/// </summary>
		private int _currentSequence = DEFAULT_START_SEQUENCE_ID;

		public override event Action<RemotePlayerOplogMetadata> RemotePlayerOplogMetadataChanged;

		public TutorialRealtimeEventChannel(ITutorialEventProvider eventProvider)
		{
			_tutorialEventProvider = eventProvider;

			_serializationBinder = new AssemblyIgnoringTypedBinder(false);
		}

		public override void Send(string eventName, params object[] parameters)
		{

		}

		public override void Connect()
		{
			if (_isConnected)
			{
				// A second Connect without Disconnect would subscribe the handler twice, so it
				// throws instead.
				throw new NotSupportedException("Already connected");
			}

			_isConnected = true;

			_tutorialEventProvider.MessageReceived += OnMessageRecieved;
		}

		public override void Disconnect()
		{
			_isConnected = false;
			_tutorialEventProvider.MessageReceived -= OnMessageRecieved;
		}

		private void OnMessageRecieved(BaseRemotePlayerMessage message)
		{
			// Messages arriving while disconnected are dropped and do not consume a sequence
			// number.
			if (!_isConnected)
			{
				return;
			}

			var remoteMessage = new MessageEnvelope { Message = message, SequenceNumber = _currentSequence, UnixTimestamp = DateTime.Now.Ticks };
			_currentSequence++;

			var eventName = TUTORIAL_EVENT_NAME;
			var handlers = GetHandlersForEvent(eventName);
			// TypeNameHandling.Auto writes type names where the runtime type differs from the
			// declared one, so the message's concrete type is carried through the binder.
			var serialized = JsonConvert.SerializeObject(remoteMessage, Formatting.None,
				new JsonSerializerSettings
				{
					TypeNameHandling = TypeNameHandling.Auto,
					Binder = _serializationBinder
				});

			handlers.Handle(serialized);
		}
	}
}
