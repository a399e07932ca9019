using System.Linq;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Example;
using BoardKings.Progression;
using BoardKings.Economy;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Quests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace BoardKings.Tests
{
	// From the program's start: the board's own panels.
	public class BoardAreaJobTests
	{
		private const string Info = "Game/UICanvas/BuildingInfo/Current";

		// the program started and its board built
		private static GameRun StartOnTheBoard()
		{
			var run = GameRun.Start(100);
			for (int i = 0; i < 50 && Object.FindObjectsOfType<BuildingTileView>().Length == 0; i++) run.Frames(10);
			return run;
		}

		// A long press on a regular building's tile opens the building info panel over it with the coins for passing and landing;
		// the card building has no info to show.
		[Fact]
		public void ALongPressOnABuildingShowsItsInfo()
		{
			var run = StartOnTheBoard();
			var board = run.Get<IBoardModel>();
			var tiles = Object.FindObjectsOfType<BuildingTileView>();
			var card = tiles.First(view => board.GetBuildingById(view.BuildingTileIndex).Type == BuildingType.Card);
			var regular = tiles.First(view => board.GetBuildingById(view.BuildingTileIndex).Type == BuildingType.Regular);

			Program.Press(Program.PathOf(card.transform));
			Assert.Null(Program.Find(Info + "/_passby"));

			Program.Press(Program.PathOf(regular.transform));
			Assert.NotNull(Program.Find(Info + "/_iconHouse"));
			Assert.Equal("20", Program.Find(Info + "/_passby/_passbyAmount").GetComponent<Text>().text);
			Assert.Equal("100", Program.Find(Info + "/_landon/_landonAmount").GetComponent<Text>().text);
		}

		// The HUD's level progress bar shows the player's level and the next (one-based) and the progress in the level; the
		// town hall's upgrade (its dependency bubble) raises the level, and with the level-up at the next start the bar shows the new one.
		[Fact]
		public void TheProgressBarShowsTheLevelThatTheTownHallRaises()
		{
			const string Bar = "Game/UICanvas/MainPanel/ProgressBar";
			GameRun.Start(300);
			var player = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer);
			byte townHall = (byte)player.BoardData.Buildings.FindIndex(building => building.Type == BuildingType.TownHall);
			player.CurrentQuests.RemoveAll(quest => quest.BuildingIndexToUpgrade == townHall);
			player.CurrentQuests.Add(new BuildingUpgradeData { BuildingIndexToUpgrade = townHall, QuestType = QuestType.Dependency, Price = new BKResource { Keys = 2000 } });
			player.PlayerData.Resources = new BKResource { Keys = 10000, PremiumCurrency = player.PlayerData.Resources.PremiumCurrency };
			var run = GameRun.Preloader(false);
			run.Frames(300);
			var progression = run.Get<IProgressionService>();
			int level = progression.ProgressionLevel;
			Assert.Equal((level + 1).ToString(), Program.Find(Bar + "/_levelText").GetComponent<Text>().text);
			Assert.Equal((level + 2).ToString(), Program.Find(Bar + "/_nextLevelText").GetComponent<Text>().text);
			Assert.Equal(progression.ProgressInLevel, Program.Find(Bar + "/_slider").GetComponent<Slider>().value);

			var bubble = Object.FindObjectsOfType<DependencyBuildingQuestView>().Single(view => view.QuestData.BuildingTileData.BuildingIndex == townHall);
			run.Click(Program.PathOf(bubble.transform) + "/Bubble/Content/BuyButton");
			for (int i = 0; i < 30 && player.PendingPerks == null; i++) run.Frames(10);
			Assert.Equal(level + 1, progression.ProgressionLevel);

			// the bar takes the new level with the level-up (the town hall's office and perks at the next start)
			run = GameRun.Preloader(false);
			for (int i = 0; i < 50 && Program.Find(Bar + "/_levelText")?.GetComponent<Text>().text != (level + 2).ToString(); i++) run.Frames(10);
			Assert.Equal((level + 2).ToString(), Program.Find(Bar + "/_levelText").GetComponent<Text>().text);
			Assert.Equal((level + 3).ToString(), Program.Find(Bar + "/_nextLevelText").GetComponent<Text>().text);
		}
	}
}
