/*
 * Holds a deep-link id and analytics type set only in the constructor; CreateWithGUIDId makes a
 * new random GUID string id, with a null analytics type unless one is given.
 */
using System;

namespace BoardKings.DeepLink {
    public class DeepLinkData {
        public DeepLinkData(string id, string analyticsType) {
            Id = id;
            AnalyticsType = analyticsType;
        }

        public string Id { get; private set; }
        public string AnalyticsType { get; private set; }

        public static DeepLinkData CreateWithGUIDId() {
            return CreateWithGUIDId(null);
        }

        public static DeepLinkData CreateWithGUIDId(string analyticsType) {
            return new DeepLinkData(Guid.NewGuid().ToString(), analyticsType);
        }
    }
}
