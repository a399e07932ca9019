/*
 * Reschedules local notifications from the player's current state. It does nothing until the
 * player model is initialized. Otherwise it clears all pending local notifications and, when
 * energy is at or below 10, schedules a full-rolls reminder and a 24-hour return reminder. Each
 * reminder carries a JSON deep link payload tagged with its analytics type.
 */
using System;
using MideRel.PushNotifications.Interfaces;
using BoardKings.LoginSettings;
using BoardKings.Player;
using strange.extensions.command.impl;
using MideRel.Utils;
using BoardKings.DeepLink;

namespace BoardKings.Game.Commands
{
	public class SetupLocalNotificationsCommand : Command
	{
		private const int ENERGY_THRESHOLD_TO_QUEUE_NOTIFICATIONS = 10;
		private const float HOURS_TO_MISS_YOU_NOTIFICATION = 24;

		private const string NOTIFICATION_TITLE = "Board Kings";
		private const string NOTIFICATION_FULL_ROLLS = "You have full rolls! Use them!";
		private const string NOTIFICATION_BOARD_MISSING_YOU = "Your board misses you, come visit!";

		private const string NOTIFICATION_ANALYTICS_TYPE_FULL_ROLLS = "FullRolls";
		private const string NOTIFICATION_ANALYTICS_TYPE_BOARD_MISSES_YOU = "BoardMissesYou";

		[Inject]
		public IPushNotificationsService PushNotificationsService { get; private set; }

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public ILoginSettingsModel LoginSettingsModel { get; private set; }

		public override void Execute()
		{
			if (!PlayerModel.IsInitialized)
			{
				return;
			}

			// Clearing first means each run replaces the earlier schedule. With energy above 10,
			// no notification stays queued.
			PushNotificationsService.ClearLocalNotifications();
			if (PlayerModel.Energy <= ENERGY_THRESHOLD_TO_QUEUE_NOTIFICATIONS)
			{
				// Example: if full rolls are 3 hours away, the first reminder fires 3 hours after
				// the local current time.
				var timeToNextRoll = LoginSettingsModel.GetTimeToNextFullRolls();
				PushNotificationsService.ScheduleLocalNotification(NOTIFICATION_TITLE, NOTIFICATION_FULL_ROLLS, DateTime.Now + timeToNextRoll, GenerateNotificationDataPayload(NOTIFICATION_ANALYTICS_TYPE_FULL_ROLLS));
				PushNotificationsService.ScheduleLocalNotification(NOTIFICATION_TITLE, NOTIFICATION_BOARD_MISSING_YOU, DateTime.Now + TimeSpan.FromHours(HOURS_TO_MISS_YOU_NOTIFICATION), GenerateNotificationDataPayload(NOTIFICATION_ANALYTICS_TYPE_BOARD_MISSES_YOU));
			}
		}

		public string GenerateNotificationDataPayload(string analyticsType)
		{
			// The analytics type goes into a deep link object, which is serialized to JSON as the
			// notification payload.
			var deepLinkData = DeepLinkData.CreateWithGUIDId(analyticsType);
			return JsonUtil.Serialize(deepLinkData);
		}
	}
}
