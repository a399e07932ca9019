using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Admin;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BoardKings.Tests
{
	// The board loop: the throw from the HUD's engage button.
	// Each test starts from the mock's first-time player, logged in, and leaves no saved player behind.
	public class BoardTests : IDisposable
	{
		private const string MockPlayer = "default dana";

		public BoardTests()
		{
			Dispose();
		}

		public void Dispose()
		{
			PlayerPrefs.DeleteAll();
			MockServerPlayerData.ClearPlayerData(MockPlayer);
		}

		private const string EngageButton = "Game/UICanvas/EngageButton";

		// The engage button throws the dice: the mock answers throwdice, the player walks the dice's sum of tiles (a pass-by
		// bonus for each), a roll is spent and the engage button's bar shows the rolls left.
		[Fact]
		public void TheEngageButtonThrowsTheDiceAndThePlayerWalksThem()
		{
			var run = GameRun.Start(300);
			var player = run.Get<IPlayerModel>();
			var board = GameObject.Find("Game/Board").GetComponent<BoardView>();
			int start = player.CurrentOnBoardIndex, rolls = player.Energy;
			var thrown = new List<ServerResponseDiceThrow>();
			run.Get<ResponseDiceThrowSignal>().AddListener(thrown.Add);
			// the admin's dice land the first throw on a plain house: a card, the police or the train start flows of their own
			run.Get<IAdminModel>().NextThrowDiceResult = new byte[] { 2, 3 };

			run.Click(EngageButton);
			run.Frames(200);

			var response = Assert.Single(thrown);
			int walked = response.DiceResults.Sum(die => die);
			Assert.Equal((start + walked) % board.Tiles.Count, player.CurrentOnBoardIndex);
			Assert.Equal(board.Tiles[player.CurrentOnBoardIndex].transform.position, GameObject.Find("Game/Player").transform.position);
			Assert.Equal(walked, response.PassbyBonuses.Count);
			Assert.Equal(rolls - 1, player.Energy);
			Assert.Equal((rolls - 1) + "/" + player.MaxEnergy, GameObject.Find(EngageButton + "/Rolls/_barText").GetComponent<Text>().text);
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}

		// The harmless mistake: with no rolls left the engage button throws nothing and takes the out-of-rolls path, whose popup
		// (for a guest fresh from the tutorial, the Facebook connect offer) shows once the opening's popup (the Twitter share
		// offer, queued once) is closed by its close button.
		[Fact]
		public void WithNoRollsLeftTheEngageButtonTakesTheOutOfRollsPath()
		{
			var run = GameRun.Start(300);
			run.Click("Game/UICanvas/Popup_TwitterShare(Clone)/CloseButton");
			run.Frames(30);
			var player = run.Get<IPlayerModel>();
			int start = player.CurrentOnBoardIndex;
			player.Energy = 0;
			var thrown = new List<ServerResponseDiceThrow>();
			run.Get<ResponseDiceThrowSignal>().AddListener(thrown.Add);

			run.Click(EngageButton);
			run.Frames(30);

			Assert.Empty(thrown);
			Assert.Equal(start, player.CurrentOnBoardIndex);
			Assert.True(GameObject.Find("Game/UICanvas/PopupManager/_popupCanvas").transform.Find("Popup_FacebookConnect(Clone)").gameObject.activeInHierarchy);
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}
	}
}
