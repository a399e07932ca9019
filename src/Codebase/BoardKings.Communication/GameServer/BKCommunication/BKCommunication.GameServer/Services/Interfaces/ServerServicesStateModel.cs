/*
 * Tracks the status of each server service. It is seeded from a dictionary and updated one service
 * at a time or in bulk, and it exposes a signal that carries a ServiceType.
 */
using MideRel.ServerComms.GameServerComms;
using strange.extensions.signal.impl;
using System;
using System.Collections.Generic;

namespace BoardKings.Game.Communication.Server
{
    public interface IServerServicesStateModel
    {
        Signal<ServiceType> ServiceStatusChangedSignal { get; }

        bool IsEventsServiceDown { get; }
        bool IsFriendServiceDown { get; }
        bool IsTrialServiceDown { get; }

        void Initialize(Dictionary<ServiceType, ServerResponseStatusType> servicesStatuses);
        void UpdateServiceStatus(ServiceType serviceType, ServerResponseStatusType statusType);
        void UpdateServiceStatus(Dictionary<ServiceType, ServerResponseStatusType> servicesStatuses);
    }

    /// <summary>
    /// Values start at 1, so default(ServiceType) is 0, which names no service.
    /// </summary>
    [Serializable]
    public enum ServiceType
    {
        TournamentService = 1,
        FriendsService = 2,
        EventsService = 3
    }
}
