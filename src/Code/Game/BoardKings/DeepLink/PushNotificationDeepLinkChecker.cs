using System;
using System.Collections;
using System.Linq;
using MideRel.Utils;
using UnityEngine.iOS;

namespace MideRel.PushNotifications.Concrete {
    /// <summary>
    /// Asks the device for the notification that opened the game, once the game has resumed (on the next frame), and
    /// calls back with its payload, or with null when the game was not opened from a notification.
    /// </summary>
    public class PushNotificationDeepLinkChecker {
        private Action<string> _onNotificationData;

        public PushNotificationDeepLinkChecker(Action<string> onNotificationData) {
            _onNotificationData = onNotificationData;
            JBMonoHelper.HelperGameObject.StartCoroutine(CheckOnNextFrame());
        }

        public void Disable() {
            _onNotificationData = null;
        }

        private IEnumerator CheckOnNextFrame() {
            yield return null;

            if (_onNotificationData != null) {
                _onNotificationData(FindNotificationPayload());
            }
        }

        // the payload of the latest notification received, a remote one before a local one
        private static string FindNotificationPayload() {
            IDictionary userInfo = NotificationServices.localNotifications.Select(notification => notification.userInfo)
                .Concat(NotificationServices.remoteNotifications.Select(notification => notification.userInfo))
                .LastOrDefault(info => info != null && info.Contains(PushNotificationsService.NOTIFICATION_PAYLOAD_KEY));

            return userInfo == null ? null : userInfo[PushNotificationsService.NOTIFICATION_PAYLOAD_KEY] as string;
        }
    }
}
