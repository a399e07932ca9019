/*
 * Wraps Unity's iOS NotificationServices. Initialize asks for alert, badge and sound permission
 * and starts a coroutine on the shared helper object. That coroutine polls every frame until a
 * token or an error appears, then sets IsInitialized and DeviceToken before calling back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MideRel.PushNotifications.Events;
using MideRel.PushNotifications.Interfaces;
using MideRel.Utils;
using UnityEngine;
using UnityEngine.iOS;

namespace MideRel.PushNotifications.Concrete {
  /// <summary>
  /// Push and local notifications through the device's notification services: Initialize registers with the device
  /// and answers once the device hands over its token or its registration error (after the time out it stays silent);
  /// a local notification carries its payload for the notification that opens the game.
  /// </summary>
  public class PushNotificationsService : IPushNotificationsService {
    /// <summary>
    /// Key under which ScheduleLocalNotification stores the payload in the notification's userInfo.
    /// </summary>
    public const string NOTIFICATION_PAYLOAD_KEY = "notificationPayload";

    public bool IsLocalEnabled { get; set; }
    public bool IsRemoteEnabled { get; set; }
    public string DeviceToken { get; private set; }
    public bool IsInitialized { get; private set; }

    public void Initialize(Action<InitializePushEventArgs> callback, float timeOutSecs = 5F) {
      // The true argument also registers for remote notifications, which is what yields a device
      // token.
      NotificationServices.RegisterForNotifications(NotificationType.Alert | NotificationType.Badge | NotificationType.Sound, true);
      JBMonoHelper.HelperGameObject.StartCoroutine(WaitForRegistration(callback, timeOutSecs));
    }

    public void ScheduleLocalNotification(string title, string message, DateTime when, string notificationPayload = null) {
      // With local notifications off, the call is dropped without scheduling anything.
      if(!IsLocalEnabled) {
        return;
      }

      var notification = new LocalNotification {
        fireDate = when,
        alertTitle = title,
        alertBody = message
      };
      if(notificationPayload != null) {
        notification.userInfo = new Dictionary<string, string> { { NOTIFICATION_PAYLOAD_KEY, notificationPayload } };
      }
      NotificationServices.ScheduleLocalNotification(notification);
    }

    public void ScheduleLocalNotification(string title, string message, TimeSpan fromNow, string notificationPayload = null) {
      // Computed from local time, so a 90 minute span from 10:00 fires at 11:30.
      ScheduleLocalNotification(title, message, DateTime.Now + fromNow, notificationPayload);
    }

    public void ClearAllNotifications() {
      ClearLocalNotifications();
      ClearRemoteNotifications();
    }

    public void ClearLocalNotifications() {
      // Cancel drops pending scheduled notifications; Clear removes delivered ones still shown.
      NotificationServices.CancelAllLocalNotifications();
      NotificationServices.ClearLocalNotifications();
    }

    public void ClearRemoteNotifications() {
      NotificationServices.ClearRemoteNotifications();
    }

    private IEnumerator WaitForRegistration(Action<InitializePushEventArgs> callback, float timeOutSecs) {
      // Real time is used so the timeout still runs while Time.timeScale is zero.
      float timeOutTime = Time.realtimeSinceStartup + timeOutSecs;
      while(NotificationServices.deviceToken == null && string.IsNullOrEmpty(NotificationServices.registrationError)) {
        if(Time.realtimeSinceStartup > timeOutTime) {
          // On timeout the callback is never called and IsInitialized stays false.
          yield break;
        }
        yield return null;
      }

      // Reached on either a token or a registration error, so IsInitialized is true even after a
      // failure.
      IsInitialized = true;
      byte[] token = NotificationServices.deviceToken;
      if(token == null) {
        callback(new InitializePushEventArgs(false, false, null, NotificationServices.registrationError));
        yield break;
      }

      // The token bytes become lowercase hex without separators, e.g. {0x0A, 0xFF} gives "0aff".
      DeviceToken = BitConverter.ToString(token).Replace("-", string.Empty).ToLowerInvariant();
      callback(new InitializePushEventArgs(true, true, DeviceToken, null));
    }
  }
}
