/*
 * Receives JSON event messages from one or more remote channels, filters them by board id and
 * sequence number, orders them through a BKRemoteMessageQueue, and republishes each one on a typed
 * signal. Data flows from a channel into the nested BKRemoteEventHandler, which deserializes a
 * MessageEnvelope and calls HandleMessage. The queue then raises MessagesDispatched, and
 * DispatchMessage picks the signal and records the envelope's sequence and time as the latest
 * oplog metadata. Channels can also report metadata directly; that marks the sequence as skippable
 * in the queue and overwrites the stored metadata. Handlers are attached only between Connect and
 * Disconnect, and RegisterToBoardEvents sets the board id that incoming messages must match.
 */
using System;
using System.Collections.Generic;


using BoardKings.Game.Communication;
using BoardKings.RemoteEventService.Generic;
using BoardKings.RemoteEventService.Messages.Players;


using MideRel.Logs;

using Newtonsoft.Json;

using strange.extensions.signal.impl;

using UnityEngine;

using Object = System.Object;
using BoardKings.RemoteEventService.SocketIO;
using MideRel.Extensions;

namespace BoardKings.RemoteEventService
{
  public class BKRemoteEventService : IBKRemoteEventService
  {
    #region Constants

    private const string LOGGER_PREFIX                 = "BKRemoteEventService";
    /// <summary>
    /// Event name under which the one shared handler is registered on every channel.
    /// </summary>
    public const  string DEFAULT_MESSAGE_TYPE          = "newboardmessage";
    /// <summary>
    /// Event name sent to every channel by RegisterToBoardEvents.
    /// </summary>
    public const  string CLIENT_REGISTER_TO_BOARD_EVENTS_MESSAGE_TYPE = "joinboard";

    #endregion Constants

    #region Private Members

    /// <summary>
    /// The service's own copy of the constructor's channels, fixed for its lifetime.
    /// </summary>
    private readonly IRemoteEventChannel[] _channels;
    private readonly IRemoteEventHandler   _remoteEventHandler;

    /// <summary>
    /// Sequence and time of the newest applied message or channel report. It stays null until
    /// Reset, a dispatch or a channel update sets it, and while it is null IsSequenceMismatch
    /// accepts every message.
    /// </summary>
    private RemotePlayerOplogMetadata _lastRemotePlayerOplogMetadata;
    /// <summary>
    /// Board id from the last RegisterToBoardEvents call, null before the first one; messages for
    /// other boards are dropped by IsBoardIdMismatch.
    /// </summary>
    private String _currentRegisterdBoardId;

    private BKRemoteMessageQueue _messageQueue;

    #endregion Private Members

    #region Constructor

    public BKRemoteEventService(params IRemoteEventChannel[] remoteEventServices)
    {
      // Zero channels is allowed and only logged; the service then never receives anything.
      if (remoteEventServices.Length == 0)
        JellyLogger.Log(LOGGER_PREFIX + "At least one event service is required - async messages service will not function", LogLevelType.Warn);

      this._channels = new IRemoteEventChannel[remoteEventServices.Length];

      for (int i = 0; i < remoteEventServices.Length; ++i)
        this._channels[i] = remoteEventServices[i];

      // A single handler instance is shared by all channels, so the same reference can be
      // unregistered from each of them later.
      this._remoteEventHandler = new BKRemoteEventHandler<MessageEnvelope>(this.HandleMessage);

      this._messageQueue = new BKRemoteMessageQueue();

      this.RemotePlayerMoved               = new Signal<RemotePlayerMoveMessage>();
      this.BoardOwnerBuiltBuilding         = new Signal<OwnerBuiltBuildingMessage>();
      this.RemotePlayerLeftJail            = new Signal<RemotePlayerLeaveJailMessage>();
      this.RemotePlayerStoleFromPiggyBank  = new Signal<RemotePlayerStealPiggyBankMessage>();
      this.RemotePlayerPaidJailFine        = new Signal<RemotePlayerPayJailFineMessage>();
      this.RemotePlayerStoleCarrotKing     = new Signal<RemotePlayerStealCarrotKingMessage>();
    }

    #endregion Constructor

    #region BKRemoteEventService implementation

    /// <summary>
    /// Raised after a message is queued while lower sequence numbers are still missing.
    /// </summary>
    public event Action MessageDispatchFailedDueToMissingSequenceNumbers;
    /// <summary>
    /// Raised with the newly stored metadata each time SetRemoteOpLogMetadata accepts a value.
    /// </summary>
    public event Action<RemotePlayerOplogMetadata> RemotePlayerOplogMetadataChanged;

    public Signal<RemotePlayerMoveMessage        > RemotePlayerMoved             { get; private set; }
    public Signal<OwnerBuiltBuildingMessage      > BoardOwnerBuiltBuilding       { get; private set; }
    public Signal<RemotePlayerLeaveJailMessage   > RemotePlayerLeftJail          { get; private set; }
    public Signal<RemotePlayerPayJailFineMessage > RemotePlayerPaidJailFine      { get; private set; }
    public Signal<RemotePlayerStealPiggyBankMessage> RemotePlayerStoleFromPiggyBank { get; private set; }
    public Signal<RemotePlayerStealCarrotKingMessage> RemotePlayerStoleCarrotKing    { get; private set; }

    /// <summary>
    /// Returns the queue to its uninitialized state and forces the metadata to sequence 0 and time
    /// 0, which also raises RemotePlayerOplogMetadataChanged.
    /// </summary>
    public void Reset()
    {
      this._messageQueue.Clear();
      this.ZeroOpLogSequence();
    }

    public RemotePlayerOplogMetadata LastRemotePlayerOplogMetadata
    {
      get { return this._lastRemotePlayerOplogMetadata.Clone(); }
    }

    /// <summary>
    /// Sends the join message with the arguments ordered public id, board id, private id. It then
    /// clears the queue, so the first message for the new board becomes the new base sequence.
    /// </summary>
    public void RegisterToBoardEvents(string publicPlayerId, string privatePlayerId, string boardId)
    {
      foreach (var channel in this._channels)
        channel.Send(CLIENT_REGISTER_TO_BOARD_EVENTS_MESSAGE_TYPE, publicPlayerId, boardId, privatePlayerId);

      this._messageQueue.Clear();

      this._currentRegisterdBoardId = boardId;
    }

    public void Connect()
    {
      // Detaching first stops repeated Connect calls from subscribing the same handlers twice,
      // which would dispatch every message twice.
      this.Disconnect();

      JellyLogger.Log("Connecting all channels", LogLevelType.Log);

      this.RegisterHandlers();

      foreach (var channel in this._channels)
        channel.Connect();
    }

    public void Disconnect()
    {
      JellyLogger.Log("Disconnecting all channels", LogLevelType.Log);

      foreach (var channel in this._channels)
        channel.Disconnect();

      this.UnregisterHandlers();
    }

    private void OnMessageQueueDispatch(List<MessageEnvelope> dispatchedMessages)
    {
      JellyLogger.Log("Dispatching " + dispatchedMessages.Count + " messages", LogLevelType.Log);

      foreach (var currentMesage in dispatchedMessages)
        this.DispatchMessage(currentMesage);
    }

    #endregion BKRemoteEventService implementation

    #region Private Methods

    private void ZeroOpLogSequence()
    {
      JellyLogger.Log("Zeroing OPLog sequence", LogLevelType.Log);

      var oplogMetadata = new RemotePlayerOplogMetadata
      {
        SequenceNumber = 0,
        UnixTime = 0
      };

      this.SetRemoteOpLogMetadata(oplogMetadata, true);
    }

    private void RegisterHandlers()
    {
      this._messageQueue.MessagesDispatched += OnMessageQueueDispatch;

      foreach (var channel in this._channels)
      {
        channel.RegisterHandler(DEFAULT_MESSAGE_TYPE, this._remoteEventHandler);
        channel.RemotePlayerOplogMetadataChanged += this.OnSubServiceUpdatesRemotePlayerOpLogMetadata;
      }
    }

    private void UnregisterHandlers()
    {
      foreach (var channel in this._channels)
      {
        channel.UnregisterHandler(DEFAULT_MESSAGE_TYPE, this._remoteEventHandler);
        channel.RemotePlayerOplogMetadataChanged -= this.OnSubServiceUpdatesRemotePlayerOpLogMetadata;
      }

      this._messageQueue.MessagesDispatched -= this.OnMessageQueueDispatch;
    }

    /// <summary>
    /// True when the message's sequence is not above the stored one. For example, a stored 5
    /// rejects 5 and 4 but accepts 6.
    /// </summary>
    private bool IsSequenceMismatch(MessageEnvelope message)
    {
      if (this._lastRemotePlayerOplogMetadata == null)
        return false;

      return this._lastRemotePlayerOplogMetadata.SequenceNumber >= message.SequenceNumber;
    }

    /// <summary>
    /// A message passes if it targets the registered board or carries the literal id MockBoardId.
    /// </summary>
    private bool IsBoardIdMismatch(MessageEnvelope messageEnvenlope)
    {
      return  messageEnvenlope.Message.TargetPublicBoardId != this._currentRegisterdBoardId && messageEnvenlope.Message.TargetPublicBoardId != "MockBoardId";
    }

    /// <summary>
    /// The board check runs before the sequence check. A rejected message is only logged, and the
    /// queue and metadata are left untouched.
    /// </summary>
    private void HandleMessage(MessageEnvelope messageEnvelope)
    {
      if (this.IsBoardIdMismatch(messageEnvelope))
      {
        JellyLogger.Log("Discarding event message due to incorrect board id: " + messageEnvelope.Message.TargetPublicBoardId, LogLevelType.Warn);
        return;
      }

      if (this.IsSequenceMismatch(messageEnvelope))
      {
        JellyLogger.Log("Discarding event message due to incorrect sequence number: " + messageEnvelope.SequenceNumber, LogLevelType.Warn);
        return;
      }

      JellyLogger.Log("Queuing new remote message for dispatch, sequence: " + messageEnvelope.SequenceNumber, LogLevelType.Warn);

      // This can dispatch synchronously: the queue raises MessagesDispatched, which reaches
      // DispatchMessage and updates the metadata before the call returns.
      this._messageQueue.EnqueueMessage(messageEnvelope);

      // Anything still held means a gap below it. For example, with 3 last dispatched, an incoming
      // 5 is held, 4 is reported missing and the failure event is raised.
      if (this._messageQueue.QueueSize > 0)
      {
        var missingSequenceNumbers = this._messageQueue.GetMissingSequenceNumbers();

        var sb = String.Empty;
        foreach (var number in missingSequenceNumbers)
          sb += number + " ";


        JellyLogger.Log("Still waiting for messages with sequences " + sb, LogLevelType.Warn);

        this.MessageDispatchFailedDueToMissingSequenceNumbers.SafeInvoke();
      }
    }

    /// <summary>
    /// Routes by the message's runtime type. An unhandled type throws before the metadata is
    /// touched, so its sequence is never recorded.
    /// </summary>
    private void DispatchMessage(MessageEnvelope messageEnvelope)
    {
      if (messageEnvelope.Message is RemotePlayerMoveMessage)
        RemotePlayerMoved.Dispatch(messageEnvelope.Message as RemotePlayerMoveMessage);

      else if (messageEnvelope.Message is OwnerBuiltBuildingMessage)
        BoardOwnerBuiltBuilding.Dispatch(messageEnvelope.Message as OwnerBuiltBuildingMessage);

      else if (messageEnvelope.Message is RemotePlayerLeaveJailMessage)
        RemotePlayerLeftJail.Dispatch(messageEnvelope.Message as RemotePlayerLeaveJailMessage );

      else if (messageEnvelope.Message is RemotePlayerStealPiggyBankMessage)
        RemotePlayerStoleFromPiggyBank.Dispatch(messageEnvelope.Message as RemotePlayerStealPiggyBankMessage );

      else if (messageEnvelope.Message is RemotePlayerStealCarrotKingMessage)
        RemotePlayerStoleCarrotKing.Dispatch(messageEnvelope.Message as RemotePlayerStealCarrotKingMessage );

      else if (messageEnvelope.Message is RemotePlayerPayJailFineMessage)
        RemotePlayerPaidJailFine.Dispatch(messageEnvelope.Message as RemotePlayerPayJailFineMessage );

      else
        throw new NotSupportedException("Cannot handle message of type " + messageEnvelope.GetType());

      // After the signal, the envelope's sequence and timestamp become the stored metadata through
      // the non-forced path, so a lower sequence never overwrites a higher one.
      var newOpLogMetadata = new RemotePlayerOplogMetadata
      {
        UnixTime       = messageEnvelope.UnixTimestamp,
        SequenceNumber = messageEnvelope.SequenceNumber
      };

      this.SetRemoteOpLogMetadata(newOpLogMetadata);
    }

    /// <summary>
    /// A channel's report marks its sequence as skippable, so a queued message waiting on that
    /// number can proceed. The report then overwrites the metadata even when it is lower than the
    /// stored value. A null report changes nothing.
    /// </summary>
    private void OnSubServiceUpdatesRemotePlayerOpLogMetadata( RemotePlayerOplogMetadata remotePlayerOplogMetadata )
    {
      if (remotePlayerOplogMetadata != null)
      {
        this._messageQueue.SkipSequenceNumber(remotePlayerOplogMetadata.SequenceNumber);
      }

      SetRemoteOpLogMetadata(remotePlayerOplogMetadata, true);
    }

    /// <summary>
    /// Without force, a value below the stored sequence is ignored, while an equal one is stored
    /// again and announced again. With force, any non-null value is stored. The stored object is
    /// always a new instance built from the two fields.
    /// </summary>
    private void SetRemoteOpLogMetadata( RemotePlayerOplogMetadata remotePlayerOplogMetadata, bool force = false )
    {
      if (remotePlayerOplogMetadata == null)
        return;

      var newSequenceNumber = remotePlayerOplogMetadata.SequenceNumber;
      var serverTimeStamp   = remotePlayerOplogMetadata.UnixTime;

      if (force == false)
        if (this._lastRemotePlayerOplogMetadata != null && this._lastRemotePlayerOplogMetadata.SequenceNumber > newSequenceNumber)
          return;

      this._lastRemotePlayerOplogMetadata = new RemotePlayerOplogMetadata
      {
        SequenceNumber = newSequenceNumber,
        UnixTime       = serverTimeStamp
      };

      JellyLogger.Log("Setting new OPLog sequence: " + newSequenceNumber, LogLevelType.Log);

      this.RemotePlayerOplogMetadataChanged.SafeInvoke(this._lastRemotePlayerOplogMetadata);
    }

    #endregion Private Methods

    #region BKRemoteEventHandler Class

    /// <summary>
    /// Adapts a channel's raw JSON to a typed callback: each string is deserialized to T and passed
    /// on.
    /// </summary>
    private class BKRemoteEventHandler<T> : IRemoteEventHandler where T : class
    {
      #region Constants

      private const string SERVER_MESSAGE_NAMESPACE1 = "DataObjects.Messages.";
      private const string SERVER_MESSAGE_NAMESPACE2 = "CommonObjects.Messages.";
      private const string CLIENT_MESSAGE_NAMESPACE  = "BoardKings.RemoteEventService.Messages.Players.";

      private const string LOGGER_PREFIX = "RemoteEventHandler";

      #endregion Constants

      #region Private Members

      private readonly Action<T>          _callback;
      private AssemblyIgnoringTypedBinder _serializationBinder;

      #endregion Private Members

      #region Constructor

      /// <summary>
      /// A null callback is rejected at construction, so Handle can call it without checking.
      /// </summary>
      public BKRemoteEventHandler(Action<T> callback)
      {
        if (callback == null)
          throw new NotSupportedException("BKRemoteEventHandler - null callbacks are not supported");

        this._callback           = callback;
        this._serializationBinder = new AssemblyIgnoringTypedBinder(false);
        
        // Both server namespace prefixes are registered against the client message namespace, so
        // type names embedded in the JSON resolve to the message classes here.
        this._serializationBinder.RegisterNamespaceTranslation(SERVER_MESSAGE_NAMESPACE1, CLIENT_MESSAGE_NAMESPACE);
        this._serializationBinder.RegisterNamespaceTranslation(SERVER_MESSAGE_NAMESPACE2, CLIENT_MESSAGE_NAMESPACE);
        
      }

      #endregion Constructor

      #region IRemoteEventHandler implementation

      public void Handle(String data)
      {
        // TypeNameHandling.Auto reads type names from the JSON where the concrete type differs
        // from the declared one; the binder then resolves those names.
        T result = JsonConvert.DeserializeObject<T>(data, new JsonSerializerSettings
                                                          {
                                                            TypeNameHandling = TypeNameHandling.Auto,
                                                            Binder = this._serializationBinder
                                                          });

        JellyLogger.Log("Received message: " + result, LogLevelType.Log);

        this._callback(result);
      }

      #endregion IRemoteEventHandler implementation
    }

    #endregion BKRemoteEventHandler Class
  }
}
