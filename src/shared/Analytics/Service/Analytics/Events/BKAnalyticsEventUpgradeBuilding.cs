/*
 * Building_Upgrade analytics event built after a building is upgraded or repaired. The constructor
 * takes tile and building indices and the new building data. It also accepts optional pre-upgrade
 * quest data for the price and repair flag, a trigger, a quest count and type, and optional
 * discount and rebuild timings. The Facebook and AppsFlyer overrides share one builder. It returns
 * a dictionary with a finish event name stamped with the level for town hall, airport, piggy bank
 * and police buildings, and null for other types.
 */
using BoardKings.Building;
using BoardKings.Quests;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventUpgradeBuilding : BaseBKAnalyticsSessionEvent
    {
        #region Const

        private const string FINISH_TOWN_HALLS_EVENT_FORMAT = "Finish Town-hall {0}";
        private const string FINISH_POLICE_EVENT_FORMAT = "Finish Police {0}";
        private const string FINISH_PIGGY_BANK_EVENT_FORMAT = "Finish Piggy-bank {0}";
        private const string FINISH_AIRPORT_EVENT_FORMAT = "Finish Airport {0}";
        #endregion

        /// <summary>
        /// Trigger names are sent through ToString, so renaming a member changes the reported
        /// value.
        /// </summary>
        public enum TriggerType { QuestMenu, Board, QuestsMenu, OnBoard, MISSIONS_MENU, BUILDING_POPUP }

        public bool IsFix;
        public int BuildingLevel;
        public int PathTileId;
        public int BuildingTileId;
        public string BuildingType;
        [DefaultValue(0)]
        public long PriceCoins;
        [DefaultValue(0)]
        public long PriceCash;
        [DefaultValue(0)]
        public long PriceGems;
        public string TriggeredBy;
        public int NumberOfEligibleItems;
        [DefaultValue(null)]
        public string QuestType;
        /// <summary>
        /// These are nullable so callers can leave the discount and rebuild timings unset; they
        /// stay null when the constructor arguments are omitted.
        /// </summary>
        public int? DiscountPercent;
        public int? RebuildTimeLeft;
        public int? RebuildTimePassed;
        /// <summary>
        /// The raw building type is kept to select the finish event for Facebook and AppsFlyer.
        /// </summary>
        private BuildingType _buildingType;

        #region Constructor

        public BKAnalyticsEventUpgradeBuilding(byte buildingTileIndex, byte buildingIndex,
                                                         BuildingData newBuildingData, BuildingUpgradeData preUpgradeQuestData = null,
                                                         TriggerType triggerType = TriggerType.Board, int affordableQuests = 0, UpgradeQuestType? questType = null,
                                                         int? discountPercent = null, int? rebuildTimeLeft = null, int? rebuildTimePassed = null) : base("Building_Upgrade")
        {
            // buildingTileIndex goes to PathTileId, and buildingIndex goes to BuildingTileId.
            this.PathTileId = buildingTileIndex;
            this.BuildingTileId = buildingIndex;
            this.BuildingLevel = newBuildingData.Level;
            this.BuildingType = newBuildingData.Type.ToString();
            this._buildingType = newBuildingData.Type;

            // Without pre-upgrade quest data, IsFix stays false and all three prices stay 0.
            if (preUpgradeQuestData != null)
            {
                // IsFix is true only for the Repair quest type.
                this.IsFix = preUpgradeQuestData.QuestType == BoardKings.Building.QuestType.Repair;
                this.PriceCoins = preUpgradeQuestData.Price.Keys;
                this.PriceCash = preUpgradeQuestData.Price.Cash;
                this.PriceGems = preUpgradeQuestData.Price.PremiumCurrency;
            }
           
           

            this.TriggeredBy = triggerType.ToString();

            this.NumberOfEligibleItems = affordableQuests;

            // QuestType stays null when no quest type is passed.
            if (questType.HasValue)
            {
                this.QuestType = questType.Value.ToString();
            }

            this.DiscountPercent = discountPercent;
            this.RebuildTimeLeft = rebuildTimeLeft;
            this.RebuildTimePassed = rebuildTimePassed;
        }
        #endregion

        public override Dictionary<string, object> FacebookDictionaryRepresentation()
        {
            return this.NonMixPanelDictionaryRepresentation();
        }

        public override Dictionary<string, object> AppsFlyerDictionaryRepresentation()
        {
            return this.NonMixPanelDictionaryRepresentation();
        }
        private Dictionary<string, object> NonMixPanelDictionaryRepresentation()
        {
            // Types without a case fall through to null, so no Facebook or AppsFlyer payload is
            // produced for them.
            switch(this._buildingType)
            {
                case BoardKings.Building.BuildingType.TownHall:
                    return this.NonMixPanelDictionaryDependencyRepresentation(FINISH_TOWN_HALLS_EVENT_FORMAT);

                case BoardKings.Building.BuildingType.Airport:
                    return this.NonMixPanelDictionaryDependencyRepresentation(FINISH_AIRPORT_EVENT_FORMAT);

                case BoardKings.Building.BuildingType.PiggyBank:
                    return this.NonMixPanelDictionaryDependencyRepresentation(FINISH_PIGGY_BANK_EVENT_FORMAT);

                case BoardKings.Building.BuildingType.Police:
                    return this.NonMixPanelDictionaryDependencyRepresentation(FINISH_POLICE_EVENT_FORMAT);
            }
            return null;
        }

        private Dictionary<string, object> NonMixPanelDictionaryDependencyRepresentation(string eventFormat)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            // The new level fills the format slot; for example, a town hall at level 3 yields
            // "Finish Town-hall 3".
            result[EVENT_NAME_ATTRIBUTE] = String.Format(eventFormat, this.BuildingLevel.ToString());
            return result;
        }
    }
}
