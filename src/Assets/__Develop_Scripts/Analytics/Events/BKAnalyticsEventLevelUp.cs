/*
 * Builds the LevelUp event from the upgraded building, mapping it to a level-up type and flagging
 * board completion only for the town hall. The longer constructor chains to the short one, then
 * adds the perk choices, the multiplier flag and the prices.
 */
using System.ComponentModel;
using BoardKings.Building;
using BoardKings.LevelUp.Communication;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventLevelUp : BaseBKAnalyticsSessionEvent
    {
        public string LevelUpType { get; private set; }

        [DefaultValue(false)]
        public bool CompletedBoardLevel { get; private set; }

        [DefaultValue(null)]
        public string SelectedPerk { get; private set; }
        [DefaultValue(null)]
        public string OtherPerk { get; private set; }
        public bool MaxMultiplierUnlocked { get; private set; }
        public long PriceKeys { get; private set; }
        public long VisualPriceKeys { get; private set; }
        public int VisualPricePremiumCurrencies { get; private set; }

        public BKAnalyticsEventLevelUp(BuildingType upgradeBuildingType) : base("LevelUp")
        {
            LevelUpType levelUpType = GetLevelUpType(upgradeBuildingType);
            LevelUpType = levelUpType.ToString();
            CompletedBoardLevel = upgradeBuildingType == BuildingType.TownHall;
        }

        /// <summary>
        /// A null building becomes BuildingType.None, which yields LevelUpType None and
        /// CompletedBoardLevel false; missing perks are sent as null.
        /// </summary>
        public BKAnalyticsEventLevelUp(BuildingType? upgradeBuildingType, PerkData selectedPerk, PerkData otherPerk, bool maxMultiplierUnlocked,
            long priceKeys, long visualPriceKeys, int visualPricePremiumCurrencies) : this(upgradeBuildingType ?? BuildingType.None)
        {
            SelectedPerk = selectedPerk == null ? null : selectedPerk.PerkType.ToString();
            OtherPerk = otherPerk == null ? null : otherPerk.PerkType.ToString();
            MaxMultiplierUnlocked = maxMultiplierUnlocked;
            PriceKeys = priceKeys;
            VisualPriceKeys = visualPriceKeys;
            VisualPricePremiumCurrencies = visualPricePremiumCurrencies;
        }

        /// <summary>
        /// Airport maps to Rolls, PiggyBank to Coins, Police to Police and TownHall to Gems; every
        /// other building, including None, maps to None.
        /// </summary>
        private LevelUpType GetLevelUpType(BuildingType upgradeBuildingType)
        {
            switch(upgradeBuildingType)
            {
                case BuildingType.Airport:
				    return Analytics.LevelUpType.Rolls;

			    case BuildingType.PiggyBank:
				    return Analytics.LevelUpType.Coins;

			    case BuildingType.Police:
				    return Analytics.LevelUpType.Police;

			    case BuildingType.TownHall:
				    return Analytics.LevelUpType.Gems;

			    default:
				    return Analytics.LevelUpType.None;
			}
		}
    }
}
