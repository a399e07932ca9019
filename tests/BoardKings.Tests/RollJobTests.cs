using System.Collections.Generic;
using System.Linq;
using BoardKings.Admin;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Cards;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.Example;
using BoardKings.Game.ServerMock.Server;
using BoardKings.LoginSettings;
using BoardKings.Player;
using BoardKings.VideoReward;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BoardKings.Tests
{
	// From the start: the roll's multiplier, running out of rolls, the cards, the video card, the transition board.
	public class RollJobTests
	{
		private const string EngageButton = "Game/UICanvas/EngageButton";

		private static string Text(string path)
		{
			var found = Program.Find(path);
			return found == null ? null : found.GetComponent<Text>().text;
		}

		// the admin's dice that take the player from its tile to the nearest tile of the given building (a double only for 2 or 12)
		private static byte[] DiceTo(GameRun run, BuildingType type)
		{
			BoardData board = run.Get<IBoardModel>().BoardData;
			int start = run.Get<IPlayerModel>().CurrentOnBoardIndex;
			for (int steps = 2; steps <= 12; steps++)
			{
				if (board.Buildings[board.Tiles[(start + steps) % board.Tiles.Count].LinkedBuildingIndex].Type == type)
				{
					int first = Mathf.Max(1, steps - 6);
					return new[] { (byte)first, (byte)(steps - first) };
				}
			}
			throw new System.InvalidOperationException("no " + type + " within a throw");
		}

		private static void FramesUntil(GameRun run, System.Func<bool> condition, int most = 300)
		{
			for (int frame = 0; frame < most && !condition(); frame++) run.Frames(1);
			Assert.True(condition());
		}

		private static List<ServerResponseDiceThrow> Throws(GameRun run)
		{
			var thrown = new List<ServerResponseDiceThrow>();
			run.Get<ResponseDiceThrowSignal>().AddListener(thrown.Add);
			return thrown;
		}

		// A throw onto the built town hall pays the pass-bys of the steps before it and the town hall's landing bonus, not its
		// pass-by bonus as well: the player (as the mock's saved player) gains the landing's gems once and the last step gains nothing.
		[Fact]
		public void AThrowOntoTheTownHallPaysItsLandingBonusOnce()
		{
			var run = GameRun.Start(300);
			var player = run.Get<IPlayerModel>();
			// the start is on the town hall: a first throw to a house ten tiles on, then one back onto the town hall
			run.Get<IAdminModel>().NextThrowDiceResult = new byte[] { 4, 6 };
			run.Click(EngageButton);
			run.Frames(200);
			int gems = player.PremiumCurrency;
			var thrown = Throws(run);
			run.Get<IAdminModel>().NextThrowDiceResult = DiceTo(run, BuildingType.TownHall);
			run.Click(EngageButton);
			run.Frames(200);

			var answer = Assert.Single(thrown);
			var land = run.Get<ILoginSettingsModel>().LoginSettings.LandBonuses.BaseGoTile;
			Assert.Equal(BuildingType.TownHall, answer.LandedBuilding);
			Assert.Equal(land, answer.LandedTileBonus);
			Assert.Equal(gems + land.PremiumCurrency, player.PremiumCurrency);
			Assert.Equal(player.PremiumCurrency, MockServerPlayerData.GetPlayerData(GameRun.MockPlayer).PlayerData.Resources.PremiumCurrency);
			Assert.True(answer.PassbyBonuses.Last().Single().IsZero);
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}

		// The mock's login offers x1, x2 and x5 (x5 from level 3). The engage button's charge button opens the multiplier panel (its
		// mediator waits for the sticker book's service; the first opening shows the multipliers' help popup): a click on the locked x5
		// is refused, a click on x2 chooses it, the panel closes and the charge button shows it. The engage button's throw carries it:
		// the mock spends two rolls and pays each pass-by twice.
		[Fact]
		public void TheChosenMultiplierSpendsAndMultipliesTheNextRoll()
		{
			const string Buttons = "Game/UICanvas/MultiplierPanel/_listHolder/MultiplierButton(Clone)";
			var run = GameRun.Start(300);
			var player = run.Get<IPlayerModel>();
			int rolls = player.Energy;
			var thrown = Throws(run);
			byte[] dice = run.Get<IAdminModel>().NextThrowDiceResult = DiceTo(run, BuildingType.Regular);

			run.Click(EngageButton + "/ChargeButton");
			run.Frames(30);
			run.Click("Game/UICanvas/Popup_ChargeHelp(Clone)/closeButton");
			Assert.Equal("x5", Text(Buttons + "[3]/Multiplier"));
			run.Click(Buttons + "[3]");
			Assert.Null(Text(EngageButton + "/ChargeButton/Multiplier"));
			Assert.Equal("x2", Text(Buttons + "[2]/Multiplier"));
			run.Click(Buttons + "[2]");
			run.Frames(100);
			Assert.Null(Program.Find("Game/UICanvas/MultiplierPanel"));
			Assert.Null(Program.Find("Game/UICanvas/Popup_ChargeHelp(Clone)"));
			Assert.Equal("x2", Text(EngageButton + "/ChargeButton/Multiplier"));
			run.Click(EngageButton);
			run.Frames(200);

			// each step pays twice a house's (or the town hall's) pass-by bonus
			var passBy = run.Get<ILoginSettingsModel>().LoginSettings.PassBonuses;
			Assert.Equal(dice[0] + dice[1], Assert.Single(thrown).PassbyBonuses.Count);
			Assert.All(thrown[0].PassbyBonuses, step => Assert.Contains(step.Single(), new[] { passBy.RegularBuilding * 2, passBy.BaseGoTile * 2 }));
			Assert.Equal(rolls - 2, player.Energy);
			Assert.Equal((rolls - 2) + "/" + player.MaxEnergy, Text(EngageButton + "/Rolls/_barText"));
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}

		// A throw onto the card tile wins the card that the mock draws there (seeded: the raining dice's throw of five dice, a
		// Keys card); the card's model flies from the deck and the card shows on the HUD; tapped, it is
		// used: the player moves on by the card's throw, or the HUD shows the resources that the mock saved with the card's gain.
		[Fact]
		public void ACardWonOnTheBoardShowsAndATapUsesIt()
		{
			const string Card = "Game/UICanvas/CardManager/_cardUIDisplayPivot/Card(Clone)";
			foreach (var (seed, type) in new[] { (34, CardType.RainingDice), (8, CardType.Keys) })
			{
				var run = GameRun.Start(300);
				var player = run.Get<IPlayerModel>();
				var thrown = Throws(run);
				run.Get<IAdminModel>().NextThrowDiceResult = DiceTo(run, BuildingType.Card);

				run.Click(EngageButton);
				Random.seed = seed;
				FramesUntil(run, () => thrown.Count == 1 && GameObject.Find(Card + "/Faces/" + thrown[0].Card.Type) != null);
				CardData card = thrown[0].Card;
				Assert.Equal(type, card.Type);
				// the card can be used once its model has flown in (it is used by itself four seconds after it shows)
				run.Frames(70);
				Assert.Single(thrown);
				run.Click(Card);
				if (type == CardType.Keys)
				{
					run.Frames(200);
					Assert.Single(thrown);
					BKResource saved = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer).PlayerData.Resources;
					Assert.Equal(saved.Keys, player.Keys);
					Assert.Equal(saved.Keys.ToString("N0"), Text("Game/UICanvas/MainPanel/Coins/_keysLabel"));
				}
				else
				{
					Assert.Equal(2, thrown.Count);
					Assert.Same(card.ThrowResult, thrown[1]);
					Assert.Equal(type == CardType.RainingDice ? 5 : 2, card.ThrowResult.DiceResults.Count);
					run.Frames(200);
					Assert.Equal(card.ThrowResult.NewPosition, player.CurrentOnBoardIndex);
				}
				Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
			}
		}

		// The side menu's extra card button (shown: the prelogin turns the rewarded videos on) starts the video card's sequence; the
		// IronSource stand-in has no video, so no card is drawn nor claimed and the game shows the video cap popup, whose button closes it.
		[Fact]
		public void TheExtraCardButtonFindsNoVideoAndShowsTheVideoCapPopup()
		{
			const string VideoCap = "Game/UICanvas/PopupManager/_popupCanvas/Popup_VideoCapReached(Clone)";
			var run = GameRun.Start(300);
			run.Click("Game/UICanvas/Popup_TwitterShare(Clone)/CloseButton");
			run.Frames(30);
			run.Click("Game/UICanvas/MainMenuButton/_button");
			run.Frames(30);

			run.Click("Game/UICanvas/SidePanel/_shownContentContainer/MainMenu/_videoButton/ExtraCardButton");
			FramesUntil(run, () => GameObject.Find(VideoCap) != null);
			run.Frames(30);
			var videos = run.Get<IBKVideoRewardAdapter>();
			Assert.True(videos.IsEnabled);
			Assert.False(videos.IsVideoAvailable);
			Assert.False(run.Logged("Comms: Sending " + BoardKings.Game.Communication.Server.ServerEndpointsConsts.CLAIM_VIDEO_REWARD));
			run.Click(VideoCap + "/okButton");
			FramesUntil(run, () => GameObject.Find(VideoCap) == null);
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}

		// A video asked for while the ads have none to show ends at once as a play error (the video card's sequence then goes on).
		[Fact]
		public void AVideoAskedForWithNoneToShowEndsAsAPlayError()
		{
			var run = GameRun.Start(300);
			var results = new List<MideRel.VideoReward.RewardVideoResultType>();

			run.Get<IBKVideoRewardAdapter>().PlayVideo(results.Add);
			run.Frames(30);

			Assert.Equal(new[] { MideRel.VideoReward.RewardVideoResultType.VideoPlayError }, results);
		}
	

		// A player out of rolls (the mock's saved player, at the next start) rolls: the out-of-rolls popup offers the cheapest
		// rolls bundle (+10 for 50 gems); its gem button buys it at the mock's purchaseitembundle, the rolls rise and the popup closes.
		// (Short of gems, the same button leads to the out-of-gems popup: ShopTests.OutOfRollsAndShortOfGemsTheOffersLeadToTheShop.)
		[Fact]
		public void OutOfRollsTheOffersGemButtonBuysRolls()
		{
			const string Popups = "Game/UICanvas/PopupManager/_popupCanvas/";
			const string OutOfRolls = Popups + "Popup_OutOfRolls(Clone)";
			GameRun.Start(300);
			var saved = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer);
			saved.PlayerData.Resources.Energy = 0;
			saved.SavePlayerData();
			var run = GameRun.Preloader(firstStart: false);
			run.Frames(600);
			run.Click("Game/UICanvas/Popup_TwitterShare(Clone)/CloseButton");
			run.Frames(30);
			var player = run.Get<IPlayerModel>();
			int gems = player.PremiumCurrency;
			Assert.Equal(0, player.Energy);

			// a guest fresh from the tutorial is offered the Facebook connection the first time (the out-of-rolls path)
			run.Click(EngageButton);
			FramesUntil(run, () => GameObject.Find(Popups + "Popup_FacebookConnect(Clone)") != null);
			run.Frames(30);
			run.Click(Popups + "Popup_FacebookConnect(Clone)/closeButton");
			run.Frames(30);
			run.Click(EngageButton);
			FramesUntil(run, () => GameObject.Find(OutOfRolls) != null);
			run.Frames(30);
			int amount = int.Parse(Text(OutOfRolls + "/rollAmount").Substring(1));
			run.Click(OutOfRolls + "/gemButton");
			FramesUntil(run, () => GameObject.Find(OutOfRolls) == null);

			Assert.True(run.Logged("Comms: Sending purchaseitembundle"));
			Assert.Equal(amount, player.Energy);
			// the mock's purchase takes the bundle's price
			BKResource bought = MockServerPlayerData.GetPlayerData(GameRun.MockPlayer).PlayerData.Resources;
			Assert.Equal(amount, bought.Energy);
			Assert.Equal(bought.PremiumCurrency, player.PremiumCurrency);
			Assert.Equal(gems - 50, player.PremiumCurrency);
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}
	}
}
