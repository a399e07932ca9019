using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Building;
using BoardKings.Dice.Communication;
using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Server;
using UnityEngine;
using Xunit;

namespace BoardKings.Tests
{
	// The board loop as the game's own mock server answers it (BKServerConfiguration.Mock): the throw (job B1).
	// Each test starts from the mock's first-time player, logged in, and leaves no saved player behind.
	public class BoardTests : IDisposable
	{
		private const string MockPlayer = "default dana";

		private static MockServer FreshMockServer()
		{
			var mockServer = new MockServer();
			mockServer.MockLogin(new ServerRequestLogin());
			return mockServer;
		}

		public BoardTests()
		{
			Dispose();
		}

		public void Dispose()
		{
			PlayerPrefs.DeleteAll();
			MockServerPlayerData.ClearPlayerData(MockPlayer);
		}

		[Fact]
		public void AThrowMovesThePlayerByTheDiceTheMockAnswered()
		{
			var mockServer = FreshMockServer();
			var player = MockServerPlayerData.GetPlayerData(MockPlayer);
			byte start = player.PlayerData.CurrentTile;
			int tiles = player.BoardData.Tiles.Count;

			ServerResponseDiceThrow response = mockServer.MockThrow(new ServerRequestThrowDice { DebugDiceResult = new List<byte> { 3, 4 } });

			Assert.Equal(new byte[] { 3, 4 }, response.DiceResults);
			Assert.Equal((start + 7) % tiles, response.NewPosition);
			Assert.Equal(response.NewPosition, player.PlayerData.CurrentTile);
			// MovePlayerCommand pays each step its pass-by bonuses: one entry per tile walked
			Assert.Equal(7, response.PassbyBonuses.Count);
		}
	}
}
