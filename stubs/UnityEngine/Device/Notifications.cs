// Stand-in for Unity's engine (UnityEngine.iOS: NotificationServices, the device's notifications): there is no device:
// registering fails with "no device", so there is never a device token; scheduled local notifications are only kept (the host
// sees them: UnityPlayer.ScheduledLocalNotifications), and no notification ever arrives or opens the game. What it is asked
// (the registration and its refusal, each reminder scheduled, the cancelling) goes to the log.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.iOS
{
    [Flags]
    public enum NotificationType { Badge = 1, Sound = 2, Alert = 4 }

    public sealed class LocalNotification
    {
        public DateTime fireDate { get; set; }
        public string alertTitle { get; set; }
        public string alertBody { get; set; }
        public IDictionary userInfo { get; set; }
    }

    public sealed class RemoteNotification
    {
        public IDictionary userInfo { get; }
    }

    public static class NotificationServices
    {
        internal static readonly List<LocalNotification> s_Scheduled = new List<LocalNotification>();

        public static byte[] deviceToken { get { return null; } }
        public static string registrationError { get; private set; }
        public static LocalNotification[] localNotifications { get { return new LocalNotification[0]; } }
        public static RemoteNotification[] remoteNotifications { get { return new RemoteNotification[0]; } }

        public static void RegisterForNotifications(NotificationType notificationTypes, bool registerForRemote)
        {
            if (registerForRemote) registrationError = "no device";
            Debug.Log("NotificationServices.RegisterForNotifications(" + notificationTypes + ", remote: " + registerForRemote + "): " + (registrationError ?? "local only"));
        }

        public static void ScheduleLocalNotification(LocalNotification notification)
        {
            s_Scheduled.Add(notification);
            Debug.Log("NotificationServices.ScheduleLocalNotification: " + notification.fireDate.ToString("yyyy-MM-dd HH:mm:ss") + " \"" + notification.alertTitle + "\" \"" + notification.alertBody + "\"");
        }
        public static void CancelAllLocalNotifications() { s_Scheduled.Clear(); Debug.Log("NotificationServices.CancelAllLocalNotifications"); }
        public static void ClearLocalNotifications() { }
        public static void ClearRemoteNotifications() { }
    }
}
