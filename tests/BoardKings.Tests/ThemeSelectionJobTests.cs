using System.Linq;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Example;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Game.ServerMock.Server.Utils;
using BoardKings.Gatcha;
using BoardKings.Inventory;
using BoardKings.Quests;
using UnityEngine;
using Xunit;
using static BoardKings.Tests.GameRun;

namespace BoardKings.Tests
{
	// From the program's start: the theme selection that a dependency upgrade offers.
	public class ThemeSelectionJobTests
	{
		private const string LevelUp = "Game/UICanvas/TownHallLevelUpPanel/Content/";
		private const string Selection = "Game/UICanvas/SelectThemePanel/Content/";
		private const string InventoryBoxes = "Game/UICanvas/InventoryPanel/Themes/_boxesRoot/";

		// The town hall's build answers the mock's list of the themes the player lacks; its level-up panel shows, and its close presents
		// the list, a box per theme with the refresh's gems. A tap opens a box and its choose button sends unlocktheme: the mock's player and
		// the inventory have the theme, the selection closes and the inventory opens on the theme, unlocked, and closes.
		[Fact]
		public void TheTownHallsLevelUpOffersThemesAndTheChosenOneIsUnlocked()
		{
			GameRun.Start(300);
			var player = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer);
			byte townHall = (byte)player.BoardData.Buildings.FindIndex(building => building.Type == BuildingType.TownHall);
			player.CurrentQuests.RemoveAll(quest => quest.BuildingIndexToUpgrade == townHall);
			player.CurrentQuests.Add(new BuildingUpgradeData { BuildingIndexToUpgrade = townHall, QuestType = QuestType.Dependency, Price = new BKResource { Keys = 2000 } });
			player.PlayerData.Resources = new BKResource { Keys = 10000, PremiumCurrency = player.PlayerData.Resources.PremiumCurrency };
			var offered = MockUtils.GetRandomThemes(player);
			var run = GameRun.Preloader(false);
			run.Frames(300);

			var bubble = Object.FindObjectsOfType<DependencyBuildingQuestView>().Single(view => view.QuestData.BuildingTileData.BuildingIndex == townHall);
			run.Click(Program.PathOf(bubble.transform) + "/Bubble/Content/BuyButton");
			WaitFor(run, () => Shown(LevelUp + "ContinueButton"));
			run.Click(LevelUp + "ContinueButton");
			WaitFor(run, () => Shown(Selection + "Refresh/RefreshButton"));

			var boxes = Object.FindObjectsOfType<OpenThemeVendingBox>().Where(box => box.gameObject.activeInHierarchy).ToList();
			Assert.Equal(offered, boxes.Select(box => box.ThemeId));
			Assert.Equal("10", Program.Find(Selection + "Refresh/Price").GetComponent<UnityEngine.UI.Text>().text);

			string chosen = Program.PathOf(boxes[1].transform);
			byte theme = boxes[1].ThemeId;
			run.Click(chosen);
			WaitFor(run, () => Shown(chosen + "/ChooseButton"));
			run.Click(chosen + "/ChooseButton");
			var inventory = run.Get<IInventoryModel>().InventoryData;
			string inventoryBox = InventoryBoxes + "ThemeBox(Clone)[" + (inventory.GetThemeSortingIndex(theme) + 1) + "]";
			WaitFor(run, () => !Shown(Selection + "Boxes") && Shown(inventoryBox) && !Shown(inventoryBox + "/_lock"));

			Assert.True(run.Logged("Comms: Sending UnlockTheme"));
			Assert.Contains(theme, player.PlayerMetaData.AvailableBoardSkins);
			Assert.Contains(theme, inventory.UnlockedThemeIds);

			WaitFor(run, () => !Shown("Game/UICanvas/InventoryPanel"));
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}
	}
}
