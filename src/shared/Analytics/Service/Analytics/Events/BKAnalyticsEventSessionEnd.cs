/*
 * Session_End analytics event made only of public fields. The constructor sets nothing but the
 * event name, so callers fill in session totals, start balances, jail state and video-offer counts
 * after creating it. DefaultValue attributes mark the value Json.NET treats as a member's default,
 * which matters only when the serializer is set to skip defaults.
 */
using BoardKings.Economy;
using BoardKings.Player;
using Newtonsoft.Json;
using System.ComponentModel;
using UnityEngine;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventSessionEnd : BaseBKAnalyticsSessionEvent
    {
        [DefaultValue(null)]
        public string TriggeredBy;
        public int TotalRollsInSession;
        [DefaultValue(0)]
        public long TotalCashEarned;
        [DefaultValue(0)]
        public int TotalGemsEarned;
        [DefaultValue(0)]
        public long TotalCoinsEarned;
        [DefaultValue(0)]
        public long CoinsUsedInSession;
        [DefaultValue(0)]
        public long CashUsedInSession;
        [DefaultValue(0)]
        public int GemsUsedInSession;
        [DefaultValue(0)]
        public int VideoOfferComplete;
        [DefaultValue(0)]
        public int VideoOfferRequested;
        [DefaultValue(0)]
        public int VideoOfferAvailable;
        /// <summary>
        /// Fields without a DefaultValue attribute keep the type's default until a caller assigns
        /// them.
        /// </summary>
        public int PoliceAmountStart;
        public int SessionLength;
        public int RollsAmountStart;
        public int TotalCoinsEarnedPiggyBankPass;
        public int TotalCoinsEarnedPiggyBankLand;
        public int TotalGemsEarnedTownHallPass;
        public int TotalGemsEarnedTownHallLand;
        public bool IsInJail;
        public int DiscountedUpgradesAvailable;
        [DefaultValue("")]
        public string IDFA;
        #region Constructor

        public BKAnalyticsEventSessionEnd() : base("Session_End")
        {
        }
        #endregion
    }
}
