/*
 * Serializable configuration and data holders for population rewards: per-resource ranges, timer
 * ranges, prize items, prize lists and a pool of collected amounts. PopulationPrizeItem turns one
 * typed amount into a BKResource, and PopulationPoolData accumulates coins, gems and rolls by
 * adding other pools into itself.
 */
using System;
using BoardKings.Economy;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Population.MaxScripts.Scripts.Classes
{
    [Serializable]
    public class PopulationResourceRange
    {
        public PopulationResourceType ResourceType;
        
        [Header("Add Portion")]
        public int DebugAddMin;
        public int DebugAddMax;
        
        
        [Header("Range Portion")]
        public long PartionMin;
        public long             PartionMax;
        /// <summary>
        /// The Range attribute limits Inspector edits to 0 to 1; values set in code are not
        /// clamped.
        /// </summary>
        [Range(0.0f, 1.0f)] public  float SmallPortionsMultiplier;
    }
    [Serializable]
    public class PopulationTimerData
    {
        /// <summary>
        /// Default span of 1 to 4 when the Inspector leaves these unset.
        /// </summary>
        public float Min = 1f;
        public float Max = 4f;

        [Range(1.0f, 10.0f)]
        public float SmallPortionsTimerMultiplier = 2.0f;
    }
    [Serializable]
    public class PopulationResourcesRanges
    {
        public PopulationResourceRange Coins;
        public PopulationResourceRange Gems;
        public PopulationResourceRange  Rolls;

    }

    [Serializable]
    public class PopulationPrizeItem
    {
        public PopulationResourceType ResourceType;
        public long                   Amount;
        public PopulationPrizeItem(long amount, PopulationResourceType resourceType)
        {
            Amount = amount;
            ResourceType = resourceType;
        }
        public BKResource ToResource()
        {
            BKResource resource = new BKResource();
            // Only one resource field is filled per item; a type outside these three cases returns
            // an empty resource.
            switch (ResourceType)
            {
                case PopulationResourceType.Coins:
                    // Coins go to Keys as a long without conversion, while Gems and Rolls are
                    // narrowed to int through SafeConvertToInt.
                    resource.Keys = Amount;
                    break;
                case PopulationResourceType.Gems:
                    resource.PremiumCurrency =MathUtils.SafeConvertToInt(Amount);
                    break;
                case PopulationResourceType.Rolls:
                    resource.Energy = MathUtils.SafeConvertToInt(Amount);
                    break;
            }
            return resource;
        }
    }
    [Serializable]
    public class Prizes
    {
        public System.Collections.Generic.List<PopulationPrizeItem> Items;
        public int SmallPrizesCount = 0;

        public Prizes()
        {
            Items = new System.Collections.Generic.List<PopulationPrizeItem>();
            SmallPrizesCount = 0;
        }

        public bool IsSmallPrizes()
        {
            // A list counts as small when its size does not exceed SmallPrizesCount: with 3 items
            // and a count of 5 it is small, and with the default count of 0 only an empty list is.
            return Items.Count <= SmallPrizesCount ?  true : false;
        }
    }

    [Serializable]
    public class PopulationPoolData
    {
        public long Coins;
        public int  Gems;
        public int  Rolls;

        public PopulationPoolData(long coins = 0, int gems = 0, int rolls = 0)
        {
            Coins = coins;
            Gems = gems;
            Rolls = rolls;
        }

        public void Clear()
        {
            Coins = 0;
            Gems = 0;
            Rolls = 0;
        }

        /// <summary>
        /// Adds each field of the argument into this pool, changing only this instance; for
        /// example, 100 coins plus 50 coins leaves 150.
        /// </summary>
        public void Add_To_Pool(PopulationPoolData _poolData)
        {
            Coins += _poolData.Coins;
            Gems += _poolData.Gems;
            Rolls += _poolData.Rolls;
        }
    }
}
