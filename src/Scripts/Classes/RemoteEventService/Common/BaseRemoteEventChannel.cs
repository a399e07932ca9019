/*
 * Base for transport channels. Subclasses supply connect, disconnect, send and the oplog metadata
 * event, while this class keeps JSON handlers grouped by event name. RemoteEventHandlerCollection
 * forwards a single JSON string to each handler in its list, in registration order.
 */
using System;
using System.Collections.Generic;

using BoardKings.Game.Communication;

using MideRel.Logs;

using UnityEngine;

namespace BoardKings.RemoteEventService.Generic
{
  public abstract class BaseRemoteEventChannel : IRemoteEventChannel
  {
    #region Constructor

    public BaseRemoteEventChannel()
    {
      this._remoteEventHandlersByEvent = new Dictionary<string, RemoteEventHandlerCollection>();
    }

    #endregion Constructor

    #region IRemoteEventChannel implementation

    public abstract event Action<RemotePlayerOplogMetadata> RemotePlayerOplogMetadataChanged;

    public abstract void Connect();
    public abstract void Disconnect();

    public abstract void Send(String eventName, params object[] parameters);

    /// <summary>
    /// Creates and stores an empty collection on first lookup, so unregistering for an unknown
    /// event leaves an empty entry instead of failing.
    /// </summary>
    protected RemoteEventHandlerCollection GetHandlersForEvent(String eventName)
    {
      RemoteEventHandlerCollection handlersForEvent;
      if (!this._remoteEventHandlersByEvent.TryGetValue(eventName, out handlersForEvent))
      {
        handlersForEvent                              = new RemoteEventHandlerCollection();
        this._remoteEventHandlersByEvent[eventName] = handlersForEvent;
      }

      return handlersForEvent;
    }

    /// <summary>
    /// A handler registered twice is kept twice and receives each message twice; UnregisterHandler
    /// removes only one occurrence.
    /// </summary>
    public virtual void RegisterHandler(String eventName, IRemoteEventHandler eventHandler)
    {
      var handlersForEvent = this.GetHandlersForEvent(eventName);
      handlersForEvent.Add(eventHandler);
    }

    public virtual void UnregisterHandler(String eventName, IRemoteEventHandler eventHandler)
    {
      var handlersForEvent = this.GetHandlersForEvent(eventName);
      handlersForEvent.Remove(eventHandler);
    }

    /// <summary>
    /// Drops every event entry; later lookups start over with empty collections.
    /// </summary>
    public virtual void UnregisterAllHandlers()
    {
      this._remoteEventHandlersByEvent.Clear();
    }

    #endregion IRemoteEventChannel implementation

    #region Protected Members

    protected readonly Dictionary<String, RemoteEventHandlerCollection> _remoteEventHandlersByEvent;

    #endregion Protected Members
  }

  public class RemoteEventHandlerCollection : List<IRemoteEventHandler>
  {
    #region Constructor

    public RemoteEventHandlerCollection()
    {
    }

    #endregion Constructor

    public void Handle(String json)
    {
      foreach (var handler in this)
        handler.Handle(json);
    }
  }
}
