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
	// Quests and tutorial.
	public class QuestTutorialTests
	{
		// A building quest is affordable at its sale price only while the player stands at that building.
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

		// The tutorial's mock builds its player from a clone of the player's data: the clone keeps the travel flag, the invite
		// bonus's time and the avatar's type.
		[Fact]
		public void APlayersDataCloneKeepsTheTravelFlagTheInviteBonusTimeAndTheAvatarType()
		{
			var player = new PlayerData { CanTravelToOtherBoard = true, LastInviteAllBonusReceived = 42L, AvatarType = 2,
				Resources = new BKResource(), CurrentJailFine = new BKResource(), JailFinesReceived = new BKResource() };

			var clone = player.Clone();

			Assert.True(clone.CanTravelToOtherBoard);
			Assert.Equal(42L, clone.LastInviteAllBonusReceived);
			Assert.Equal(2, clone.AvatarType);
		}
	}
}
