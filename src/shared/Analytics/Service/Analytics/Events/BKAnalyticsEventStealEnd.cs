/*
 * Steal_End analytics event built from a finished steal. It copies the steal id, the victim's
 * public id and score, the name of the victim's travel type, and the resources earned. The earned
 * Keys amount is reported in the coins field.
 */
using BoardKings.Economy;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using Newtonsoft.Json;
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventStealEnd : BaseBKAnalyticsSessionEvent
    {
        #region Fields

        public string RemoteUserId;
        public int RemoteUserScore;
        public string RemoteUserType;
        public int StealChoiceId;
        public bool StoleFromKing;
        [DefaultValue(0)]
        public long TotalCoinsEarned;
        [DefaultValue(0)]
        public long TotalCashEarned;
        [DefaultValue(0)]
        public long TotalGemsEarned;
        public int StealId;
        #endregion

        #region Constructor

        public BKAnalyticsEventStealEnd(int stealId, int stealIndex, bool stoleFromKing, BKResource earnedResources, BasePublicPlayer remoteUser, TravelType remoteUserType) : base("Steal_End")
        {
            this.StealId = stealId;
            // The choice index is stored one-based, so index 0 is reported as StealChoiceId 1.
            this.StealChoiceId = stealIndex + 1;
            // remoteUser is dereferenced without a check, so it must not be null.
            this.RemoteUserId = remoteUser.PublicPlayerId;
            this.RemoteUserScore = remoteUser.Score;
            this.RemoteUserType = remoteUserType.ToString();
            this.StoleFromKing = stoleFromKing;
            this.TotalCoinsEarned = earnedResources.Keys;
            this.TotalCashEarned = earnedResources.Cash;
            this.TotalGemsEarned = earnedResources.PremiumCurrency;
        }
        #endregion
    }
}
