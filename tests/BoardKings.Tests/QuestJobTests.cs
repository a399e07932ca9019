using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Admin;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Example;
using BoardKings.Game.ServerMock.Server;
using BoardKings.GUI.QuestMenuPanel.ListItems;
using BoardKings.LevelUp;
using BoardKings.LevelUp.Communication;
using BoardKings.Player;
using BoardKings.Police;
using BoardKings.Quests;
using BoardKings.Utils;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;
using Xunit;

namespace BoardKings.Tests
{
	// From the program's start: the quest bubbles over the board's buildings, the quest menu, repair,
	// release, police and the town hall's level-up, as the mock server answers them.
	public class QuestJobTests
	{
		private const string Coins = "Game/UICanvas/MainPanel/Coins/_keysLabel";
		private const string Gems = "Game/UICanvas/MainPanel/Gems";

		// the text of a label of the HUD
		private static string Shown(string label)
		{
			return Program.Find(label).GetComponent<Text>().text;
		}

		// coins as the HUD writes them below a billion (from a billion its scale is an image)
		private static string AsCoins(long coins)
		{
			return coins.ToString("N0");
		}

		// A new player's coins are short of most upgrades, which the bubbles then offer for coins and gems; a bubble's buy button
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
			Assert.Equal(AsCoins(player.PlayerData.Resources.Keys), Shown(Coins));
			Assert.Equal(player.PlayerData.Resources.PremiumCurrency.GetCommaCurrency(), Shown(Gems));
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}

		// The harmless mistake: the town hall's upgrade costs more coins than a new player has, so its bubble's buy button is
		// disabled and a click on it sends nothing. (The mock server offers that upgrade at the player's next start.)
		[Fact]
		public void TheTownHallsBubbleIsDisabledShortOfCoins()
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

		// The HUD's quests button opens the quest menu with an item a quest (the building's level now and after); with coins
		// enough (the mock's player has them at the next start) an item's click closes the menu and sends `build` from the menu.
		[Fact]
		public void TheQuestMenuOpensFromTheHudAndBuysAnUpgrade()
		{
			GameRun.Start(300);
			var player = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer);
			player.PlayerData.Resources = new BKResource { Keys = 10000, PremiumCurrency = player.PlayerData.Resources.PremiumCurrency };
			var run = GameRun.Preloader(false);
			run.Frames(300);

			run.Click("Game/UICanvas/MainPanel/QuestsButton");
			run.Frames(10);
			var items = Object.FindObjectsOfType<RegularUpgradeQuestListItem>();
			Assert.Equal(run.Get<IQuestModel>().IterateBuildingUpgradeData().Count(quest => quest.QuestType == QuestType.Regular), items.Length);
			var levels = run.Get<IQuestModel>().IterateBuildingUpgradeData()
				.ToDictionary(quest => quest.BuildingIndexToUpgrade, quest => run.Get<IBoardModel>().GetBuildingById(quest.BuildingIndexToUpgrade).Level);

			run.Click(Program.PathOf(items.First(item => item.IsEnabled).transform));
			run.Frames(60);

			Assert.Null(Program.Find("Game/UICanvas/QuestMenuPanel"));
			Assert.True(run.Logged("Comms: Sending build"));
			byte building = levels.Keys.Single(index => run.Get<IBoardModel>().GetBuildingById(index).Level == levels[index] + 1);
			Assert.Equal(levels[building] + 1, player.BoardData.Buildings[building].Level);
			Assert.Equal(AsCoins(player.PlayerData.Resources.Keys), Shown(Coins));
		}

		// Landing on the police station (the admin's dice walk the player there) offers a cop over the station's
		// bubble; its buy button sends BuyLandingQuest, the mock's answer takes the cop's gems (the HUD shows them) and a police car
		// drives from the station to the cop's tile. (The mock gives its fifth quest to a random dependency building as a regular
		// quest; on the station that quest's bubble stands in the cop's place, so the station's quest is taken off before the start.)
		[Fact]
		public void LandingOnThePoliceStationOffersACopWhoseCarDrivesToItsTile()
		{
			GameRun.Start(300);
			var player = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer);
			byte station = (byte)player.BoardData.Buildings.FindIndex(building => building.Type == BuildingType.Police);
			player.CurrentQuests.RemoveAll(quest => quest.BuildingIndexToUpgrade == station);
			var run = GameRun.Preloader(false);
			run.Frames(300);
			var board = run.Get<IBoardModel>();
			int stationTile = board.PathTiles.First(tile => tile.PathTile.LinkedBuildingIndex == station).PathTileIndex;
			int steps = (stationTile - run.Get<IPlayerModel>().CurrentOnBoardIndex + board.PathTileCount) % board.PathTileCount;
			run.Get<IAdminModel>().NextThrowDiceResult = Enumerable.Range(0, (steps + 5) / 6).Select(die => (byte)Math.Min(6, steps - die * 6)).ToArray();
			run.Click("Game/UICanvas/EngageButton");
			string buyCop = null;
			for (int i = 0; i < 100 && buyCop == null; i++)
			{
				run.Frames(10);
				var bubble = Object.FindObjectOfType<PoliceQuestView>();
				if (bubble != null && Program.Find(Program.PathOf(bubble.transform) + "/Cops/BuyCop") != null) buyCop = Program.PathOf(bubble.transform) + "/Cops/BuyCop";
			}
			var copTiles = player.BoardData.Tiles.Where(tile => tile.HasCop).ToList();
			var cars = Object.FindObjectsOfType<PoliceView>();

			run.Click(buyCop);
			PoliceView newCar = null;
			Vector3 copPosition = Vector3.zero;
			for (int i = 0; i < 100 && (newCar == null || newCar.transform.position != copPosition); i++)
			{
				run.Frames(10);
				var newCopTile = player.BoardData.Tiles.SingleOrDefault(tile => tile.HasCop && !copTiles.Contains(tile));
				newCar = Object.FindObjectsOfType<PoliceView>().SingleOrDefault(car => !cars.Contains(car));
				if (newCopTile != null) copPosition = board.GetPathTile((byte)player.BoardData.Tiles.IndexOf(newCopTile)).GridCell.WorldPosition;
			}

			Assert.True(run.Logged("Comms: Sending BuyLandingQuest"));
			Assert.NotNull(newCar);
			Assert.Equal(copPosition, newCar.transform.position);
			Assert.Equal(player.PlayerData.Resources.PremiumCurrency.GetCommaCurrency(), Shown(Gems));
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}

		// The town hall's upgrade (its bubble's buy button, with coins enough at the next start) levels it up and the mock keeps two
		// perks for the player's choice; the next start's level-up (OpenLevelUpPopupStartupCommand: the camera on the town hall, the
		// office entered) offers them on the perk panel; a click on the one-time resources perk (made the mock's gems here: its item is
		// random) sends selectperk, the panel closes, the office is left, the mock keeps the perk and the client takes its answer
		// (ResponseSelectUpgradePerkCommand): the HUD shows the gems at once. The same two perks offered again at the next start, the
		// rolls' capacity perk raises the rolls' bar's maximum at once (the answer's energy settings): "49/55".
		// The harmless mistake: a click before the perks have played in is not taken.
		[Fact]
		public void TheTownHallsLevelUpOffersPerksAndTheMockKeepsThePerkChosen()
		{
			const string Panel = "Game/UICanvas/LevelUpLoader/LevelUpRewardPanel(Clone)/";
			const string Office = "Game/TownHallController/TownHallOffice(Clone)";
			GameRun.Start(300);
			var player = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer);
			byte townHall = (byte)player.BoardData.Buildings.FindIndex(building => building.Type == BuildingType.TownHall);
			player.CurrentQuests.RemoveAll(quest => quest.BuildingIndexToUpgrade == townHall);
			player.CurrentQuests.Add(new BuildingUpgradeData { BuildingIndexToUpgrade = townHall, QuestType = QuestType.Dependency, Price = new BKResource { Keys = 2000 } });
			player.PlayerData.Resources = new BKResource { Keys = 10000, PremiumCurrency = player.PlayerData.Resources.PremiumCurrency, Energy = player.PlayerData.MaxEnergy - 1 };
			var run = GameRun.Preloader(false);
			run.Frames(300);
			var bubble = Object.FindObjectsOfType<DependencyBuildingQuestView>().Single(view => view.QuestData.BuildingTileData.BuildingIndex == townHall);
			run.Click(Program.PathOf(bubble.transform) + "/Bubble/Content/BuyButton");
			for (int i = 0; i < 30 && player.PendingPerks == null; i++) run.Frames(10);
			var perks = player.PendingPerks;
			var perk = perks.Perks.Single(data => data.PerkType == UpgradePerkType.OneTimeResources);
			perk.ItemType = PurchaseItemType.Premium;
			perk.Amount = 150;
			player.SavePlayerData();
			string PerkButton(UpgradePerkType type) => Panel + (perks.Perks.FindIndex(data => data.PerkType == type) == 0 ? "LeftPerk" : "RightPerk");
			string perkButton = PerkButton(UpgradePerkType.OneTimeResources);
			var resources = player.PlayerData.Resources.Clone();
			void Choose()
			{
				for (int i = 0; i < 100 && !run.Logged("Comms: Sending selectperk"); i++)
				{
					run.Frames(10);
					if (Program.Find(perkButton) != null) run.Click(perkButton);
				}
				for (int i = 0; i < 50 && Program.Find(perkButton) != null; i++) run.Frames(10);
			}

			run = GameRun.Preloader(false);
			for (int i = 0; i < 100 && Program.Find(perkButton) == null; i++) run.Frames(10);
			// a perk's click while the office is still being entered (the perks not yet played in) is not taken
			bool entered = Program.Find(Office) != null;
			run.Click(perkButton);
			run.Frames(10);
			Assert.False(run.Logged("Comms: Sending selectperk"));
			Choose();

			Assert.True(run.Logged("Comms: Sending selectperk"));
			Assert.Null(Program.Find(perkButton));
			Assert.Null(player.PendingPerks);
			Assert.True(entered);
			Assert.Null(Program.Find(Office));
			Assert.Equal(resources + BKResourceUtils.GetPurchasedItemResources(perk.ItemType, perk.Amount), player.PlayerData.Resources);
			for (int i = 0; i < 50 && !player.PlayerData.Resources.Equals(run.Get<IResourcesModel>().GetRealPlayerResourcesClone()); i++) run.Frames(10);
			Assert.Equal(player.PlayerData.Resources, run.Get<IResourcesModel>().GetRealPlayerResourcesClone());
			// the HUD counts up to the gems
			for (int i = 0; i < 20 && Shown(Gems) != player.PlayerData.Resources.PremiumCurrency.GetCommaCurrency(); i++) run.Frames(10);
			Assert.Equal(player.PlayerData.Resources.PremiumCurrency.GetCommaCurrency(), Shown(Gems));
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));

			player.PendingPerks = perks;
			player.SavePlayerData();
			perkButton = PerkButton(UpgradePerkType.IncreaseRollsCapacity);
			int rollsCapacity = player.PlayerData.MaxEnergy + (int)perks.Perks.Single(data => data.PerkType == UpgradePerkType.IncreaseRollsCapacity).Amount;
			run = GameRun.Preloader(false);
			Choose();

			Assert.True(run.Logged("Comms: Sending selectperk"));
			Assert.Equal(rollsCapacity, player.PlayerData.MaxEnergy);
			for (int i = 0; i < 50 && Program.Find("Game/UICanvas/EngageButton/Rolls/_barText") == null; i++) run.Frames(10);
			run.Frames(3);
			Assert.Equal(player.PlayerData.Resources.Energy + "/" + rollsCapacity, Shown("Game/UICanvas/EngageButton/Rolls/_barText"));
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}
	}
}
