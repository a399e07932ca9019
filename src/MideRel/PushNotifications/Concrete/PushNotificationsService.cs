// Stand-in for the device push notifications service: there is no device, so Initialize answers "not registered, no token" and local notifications are only kept in a list (nothing is shown).
using System;
using System.Collections.Generic;
using MideRel.PushNotifications.Events;
using MideRel.PushNotifications.Interfaces;

namespace MideRel.PushNotifications.Concrete {
	public class PushNotificationsService : IPushNotificationsService {
		readonly List<KeyValuePair<DateTime, string>> _localNotifications = new List<KeyValuePair<DateTime, string>> ();

		public bool IsLocalEnabled { get; set; }
		public bool IsRemoteEnabled { get; set; }
		public string DeviceToken { get; private set; }
		public bool IsInitialized { get; private set; }

		public void Initialize (Action<InitializePushEventArgs> callback, float timeOutSecs = 5F) {
			IsInitialized = true;
			if (callback != null)
				callback (new InitializePushEventArgs (false, false, null, "no device"));
		}

		public void ScheduleLocalNotification (string title, string message, DateTime when, string notificationPayload = null) {
			if (IsLocalEnabled)
				_localNotifications.Add (new KeyValuePair<DateTime, string> (when, title + ": " + message));
		}

		public void ScheduleLocalNotification (string title, string message, TimeSpan fromNow, string notificationPayload = null) {
			ScheduleLocalNotification (title, message, DateTime.Now + fromNow, notificationPayload);
		}

		public void ClearAllNotifications () {
			ClearLocalNotifications ();
			ClearRemoteNotifications ();
		}

		public void ClearLocalNotifications () {
			_localNotifications.Clear ();
		}

		public void ClearRemoteNotifications () {
		}
	}
}
