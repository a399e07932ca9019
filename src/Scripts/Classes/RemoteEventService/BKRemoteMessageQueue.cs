/*
 * Holds incoming messages keyed by sequence number and releases them through MessagesDispatched in
 * strictly increasing order, either singly or as a batch. The first message after construction or
 * Clear sets the base sequence and is released at once. A later message is released when it is
 * next in line; otherwise it is held until the gap below it is filled or marked as skipped. Skip
 * marks come from SkipSequenceNumber and are consumed during extraction as if they had been
 * dispatched. Release happens synchronously inside EnqueueMessage or SkipSequenceNumber.
 */
using System;
using System.Collections.Generic;

using BoardKings.RemoteEventService.Messages.Players;

using MideRel.Extensions;
using MideRel.Logs;

namespace BoardKings.RemoteEventService
{
  public class BKRemoteMessageQueue
  {
    #region Constants

    private const String LOGGER_PREFIX = "RemoteMessageQueue";

    #endregion Constants

    #region Public Events
    public event Action<List<MessageEnvelope>> MessagesDispatched;

    #endregion Public Events

    #region Constructors

    public BKRemoteMessageQueue()
    {
      this._skipSequenceNumbers = new HashSet<long>();
      this.Clear();
    }

    #endregion Constructors

    #region Public Methods

    /// <summary>
    /// Returns the queue to uninitialized: held messages and skip marks are dropped. The
    /// placeholder last sequence is not read until a new first message initializes the queue.
    /// </summary>
    public void Clear()
    {
      this._queuedMessages                    = null;
      this._lastDispatchedSequenceNumber = -100;
      this._skipSequenceNumbers.Clear();
      this._isInitialized = false;
    }

    public long? LastDispatchedSequenceNumber
    {
      get { return !this._isInitialized ? null : (long?)this._lastDispatchedSequenceNumber; }
    }

    /// <summary>
    /// The mark is kept even before initialization. It only takes effect once messages are held,
    /// because extraction returns nothing on an empty queue. Returns true only if a batch was
    /// released.
    /// </summary>
    public bool SkipSequenceNumber(long sequenceNumber)
    {
      JellyLogger.Log("Will skip message sequence: " + sequenceNumber, LogLevelType.Log);

      this._skipSequenceNumbers.Add(sequenceNumber);

      if (this._isInitialized == false)
        return false;

      var dispatchableMessages = this.ExtractSequentialMessagesForDispatch();
      if (dispatchableMessages.Count > 0)
      {
        JellyLogger.Log("Message Queue: Dispatching message bulk ready for dispatching", LogLevelType.Log);
        this.MessagesDispatched.SafeInvoke(dispatchableMessages);
        return true;
      }

      return false;
    }

    public bool EnqueueMessage(MessageEnvelope message)
    {
      if (!this._isInitialized)
      {
        // Any first message is accepted as the base, whatever its number.
        this.Initialize(message.SequenceNumber);
        JellyLogger.Log("Message Queue: Dispatching first message", LogLevelType.Log);
        this.MessagesDispatched.SafeInvoke(new List<MessageEnvelope> { message });
        return true;
      }

      // Duplicates and stale messages are rejected; for example, with 7 last dispatched, both 7
      // and 5 are refused.
      if (message.SequenceNumber <= this._lastDispatchedSequenceNumber)
      {
        JellyLogger.Log("Cannot queue a message with a lesser sequence", LogLevelType.Warn);
        return false;
      }

      // Fast path: the next number with nothing held is released alone, for example 4 when 3 was
      // last dispatched.
      if(message.SequenceNumber == this._lastDispatchedSequenceNumber + 1 && this._queuedMessages.Count == 0)
      {
        JellyLogger.Log("Message Queue: Dispatching message in correct sequence", LogLevelType.Log);

        this._lastDispatchedSequenceNumber = message.SequenceNumber;
        this.MessagesDispatched.SafeInvoke(new List<MessageEnvelope> { message });
        return true;
      }

      // A later message with the same number replaces the one already held.
      this._queuedMessages[message.SequenceNumber] = message;

      // Example: with 3 last dispatched and 6 held, an arriving 5 makes the window 4..5. The scan
      // stops at 4, so nothing is released.
      var dispatchableMessages = this.ExtractSequentialMessagesForDispatch();
      if (dispatchableMessages.Count > 0)
      {
        JellyLogger.Log("Message Queue: Dispatching message bulk ready for dispatching", LogLevelType.Log);
        this.MessagesDispatched.SafeInvoke(dispatchableMessages);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Matches the private flag, because Initialize sets both and Clear resets both.
    /// </summary>
    public bool IsQueueInitialized
    {
      get { return this._queuedMessages != null; }
    }

    public int QueueSize
    {
      get { return this._queuedMessages == null ? 0 : this._queuedMessages.Count; }
    }

    /// <summary>
    /// Scans from one past the last dispatched number across as many slots as there are held
    /// messages plus skip marks. For example, 3 last dispatched, {5} held and no skips scans 4..4
    /// and returns [4]. Returns an empty list before initialization.
    /// </summary>
    public List<long> GetMissingSequenceNumbers()
    {
      List<long> potentialMissingSequences = new List<long>();

      if (!this._isInitialized)
        return potentialMissingSequences;

      var firstPotentialNumber = this._lastDispatchedSequenceNumber + 1;
      var lastPotentialNumber  = this._lastDispatchedSequenceNumber + this.QueueSize + this._skipSequenceNumbers.Count;

      for (long currentNumber = firstPotentialNumber; currentNumber <= lastPotentialNumber; ++currentNumber)
      {
        if (this._skipSequenceNumbers.Contains(currentNumber))
          continue;

        if (this._queuedMessages.ContainsKey(currentNumber))
          continue;

        potentialMissingSequences.Add(currentNumber);
      }

      return potentialMissingSequences;
    }

    #endregion Public Methods

    #region Private Methods

    private void Initialize(int baseSequenceNumber)
    {
      this._lastDispatchedSequenceNumber = baseSequenceNumber;
      this._queuedMessages          = new Dictionary<long, MessageEnvelope>();
      this._isInitialized                = true;
    }

    /// <summary>
    /// Walks the same window in order. It consumes skip marks and held messages, advances the last
    /// dispatched number, and stops at the first number that is neither. Example: 3 last
    /// dispatched, {5,6} held and skip {4} scans 4..6, returns 5 and 6, and leaves 6 as last.
    /// </summary>
    private List<MessageEnvelope> ExtractSequentialMessagesForDispatch()
    {
      var result = new List<MessageEnvelope>();

      if (this._queuedMessages.Count == 0)
        return result;

      var firstPotentialNumber = this._lastDispatchedSequenceNumber + 1;
      var lastPotentialNumber  = this._lastDispatchedSequenceNumber + this.QueueSize + this._skipSequenceNumbers.Count;

      for (long currentNumber = firstPotentialNumber; currentNumber <= lastPotentialNumber; ++currentNumber)
      {
        if (this._skipSequenceNumbers.Contains(currentNumber))
        {
          this._skipSequenceNumbers.Remove(currentNumber); //Missing message was by-passed by a sub service, a server update or a fast forward.
          this._lastDispatchedSequenceNumber = currentNumber;
          continue;
        }

        MessageEnvelope message;
        if (!this._queuedMessages.TryGetValue(currentNumber, out message))
        {
          JellyLogger.Log("Stopped extracting messages: Missing sequence: " + currentNumber, LogLevelType.Warn);
          return result;
        }

        result.Add(message);
        this._queuedMessages.Remove(currentNumber);
        this._lastDispatchedSequenceNumber = currentNumber;
      }

      return result;
    }

    #endregion Private Methods

    #region Private Members

    /// <summary>
    /// Highest number released or skipped; it is meaningful only once the queue is initialized.
    /// </summary>
    private long _lastDispatchedSequenceNumber;
    private Dictionary<long,     MessageEnvelope> _queuedMessages;
    private HashSet<long>        _skipSequenceNumbers;

    private bool   _isInitialized;

    #endregion Private Members
  }
}
