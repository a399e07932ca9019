using System;
using BoardKings.Admin;
using BoardKings.Example;
using BoardKings.LoginSettings;
using BoardKings.MissonQuest;
using BoardKings.MissonQuest.Mock;
using BoardKings.MissonQuest.Service;
using DataObjects.Timers;
using BoardKings.Services;
using UnityEngine.UI;
using Xunit;
using static BoardKings.Tests.GameRun;

namespace BoardKings.Tests
{
	// The mission quest from the program's start.
	public class MissionJobTests
	{
		private const string Counter = "Game/UICanvas/MissionQuestCounterLoader/MissionQuestCounter(Clone)/";
		private const string Panel = "Game/UICanvas/PlatformerLoader/MissionQuestPanel(Clone)/";
		private const string PerksTimerButton = "Game/UICanvas/EngageButton/PerksTimerButton";

		private static string Text(string path)
		{
			return Program.Find(path).GetComponent<Text>().text;
		}

		// The missions' login gives the mock's mission and its wheels' perk timer (whose timers tick in real time, as the
		// device's clock, the first a second after the start); the mission's button opens its panel (its milestones, the time left, the
		// help the first time) before that tick, which swaps the wheel for the timer's free wheel; then a tap on the wheel spins it at the
		// mock's spinmissionwheel: the player walks the spin's tiles and spends a spin. The help shows again from the info button and its
		// close button hides it; the panel's close button closes the panel.
		[Fact]
		public void TheMissionsWheelIsSpunFromItsPanel()
		{
			// the mock's wheels are drawn at random at the login: a seed gives the same wheels each run
			UnityEngine.Random.seed = 1;
			var run = GameRun.Start(120);
			run.Click("Game/UICanvas/Popup_TwitterShare(Clone)/CloseButton");
			var timers = run.Get<IPerksTimersService>();
			Assert.Equal("10", Text(Counter + "Energy"));

			run.Click(Counter + "MissionButton");
			run.Frames(2);
			Assert.True(Shown(Panel + "Tutorial"));
			WaitFor(run, () => timers.IsTimerOfTypeActive(PerkTimerType.MissionWheels));
			// the wheel's change to the timer's free wheel (its close and open)
			run.Frames(100);
			Assert.Equal("1 / 200 TILES", Text(Panel + "_indicatorController/_indicationText"));
			Assert.Equal("TILE 100", Text(Panel + "Milestones/Milestone(Clone)/Tile"));
			Assert.Equal("TILE 200", Text(Panel + "Milestones/Milestone(Clone)[2]/Tile"));
			// the first help's acts are over: it hides by itself
			Assert.False(Shown(Panel + "Tutorial"));
			WaitFor(run, () => Text(Panel + "Timer") != "");
			Assert.StartsWith("6d 23:", Text(Panel + "Timer"));
			var wheel = run.Get<IMissionQuestService>().CurrentWheelConfiguration;
			Assert.Same(((MissionsTimerData)timers.GetPerkTimerDataOfType(PerkTimerType.MissionWheels)).FreePathWheel, wheel);

			// the mock's spin is drawn at random too, as the request leaves at the frame after the click: a seed then gives the same spin
			// each run (not before the click: its press holds a frame, where the player's idle animation, every 6 s, may draw first)
			run.Click(Panel + "Wheel/SpinButton");
			UnityEngine.Random.seed = 1;
			run.Frames(300);
			Assert.True(run.Logged("Comms: Sending spinmissionwheel"));
			// the seed's spin: 10 tiles on the timer's free wheel
			Assert.Equal(10, run.Get<IMissionStateModel>().CurrentLocation);
			Assert.Equal("11 / 200 TILES", Text(Panel + "_indicatorController/_indicationText"));
			Assert.Equal("9", Text(Panel + "Wheel/SpinButton/_missionEnergyBar/_energyText"));
			// the admin panel's mission wheel choice: the free wheel's highest slot, 50 tiles
			byte highest = (byte)Array.FindIndex(wheel.WheelSlots, slot => slot.Value == 50);
			run.Get<IAdminModel>().NextMissionQuestSpinResult = highest;
			run.Click(Panel + "Wheel/SpinButton");
			run.Frames(300);
			Assert.Equal(60, run.Get<IMissionStateModel>().CurrentLocation);
			Assert.Equal("8", Text(Panel + "Wheel/SpinButton/_missionEnergyBar/_energyText"));
			// once more: past the first milestone at tile 100
			run.Get<IAdminModel>().NextMissionQuestSpinResult = highest;
			run.Click(Panel + "Wheel/SpinButton");
			WaitFor(run, () => Shown(Panel + "MissionQuestPrize(Clone)/_indicationsCanvas/PrizeResource(Clone)/Amount"));
			WaitFor(run, () => Text(Panel + "_indicatorController/_indicationText") == "111 / 200 TILES");
			Assert.Equal(110, run.Get<IMissionStateModel>().CurrentLocation);
			Assert.Equal("7", Text(Panel + "Wheel/SpinButton/_missionEnergyBar/_energyText"));
			run.Click(Panel + "Wheel/SpinButton");
			run.Frames(300);
			Assert.True(run.Get<IMissionStateModel>().CurrentLocation > 110);

			run.Click(Panel + "InfoButton");
			run.Frames(30);
			Assert.True(Shown(Panel + "Tutorial/ActsParent/TutorialAct(Clone)"));
			run.Click(Panel + "Tutorial/CloseButton");
			run.Frames(30);
			Assert.False(Shown(Panel + "Tutorial"));

			run.Click(Panel + "CloseButton");
			run.Frames(60);
			Assert.Null(Program.Find(Panel));
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}

		// The mock's free-economy perks of the start (Rock N Roll and Turbo for an hour, Express for ten minutes) start at the perk
		// timers' first tick: the perks popup shows the three (the surprise gift, the perks' looks) and closes as its animation ends;
		// then the perk timer button shows (its slices in the perks' colours) and its click opens the timers panel with each perk's time left.
		[Fact]
		public void TheFreeEconomysPerksShowFromTheStart()
		{
			const string TimersPanel = "Game/UICanvas/FreeEconomyTimersPanel/";
			const string TwitterClose = "Game/UICanvas/Popup_TwitterShare(Clone)/CloseButton";
			var run = GameRun.Preloader();
			run.Click(DeviceButton);
			// the login's Twitter popup, when it opens before the perks start, holds their popup until it closes
			WaitFor(run, () => Shown(PerksPopup + "_title") || Shown(TwitterClose));
			if (Shown(TwitterClose)) run.Click(TwitterClose);
			WaitFor(run, () => Shown(PerksPopup + "_title"));
			Assert.Equal("Surprise Gift", Text(PerksPopup + "_title"));
			Assert.StartsWith("00:09:", Text(PerksPopup + "Perks/Perk2/Timer"));
			WaitFor(run, () => !Shown(PerksPopup + "_title"));

			Assert.True(run.Get<IPerksTimersService>().ShouldAnyTimerBeVisible());
			run.Click(PerksTimerButton);
			WaitFor(run, () => Text(TimersPanel + "RockNRollTimer/_timerText") != "");
			Assert.StartsWith("00:59:", Text(TimersPanel + "RockNRollTimer/_timerText"));
			Assert.StartsWith("00:59:", Text(TimersPanel + "TurboTimer/_timerText"));
			Assert.StartsWith("00:09:", Text(TimersPanel + "ExpressTimer/_timerText"));
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}

		// The mock's spin derives the mission's next state from the last: the mission's id, its energy threshold and its timer bar's
		// setting stay (the spin's answer tells the massive trail's last mission by the id).
		[Fact]
		public void TheMocksNextMissionStateKeepsTheMissionsIdThresholdAndTimerBar()
		{
			var state = new MissionConfiguration { PlatformerId = "Platformer_1", MissionId = "Platformer_10", EnergyThreshold = 5,
				ShowFellowshipBarTimerInSeconds = 3600, MissionEnergy = 10, CurrentLocation = 1 };

			var next = MissionQuestMockConfiguration.GenerateMockMissionStateFromState(state, 10);

			Assert.Equal(11, next.CurrentLocation);
			Assert.Equal("Platformer_10", next.MissionId);
			Assert.Equal(5, next.EnergyThreshold);
			Assert.Equal(3600, next.ShowFellowshipBarTimerInSeconds);
		}
	}
}
