/*
 * Tracks the last known status of each server service and announces changes through one signal
 * that carries the affected service type. The status table is seeded by Initialize and then
 * changed by the two UpdateServiceStatus overloads. The three Is...Down properties read that table
 * and count a service as down only when its stored status is OutOfService. Listeners receive only
 * the service type, so they must query the properties to learn the new state.
 */
using strange.extensions.signal.impl;
using MideRel.Extensions;
using System.Collections.Generic;

namespace BoardKings.Game.Communication.Server
{
    using System.Collections.Generic;

    public class ServerServicesStateModel : IServerServicesStateModel
	{
		private Signal<ServiceType> _serviceStatusChangedSignal = new Signal<ServiceType>();
		private Dictionary<ServiceType, ServerResponseStatusType> _servicesStatuses = new Dictionary<ServiceType, ServerResponseStatusType>();

		public ServerServicesStateModel()
		{
		}

		public Signal<ServiceType> ServiceStatusChangedSignal
		{
			get { return _serviceStatusChangedSignal; }
		}

		public bool IsEventsServiceDown
		{
			get
			{
				// TryGetValue overwrites the out variable with the enum's default value when the
				// key is missing, so for an unrecorded service this OK start value is not what
				// gets compared.
				var eventsServiceStatus = ServerResponseStatusType.OK;
				_servicesStatuses.TryGetValue(ServiceType.EventsService, out eventsServiceStatus);
				return eventsServiceStatus == ServerResponseStatusType.OutOfService;
			}
		}

		public bool IsFriendServiceDown
		{
			get
			{
				var friendsServiceStatus = ServerResponseStatusType.OK;
				_servicesStatuses.TryGetValue(ServiceType.FriendsService, out friendsServiceStatus);
				return friendsServiceStatus == ServerResponseStatusType.OutOfService;
			}
		}

		public bool IsTrialServiceDown
		{
			get
			{
				var tournamentServiceStatus = ServerResponseStatusType.OK;
				_servicesStatuses.TryGetValue(ServiceType.TournamentService, out tournamentServiceStatus);
				return tournamentServiceStatus == ServerResponseStatusType.OutOfService;
			}
		}

		public void Initialize(Dictionary<ServiceType, ServerResponseStatusType> servicesStatuses)
		{
			if (servicesStatuses == null)
			{
				return;
			}

			// Keeps the caller's dictionary itself rather than a copy, so later updates write into
			// that same instance. No change signal is sent for seeded statuses, and a null
			// argument leaves the current table untouched.
			_servicesStatuses = servicesStatuses;
		}

		/// <summary>
		/// Overwrites or adds the entry and always dispatches, even when the new status equals the
		/// stored one.
		/// </summary>
		public void UpdateServiceStatus(ServiceType serviceType, ServerResponseStatusType statusType)
		{
			_servicesStatuses[serviceType] = statusType;
			_serviceStatusChangedSignal.Dispatch(serviceType);
		}

		public void UpdateServiceStatus(Dictionary<ServiceType, ServerResponseStatusType> servicesStatuses)
		{
			// Null or empty input changes nothing and dispatches nothing.
			if (servicesStatuses.IsNullOrEmpty())
			{
				return;
			}

			foreach (var servicesKeyValuePair in servicesStatuses)
			{
				var serviceType = servicesKeyValuePair.Key;
				var statusType = servicesKeyValuePair.Value;

				// Dispatches only for real changes. A known service whose status stays the same is
				// rewritten silently, while a service seen for the first time always dispatches.
				// Example: with Friends stored as OK and Events unknown, an input of Friends OK
				// and Events OutOfService sends one signal, for Events.
				if (_servicesStatuses.ContainsKey(serviceType))
				{
					var oldStatus = _servicesStatuses[serviceType];
					_servicesStatuses[serviceType] = statusType;
					if (oldStatus != statusType)
					{
						_serviceStatusChangedSignal.Dispatch(serviceType);
					}
				}
				else
				{
					_servicesStatuses[serviceType] = statusType;
					_serviceStatusChangedSignal.Dispatch(serviceType);
				}
			}
		}
	}
}
