/*
 * Settings object that builds the remote event service. IsEnabled takes precedence over UseMock.
 * Disabled gives a BKNullEventService, mock creates a new GameObject hosting
 * BKMockRemoteEventService, and otherwise a BKRemoteEventService is built from the channels whose
 * flags are set, in the order SocketIO, oplogs, tutorial.
 */
using System;
using System.Collections.Generic;

using BoardKings.RemoteEventService.Generic;
using BoardKings.RemoteEventService.OpLogs;
using BoardKings.RemoteEventService.SocketIO;
using BoardKings.Tutorial.Server;
using BoardKings.Tutorial.Server.Realtime;

using MideRel.Configuration.Interfaces;

using UnityEngine;

namespace BoardKings.RemoteEventService.Configuration
{
  public class BKRemoteEventServiceConfiguration : IConfigurable
  {
    #region Public Instance Methods

    public BKRemoteEventServiceConfiguration()
    {
    }

    #endregion Public Instance Methods

    #region Public Properties

    public String ServiceUri     { get; set; }
    public bool IsEnabled      { get; set; }
    public bool   UseMock       { get; set; }

    public bool UseOpLogsChannel   { get; set; }
    public bool UseSocketIoChannel { get; set; }
    public bool UseTutorialChannel { get; set; }

    public IBKRemoteEventService Instantiate(IOpLogEventProvider opLogEventProvider, ITutorialEventProvider tutorialEventProvider)
    {
      IBKRemoteEventService bkRemoteEventService = null;

      if (!this.IsEnabled)
      {
        return new BKNullEventService();
      }
      else if (this.UseMock)
      {
        var bkMockRemoteEventService = new GameObject("RemoteEventServiceMock");
        bkRemoteEventService = bkMockRemoteEventService.AddComponent<BKMockRemoteEventService>();
      }
      else
      {
        var remoteEventChannels = new List<IRemoteEventChannel>();
        // ServiceUri is parsed on this path even when the SocketIO channel is off, so it must be a
        // valid absolute URI here.
        var configurationUri = new Uri(this.ServiceUri);

        if(this.UseSocketIoChannel)
          remoteEventChannels.Add(new SocketIORemoteEventChannel(configurationUri));

        if (this.UseOpLogsChannel)
          remoteEventChannels.Add(new GameServerOpLogEventChannel(opLogEventProvider));

        if (this.UseTutorialChannel)
          remoteEventChannels.Add(new TutorialRealtimeEventChannel(tutorialEventProvider));

        // With no channel flags set, the service receives an empty array and only logs a warning.
        bkRemoteEventService = new BKRemoteEventService(remoteEventChannels.ToArray());
      }

      return bkRemoteEventService;
    }

    #endregion Public Methods
  }
}
