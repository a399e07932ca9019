/*
 * Builds the mock server's upgrade and repair quests for a player. It first sorts the board's
 * buildings into regular, dependency and repair candidates, dropping current quests for damaged
 * buildings as it goes. It then tops the quest list up to five, making every fifth quest number a
 * dependency pick. Finally it adds one cash-priced repair quest per damaged building. Repair
 * prices come from many simulated dice moves over the player's board.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Game.RemoteConfiguration;
using MideRel.Extensions;
using BoardKings.Player;
using UnityEngine;

namespace BoardKings.Game.ServerMock.Server
{
    public static class MockQuestGenerator
    {
	    const int DEPENDENCY_QUEST_GENERATE_FACTOR = 5;
	    const int DEPENDENCY_QUEST_PRICE_RATIO = 4;
        const float REPAIR_QUEST_RATIO = 0.3f;
        const int MIN_QUEST_COUNT = 5;
        
        public static void CreateMockQuestForMockPlayer(MockServerPlayerData playerData)
        {
	        if (playerData.CurrentQuests == null)
	        {
		        playerData.CurrentQuests = new List<BuildingUpgradeData>(MIN_QUEST_COUNT);
	        }
	        
	        // This must run before needToAdd is computed, because it removes current quests for
	        // damaged buildings and so lowers CurrentQuests.Count.
	        var possibleQuestsPerType = GetPossibleBuildingQuests(playerData);
	        // For example, 2 current quests give 3 to add, and 7 give 0.
	        var needToAdd = Mathf.Max(0, MIN_QUEST_COUNT - playerData.CurrentQuests.Count); // Make sure there are MIN_QUEST_COUNT quests
            // Five extra prices are made so the array is never empty. Repair quests draw from it
            // even when needToAdd is 0.
            var prices = SimulateBuildingPrices(needToAdd + MIN_QUEST_COUNT, playerData);

            for (int i = 0; i < needToAdd; i++)
            {
	            // For example, with 3 completed quests, i = 1 gives questNum 5, which is a
	            // dependency pick.
	            int questNum = playerData.CompletedQuests + i + 1;
	            bool isDependency = (questNum % DEPENDENCY_QUEST_GENERATE_FACTOR) == 0;
	            var buildingData = isDependency ? 
		            possibleQuestsPerType[QuestType.Dependency].PopRandom() :
		            possibleQuestsPerType[QuestType.Regular].PopRandom();
                // The loop stops once the chosen candidate list yields null, so fewer than
                // MIN_QUEST_COUNT quests may exist afterwards.
                if (buildingData == null)
                {
	                // Buildings are all maxed out. no more quests can be given.
	                break;
                }
                
                uint price = prices[i];
                if (isDependency)
                {
	                price *= DEPENDENCY_QUEST_PRICE_RATIO;
                }

                var questType = QuestType.Regular;
                // A dependency pick is only tagged QuestType.Dependency when the building is the
                // town hall; other picks stay Regular.
                if (isDependency && buildingData.Type == BuildingType.TownHall)
                {
	                questType = QuestType.Dependency;
                }
                
                var buildingUpgradeData = new BuildingUpgradeData
                {
	                BuildingIndexToUpgrade = (byte)playerData.BoardData.Buildings.IndexOf(buildingData),
	                Price = new BKResource()
	                {
		                Cash = 0,
		                Keys = UnityEngine.Random.Range(100, 5000),
	                },
					QuestType = questType
	            };
				buildingUpgradeData.DiscountedPrice = buildingUpgradeData.Price / 2f;
	            playerData.CurrentQuests.Add(buildingUpgradeData);
            }
	        
            UpdateRepairQuests(playerData, possibleQuestsPerType[QuestType.Repair], prices);
        }

        /// <summary>
        /// Returns three candidate lists keyed by quest type, and removes from CurrentQuests the
        /// first quest found for each damaged building.
        /// </summary>
        private static Dictionary<QuestType, List<BuildingData>> GetPossibleBuildingQuests(MockServerPlayerData playerData)
        {
	        var possibleBuildings = new Dictionary<QuestType, List<BuildingData>>();
	        possibleBuildings.Add(QuestType.Regular, new List<BuildingData>());
	        possibleBuildings.Add(QuestType.Dependency, new List<BuildingData>());
	        possibleBuildings.Add(QuestType.Repair, new List<BuildingData>());
	        
	        for (int i = 0; i < playerData.BoardData.Buildings.Count; i++)
	        {
		        var buildingData = playerData.BoardData.Buildings[i];
				
                // A damaged building of level above 0 only becomes a repair candidate and skips
                // the upgrade checks.
                if (buildingData.IsDamaged && buildingData.Level > 0)
                {
                    possibleBuildings[QuestType.Repair].Add(buildingData);

                	var currentBuildingQuest =
                		playerData.CurrentQuests.FirstOrDefault(x => x.BuildingIndexToUpgrade == i);
	            	if (currentBuildingQuest != null)
		            	playerData.CurrentQuests.Remove(currentBuildingQuest);

                	continue;
                }

				var isBuildingBelowMax = buildingData.Level < 10;
				var isBuildingAlreadyInPlayerQuest =
					playerData.CurrentQuests.FirstOrDefault(x => x.BuildingIndexToUpgrade == i) != null;
				// Houses below level 10 and dependency buildings below level 4 qualify only when
				// no current quest already targets their index.
				if (isBuildingBelowMax && buildingData.Type.IsHouse() && !isBuildingAlreadyInPlayerQuest)
				{
					possibleBuildings[QuestType.Regular].Add(buildingData);   
				}
				else if (
					buildingData.Type.IsDependency() &&
					buildingData.Level < 4 &&
					!isBuildingAlreadyInPlayerQuest
				)
				{
					possibleBuildings[QuestType.Dependency].Add(buildingData);

				}
	        }

	        return possibleBuildings;
        }
        
        /// <summary>
        /// Adds one repair quest per damaged building, each priced from a randomly chosen simulated
        /// price.
        /// </summary>
        private static void UpdateRepairQuests(MockServerPlayerData playerData, List<BuildingData> damagedBuildings, uint[] prices)
        {
            for (int i = 0; i < damagedBuildings.Count; i++)
            {
				var buildingData = damagedBuildings[i];
                int priceIndex = UnityEngine.Random.Range(0, prices.Length);
                uint price = prices[priceIndex];
                
                if (buildingData.Type.IsDependency())
                {
	                price *= DEPENDENCY_QUEST_PRICE_RATIO;
                }
                // For example, a price of 1000 for a dependency building becomes 4000, then 1200
                // after the 0.3 ratio, which is truncated to uint.
                price = (uint)(price * REPAIR_QUEST_RATIO);

                var questData = new BuildingUpgradeData
                {
	                BuildingIndexToUpgrade = (byte)playerData.BoardData.Buildings.IndexOf(buildingData),
	                Price = new BKResource()
	                {
		                Cash = price,
	                },
					QuestType = QuestType.Repair
	            };
	            playerData.CurrentQuests.Add(questData);
            }
        }

		/// <summary>
		/// Estimates a base building price from the cash that one full energy bar of moves would
		/// earn. It then spreads countToGenerate prices around that base.
		/// </summary>
		private static uint[] SimulateBuildingPrices(int countToGenerate, MockServerPlayerData playerData)
		{
			EconomyData economyData = MockRemoteConfigurationService.GenerateMockEconomyData();
			BoardTraverseResult totalResult = new BoardTraverseResult();
			
			for(int i=0; i<economyData.MaxPlayerEnergy; i++)
			{
				// Random.Range with ints excludes the upper bound, so each simulated move covers 1
				// to 12 tiles.
				var numberToTraverse = UnityEngine.Random.Range(1, 13);
				
				MockBoardTraversalConfig config = new MockBoardTraversalConfig
				{
					BoardData = playerData.BoardData,
					CurrentOnBoardIndex = playerData.PlayerData.CurrentTile,
					TraversedTiles = numberToTraverse,
					LoginSettings = MockLoginSettings.GetDefaultLoginSettings(),
				};
				BoardTraverseResult traverseResult = MockBoardTraverser.TraverseBoard(config);
				totalResult += traverseResult;
			}

			float buildingBasePrice = totalResult.TraverseResources.Cash / economyData.SimulationBuildingAmountBuyPerSession;

			var prices = new List<uint>(countToGenerate);

			for (int i = 0; i < countToGenerate; i++)
			{
				uint price = SimulateBuildingPriceDistribution(buildingBasePrice, economyData.SimulationBuildingPriceVariationPercent);
				prices.Add(price);
			}

			return prices.ToArray();
		}

		/// <summary>
		/// Picks one of five equally likely prices. With base 1000 and ratio 0.1, these are 1000,
		/// 1100, 1200, 900 or 800.
		/// </summary>
		private static uint SimulateBuildingPriceDistribution(float buildingBasePrice, float distributionRatio)
		{
			int totalSimulation = 5;
			// The result is 0 to 4, so the default branch is never reached.
			int rand = Random.Range(0, totalSimulation);
			switch (rand)
			{
				case 0: return (uint)Mathf.RoundToInt(buildingBasePrice);
				case 1: return (uint)Mathf.RoundToInt(buildingBasePrice * (1 + distributionRatio));
				case 2: return (uint) Mathf.RoundToInt(buildingBasePrice * (1 + distributionRatio * 2));
				case 3: return (uint)Mathf.RoundToInt(buildingBasePrice * (1 - distributionRatio));
				case 4: return (uint) Mathf.RoundToInt(buildingBasePrice * (1 - distributionRatio * 2));

				default:
					return 0;
			}

		}
    }
}
