using System.Collections.Generic;
using System.Reflection;
using BoardKings.Logs;
using BoardKings.Multipliers;
using BoardKings.Progression;
using BoardKings.Services;
using BoardKings.Timing.Timer;
using strange.extensions.injector.impl;
using Xunit;

namespace BoardKings.Tests
{
	// Economy jobs (jobs.md B2) through the game's own classes.
	public class EconomySettingsTests
	{
		public class LevelThree : DispatchProxy
		{
			protected override object Invoke(MethodInfo method, object[] args)
			{
				return method.ReturnType == typeof(int) ? 3 : null;
			}
		}

		// B2: the multiplier service as MultiplierPanelMediator drives it: an unlocked multiplier becomes the current one,
		// a locked one (above the player's level) is refused.
		[Fact]
		public void ChoosingAMultiplierAppliesOnlyUnlockedOnes()
		{
			var binder = new InjectionBinder();
			binder.Bind<IBKLoggingService>().ToValue(DispatchProxy.Create<IBKLoggingService, OneClickRollsOfferTests.NothingProxy>());
			binder.Bind<IPerksTimersModel>().ToValue(DispatchProxy.Create<IPerksTimersModel, OneClickRollsOfferTests.NothingProxy>());
			binder.Bind<ITimerRunner>().ToValue(DispatchProxy.Create<ITimerRunner, OneClickRollsOfferTests.NothingProxy>());
			binder.Bind<IPerkNotificationsService>().ToValue(DispatchProxy.Create<IPerkNotificationsService, OneClickRollsOfferTests.NothingProxy>());
			binder.Bind<IProgressionService>().ToValue(DispatchProxy.Create<IProgressionService, LevelThree>());
			binder.Bind<IPerksTimersService>().To<PerksTimersService>().ToSingleton();
			binder.Bind<IMultiplierService>().To<MultiplierService>().ToSingleton();
			var service = binder.GetInstance<IMultiplierService>();
			service.Initialize(new List<MultiplierSetting>
			{
				new MultiplierSetting { MultiplierId = 0, Multiplier = 1 },
				new MultiplierSetting { MultiplierId = 1, Multiplier = 2, UnlockLevel = 3 },
				new MultiplierSetting { MultiplierId = 2, Multiplier = 5, UnlockLevel = 4 },
			}, 0, MultiplierOutOfRollsStrategy.DontChange);
			int changed = 0;
			service.ChangedMultiplierSignal.AddListener(() => changed++);

			service.SetCurrentMultiplier(1);
			service.SetCurrentMultiplier(2);

			Assert.Equal(2, service.CurrentMultiplier.Multiplier);
			Assert.Equal(1, service.CurrentMultiplierId);
			Assert.Equal(1, changed);
		}
	}
}
