/*
 * People-profile serializer that keeps the base formatting but points both the single and batch
 * engage URLs at one given endpoint. After the base reformatting, it stamps every payload with a
 * fresh random GUID under the "guid" key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Analytics.Serializer
{
    public class GardevelAnalyticsPeopleSerializer : BKMixPanelPeopleSerializer
    {
        private const string GUID_REQUEST_KEY = "guid";

        public GardevelAnalyticsPeopleSerializer(string token, string distinctId, string gardevelEngageUrl)
            : base(token, distinctId)
        {
            EngageUrlFormat = gardevelEngageUrl;
            EngageUrlBatchFormat = gardevelEngageUrl;
        }

        protected override void ReformatEventData(Dictionary<string, object> eventData, IDictionary<string, object> sessionContext)
        {
            base.ReformatEventData(eventData, sessionContext);
            // The indexer overwrites any "guid" entry already present instead of throwing.
            eventData[GUID_REQUEST_KEY] = Guid.NewGuid().ToString();
        }
    }
}
