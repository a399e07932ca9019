/*
 * Event serializer that reports its own AnalyticType value and reuses the base encoding. It adds a
 * fresh random GUID under "guid" to each encoded event.
 */
using System;
using System.Collections.Generic;
using MideRel.Analytics;
using UnityEngine;

namespace BoardKings.Analytics.Serializer
{
    public class GardevelAnalyticsSerializer : BKMixPanelAnalyticsSerializer
    {
        private const string GUID_REQUEST_KEY = "guid";

        public GardevelAnalyticsSerializer()
            : base()
        {
        }

        protected override AnalyticType TargetAnalyticType
        {
            get { return AnalyticType.Gardevel; }
        }

        protected override Dictionary<string, object> EncodeEvent(object eventName, Dictionary<string, object> eventData)
        {
            Dictionary<string, object> eventDict = base.EncodeEvent(eventName, eventData);

            // Dictionary.Add throws ArgumentException if the base encoding already contains a
            // "guid" key, unlike the indexer used in the people serializer.
            eventDict.Add(GUID_REQUEST_KEY, Guid.NewGuid().ToString());

            return eventDict;
        }
    }
}
