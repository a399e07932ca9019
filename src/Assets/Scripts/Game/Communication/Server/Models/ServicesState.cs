/*
 * Serializable holder for a service-to-status table. OptimisticServicesState builds a fresh
 * instance marking the events, friends and tournament services OK, so each call returns a separate
 * dictionary that callers may change.
 */
namespace BoardKings.Game.Communication.Server
{
	using System;
	using System.Collections.Generic;

	[Serializable]
	public class ServicesState
	{
		public Dictionary<ServiceType, ServerResponseStatusType> Results { get; set; }

        public static ServicesState OptimisticServicesState()
        {
            return new ServicesState()
            {
                Results = new Dictionary<ServiceType, ServerResponseStatusType>()
                {
                    {ServiceType.EventsService, ServerResponseStatusType.OK},
                    {ServiceType.FriendsService, ServerResponseStatusType.OK},
                    {ServiceType.TournamentService, ServerResponseStatusType.OK},
                }
            };
        }
	}
}
