/*
 * Travel_End analytics event for a finished trip. The constructor sets only the travel id, which
 * links it to the Travel_Start event. Every other statistic, from rolls, earnings and jail
 * activity to attacks, takeovers and piggy-bank results, is a public field the caller fills after
 * construction. DefaultValue attributes mark the values Json.NET treats as defaults, which matters
 * only when the serializer is set to skip them.
 */
using BoardKings.Economy;
using BoardKings.GUI.Popup;
using BoardKings.Player;
using Newtonsoft.Json;
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTravelEnd : BaseBKAnalyticsSessionEvent
    {
        #region Properties

        public int TravelId;
        public int TravelRolls;
        public string RemoteUserId;
        public int RemotePLevel;
        public string TriggeredBy;
        [DefaultValue(0)]
        public long TotalCoinsEarned;
        [DefaultValue(0)]
        public long TotalCashEarned;
        [DefaultValue(0)]
        public int TotalGemsEarned;
        [DefaultValue(false)]
        public bool TravelEnterJail;
        [DefaultValue(0)]
        public int RollsInJail;
        [DefaultValue(0)]
        public long PaidInJail;
        public int TravelDuration;
        [DefaultValue(false)]
        public bool TravelPaused;
        [DefaultValue(0)]
        public int TotalAttacks;
        [DefaultValue(0)]
        public int TotalTakeOvers;
        [DefaultValue(0)]
        public int BuildingsDestroyed;
        [DefaultValue(0)]
        public int BuildingsDamaged;
        [DefaultValue(0)]
        public int TravelPiggyBankScore;
        [DefaultValue(0)]
        public long TravelPiggyBankEarned;
        [DefaultValue(0)]
        public int RemoteUserPoliceBalance;
        [DefaultValue(0)]
        public int TravelIncomeBonus;
        #endregion

        #region Constructor

        public BKAnalyticsEventTravelEnd(int travelId) : base("Travel_End")
        {
            this.TravelId = travelId;
        }
        #endregion
    }
}
