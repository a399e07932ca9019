using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.LoginSettings;
using BoardKings.MiniGames.PiggyBank.Communication.ServerObjects;
using BoardKings.Mingleboard.Data;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using UnityEngine;
using Xunit;

namespace BoardKings.Tests
{
	// Board feature jobs (D3, ...): the game's MockServer created and injected as GameServerCommunicatorMock does,
	// on fresh PlayerPrefs and the default player's fresh save.
	public class BoardFeatureJobTests
	{
		private static MockServer LoggedIn(out ServerResponseLogin login)
		{
			PlayerPrefs.DeleteAll();
			MockServerPlayerData.ClearPlayerData("default dana");
			var binder = new InjectionBinder();
			binder.Bind<IInjectionBinder>().ToValue(binder);
			var server = new MockServer();
			binder.injector.Inject(server);
			login = server.MockLogin(new ServerRequestLogin { UDID = "device" });
			return server;
		}

		// D3: smashing the piggy bank of the visited board moves its share of keys from the board owner to the player,
		// kept on the player's next login.
		[Fact]
		public void SmashingThePiggyBankTakesKeysFromTheBoardOwner()
		{
			var server = LoggedIn(out var login);
			long keys = login.Player.Resources.Keys;
			var board = server.MockGoToBoard(new ServerRequestGoToBoard { TravelToType = TravelType.Random });
			long ownerKeys = board.OwnerPlayerData.Resources.Keys;

			var smash = server.MockPiggyBankMiniGame(new ServerRequestPiggyBankMiniGame { PlayerStealPercent = 0.5f });

			Assert.Equal(ServerResponseStatusType.OK, smash.Result);
			Assert.Equal(40, smash.PiggyBankStealGainResources.Keys);
			Assert.Equal(keys + 40, smash.CurrentResources.Keys);
			Assert.Equal(ownerKeys - 40, smash.BoardOwnerResources.Keys);
			Assert.Equal(keys + 40, server.MockLogin(new ServerRequestLogin { UDID = "device" }).Player.Resources.Keys);
		}
	}
}
