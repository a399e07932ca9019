using System.Collections.Generic;
using BoardKings.Admin;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.Game.Communication;
using Xunit;

namespace BoardKings.Tests
{
	// Economy and settings jobs (jobs.md G5) through the started program's own bindings.
	public class EconomySettingsTests
	{
		// G5: the admin dice panel's choice travels with the next throw and the mock server throws exactly those dice, once.
		[Fact]
		public void AdminDiceChoiceDecidesTheNextThrow()
		{
			var run = GameRun.Start();
			var thrown = new List<ServerResponseDiceThrow>();
			run.Get<ResponseDiceThrowSignal>().AddListener(thrown.Add);
			run.Get<IAdminModel>().NextThrowDiceResult = new byte[] { 5, 6 };

			run.Get<IGameServerMediatorService>().RequestThrowDice();
			run.Frames(5);

			Assert.Equal(new byte[] { 5, 6 }, Assert.Single(thrown).DiceResults);
			Assert.Null(run.Get<IAdminModel>().NextThrowDiceResult);
		}
	}
}
