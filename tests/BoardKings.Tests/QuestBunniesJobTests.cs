using System.Linq;
using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.Example;
using BoardKings.Building;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Police;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace BoardKings.Tests
{
	// From the program's start: the bunnies that stand at the board layout's anchors.
	public class QuestBunniesJobTests
	{
		// The login offers the police chief's refresh (its price, the mock's 20 gems); the chief stands at the layout's police anchor
		// with his bubble, whose buy button sends buypolicerefreshoffer: the mock takes the gems and answers the new cops' tiles, the
		// bubble goes, and a police car drives from the station to each answered tile (PoliceRefreshOfferPurchasedSignal), whose cop the
		// board then holds.
		[Fact]
		public void ThePoliceChiefsOfferIsBoughtByItsBubble()
		{
			var run = GameRun.Start(300);
			var player = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer);
			int gems = player.PlayerData.Resources.PremiumCurrency;
			var board = run.Get<IBoardModel>();
			var chief = Program.Find("Game/QuestBunnies/PoliceChief(Clone)");
			Assert.Equal(board.DefinitionLayout.Anchors.PoliceChief.position, chief.transform.position);
			var bubble = Program.Find("Game/UICanvas/QuestPanel/PoliceChiefBunnyQuest(Clone)");
			var copTiles = player.BoardData.Tiles.Where(tile => tile.HasCop).ToList();
			var cars = Object.FindObjectsOfType<PoliceView>();

			run.Click(Program.PathOf(bubble.transform) + "/BuyButton");
			run.Frames(60);
			var answered = player.BoardData.Tiles.Where(tile => tile.HasCop && !copTiles.Contains(tile))
				.Select(tile => board.GetPathTile((byte)player.BoardData.Tiles.IndexOf(tile)).GridCell.WorldPosition).OrderBy(at => at.x).ThenBy(at => at.z).ToList();
			System.Collections.Generic.List<Vector3> driven = null;
			for (int i = 0; i < 50 && (driven == null || !driven.SequenceEqual(answered)); i++)
			{
				run.Frames(10);
				driven = Object.FindObjectsOfType<PoliceView>().Where(car => !cars.Contains(car)).Select(car => car.transform.position).OrderBy(at => at.x).ThenBy(at => at.z).ToList();
			}

			Assert.True(run.Logged("Comms: Sending buypolicerefreshoffer"));
			Assert.NotEmpty(answered);
			Assert.Equal(answered, driven);
			// the board knows its cops as the mock does, so the cars' refresh (a live player jailed) keeps them
			Assert.Equal(player.BoardData.Tiles.Select(tile => tile.HasCop), board.PathTiles.Select(tile => tile.PathTile.HasCop));
			Assert.Equal(gems - 20, player.PlayerData.Resources.PremiumCurrency);
			Assert.Equal(gems - 20, run.Get<IResourcesModel>().PremiumCurrency);
			Assert.Equal((gems - 20).ToString("N0"), Program.Find("Game/UICanvas/MainPanel/Gems").GetComponent<UnityEngine.UI.Text>().text);
			Assert.False(bubble.activeInHierarchy);
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}

		// A login with the new-layout quest (the layout's end, which the mock's saved player gets here) plays its cutscene: the
		// train brings the new mayor, who talks (BunnyTalk: StartMayorChatSignal, MayorChatCommand) in his chat, MayorChat/MayorChat;
		// a click on the chat ends its story and shows its buttons, whose exit closes it, and the cutscene goes on.
		[Fact]
		public void TheMayorsChatOpensAndClosesByClicks()
		{
			GameRun.Start(300);
			var player = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer);
			player.CurrentQuests.Add(new BuildingUpgradeData { QuestType = QuestType.NewLayout, Enabled = true, QuestItemsRequired = 5, TargetProgress = 1 });
			player.SavePlayerData();
			var run = GameRun.Preloader(false);
			run.Frames(600);
			const string chat = "Game/UICanvas/MayorChat(Clone)";
			Assert.NotNull(Program.Find(chat));

			run.Click(chat);
			run.Frames(10);
			run.Click(chat + "/ChatButtons(Clone)/Exit");
			run.Frames(120);

			Assert.Null(Program.Find(chat));
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}
	}
}
