/*
 * Declares the analytics manager's contract: it sends session, anonymous, preloading,
 * people-update, lucky-sticker and promotion-failure events, and it tracks whether a session or
 * travel is running, with statistics for each. Only signatures are declared, with no ordering
 * rules between calls.
 */
using System.Collections.Generic;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Mingleboard.Data;

namespace BoardKings.Analytics {
    public interface IBKAnalyticsManager {
        BKSessionStatistics SessionStatistics { get; }
        BKTravelStatistics TravelStatistics { get; }
        bool IsInSession { get; }
        bool IsInTravel { get; }

        /// <summary>
        /// isRaw defaults to false, so callers that leave it out get the non-raw send.
        /// </summary>
        void SendSessionEvent(BaseBKAnalyticsSessionEvent bkAnalyticsEvent, bool isRaw = false);
        void SendAnonymousEvent(BaseBKAnalyticsEvent bkAnalyticsEvent);
        void SendPreloadingEvent(BaseBKPreloadAnalyticsEvent bkPreloadAnalyticsEvent);
        void SendPeopleUpdate(BKAnalyticsComplexPeopleUpdateEvent bkComplexPeopleUpdateEvent);
        void SendLuckyStickerEvent(BKAnalyticsLuckyStickerEvent luckyStickerEvent);
        void SendPromotionFailEvent(string promotionId, PromotionFailReasonType failReason, string failReasonDescription);
        void ReinitializeAnonymousTracking();
        void BeginSession();
        void BeginTravel(TravelType travelType, bool isSuggested = false);
        void BeginSilentTravel();
        /// <summary>
        /// Unlike BeginTravel, ending a travel returns a BKTravelStatistics value the caller can
        /// read.
        /// </summary>
        BKTravelStatistics EndTravel(bool isPaused);
        void ApplyServerSessionCommonProperties(IDictionary<string, object> serverCommonProperties);
        void Flush();
    }
}
