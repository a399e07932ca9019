/*
 * Holds the fixed data that drives the scripted tutorial: board tile indexes, fake player IDs with
 * their baked profiles, starting and reward resources, card contents, and building quests that
 * each have a cash price and a key-only price. Every quest method picks its price from the noCash
 * flag. The two visit distributions follow the same flag and put a Key tile where a Cash tile
 * would otherwise go. The visit boards come from the mock server's board generator, after which
 * levels and a cop tile are fixed. The distributions rebuild that board, spread mingle tiles with
 * a clock-based seed, then overwrite chosen indexes so scripted rolls land on known tile types.
 */
using System;
using System.Collections.Generic;
using BoardKings.Analytics.Events.TwitterShare;
using BoardKings.Building;
using BoardKings.Cards;
using BoardKings.Economy;
using BoardKings.Game.ServerMock.Server;
using BoardKings.LoginSettings;
using BoardKings.Mingleboard;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Board.Data;
using BoardKings.Twitter;
using BoardKings.Twitter.Popup;
using UnityEngine;

namespace BoardKings.Tutorial
{
	public class TutorialConsts
	{
		/// <summary>
		/// Both the first quest and the fake repair quest target this building index, so the repair
		/// step acts on the same building the first quest upgrades.
		/// </summary>
		public const int FIRST_BUILDING_INDEX = 15;
		public const int FIRST_COP_TILE_INDEX = 9;
		// the tile the no-cash tutorial's roll lands on to get the piggy bank
		public const int PIGGY_BANK_INDEX = 8;

		/// <summary>
		/// These IDs key the baked players below; TutorialModel registers those players under these
		/// IDs, and GetTutorialPlayer falls back to a default player for any other ID.
		/// </summary>
		public const string FIRST_VISITOR_PLAYER_ID = "TutorialFakeId-1";
		public const string FIRST_VISIT_OWNER_PLAYER_ID = "TutorialFakeId-2";
		/// <summary>
		/// Indexes into the first visit board's tiles and its tile distribution; the distribution
		/// list must have more entries than the largest of them (15), or the assignments in
		/// FirstVisitDistribution throw.
		/// </summary>
		public const int FIRST_VISIT_COP_TILE_INDEX = 1;
		public const int FIRST_VISIT_OCCUPY_TILE_INDEX = 15;
		public const int FIRST_VISIT_DAMAGE_TILE_INDEX = 5;
		public const int FIRST_VISIT_CURRENCY_TILE_INDEX = 9;

		public const string SECOND_VISITOR_PLAYER_ID = "TutorialFakeId-3";
		public const int FIRST_ROLLS_TO_UNLOCK_STEAL = 3;
		/// <summary>
		/// The second-visit distribution must hold more than 23 entries for SecondVisitDistribution
		/// to index it.
		/// </summary>
		public const int SECOND_VISIT_COP_TILE_INDEX = 15;
		public const int SECOND_VISIT_DAMAGE_TILE_INDEX = 23;
		public const int SECOND_VISIT_DESTROY_TILE_INDEX = 4;
		public const int SECOND_VISIT_CURRENCY_TILE_INDEX = 10;
		public const string SECOND_VISIT_OWNER_PLAYER_ID = "TutorialFakeId-4";

		public const string FIRST_STEAL_VICTIM_PLAYER_ID = "TutorialFakeId-5";
		public const string SECOND_STEAL_VICTIM_PLAYER_ID = "TutorialFakeId-6";

		public static readonly BKResource InitialResources = new BKResource
		{
			Energy = 21
		};
		public static readonly BKResource PiggyBankMiniGameResult = new BKResource { Keys = 500 };
		public static readonly BKResource StealResources = new BKResource { Keys = 1500 };

		/// <summary>
		/// One baked profile per fake ID; names and images are not set here and are copied in from
		/// real players by TutorialModel.ApplyRandomTutorialPlayers.
		/// </summary>
		public static readonly MinglePlayer[] TutorialBakedPlayers = new MinglePlayer[]
		{
			new MinglePlayer {Score = 50, Resources = new BKResource {Keys = 1500}, PublicPlayerId = FIRST_VISITOR_PLAYER_ID, AvatarSize = 1},
			new MinglePlayer {Score = 150, Resources = new BKResource {Keys = 4000}, PublicPlayerId = FIRST_VISIT_OWNER_PLAYER_ID, AvatarSize = 1},
			new MinglePlayer {Score = 150, Resources = new BKResource {Keys = 1500}, PublicPlayerId = SECOND_VISITOR_PLAYER_ID, AvatarSize = 1},
			new MinglePlayer {Score = 150, Resources = new BKResource {Keys = 500}, PublicPlayerId = FIRST_STEAL_VICTIM_PLAYER_ID, AvatarSize = 1},
			new MinglePlayer {Score = 150, Resources = new BKResource {Keys = 130}, PublicPlayerId = SECOND_STEAL_VICTIM_PLAYER_ID, AvatarSize = 1}
		};

		public static readonly CardData GemCardData = new CardData
		{
			GainedResources = new BKResource { PremiumCurrency = 100},
			Type = CardType.Premium
		};

		public static readonly CardData EnergyCardData = new CardData
		{
			GainedResources = new BKResource { Energy = 10},
			Type = CardType.Energy
		};

		/// <summary>
		/// Returns a new data object on each call, and only the price depends on the mode: noCash
		/// false gives 390 cash, noCash true gives 1350 keys.
		/// </summary>
		public static BuildingUpgradeData FirstTutorialQuest(bool noCash)
		{
			BKResource price = noCash ? FirstQuestPriceNoCash : FirstQuestPriceCash;
			BuildingUpgradeData data = new BuildingUpgradeData
			{
				BuildingIndexToUpgrade = TutorialConsts.FIRST_BUILDING_INDEX,
				Price = price,
				QuestType = QuestType.Regular
			};
			return data;
		}

		private static readonly BKResource FirstQuestPriceCash = new BKResource { Cash = 390 };
		private static readonly BKResource FirstQuestPriceNoCash = new BKResource { Keys = 1350 };

		/// <summary>
		/// The dependency quests use building indexes written inline; the town hall build and
		/// expansion quests both point at index 0 and differ only in price.
		/// </summary>
		public static BuildingUpgradeData PoliceBuildQuest(bool noCash)
		{
			BKResource price = noCash ? PoliceBuildQuestPriceNoCash : PoliceBuildQuestPriceCash;
			BuildingUpgradeData data = new BuildingUpgradeData
			{
				BuildingIndexToUpgrade = 4,
				Price = price,
				QuestType = QuestType.Dependency
			};
			return data;
		}

		private static readonly BKResource PoliceBuildQuestPriceCash = new BKResource { Cash = 290 };
		private static readonly BKResource PoliceBuildQuestPriceNoCash = new BKResource { Keys = 790};

		public static BuildingUpgradeData TrainBuildQuest(bool noCash)
		{
			BKResource price = noCash ? TrainBuildQuestPriceNoCash : TrainBuildQuestPriceCash;
			BuildingUpgradeData data = new BuildingUpgradeData
			{
				BuildingIndexToUpgrade = 12,
				Price = price,
				QuestType = QuestType.Dependency
			};
			return data;
		}

		private static readonly BKResource TrainBuildQuestPriceCash = new BKResource { Cash = 400 };
		private static readonly BKResource TrainBuildQuestPriceNoCash = new BKResource { Keys = 1550 };

		public static BuildingUpgradeData TownHallBuildQuest(bool noCash)
		{
			BKResource price = noCash ? TownHallBuildQuestPriceNoCash : TownHallBuildQuestPriceCash;
			BuildingUpgradeData data = new BuildingUpgradeData
			{
				BuildingIndexToUpgrade = 0,
				Price = price,
				QuestType = QuestType.Dependency
			};
			return data;
		}

		private static readonly BKResource TownHallBuildQuestPriceCash = new BKResource { Cash = 1000 };
		private static readonly BKResource TownHallBuildQuestPriceNoCash = new BKResource { Keys = 1750 };

		public static BuildingUpgradeData TownHallExpansionQuest(bool noCash)
		{
			BKResource price = noCash ? TownHallExpandQuestPriceNoCash : TownHallExpandQuestPriceCash;
			BuildingUpgradeData data = new BuildingUpgradeData
			{
				BuildingIndexToUpgrade = 0,
				Price = price,
				QuestType = QuestType.Dependency
			};
			return data;
		}

		private static readonly BKResource TownHallExpandQuestPriceCash = new BKResource { Keys = 25 };
		private static readonly BKResource TownHallExpandQuestPriceNoCash = new BKResource { Keys = 4300};

		/// <summary>
		/// Repair quest on the first building, costing 150 cash or, in no-cash mode, 250 keys.
		/// </summary>
		public static BuildingUpgradeData FakeFixBuildingUpgrade(bool noCash)
		{
			BKResource price = noCash ? FixQuestPriceNoCash : FixQuestPriceCash;
			BuildingUpgradeData data = new BuildingUpgradeData
			{
				BuildingIndexToUpgrade = TutorialConsts.FIRST_BUILDING_INDEX,
				Price = price,
				QuestType = QuestType.Repair
			};
			return data;
		}

		private static readonly BKResource FixQuestPriceCash = new BKResource { Cash = 150 };
		private static readonly BKResource FixQuestPriceNoCash = new BKResource { Keys = 250 };

		public static BoardData FirstVisitBoard()
		{
			BoardData board = TempServerMockBoardData.GenerateBoardData(16);
			// Dependency buildings and the piggy bank are pinned to level 1, and houses get a
			// level from Random.Range; any other building type keeps the level the generator
			// produced.
			foreach (var buildingData in board.Buildings)
			{
				if (BuildingUtils.IsDependency(buildingData.Type) || buildingData.Type == BuildingType.PiggyBank)
				{
					buildingData.Level = 1;
				}
				else if (BuildingUtils.IsHouse(buildingData.Type))
				{
					buildingData.Level = (byte)UnityEngine.Random.Range(1, 2);
				}
			}
			// The cop sits on fixed tile 1, so the scripted visit can rely on where it is.
			board.Tiles[FIRST_VISIT_COP_TILE_INDEX].HasCop = true;
			return board;
		}

		public static List<RemotePathTileData> FirstVisitDistribution(bool noCash)
		{
			LoginSettingsData lsd = noCash ? MockLoginSettings.GetNoCashLoginSettings() : MockLoginSettings.GetDefaultLoginSettings();
			// Seeded from the clock, so the tiles left untouched differ between runs and only the
			// three overwritten indexes are fixed; the cast keeps only the low 32 bits of the
			// ticks.
			List<RemotePathTileData> distribution = MingleBoardUtils.DistributeMingleTiles(FirstVisitBoard(), (int)DateTime.Now.Ticks, lsd);

			distribution[FIRST_VISIT_OCCUPY_TILE_INDEX].Type = MingleTileType.Occupy;
			distribution[FIRST_VISIT_DAMAGE_TILE_INDEX].Type = MingleTileType.Damage;
			MingleTileType currencyType = noCash ? MingleTileType.Key : MingleTileType.Cash;
			distribution[FIRST_VISIT_CURRENCY_TILE_INDEX].Type = currencyType;
			return distribution;
		}
		
		public static BKResource GetSecondVisitorJailFine(bool noCash)
		{
			LoginSettingsData lsd = noCash ? MockLoginSettings.GetNoCashLoginSettings() : MockLoginSettings.GetDefaultLoginSettings();
			// The fine is the starting jail fine scaled by the receive percent, with both values
			// read from the same cash or no-cash mock login settings.
			return lsd.StartingJailFine * lsd.JailFineReceivePercent;
		}

		public static BoardData SecondVisitBoard()
		{
			BoardData board = TempServerMockBoardData.GenerateBoardData(24);
			foreach (var buildingData in board.Buildings)
			{
				// TownHall is tested first, so it gets level 3 even if it also counts as a
				// dependency or special type.
				if (buildingData.Type == BuildingType.TownHall)
				{
					buildingData.Level = 3;
				}
				else if (BuildingUtils.IsDependency(buildingData.Type) || BuildingUtils.IsSpecial(buildingData.Type))
				{
					buildingData.Level = 1;
				}
				else if (BuildingUtils.IsHouse(buildingData.Type))
				{
					buildingData.Level = (byte)UnityEngine.Random.Range(1, 2);
				}
			}
			board.Skin = 2;
			board.Tiles[SECOND_VISIT_COP_TILE_INDEX].HasCop = true;
			return board;
		}

		public static List<RemotePathTileData> SecondVisitDistribution(bool noCash)
		{
			LoginSettingsData lsd = noCash ? MockLoginSettings.GetNoCashLoginSettings() : MockLoginSettings.GetDefaultLoginSettings();
			List<RemotePathTileData> distribution = MingleBoardUtils.DistributeMingleTiles(SecondVisitBoard(), (int)DateTime.Now.Ticks, lsd);

			MingleTileType currencyType = noCash ? MingleTileType.Key : MingleTileType.Cash;
			// Every Destroy tile from the random spread becomes a currency tile first, and index 4
			// is then set to Destroy, so afterwards that index holds the only Destroy tile. For
			// example, Destroy tiles at 7 and 12 become Cash (or Key), and index 4 becomes
			// Destroy.
			foreach (var tile in distribution)
			{
				if (tile.Type == MingleTileType.Destroy)
				{
					tile.Type = currencyType;
				}
			}

			// These overrides must run after the cleanup loop; in the reverse order the loop would
			// turn the forced Destroy tile back into currency.
			distribution[SECOND_VISIT_DAMAGE_TILE_INDEX].Type = MingleTileType.Damage;
			distribution[SECOND_VISIT_DESTROY_TILE_INDEX].Type = MingleTileType.Destroy;
			distribution[SECOND_VISIT_CURRENCY_TILE_INDEX].Type = currencyType;

			return distribution;
		}
	}
}
