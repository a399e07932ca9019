/*
 * Builds the Card event from a drawn card's type and the resources it granted.
 */
using System.ComponentModel;
using BoardKings.Cards;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventCard : BaseBKAnalyticsSessionEvent
    {
        public string CardType;

        [DefaultValue(0)]
        public long TotalCashEarned;

        [DefaultValue(0)]
        public int TotalGemsEarned;

        [DefaultValue(0)]
        public long TotalCoinsEarned;

        [DefaultValue(0)]
        public int TotalRollsEarned;

        [DefaultValue(0)]
        public int TotalPoliceEarned;

        public BKAnalyticsEventCard(CardData cardData) : base("Card")
        {
            CardType = cardData.Type.ToString();
            // Resource slots are renamed for reporting: Keys become coins, Energy becomes rolls
            // and PremiumCurrency becomes gems.
            TotalCashEarned = cardData.GainedResources.Cash;
            TotalGemsEarned = cardData.GainedResources.PremiumCurrency;
            TotalCoinsEarned = cardData.GainedResources.Keys;
            TotalRollsEarned = cardData.GainedResources.Energy;
            // Only Cop cards report one police earned; other types leave TotalPoliceEarned at 0.
            if(cardData.Type == Cards.CardType.Cop)
            {
                TotalPoliceEarned = 1;
            }
        }
    }
}
