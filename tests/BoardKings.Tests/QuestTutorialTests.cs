using System.Collections.Generic;
using System.Linq;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Quests;
using BoardKings.StickerSystem;
using BoardKings.Tutorial.Server;
using StickerSystem.Services;
using Xunit;

namespace BoardKings.Tests
{
	// Quests, tutorial and stickers (jobs A4, C1, F3); the duplicates model bound into the running game's context as
	// /work/notes/bindings-g6.txt binds it (the game binds the sticker book model).
	public class QuestTutorialTests
	{
		// A4: the tutorial's mock server hands out the cash tutorial's baked answers step by step, in its step packs' order.
		[Fact]
		public void TutorialSequenceAnswersTheFirstRollWithDiceToItsTileAndRefusesAnotherKindOfRequest()
		{
			var sequence = TutorialResponsesGenerator.GenerateCashTutorialSequence();

			BakedUpgradeResponse upgrade;
			BakedThorwResponse roll;
			Assert.Equal(SequenceProgressResultType.Invalid, sequence.TryProgressTutorialSequence(out upgrade));
			Assert.Equal(SequenceProgressResultType.Ok, sequence.TryProgressTutorialSequence(out roll));

			var board = new BoardData();
			board.Tiles.AddRange(Enumerable.Range(0, 20).Select(i => new PathTileData()));
			roll.PreProcess(new MockServerPlayerData { PlayerData = new PlayerData { CurrentTile = 18 }, BoardData = board }, null);
			Assert.Equal(new byte[] { 6, 6, 5 }, roll.DiceResults);
		}

		// C1: a building quest is affordable at its sale price only while the player stands at that building.
		[Fact]
		public void QuestSalePriceCountsOnlyAtTheBuildingThePlayerStandsOn()
		{
			var player = new PlayerModel();
			player.SetPlayerData(new PlayerData { IsOnTutorial = true, Resources = new BKResource { Cash = 100 } });
			var board = new BoardModel();
			board.SetBuildingTiles(new List<BuildingTileData> { new BuildingTileData { BuildingIndex = 0 }, new BuildingTileData { BuildingIndex = 1 } },
				new Dictionary<byte, byte> { { 3, 0 }, { 7, 1 } });
			var quests = new QuestModel { PlayerModel = player, BoardModel = board };
			var quest = new BuildingUpgradeData { BuildingIndexToUpgrade = 1, Price = new BKResource { Cash = 150 }, DiscountedPrice = new BKResource { Cash = 80 } };

			player.CurrentOnBoardIndex = 7;
			Assert.Equal(BuildingAffordableType.AffordableWithSale, quests.CanPlayerAffordBuildingUpgrade(quest));
			player.CurrentOnBoardIndex = 3;
			Assert.Equal(BuildingAffordableType.NotAffordable, quests.CanPlayerAffordBuildingUpgrade(quest));
		}

		// F3: trading duplicates pays the highest tier their stars reach, using the fewest stars, biggest stickers first.
		[Fact]
		public void DuplicatesTradeForTheHighestTierTheirStarsReach()
		{
			var binder = GameRun.Start(1).Binder;
			BindStickers(binder);
			var duplicates = (StickerBookDuplicatesModel)binder.GetInstance<IStickerBookDuplicatesModel>();
			duplicates.Initialize("album", new Dictionary<int, BKResource> { { 5, new BKResource { Cash = 100 } }, { 20, new BKResource { Cash = 900 } } }, true);

			var result = duplicates.GetBestPossibleConversionForStickers(new List<StickerDefinition>
			{
				Sticker("a", StickerRarityType.Star_3), Sticker("b", StickerRarityType.Star_3), Sticker("c", StickerRarityType.Star_2), Sticker("d", StickerRarityType.Star_1)
			});

			Assert.Equal(5, result.Tier.Stars);
			Assert.Equal(100, result.Tier.Resource.Cash);
			Assert.Equal(new[] { "a", "c" }, result.StickerAmountsByIdMap.Keys.OrderBy(id => id));
			Assert.True(duplicates.IsTradeAvailable("album"));
			Assert.False(duplicates.IsTradeAvailable("other"));
		}

		private static StickerDefinition Sticker(string id, StickerRarityType rarity)
		{
			return new StickerDefinition { StickerId = id, Rarity = rarity };
		}

		// As bindings-g6.txt binds it
		private static void BindStickers(strange.extensions.injector.api.IInjectionBinder binder)
		{
			binder.Bind<IStickerBookDuplicatesModel>().To<StickerBookDuplicatesModel>().ToSingleton();
		}
	}
}
