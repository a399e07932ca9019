using System.Linq;
using BoardKings.Admin;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Dice.Communication;
using BoardKings.Economy;
using BoardKings.Dice.Signals;
using BoardKings.Example;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Gatcha;
using BoardKings.Inventory;
using BoardKings.Player;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Services;
using BoardKings.Tutorial;
using StickerSystem.Services;
using UnityEngine;
using Xunit;
using static BoardKings.Tests.GameRun;

namespace BoardKings.Tests
{
	// The collections from the program's start: the inventory, the sticker book and its trades, packs and prizes.
	public class CollectionJobTests
	{
		private const string Coins = "Game/UICanvas/MainPanel/Coins/_keysLabel";
		private const string TwitterClose = "Game/UICanvas/Popup_TwitterShare(Clone)/CloseButton";
		private const string MenuButton = "Game/UICanvas/MainMenuButton/_button";
		private const string MainMenu = "Game/UICanvas/SidePanel/_shownContentContainer/MainMenu/";
		private const string Inventory = "Game/UICanvas/InventoryPanel/";
		private const string Popups = "Game/UICanvas/PopupManager/_popupCanvas/";
		private const string Dice = Inventory + "_contentMover/ScreenTwo/Items/";
		private const string Album = "Game/UICanvas/StickerAlbumUILoader/StickerAlbumUI(Clone)/";
		private const string Duplicates = Album + "Book/Duplicates_0/Duplicates/Screens/DuplicatesScreen(Clone)/";
		private const string ConfirmTrade = Popups + "Popup_StickerBookConfirmTrade(Clone)/";

		// The guest's first start with the startup's popup closed.
		private static GameRun StartOnTheBoard()
		{
			var run = GameRun.Start(600);
			run.Click(TwitterClose);
			run.Frames(30);
			return run;
		}

		// The storyteller's bubble clicked: the albums' screen opens on the mock's one album.
		private static GameRun OpenTheAlbum()
		{
			var run = StartOnTheBoard();
			run.Click("Game/UICanvas/QuestPanel/StorytellerBunnyQuest(Clone)/BuyButton");
			WaitFor(run, () => Shown(Album + "Book/Index_0/Sets/Set1"));
			run.Frames(60);
			return run;
		}

		// The roll onto the train station (the admin's dice), whose pack (the mock's, seeded: S2_1, S1_3, S1_1) shows at the arrival on the other board.
		private static void RollOntoTheStation(GameRun run)
		{
			var board = run.Get<IBoardModel>();
			int station = board.PathTiles.First(tile => board.GetBuildingById(tile.PathTile.LinkedBuildingIndex).Type == BuildingType.Airport).PathTileIndex;
			int steps = (station - run.Get<IPlayerModel>().CurrentOnBoardIndex + board.PathTileCount) % board.PathTileCount;
			run.Get<IAdminModel>().NextThrowDiceResult = Enumerable.Range(0, (steps + 5) / 6).Select(die => (byte)System.Math.Min(6, steps - die * 6)).ToArray();
			run.Click("Game/UICanvas/EngageButton");
			Random.seed = 2;
			WaitFor(run, () => Shown("Game/UICanvas/TrainUIPanel/TrainUIProxy(Clone)/Panel/RandomPlayer"));
		}

		private static string Text(string path)
		{
			return Program.Find(path).GetComponent<UnityEngine.UI.Text>().text;
		}

		// A player whose vending machine is unlocked (the mock keeps it, once the player's score reached its unlock score and the player landed on
		// it) logs in, and the login says so (PostLoginCommand). Then the side menu's collection button opens the inventory on the board's theme with
		// the player's die (the second) chosen; a tap on the theme's first die chooses it, a tap on the box of a theme the player has (Pirates, as the
		// theme selection unlocks one) and its use button choose that theme, and a tap on the back panel sends setappearance: the mock's player
		// and the inventory have that die, and the mock's board and the own board take the theme's skin.
		[Fact]
		public void TheInventoryChangesThePlayersDiceAndTheme()
		{
			const int Pirates = 1;
			GameRun.Start(300);
			var player = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer);
			player.PlayerMetaData.IsVendingMachineUnlocked = true;
			player.PlayerMetaData.AvailableBoardSkins.Add(Pirates);

			var run = GameRun.Preloader(false);
			run.Frames(300);
			Assert.True(run.Get<IVendingMachineModel>().IsGatchaUnlocked);
			var inventory = run.Get<IInventoryModel>();
			Assert.Equal(11, inventory.SelectedDiceId);

			run.Click(MenuButton);
			run.Frames(30);
			run.Click(MainMenu + "CollectionButton");
			WaitFor(run, () => Shown(Dice + "Dice1/Selected"));
			Assert.False(Shown(Dice + "Dice0/Selected"));
			run.Click(Dice + "Dice0");
			run.Frames(10);
			Assert.True(Shown(Dice + "Dice0/Selected"));
			string box = Inventory + "Themes/_boxesRoot/ThemeBox(Clone)[" + (inventory.InventoryData.GetThemeSortingIndex(Pirates) + 1) + "]";
			run.Click(box);
			WaitFor(run, () => Shown(box + "/_useThemeButton"));
			run.Click(box + "/_useThemeButton");
			Assert.True(Shown(box + "/_currentlySelected"));
			run.Click("Game/UICanvas/BackPanel");
			WaitFor(run, () => inventory.SelectedDiceId == 10 && inventory.SelectedThemeId == Pirates);

			Assert.True(run.Logged("Comms: Sending setappearance"));
			Assert.Equal(10, player.PlayerMetaData.CurrentDice);
			Assert.Equal(Pirates, player.BoardData.Skin);
			Assert.Equal(Pirates, run.Get<IBoardModel>().Skin);
			WaitFor(run, () => !Shown("Game/UICanvas/InventoryPanel"));
		}

		// The inventory's harmless mistake: with the vending machine still locked the collection button shows the coming soon popup and sends nothing.
		[Fact]
		public void ALockedVendingMachineShowsTheInventoryComingSoon()
		{
			var run = StartOnTheBoard();

			run.Click(MenuButton);
			run.Frames(30);
			run.Click(MainMenu + "CollectionButton");
			WaitFor(run, () => Shown(Popups + "Popup_GatchaComingSoon(Clone)"));

			Assert.False(run.Logged("Comms: Sending setappearance"));
			Assert.False(Shown("Game/UICanvas/InventoryPanel"));
		}

		// The startup logs in to the sticker book after the tutorial's skip (stickerbooklogin): the mock's album is the active one, its
		// stickers are in the book as the mock owns them, and its duplicates are ready to trade.
		[Fact]
		public void TheStartupLogsInToTheStickerBook()
		{
			var run = StartOnTheBoard();

			var service = run.Get<IStickerBookService>();
			var book = run.Get<IStickerBookModel>();
			Assert.True(run.Logged("Comms: Sending stickerbooklogin"));
			Assert.True(service.IsStickerBookActive);
			Assert.True(service.IsInteractable);
			Assert.Equal("Album_1", service.ActiveAlbumId);
			Assert.Equal(6, book.Map.GetStickersOfAlbumId("Album_1").Count);
			Assert.Equal(3, book.Map.GetStickerById("S1_1").Definition.AmountOwned);
			Assert.True(run.Get<IStickerBookDuplicatesModel>().IsTradeAvailable("Album_1"));
			Assert.False(service.IsTradingLocked);
		}

		// The storyteller stands at the board layout's anchor; his bubble opens the mock's one album on its index page: the header shows its
		// progress (3 of its 6 stickers) and its prize (the mock's 50 gems), and its two sets (the bundle's Set_1, Set_2) how many of their stickers
		// the player has; its exit closes it.
		[Fact]
		public void TheAlbumsScreenShowsItsSets()
		{
			var run = OpenTheAlbum();

			Assert.Equal(run.Get<IBoardModel>().DefinitionLayout.Anchors.Storyteller.position, Program.Find("Game/QuestBunnies/Storyteller(Clone)").transform.position);
			Assert.Equal("50 %", Text(Album + "Book/Index_0/Header/_progressCounter"));
			Assert.Equal("50", Text(Album + "Book/Index_0/Header/Reward/Gems"));
			Assert.Equal("2/3", Text(Album + "Book/Index_0/Sets/Set1/_counterText"));
			Assert.Equal("1/3", Text(Album + "Book/Index_0/Sets/Set2/_counterText"));
			Assert.False(Shown(Album + "Book/Index_0/Sets/Set3"));
			Assert.True(Shown(Album + "CommonButtons/Duplicates"));

			run.Click(Album + "CommonButtons/Exit");
			WaitFor(run, () => !Shown(Album));
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}

		// On the album's duplicates page (its button) a click on a duplicate selects one of its cards: one of S1_1's (one star) and one of
		// S1_2's (two stars) make three stars, whose best tier is the mock's two-star tier (500 coins); the trade button asks to confirm (a star
		// is left over: S1_1's card is saved) and the confirmation sends stickerbookexchange: the mock gives the coins, S1_2's traded card leaves
		// the book and the page shows +500 and the two stars of S1_1's duplicates left to trade.
		[Fact]
		public void DuplicatesAreTradedFromTheAlbumsScreen()
		{
			var run = OpenTheAlbum();
			var book = run.Get<IStickerBookModel>();
			long coins = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer).PlayerData.Resources.Keys;
			long shownCoins = run.Get<IResourcesModel>().Keys;

			run.Click(Album + "CommonButtons/Duplicates");
			WaitFor(run, () => Shown(Duplicates + "Duplicate(Clone)[2]"));
			run.Click(Duplicates + "Duplicate(Clone)");
			run.Click(Duplicates + "Duplicate(Clone)[2]");
			run.Frames(10);
			Assert.Equal("3/4", Text(Album + "Book/Duplicates_0/SelectedStars"));
			run.Click(Album + "TradeButton");
			WaitFor(run, () => Shown(ConfirmTrade) && Text(ConfirmTrade + "ConfirmPopupMainText") != "");
			Assert.Contains("1 stars will be saved", Text(ConfirmTrade + "ConfirmPopupMainText"));
			run.Click(ConfirmTrade + "ConfirmButton");
			WaitFor(run, () => Text(Album + "Book/Duplicates_0/Conversion/_text") == "+500");

			Assert.True(run.Logged("Comms: Sending stickerbookexchange"));
			Assert.Equal(coins + 500, MockServerPlayerData.GetPlayerData(GameRun.MockPlayer).PlayerData.Resources.Keys);
			Assert.Equal(shownCoins + 500, run.Get<IResourcesModel>().Keys);
			WaitFor(run, () => Text(Coins) == (coins + 500).ToString("N0"));
			Assert.Equal(3, book.Map.GetStickerById("S1_1").Definition.AmountOwned);
			Assert.Equal(1, book.Map.GetStickerById("S1_2").Definition.AmountOwned);
			Assert.Equal("0/2", Text(Album + "Book/Duplicates_0/SelectedStars"));
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}

		// The roll onto the train station wins the mock's pack (its roll's chance, 1 in its data: three stickers, seeded) and its
		// stickers join the book at once; the pack's panel shows where the game hands packs out, at the arrival on the other board: a tap opens the pack and
		// shows its stickers, the collect button closes it. Its first S1_3 completes Set_1, whose prize is claimed (stickerbookcollectprize:
		// the mock's 1000 coins) and whose panel shows and closes by itself.
		[Fact]
		public void APackWonByARollShowsItsPanelAndItsStickersJoinTheBook()
		{
			const string Reward = "Game/UICanvas/StickerRewardUILoader/StickerRewardUI(Clone)/";
			var run = StartOnTheBoard();
			var book = run.Get<IStickerBookModel>();
			var owned = book.Map.GetStickersOfAlbumId("Album_1").ToDictionary(sticker => sticker.Definition.StickerId, sticker => sticker.Definition.AmountOwned);
			var thrown = new System.Collections.Generic.List<ServerResponseDiceThrow>();
			run.Get<ResponseDiceThrowSignal>().AddListener(thrown.Add);
			RollOntoTheStation(run);
			var pack = Assert.Single(Assert.Single(thrown).Stickers);
			Assert.Equal(new[] { "S2_1", "S1_3", "S1_1" }, pack.StickerIds);
			foreach (var id in pack.StickerIds.Distinct())
				Assert.Equal(owned[id] + pack.StickerIds.Count(x => x == id), book.Map.GetStickerById(id).Definition.AmountOwned);
			Assert.False(Shown(Reward));

			run.Click("Game/UICanvas/TrainUIPanel/TrainUIProxy(Clone)/Panel/RandomPlayer");
			WaitFor(run, () => Shown(Reward + "Pack"));
			run.Click(Reward + "Pack");
			run.Frames(10);
			Assert.All(pack.StickerIds, id => Assert.True(Shown(Reward + "Stickers/" + id)));
			long coins = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer).PlayerData.Resources.Keys;
			run.Click(Reward + "Collect");
			run.Frames(10);
			Assert.False(Shown(Reward));

			WaitFor(run, () => Shown("Game/UICanvas/StickerSetCompletedUILoader/StickerSetCompletedUI(Clone)"));
			Assert.True(run.Logged("Comms: Sending stickerbookcollectprize"));
			Assert.Equal(coins + 1000, MockServerPlayerData.GetPlayerData(GameRun.MockPlayer).PlayerData.Resources.Keys);
			Assert.Equal(coins + 1000, run.Get<BoardKings.Economy.IResourcesModel>().Keys);
			WaitFor(run, () => Text(Coins) == (coins + 1000).ToString("N0"));
			Assert.Equal(StickerPrizeStateType.Claimed, book.Map.GetSetById("Set_1").Definition.PrizeState);
			WaitFor(run, () => !Shown("Game/UICanvas/StickerSetCompletedUILoader/StickerSetCompletedUI(Clone)"));
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception"));
		}

		// The album's bundle missing on the server (the mock names one that it does not serve): the pack that completes the album (its
		// other stickers owned) claims the album's prize, and the album's panel, with no cover to show, still plays and closes by itself,
		// which frees the player to roll again.
		[Fact]
		public void AnAlbumCompletedWithItsBundleMissingShowsItsPanelAndCloses()
		{
			const string Reward = "Game/UICanvas/StickerRewardUILoader/StickerRewardUI(Clone)/";
			const string AlbumCompleted = "Game/UICanvas/StickerAlbumCompletedUILoader/StickerAlbumCompletedUI(Clone)";
			var album = MockConfiguration.Instance.MockStickerBookConfiguration.Book.Albums[0];
			string bundle = album.AssetBundleName;
			album.AssetBundleName = "album_missing";
			GameRun run;
			try { run = StartOnTheBoard(); }
			finally { album.AssetBundleName = bundle; }
			var book = run.Get<IStickerBookModel>();
			book.Map.GetStickerById("S2_2").Definition.AmountOwned = 1;
			book.Map.GetStickerById("S2_3").Definition.AmountOwned = 1;
			RollOntoTheStation(run);

			run.Click("Game/UICanvas/TrainUIPanel/TrainUIProxy(Clone)/Panel/RandomPlayer");
			WaitFor(run, () => Shown(Reward + "Pack"));
			run.Click(Reward + "Pack");
			run.Frames(10);
			run.Click(Reward + "Collect");
			WaitFor(run, () => Shown(AlbumCompleted));
			Assert.Equal(StickerPrizeStateType.Claimed, book.Map.GetAlbumById("Album_1").Definition.PrizeState);
			WaitFor(run, () => !Shown(AlbumCompleted));
			Assert.False(run.Get<BoardKings.Services.IPlayerEngagementService>().IsPlayerEngaged);
		}
	}
}
