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

		// F2's opening: the storyteller stands at the layout's anchor; his bubble's click (StickerAlbumsViewRequestSignal, its command) moves
		// the camera to him, opens his bag and opens the albums' screen: the mock's one active album (album_1) is opened directly by its loader.
		[Fact]
		public void TheStorytellersBubbleOpensTheAlbumsScreen()
		{
			var run = GameRun.Start(300);
			var storyteller = Program.Find("Game/QuestBunnies/Storyteller(Clone)");
			Assert.Equal(run.Get<IBoardModel>().DefinitionLayout.Anchors.Storyteller.position, storyteller.transform.position);

			run.Click("Game/UICanvas/QuestPanel/StorytellerBunnyQuest(Clone)/BuyButton");
			run.Frames(300);

			Assert.NotNull(Program.Find("Game/UICanvas/StickerAlbumUILoader/StickerAlbumUI(Clone)"));
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}
	}
}
