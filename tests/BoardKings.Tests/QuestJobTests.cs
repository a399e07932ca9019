using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Example;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Player;
using BoardKings.Quests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BoardKings.Tests
{
	// Issue 25 (jobs C1-C7) from the program's start: the quest bubbles over the board's buildings, the quest menu, repair,
	// release, police and the town hall's level-up, as the mock server answers them.
	public class QuestJobTests
	{
		private const string Coins = "Game/UICanvas/MainPanel/Coins/_keysLabel";
		private const string Gems = "Game/UICanvas/MainPanel/Gems";

		// the number a label of the HUD shows
		private static long Shown(string label)
		{
			return long.Parse(Program.Find(label).GetComponent<Text>().text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
		}


		// C1: a new player's coins are short of most upgrades, which the bubbles then offer for coins and gems; a bubble's buy button
		// sends `build`, and the mock's answer raises that building a level and the HUD shows the coins and gems it answered.
		[Fact]
		public void TheBubblesBuyButtonUpgradesItsBuildingAsTheMockAnswers()
		{
			var run = GameRun.Start(300);
			var player = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer);
			var bubble = Object.FindObjectsOfType<BuildingQuestView>().First(view => view.QuestData.UpgradeData.QuestType == QuestType.Regular);
			byte building = bubble.QuestData.UpgradeData.BuildingIndexToUpgrade;
			byte level = run.Get<IBoardModel>().GetBuildingById(building).Level;

			run.Click(Program.PathOf(bubble.transform) + "/BuyButton");
			run.Frames(60);

			Assert.True(run.Logged("Comms: Sending build"));
			Assert.Equal(level + 1, run.Get<IBoardModel>().GetBuildingById(building).Level);
			Assert.Equal(level + 1, player.BoardData.Buildings[building].Level);
			Assert.Equal(player.PlayerData.Resources.Keys, Shown(Coins));
			Assert.Equal(player.PlayerData.Resources.PremiumCurrency, Shown(Gems));
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}

		// C1's harmless mistake: the town hall's upgrade costs more coins than a new player has, so its bubble's buy button is
		// disabled and a click on it sends nothing. (The mock server offers that upgrade at the player's next start.)
		[Fact]
		public void TheTownHallsBubbleDoesNothingWhileTheCoinsAreTooFew()
		{
			GameRun.Start(300);
			var player = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer);
			byte townHall = (byte)player.BoardData.Buildings.FindIndex(building => building.Type == BuildingType.TownHall);
			player.CurrentQuests.RemoveAll(quest => quest.BuildingIndexToUpgrade == townHall);
			player.CurrentQuests.Add(new BuildingUpgradeData { BuildingIndexToUpgrade = townHall, QuestType = QuestType.Dependency, Price = new BKResource { Keys = 2000 } });
			var run = GameRun.Preloader(false);
			run.Frames(300);
			var bubble = Object.FindObjectsOfType<DependencyBuildingQuestView>().Single(view => view.QuestData.BuildingTileData.BuildingIndex == townHall);
			byte level = run.Get<IBoardModel>().GetBuildingById(townHall).Level;

			string buyButton = Program.PathOf(bubble.transform) + "/Bubble/Content/BuyButton";
			Assert.False(Program.Find(buyButton).GetComponent<Button>().interactable);

			run.Click(buyButton);
			run.Frames(60);

			Assert.True(run.Get<IPlayerModel>().Keys < 2000);
			Assert.False(run.Logged("Comms: Sending build"));
			Assert.Equal(level, run.Get<IBoardModel>().GetBuildingById(townHall).Level);
			Assert.Equal(level, player.BoardData.Buildings[townHall].Level);
		}
	}
}
