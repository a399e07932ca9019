using System.Linq;
using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.Example;
using BoardKings.Game.ServerMock.Server;
using UnityEngine;
using Xunit;

namespace BoardKings.Tests
{
	// Issue 39 from the program's start: the bunnies that stand at the board layout's anchors.
	public class QuestBunniesJobTests
	{
		// C6: the login offers the police chief's refresh (its price, the mock's 20 gems); the chief stands at the layout's police anchor
		// with his bubble, whose buy button sends buypolicerefreshoffer: the mock takes the gems, and the bubble goes.
		[Fact]
		public void ThePoliceChiefsOfferIsBoughtByItsBubble()
		{
			var run = GameRun.Start(300);
			var player = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer);
			int gems = player.PlayerData.Resources.PremiumCurrency;
			var chief = Program.Find("Game/QuestBunnies/PoliceChief(Clone)");
			Assert.Equal(run.Get<IBoardModel>().DefinitionLayout.Anchors.PoliceChief.position, chief.transform.position);
			var bubble = Program.Find("Game/UICanvas/QuestPanel/PoliceChiefBunnyQuest(Clone)");

			run.Click(Program.PathOf(bubble.transform) + "/BuyButton");
			run.Frames(60);

			Assert.True(run.Logged("Comms: Sending buypolicerefreshoffer"));
			Assert.Equal(gems - 20, player.PlayerData.Resources.PremiumCurrency);
			Assert.Equal(gems - 20, run.Get<IResourcesModel>().PremiumCurrency);
			Assert.False(bubble.activeInHierarchy);
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}
	}
}
