/*
 * Checks for a deep link from an opened push notification by racing the native checker's callback
 * against a 0.25-second timer; whichever resolves first decides the result. A fresh, non-empty
 * payload becomes DeepLinkData, with "Push" filled in when it carries no analytics type, and every
 * other outcome resolves null.
 */
using BoardKings.Utils.DelayDispatch;
using MideRel.PushNotifications.Concrete;
using MideRel.Utils;
using RSG;

namespace BoardKings.DeepLink {
    public class DeepLinkModel : IDeepLinkModel {
        const float TIMEOUT = 0.25f;
        const string DEFAULT_PUSH_ANALYTICS_TYPE = "Push";

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; set; }

        /// <summary>
        /// Last payload seen, kept across calls so the same notification is not reported as a deep
        /// link a second time.
        /// </summary>
        string _latestPushDataString;

        public IPromise<DeepLinkData> CheckForDeepLinks() {
            Promise<DeepLinkData> actualPromise = new Promise<DeepLinkData>();

            PushNotificationDeepLinkChecker nativeChecker = new PushNotificationDeepLinkChecker((string notificationDataString) => {
                DeepLinkData deepLinkData = null;
                // Example: the same payload arriving on a second check is not new, so that check
                // resolves null even though the payload is non-empty.
                bool isPushOpenNewStatus = _latestPushDataString != notificationDataString;
                if (!string.IsNullOrEmpty(notificationDataString) && isPushOpenNewStatus) {
                    deepLinkData = JsonUtil.Deserialize<DeepLinkData>(notificationDataString);
                    if (deepLinkData.AnalyticsType == null) {
                        deepLinkData = new DeepLinkData(deepLinkData.Id, DEFAULT_PUSH_ANALYTICS_TYPE);
                    }
                }

                // Stored even when empty or repeated, so the next check compares against the most
                // recent callback.
                _latestPushDataString = notificationDataString;

                actualPromise.Resolve(deepLinkData);
            });

            // If we don't receive native callback in 0.25s then there is no deep link
            IPromise<DeepLinkData> nullPromiseIfNoActivity = DelayedDispatcher.DelayedPromise(TIMEOUT).Then(() => {
                // When the timer wins, the checker is disabled before null is resolved.
                nativeChecker.Disable();

                return Promise<DeepLinkData>.Resolved(null);
            });

            // Race settles with the first promise to resolve; a later resolution of the other one
            // does not change the result.
            return Promise<DeepLinkData>.Race(new IPromise<DeepLinkData>[] { actualPromise, nullPromiseIfNoActivity });
        }
    }
}
