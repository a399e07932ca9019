using System;

namespace MideRel.PushNotifications.Concrete
{
    /// <summary>
    /// Waits for the native push plugin to hand over the payload of the notification that opened the game.
    /// No native push plugin runs here, so no notification opens the game and the callback is never called:
    /// DeepLinkModel's timeout answers "no deep link".
    /// </summary>
    public class PushNotificationDeepLinkChecker
    {
        private Action<string> _onNotificationData;

        public PushNotificationDeepLinkChecker(Action<string> onNotificationData)
        {
            _onNotificationData = onNotificationData;
        }

        public void Disable()
        {
            _onNotificationData = null;
        }
    }
}
