using BoardKings.Example;
using BoardKings.LoginSettings;
using BoardKings.MissonQuest;
using BoardKings.MissonQuest.Service;
using DataObjects.Timers;
using BoardKings.Services;
using UnityEngine.UI;
using Xunit;
using static BoardKings.Tests.GameRun;

namespace BoardKings.Tests
{
	// The mission quest from the program's start (jobs F5 and E6 of issue 41).
	public class MissionJobTests
	{
		private const string Counter = "Game/UICanvas/MissionQuestCounterLoader/MissionQuestCounter(Clone)/";
		private const string Panel = "Game/UICanvas/PlatformerLoader/MissionQuestPanel(Clone)/";

		private static string Text(string path)
		{
			return Program.Find(path).GetComponent<Text>().text;
		}

		// F5, E6: the missions' login gives the mock's mission and its wheels' perk timer (whose timers tick in real time, as the
		// device's clock); the mission's button opens its panel (its milestones, the time left, the free wheel of the timer) and a
		// tap on the wheel spins it at the mock's spinmissionwheel: the player walks the spin's tiles and spends a spin.
		[Fact]
		public void TheMissionsWheelIsSpunFromItsPanel()
		{
			// the mock's wheels and spin are drawn at random: a seed gives the same spin each run
			UnityEngine.Random.seed = 1;
			var run = GameRun.Start(600);
			run.Click("Game/UICanvas/Popup_TwitterShare(Clone)/CloseButton");
			var timers = run.Get<IPerksTimersService>();
			WaitFor(run, () => timers.IsTimerOfTypeActive(PerkTimerType.MissionWheels));
			Assert.Equal("10", Text(Counter + "Energy"));

			run.Click(Counter + "MissionButton");
			run.Frames(200);
			Assert.Equal("1 / 200 TILES", Text(Panel + "_indicatorController/_indicationText"));
			Assert.Equal("TILE 100", Text(Panel + "Milestones/Milestone(Clone)/Tile"));
			Assert.Equal("TILE 200", Text(Panel + "Milestones/Milestone(Clone)[2]/Tile"));
			WaitFor(run, () => Text(Panel + "Timer") != "");
			Assert.StartsWith("6d 23:", Text(Panel + "Timer"));
			var wheel = run.Get<IMissionQuestService>().CurrentWheelConfiguration;
			Assert.Same(((MissionsTimerData)timers.GetPerkTimerDataOfType(PerkTimerType.MissionWheels)).FreePathWheel, wheel);

			run.Click(Panel + "Wheel/SpinButton");
			run.Frames(300);
			Assert.True(run.Logged("Comms: Sending spinmissionwheel"));
			// the seed's spin: 20 tiles on the timer's free wheel
			Assert.Equal(20, run.Get<IMissionStateModel>().CurrentLocation);
			Assert.Equal("21 / 200 TILES", Text(Panel + "_indicatorController/_indicationText"));
			Assert.Equal("9", Text(Panel + "Wheel/SpinButton/_missionEnergyBar/_energyText"));
		}
	}
}
