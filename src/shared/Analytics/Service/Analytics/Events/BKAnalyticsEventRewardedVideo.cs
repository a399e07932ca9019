/*
 * Builds the Rewarded_Video analytics event from a video trigger, a completion flag, an optional
 * prize card and an ad provider name. The constructor records the trigger and completion directly
 * and substitutes a placeholder when the provider is null. Only when a prize card is given does it
 * derive the card type and a single item type and amount from that card.
 */
using BoardKings.Cards;
using BoardKings.Economy;
using BoardKings.VideoReward;
using Newtonsoft.Json;
using System;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventRewardedVideo : BaseBKAnalyticsSessionEvent
    {
        #region Const Fields

        private const string EVENT_NAME = "Rewarded_Video";
        private const string UNKNOWN_PROVIDER_NAME = "Unknown provider";
        #endregion

        #region Properties

        public string TriggeredBy { get; private set; }
        public string CardType { get; private set; }
        public bool VideoComplete { get; private set; }
        public string ItemType { get; private set; }
        public int ItemAmount { get; private set; }
        public string Provider { get; private set; }
        #endregion

        #region Constructor

        public BKAnalyticsEventRewardedVideo(RewardVideoSequenceTriggerType trigger, bool didComplete, CardData prizeCardData, string provider) : base(EVENT_NAME)
        {
            this.TriggeredBy = trigger.ToString();
            this.VideoComplete = didComplete;
            // A null provider is replaced by "Unknown provider"; an empty string is kept as it is.
            this.Provider = provider ?? UNKNOWN_PROVIDER_NAME;

            // Without a prize card, CardType and ItemType stay null and ItemAmount stays 0.
            if (prizeCardData != null)
            {
                this.CardType = prizeCardData.Type.ToString();
                this.ParseItemTypeAndAmount(prizeCardData);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Picks one reward to report, checked in a fixed order. A Cop card counts as one Cops
        /// item; otherwise the first positive resource among keys, energy and premium currency
        /// wins. For example, a card granting 0 keys and 5 energy reports energy with amount 5. If
        /// no resource is positive, the item fields stay unset.
        /// </summary>
        private void ParseItemTypeAndAmount(CardData cardData)
        {
            if (cardData.Type == BoardKings.Cards.CardType.Cop)
            {
                this.ItemType = "Cops";
                this.ItemAmount = 1;
                return;
            }

            BKResource gainedReward = cardData.GainedResources;

            if (gainedReward.Keys > 0)
            {
                this.ItemType = AnalyticsUtils.TranslatePurchaseItemTypeToAnalytics(PurchaseItemType.Keys);
                this.ItemAmount = (int)gainedReward.Keys;
                return;
            }

            if (gainedReward.Energy > 0)
            {
                this.ItemType = AnalyticsUtils.TranslatePurchaseItemTypeToAnalytics(PurchaseItemType.Energy);
                this.ItemAmount = gainedReward.Energy;
                return;
            }

            if (gainedReward.PremiumCurrency > 0)
            {
                this.ItemType = AnalyticsUtils.TranslatePurchaseItemTypeToAnalytics(PurchaseItemType.Premium);
                this.ItemAmount = gainedReward.PremiumCurrency;
                return;
            }
        }
        #endregion
    }
}
