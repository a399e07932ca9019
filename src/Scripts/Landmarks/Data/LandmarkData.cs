/*
 * Serializable record of a landmark: its identity, shop price and sale state, asset bundle, bonus
 * settings, tile count, analytics name and timed collection settings.
 */
using BoardKings.Economy;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using System;

namespace BoardKings.Landmarks.Data
{
    [Serializable]
    public class LandmarkData
    {
        public LandmarkData()
        {

        }

        public Int32 Id
        {
            get;
            set;
        }

        public string SpecialAbility
        {
            get;
            set;
        }

        public string Trigger
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// When true, Landmark sorting compares SalePrice; otherwise it compares Price.
        /// </summary>
        public Boolean IsOnSale
        {
            get;
            set;
        }

        /// <summary>
        /// Only PremiumCurrency of SalePrice is used when landmarks are ordered.
        /// </summary>
        public BKResource SalePrice
        {
            get;
            set;
        }

        public BKResource Price
        {
            get;
            set;
        }

        public int DisplayDiscountPercent
        {
            get;
            set;
        }

        public string AssetBundleName
        {
            get;
            set;
        }
        public ItemBundleBadgeType ItemBundleBadge
        {
            get;
            set;
        }

        public byte NumberOfTiles
        {
            get;
            set;
        }

        public LandmarkBonusType BonusType
        {
            get;
            set;
        }

        public byte DoubleFactor
        {
            get;
            set;
        }

        public string AnalyticsName
        {
            get;
            set;
        }

        public bool IsTimeDependent
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable Unix time of the next collection, kept alongside IsTimeDependent and
        /// CollectionIntervalInSeconds.
        /// </summary>
        public long? NextCollectionUnixTimestamp
        {
            get;
            set;
        }

        public int CollectionIntervalInSeconds
        {
            get;
            set;
        }
    }
}
