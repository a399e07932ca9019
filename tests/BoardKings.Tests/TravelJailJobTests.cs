using System;
using System.Linq;
using BoardKings.Admin;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Example;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BoardKings.Tests
{
	// From the program's start: the train to another board, the attack there, the piggy bank, the Carrot
	// King, the jail and its fines, the news.
	public class TravelJailJobTests : IDisposable
	{
		// the mock's sticker pack chance as shipped, which Start sets to none: the mock's configuration (MockEmbeded) is loaded once a
		// process, so each test gives it back for the tests after it
		private readonly float _packChance = MockConfiguration.Instance.MockStickerBookConfiguration.StickerRewardProbability;

		public void Dispose()
		{
			MockConfiguration.Instance.MockStickerBookConfiguration.StickerRewardProbability = _packChance;
		}

		private const string EngageButton = "Game/UICanvas/EngageButton";
		private const string Train = "Game/UICanvas/TrainUIPanel/TrainUIProxy(Clone)/Panel/";
		private const string Sign = "Game/TrainSystem/RemoteBoardSign/";
		private const string Bar = EngageButton + "/_amandaBar/_animator/Content/";

		private static GameObject Find(string path)
		{
			return Program.Find(path);
		}

		private static string Text(string path)
		{
			return Find(path).GetComponent<Text>().text;
		}

		private static void FramesUntil(GameRun run, Func<bool> condition, int most = 1500)
		{
			for (int frames = 0; frames < most && !condition(); frames += 10) run.Frames(10);
			Assert.True(condition());
		}

		private static void NoException(GameRun run)
		{
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception"));
		}

		// the start (with the mock live players or as shipped), its Twitter popup closed; the rolls here win no sticker packs (the
		// mock's chance, 1 in its data), whose panels would show on the arrival on the other board
		private static GameRun Start(bool livePlayers = false, int seed = 1)
		{
			var run = livePlayers ? GameRun.StartWithLivePlayers(seed, 300) : GameRun.Start(300);
			MockConfiguration.Instance.MockStickerBookConfiguration.StickerRewardProbability = 0;
			run.Click("Game/UICanvas/Popup_TwitterShare(Clone)/CloseButton");
			run.Frames(30);
			return run;
		}

		// the admin's dice for the next throw: from the player's tile to the first tile (1 to 12 steps on) that matches
		// (true), else six steps on (false)
		private static bool DiceTo(GameRun run, Func<int, bool> tile)
		{
			BoardData board = run.Get<IBoardModel>().BoardData;
			int start = run.Get<IPlayerModel>().CurrentOnBoardIndex;
			int steps = Enumerable.Range(1, 12).FirstOrDefault(step => tile((start + step) % board.Tiles.Count));
			int first = Mathf.Max(1, steps - 6);
			run.Get<IAdminModel>().NextThrowDiceResult = steps == 0 ? new byte[] { 6 } : steps == 1 ? new byte[] { 1 } : new[] { (byte)first, (byte)(steps - first) };
			return steps != 0;
		}

		// on the other board, rolls until the throw that lands on a tile that matches (the throws before land on its cash tiles)
		private static void RollTo(GameRun run, Func<int, bool> tile)
		{
			var player = run.Get<IPlayerModel>();
			var remote = run.Get<IBoardModel>().CurrenMingleTileTypeDistribution;
			while (!DiceTo(run, tile))
			{
				int from = player.CurrentOnBoardIndex;
				int farthest = Enumerable.Range(1, 12).Last(step => remote[(from + step) % remote.Count].Type == MingleTileType.Cash);
				DiceTo(run, at => at == (from + farthest) % remote.Count);
				run.Click(EngageButton);
				FramesUntil(run, () => player.CurrentOnBoardIndex != from && !player.IsMoving);
				run.Frames(100);
			}
			run.Click(EngageButton);
		}

		private static Func<int, bool> Building(GameRun run, BuildingType type)
		{
			BoardData board = run.Get<IBoardModel>().BoardData;
			return tile => board.Buildings[board.Tiles[tile].LinkedBuildingIndex].Type == type;
		}

		// a roll onto the train station: the train comes and its panel offers the players to visit
		private static GameRun StartToTrain(bool livePlayers = false, int seed = 1)
		{
			var run = Start(livePlayers, seed);
			DiceTo(run, Building(run, BuildingType.Airport));
			run.Click(EngageButton);
			FramesUntil(run, () => Find(Train + "RandomPlayer") != null);
			return run;
		}

		// A roll onto the train station brings the train, whose panel offers a random player; a click on it sends gotoboard, the
		// train travels and that player's board (the mock's) is built as the remote board, the player at its station, its owner on
		// the sign.
		[Fact]
		public void TheTrainTakesThePlayerToTheRandomPlayersBoard()
		{
			var run = StartToTrain();
			var board = run.Get<IBoardModel>();
			Assert.True(board.IsOwnBoard);
			string random = Text(Train + "RandomPlayer/Name");

			run.Click(Train + "RandomPlayer");
			FramesUntil(run, () => Find(Sign + "Owner") != null);

			Assert.True(run.Logged("Comms: Sending gotoboard"));
			Assert.False(board.IsOwnBoard);
			var mock = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer);
			Assert.Equal(random, Text(Sign + "Owner"));
			Assert.Equal(random, Text(Bar + "_nameText"));
			Assert.Equal(random, board.BoardOwner.Name);
			Assert.Equal(mock.PlayerData.CurrentTile, run.Get<IPlayerModel>().CurrentOnBoardIndex);
			Assert.True(Building(run, BuildingType.Airport)(run.Get<IPlayerModel>().CurrentOnBoardIndex));
			NoException(run);
		}

		private const string Jail = "Game/UICanvas/GetOutOfJail/GetOutOfJailProxy(Clone)/JailPanel/";

		// a landing on the police station places a cop on a tile of the board; the train goes to the mock's board (a copy of the
		// player's, with that cop), and a roll there onto the cop's tile jails the player: the jail panel shows the fine
		private static GameRun StartToJail(bool spend = false)
		{
			var run = Start();
			var player = run.Get<IPlayerModel>();
			DiceTo(run, Building(run, BuildingType.Police));
			run.Click(EngageButton);
			FramesUntil(run, () => Building(run, BuildingType.Police)(player.CurrentOnBoardIndex) && !player.IsMoving);
			run.Frames(200);
			// spend: a bubble that takes all the coins and gems for the rest (the mock's prices are random: one bought with coins alone,
			// or at its sale, can leave more coins than the fine)
			if (spend) run.Click(Program.PathOf(UnityEngine.Object.FindObjectOfType<BoardKings.Quests.CanAlmostAffordBuildingQuestView>().transform) + "/BuyButton");
			DiceTo(run, Building(run, BuildingType.Airport));
			run.Click(EngageButton);
			FramesUntil(run, () => Find(Train + "RandomPlayer") != null);
			run.Click(Train + "RandomPlayer");
			FramesUntil(run, () => Find(Sign + "Owner") != null);
			BoardData board = run.Get<IBoardModel>().BoardData;
			RollTo(run, tile => board.Tiles[tile].HasCop);
			FramesUntil(run, () => Find(Jail + "PayFine") != null);
			return run;
		}

		// Jailed on the other board, the jail panel's pay button sends payjailfine: the mock takes the fine and the player
		// is home again, at its train station, with the coins the mock answered.
		[Fact]
		public void PayingTheJailFineTakesThePlayerHome()
		{
			var run = StartToJail();
			var player = run.Get<IPlayerModel>();
			Assert.True(player.IsInJail);
			long coins = player.Keys;
			long fine = player.JailFine.Keys;
			Assert.Equal(BoardKings.Utils.StringFormattingUtils.GetCommaCurrency(fine), Text(Jail + "Fine"));

			run.Click(Jail + "PayFine");
			FramesUntil(run, () => !player.IsInJail && run.Get<IBoardModel>().IsOwnBoard);

			Assert.True(run.Logged("Comms: Sending payjailfine"));
			Assert.Equal(coins - fine, player.Keys);
			Assert.Equal(MockServerPlayerData.GetPlayerData(GameRun.MockPlayer).PlayerData.Resources.Keys, player.Keys);
			Assert.True(Building(run, BuildingType.Airport)(player.CurrentOnBoardIndex));
			Assert.Null(Find(Jail + "PayFine"));
			NoException(run);
		}

		// A double frees the player home: the jail panel's exit hides it (no PayFine left to pay the fine again) and the remote
		// owner's bar is closed; a roll at home works.
		[Fact]
		public void ADoubleInJailFreesThePlayerHome()
		{
			var run = StartToJail();
			var player = run.Get<IPlayerModel>();
			string owner = run.Get<IBoardModel>().BoardOwner.Name;

			run.Get<IAdminModel>().NextThrowDiceResult = new byte[] { 1, 1 };
			run.Click(EngageButton);
			FramesUntil(run, () => !player.IsInJail && run.Get<IBoardModel>().IsOwnBoard);
			run.Frames(200);

			Assert.Null(Find(Jail + "PayFine"));
			Assert.DoesNotContain(Find(EngageButton).GetComponentsInChildren<Text>(), text => text.text == owner);
			Roll(run, Building(run, BuildingType.Regular));
			NoException(run);
		}

		private const string News = "Game/UICanvas/SidePanel/_shownContentContainer/News/NewsList/NewsListItem(Clone)/";

		// The mock's login brings the news of a visit to the player's board; the main menu's news button shows the feed (the
		// visitor and the news' text) and marks it read. The visitor is on the train's revenge list, whose button sends gotoboard
		// for revenge: the train takes the player to the visitor's board.
		[Fact]
		public void TheNewsTellTheVisitAndTheTrainTakesThePlayerToTakeRevenge()
		{
			var run = Start();
			var news = run.Get<BoardKings.News.INewsNotificationsModel>();
			Assert.Equal(1, news.NewNewsCount);
			run.Click("Game/UICanvas/MainMenuButton/_button");
			run.Frames(30);
			run.Click("Game/UICanvas/SidePanel/_shownContentContainer/MainMenu/NewsButton");
			run.Frames(30);

			string visitor = news.GetLastNewsItem().ByWhom.Name;
			Assert.Equal(visitor, Text(News + "_profileName"));
			Assert.Equal("Visited your board", Text(News + "_infoText"));
			Assert.Equal(0, news.NewNewsCount);

			run.Click("Game/UICanvas/MainMenuButton/_button");
			run.Frames(30);
			DiceTo(run, Building(run, BuildingType.Airport));
			run.Click(EngageButton);
			FramesUntil(run, () => Find(Train + "Revenge/TrainPlayerListItem(Clone)/Button") != null);
			Assert.Equal(visitor, Text(Train + "Revenge/TrainPlayerListItem(Clone)/Name"));
			run.Click(Train + "Revenge/TrainPlayerListItem(Clone)/Button");
			FramesUntil(run, () => Find(Sign + "Owner") != null);

			Assert.Equal(visitor, Text(Sign + "Owner"));
			Assert.Equal(visitor, run.Get<IBoardModel>().BoardOwner.Name);
			NoException(run);
		}

		// the building models that the board's building tiles show, tile by tile
		private static string[] Models()
		{
			return UnityEngine.Object.FindObjectsOfType<BuildingTileView>().OrderBy(tile => tile.BuildingTileIndex)
				.Select(tile => string.Join(",", tile.transform.Find("_modelPlaceholder").Cast<Transform>().Where(model => model.gameObject.activeInHierarchy).Select(model => model.name)))
				.ToArray();
		}

		// three buildings raised a level, so that the other board (the mock's copy) has damage, destroy and occupy tiles,
		// and the train taken to it; models: what the player's board showed before
		private static GameRun StartToBoardWithBuildings(out string[] models, bool livePlayers = false)
		{
			var run = Start(livePlayers);
			for (int i = 0; i < 3; i++)
			{
				run.Click(Program.PathOf(UnityEngine.Object.FindObjectOfType<BoardKings.Quests.BuildingQuestView>().transform) + "/BuyButton");
				run.Frames(60);
			}
			DiceTo(run, Building(run, BuildingType.Airport));
			run.Click(EngageButton);
			FramesUntil(run, () => Find(Train + "RandomPlayer") != null);
			models = Models();
			run.Click(Train + "RandomPlayer");
			FramesUntil(run, () => Find(Sign + "Owner") != null);
			return run;
		}

		// On the other board, a roll onto the destroy tile (throwdiceother) drops the destroy mini game on its building; the tap
		// ends it: the building is levelled and the mock's bonus (400 cash, its login settings' DestroyBuildingBonus) paid to the player's
		// cash, which no HUD label shows. A roll onto the train station takes the player home: the player's own board (saved by the
		// mock, and shown) is as before the trip, its buildings shown.
		[Fact]
		public void DestroyingABuildingOnTheOtherBoardAndGoingHome()
		{
			var run = StartToBoardWithBuildings(out string[] models);
			var own = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer).BoardData.Buildings.Select(each => each.GetDataString()).ToArray();
			var board = run.Get<IBoardModel>();
			var player = run.Get<IPlayerModel>();
			var remote = board.CurrenMingleTileTypeDistribution;
			int destroy = Enumerable.Range(0, remote.Count).Single(tile => remote[tile].Type == MingleTileType.Destroy);
			BuildingData building = board.GetAttachedBuilding((byte)destroy).BuildingData;
			Assert.NotEqual(0, building.Level);

			long cash = player.Cash;
			var answers = new System.Collections.Generic.List<BoardKings.Dice.Communication.ServerResponseAttackThrowDice>();
			run.Get<BoardKings.Player.Signals.AttackMovePlayerFinishedSignal>().AddListener(answers.Add);
			RollTo(run, tile => tile == destroy);
			// the tap counts once the camera has come to the mini game
			FramesUntil(run, () => Find("Game/UICanvas/_miniGameUI") != null && UnityEngine.Object.FindObjectsOfType<BoardKings.MiniGames.Destroy.MiniGameDestroyView>().Any(view => view.IsInteractive && !view.IsInputDisabled));
			run.Click("Game/UICanvas/_miniGameUI");
			FramesUntil(run, () => building.Level == 0);

			Assert.True(run.Logged("Comms: Sending throwdiceother"));
			var mock = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer);
			Assert.Equal(mock.PlayerData.Resources.Cash, player.Cash);
			Assert.Equal(new BoardKings.Economy.BKResource { Cash = 400 }, answers.Last().GainedResources);
			// the rolls on the way to the destroy tile may land on cash tiles
			Assert.Equal(cash + answers.Sum(answer => answer.GainedResources.Cash), player.Cash);
			FramesUntil(run, () => Find("Game/UICanvas/_miniGameUI") == null);
			RollTo(run, tile => remote[tile].Type == MingleTileType.TrainStation);
			FramesUntil(run, () => board.IsOwnBoard);
			Assert.True(Building(run, BuildingType.Airport)(player.CurrentOnBoardIndex));
			Assert.Equal(own, MockServerPlayerData.GetPlayerData(GameRun.MockPlayer).BoardData.Buildings.Select(each => each.GetDataString()));
			Assert.Equal(own, board.BoardData.Buildings.Select(each => each.GetDataString()));
			FramesUntil(run, () => Models().SequenceEqual(models), 300);
			NoException(run);
		}

		// The destroy game with the mock live players: a live player's build rebuilds the other board while its destroy mini game waits for the
		// tap; the rebuild pools the game with its tile and the engage button comes back: the rolls take the player home.
		[Fact]
		public void ABoardRebuiltDuringTheDestroyGameGivesTheEngageButtonBack()
		{
			var run = StartToBoardWithBuildings(out _, livePlayers: true);
			var board = run.Get<IBoardModel>();
			var remote = board.CurrenMingleTileTypeDistribution;
			RollTo(run, tile => remote[tile].Type == MingleTileType.Destroy);
			FramesUntil(run, () => UnityEngine.Object.FindObjectsOfType<BoardKings.MiniGames.Destroy.MiniGameDestroyView>().Any(view => view.IsInteractive));
			int rebuilds = 0;
			run.Get<BoardKings.Board.Signals.BoardDataLoadedSignal>().AddListener((data, reset, reason) => rebuilds++);
			FramesUntil(run, () => rebuilds > 0, 3000);

			remote = board.CurrenMingleTileTypeDistribution;
			RollTo(run, tile => remote[tile].Type == MingleTileType.TrainStation);
			FramesUntil(run, () => board.IsOwnBoard);
			NoException(run);
		}

		// The piggy bank and the trip with the mock live players: the player's piggy bank game on the other board is ended before the tap by the live
		// players (a live player's piggy bank game on its tile, or a build that rebuilds the board), and a live player's piggy bank game
		// plays when the player leaves that board (with seed 2); the trip gets home, where the engage button shows the rolls bar and throws.
		[Fact]
		public void PiggyBankGamesEndedByTheLivePlayersLetTheTripGetHome()
		{
			var run = StartToTrain(livePlayers: true, seed: 2);
			run.Click(Train + "RandomPlayer");
			FramesUntil(run, () => Find(Sign + "Owner") != null);
			var board = run.Get<IBoardModel>();
			Func<bool> playing = () => UnityEngine.Object.FindObjectOfType<BoardKings.MiniGames.PiggyBank.MiniGamePiggyBankView>() != null;
			bool playingWhenLeft = false;
			run.Get<BoardKings.Player.Signals.GotBackToPlayerBoardSignal>().AddListener((data, quests) => playingWhenLeft = playing());
			RollTo(run, tile => board.CurrenMingleTileTypeDistribution[tile].Type == MingleTileType.PiggyBank);
			FramesUntil(run, () => UnityEngine.Object.FindObjectOfType<BoardKings.MiniGames.PiggyBank.UI.MiniGamePiggyBankUI>() != null);
			FramesUntil(run, () => !playing(), 3000);

			FramesUntil(run, playing, 3000);
			RollTo(run, tile => board.CurrenMingleTileTypeDistribution[tile].Type == MingleTileType.TrainStation);
			// a click while the live player's game hides the engage button is not taken
			for (int i = 0; i < 20 && !board.IsOwnBoard; i++)
			{
				run.Frames(60);
				if (!board.IsOwnBoard && !run.Get<IPlayerModel>().IsMoving) run.Click(EngageButton);
			}
			FramesUntil(run, () => board.IsOwnBoard);
			Assert.True(playingWhenLeft);
			int home = run.Log.Count;
			Func<bool> thrown = () => run.Log.Skip(home).Any(line => line.Contains("Comms: Sending throwdice #"));
			for (int i = 0; i < 20 && !thrown(); i++)
			{
				run.Click(EngageButton);
				run.Frames(30);
			}
			Assert.True(thrown());
			Assert.True(GameRun.Shown(EngageButton + "/Rolls"));
			NoException(run);
		}

		// On the other board, a roll onto the piggy bank's tile swings the hammer over it; a tap sends piggybankminigame with the
		// hammer's aim, and the keys that the mock answers reach the player when the hammer hits.
		[Fact]
		public void SmashingThePiggyBankTakesItsKeys()
		{
			var run = SmashThePiggyBank(livePlayers: false);
			Assert.True(run.Logged("Comms: Sending piggybankminigame"));
			NoException(run);
		}

		// the trip to the other board, a roll onto its piggy bank's tile and a tap: the keys that the mock answers reach the player
		private static GameRun SmashThePiggyBank(bool livePlayers)
		{
			var run = StartToTrain(livePlayers);
			run.Click(Train + "RandomPlayer");
			FramesUntil(run, () => Find(Sign + "Owner") != null);
			var player = run.Get<IPlayerModel>();
			var remote = run.Get<IBoardModel>().CurrenMingleTileTypeDistribution;
			RollTo(run, tile => remote[tile].Type == MingleTileType.PiggyBank);
			FramesUntil(run, () => UnityEngine.Object.FindObjectOfType<BoardKings.MiniGames.PiggyBank.UI.MiniGamePiggyBankUI>() != null);
			run.Frames(60);
			string ui = Program.PathOf(UnityEngine.Object.FindObjectOfType<BoardKings.MiniGames.PiggyBank.UI.MiniGamePiggyBankUI>().transform);
			long keys = player.Keys;

			run.Click(ui);
			var mock = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer);
			FramesUntil(run, () => player.Keys == mock.PlayerData.Resources.Keys && player.Keys > keys);
			return run;
		}

		// The piggy bank with the mock live players: the piggy bank's views are pooled, so a live player's game on the board after the player's
		// smash plays on a view whose mediator kept the player's answer: it sends nothing and gives the player no keys again.
		[Fact]
		public void ALivePlayersPiggyBankGameAfterTheSmashGivesNoKeys()
		{
			var run = SmashThePiggyBank(livePlayers: true);
			var player = run.Get<IPlayerModel>();
			var mock = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer);
			Func<bool> playing = () => UnityEngine.Object.FindObjectOfType<BoardKings.MiniGames.PiggyBank.MiniGamePiggyBankView>() != null;
			FramesUntil(run, () => !playing(), 3000);

			FramesUntil(run, playing, 3000);
			FramesUntil(run, () => !playing(), 3000);
			Assert.Equal(mock.PlayerData.Resources.Keys, player.Keys);
		}

		// On the other board, a tap while the hammer stands at the start of its swing smashes nothing (the mock answers no keys and the
		// hammer's hit shows no carrots); the piggy bank's game on the next trip (its view pooled) shows the carrots of its own aim.
		[Fact]
		public void APiggyBankGameAfterOneWithNoKeysShowsItsCarrots()
		{
			var run = Start();
			var board = run.Get<IBoardModel>();
			var hits = new System.Collections.Generic.List<BoardKings.MiniGames.PiggyBank.CarrotAmountType>();
			var swing = Quaternion.identity;
			for (int game = 0; game < 2; game++)
			{
				FramesUntil(run, () => board.IsOwnBoard && run.Log.Count(line => line.Contains("TrainSystem: Train cleanup")) == game);
				run.Frames(200);
				while (!DiceTo(run, Building(run, BuildingType.Airport))) Roll(run, Building(run, BuildingType.Regular));
				run.Click(EngageButton);
				FramesUntil(run, () => Find(Train + "RandomPlayer") != null);
				run.Click(Train + "RandomPlayer");
				FramesUntil(run, () => Find(Sign + "Owner") != null);
				RollTo(run, tile => board.CurrenMingleTileTypeDistribution[tile].Type == MingleTileType.PiggyBank);
				FramesUntil(run, () => UnityEngine.Object.FindObjectOfType<BoardKings.MiniGames.PiggyBank.UI.MiniGamePiggyBankUI>() != null);
				var view = UnityEngine.Object.FindObjectOfType<BoardKings.MiniGames.PiggyBank.MiniGamePiggyBankView>();
				view.OnHammerHit.AddOnce(hits.Add);
				// the hammer at the start of its swing, then back where it stood (mid swing)
				var hammer = (Transform)StartTests.Field(view, "_hammerTransform");
				if (game == 0) swing = hammer.localRotation;
				hammer.localRotation = game == 0 ? ((Transform)StartTests.Field(view, "_hammerRotationIndicator1")).localRotation : swing;
				run.Frames(60);
				run.Click(Program.PathOf(UnityEngine.Object.FindObjectOfType<BoardKings.MiniGames.PiggyBank.UI.MiniGamePiggyBankUI>().transform));
				FramesUntil(run, () => hits.Count == game + 1);
				FramesUntil(run, () => UnityEngine.Object.FindObjectOfType<BoardKings.MiniGames.PiggyBank.MiniGamePiggyBankView>() == null, 3000);
				if (game == 0) RollTo(run, tile => board.CurrenMingleTileTypeDistribution[tile].Type == MingleTileType.TrainStation);
			}
			Assert.Equal(new[] { BoardKings.MiniGames.PiggyBank.CarrotAmountType.None, BoardKings.MiniGames.PiggyBank.CarrotAmountType.Small }, hits);
			NoException(run);
		}

		// a throw on the player's board onto the first tile that matches; back once the player stands there
		private static void Roll(GameRun run, Func<int, bool> tile)
		{
			var player = run.Get<IPlayerModel>();
			int from = player.CurrentOnBoardIndex;
			DiceTo(run, at => at != (from + 1) % run.Get<IBoardModel>().BoardData.Tiles.Count && tile(at));
			run.Click(EngageButton);
			FramesUntil(run, () => player.CurrentOnBoardIndex != from && tile(player.CurrentOnBoardIndex) && !player.IsMoving);
			run.Frames(60);
		}

		// The Carrot King's tile lets the player steal after ten rolls: a landing before that shows nothing (the mistake). Once
		// unlocked, the landing shows the steal panel's choices; a pick sends carrotkingminigame and the keys the mock answers come.
		[Fact]
		public void StealingFromTheCarrotKingOnceUnlocked()
		{
			var run = Start();
			var player = run.Get<IPlayerModel>();
			Roll(run, Building(run, BuildingType.CarrotKing));
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<BoardKings.GUI.Steal.StealPlayerSelectPanel>());
			while (MockServerPlayerData.GetPlayerData(GameRun.MockPlayer).RollsToUnlockSteal > 1)
				Roll(run, Building(run, BuildingType.Regular));
			long keys = player.Keys;

			DiceTo(run, Building(run, BuildingType.CarrotKing));
			run.Click(EngageButton);
			FramesUntil(run, () => UnityEngine.Object.FindObjectsOfType<BoardKings.GUI.Steal.StealPlayerSelectPanel>().Length > 0);
			run.Frames(60);
			run.Click(Program.PathOf(UnityEngine.Object.FindObjectsOfType<BoardKings.GUI.Steal.StealPlayerSelectPanel>()[0].transform) + "/Select");
			var mock = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer);
			FramesUntil(run, () => run.Logged("Comms: Sending carrotkingminigame") && player.Keys == mock.PlayerData.Resources.Keys);
			Assert.True(player.Keys >= keys);
			NoException(run);
		}

		// The jail's mistake: with fewer coins than the fine (an upgrade bought with the coins and gems before the travel), the pay button
		// sends nothing and the player stays in jail.
		[Fact]
		public void ThePayButtonWithTooFewCoinsLeavesThePlayerInJail()
		{
			var run = StartToJail(spend: true);
			var player = run.Get<IPlayerModel>();
			Assert.True(player.Keys < player.JailFine.Keys);

			run.Click(Jail + "PayFine");
			run.Frames(100);

			Assert.False(run.Logged("Comms: Sending payjailfine"));
			Assert.True(player.IsInJail);
			NoException(run);
		}

		// The fine paid in jail went to the board's owner (the mock's board is the player's own copy): the next throw at home tells
		// the fines to collect, and the police station's jail fine bubble shows them; its button sends collectjailfine and the
		// coins come.
		[Fact]
		public void CollectingTheJailFinesOfThePlayersPolice()
		{
			var run = StartToJail();
			var player = run.Get<IPlayerModel>();
			long fine = player.JailFine.Keys;
			run.Click(Jail + "PayFine");
			FramesUntil(run, () => !player.IsInJail && run.Get<IBoardModel>().IsOwnBoard);
			run.Frames(200);
			Roll(run, Building(run, BuildingType.Regular));
			FramesUntil(run, () => UnityEngine.Object.FindObjectOfType<BoardKings.Quests.JailFineQuestView>() != null);
			string bubble = Program.PathOf(UnityEngine.Object.FindObjectOfType<BoardKings.Quests.JailFineQuestView>().transform);
			Assert.Equal(fine, player.JailFinesReceived.Keys);
			long keys = player.Keys;

			run.Click(bubble + "/BuyButton");
			FramesUntil(run, () => player.Keys == keys + fine);

			Assert.True(run.Logged("Comms: Sending collectjailfine"));
			Assert.Equal(MockServerPlayerData.GetPlayerData(GameRun.MockPlayer).PlayerData.Resources.Keys, player.Keys);
			NoException(run);
		}
	}
}
