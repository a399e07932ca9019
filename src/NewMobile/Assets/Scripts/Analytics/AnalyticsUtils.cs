/*
 * Static helpers turn game enums into values for analytics events. Mingle tile types map to attack
 * types, and purchase item types map to reported names.
 */
using BoardKings.Mingleboard.Data;
using BoardKings.Economy;

namespace BoardKings.Analytics
{
    public static class AnalyticsUtils
    {
        /// <summary>
        /// The analytics labels differ from the enum names: Keys is reported as Coins, Energy as
        /// Rolls and Premium as Gems.
        /// </summary>
        private const string ANALYTICS_KEYS_NAME = "Coins";
        private const string ANALYTICS_ENERGY_NAME = "Rolls";
        private const string ANALYTICS_PREMIUM_NAME = "Gems";

        public static AttackType GetAttackType(MingleTileType? mingleTileType)
        {
            if (mingleTileType.HasValue)
            {
                switch (mingleTileType.Value)
                {
                    case MingleTileType.Damage:
                        return AttackType.Damage;
                    case MingleTileType.Destroy:
                        return AttackType.Destroy;
                    case MingleTileType.Occupy:
                        return AttackType.Occupy;    
                }
            }

            // A null tile type, or any value other than Damage, Destroy or Occupy, falls through
            // to AttackType.None.
            return AttackType.None;
        }

        public static string TrialTypeAnalyticsString(Trial.Data.TrialTypes trialType)
        {
            return trialType.ToString();
        }

        public static string TranslatePurchaseItemTypeToAnalytics(PurchaseItemType purchaseType)
        {
            if (purchaseType == PurchaseItemType.Keys)
            {
                return ANALYTICS_KEYS_NAME;
            }
            else if (purchaseType == PurchaseItemType.Energy)
            {
                return ANALYTICS_ENERGY_NAME;
            }
            else if (purchaseType == PurchaseItemType.Premium)
            {
                return ANALYTICS_PREMIUM_NAME;
            }
            else
            {
                // Any other purchase type is reported under its enum name, unchanged.
                return purchaseType.ToString();
            }
        }
    }
}
