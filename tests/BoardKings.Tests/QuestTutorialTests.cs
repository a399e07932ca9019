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
using BoardKings.Tutorial.Server;
using Xunit;

namespace BoardKings.Tests
{
	// Quests and tutorial (jobs A4, C1).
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
	}
}
