/*
 * Builds fake perk popup data for the mocked server by drawing perks at random from a given list,
 * up to a requested count, and giving each a fixed amount. A one-time resources perk also picks a
 * random resource type and looks its amount up in a fixed table. Each type in the resource list
 * therefore needs an entry in the value table, or the lookup throws.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.LevelUp.Communication;
using MideRel.Extensions;

namespace BoardKings.Game.ServerMock.Server
{
    public static class MockPerkPopupDataGenerator
    {
        private static readonly List<PurchaseItemType> _oneTimeResourcesRewards = new List<PurchaseItemType>
        {
            PurchaseItemType.Keys,
            PurchaseItemType.Energy,
            PurchaseItemType.Premium,
            PurchaseItemType.Cop
        };

        private static readonly Dictionary<PurchaseItemType, int> _oneTimeResourcesRewardValues =
            new Dictionary<PurchaseItemType, int>
            {
                { PurchaseItemType.Keys, 5000 }, 
                { PurchaseItemType.Energy, 10 }, 
                { PurchaseItemType.Premium, 150 },
                { PurchaseItemType.Cop, 2 }, 
            };

        public static UpgradePerkPopupData GeneratePerksData(int howManyRewards, List<UpgradePerkType> availablePerks)
        {
            UpgradePerkPopupData popupData = new UpgradePerkPopupData
            {
                Perks = new List<PerkData>()
            };

            // Works on a copy, so PopRandom is handed this list and the caller's availablePerks is
            // left untouched.
            List<UpgradePerkType> availablePerksRandomized = new List<UpgradePerkType>(availablePerks);

            for (int i = 0; i < howManyRewards; i++)
            {
                // Stops once the copy is empty, so an empty availablePerks list yields a popup
                // with no perks whatever howManyRewards asks for.
                if (availablePerksRandomized.Count == 0)
                {
                    break;
                }
                PerkData data = new PerkData();

                UpgradePerkType upgradePerkType = availablePerksRandomized.PopRandom();
                data.PerkType = upgradePerkType;

                // For example, if Premium is picked the perk gets ItemType Premium and Amount 150;
                // the other branches leave ItemType at its default.
                if (upgradePerkType == UpgradePerkType.OneTimeResources)
                {
                    var chosenOneTimeReward = _oneTimeResourcesRewards.GetRandom();
                    data.ItemType = chosenOneTimeReward;
                    data.Amount = _oneTimeResourcesRewardValues[chosenOneTimeReward];
                }
                else if (upgradePerkType == UpgradePerkType.IncreaseRollsCapacity)
                {
                    // Capacity perks get fixed increments of 5 rolls and 500 piggy bank capacity,
                    // and every other perk type gets an amount of 1.
                    data.Amount = 5;
                }
                else if (upgradePerkType == UpgradePerkType.IncreasePiggyBankCapacity)
                {
                    data.Amount = 500;
                }
                else
                {
                    data.Amount = 1;
                }

                // Generating dummy BuyToken
                data.BuyToken = i.ToString();

                popupData.Perks.Add(data);
            }

            return popupData;
        }
    }
}
