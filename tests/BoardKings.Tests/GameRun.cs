using System;
using System.Collections.Generic;
using BoardKings.Example;
using BoardKings.Game;
using BoardKings.Game.ServerMock.Server;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using UnityEngine;
using Xunit;

// The engine, the contexts and PlayerPrefs are static: one game runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BoardKings.Tests
{
	// Starts the program as the example does: the host's start (the static files server), its scenes, preloader_scene, a click on the device (guest) button, frames.
	// Gives the tests the game context's injection binder (the game's signals, models, services) and the log lines.
	// Each run begins with no objects, no contexts, no cross-context bindings, no logout's session type, the Facebook SDK not
	// initialized and the mock's missions not handed out, as a new process.
	public sealed class GameRun
	{
		public const string DeviceButton = "Preloader/PreloaderUI/LoginControls/DeviceButton";
		// the player that the mock server makes for a guest on this device
		public const string MockPlayer = "default dana";
		// the free economy's perks popup, which a perk's start opens
		public const string PerksPopup = "Game/UICanvas/FreeEconomyPerksLoader/PopupFreeEconomyPerks(Clone)/";

		private static GameRun _current;

		public readonly List<string> Log = new List<string>();

		static GameRun()
		{
			string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "BoardKings.Tests", Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
			Program.Start();
			Application.logMessageReceived += (text, stackTrace, type) =>
			{
				if (_current != null) _current.Log.Add(type == LogType.Log ? text : type + ": " + text);
			};
		}

		// preloader_scene loaded and its first frames stepped: on a first start (nothing saved) the login choice shows;
		// otherwise the saved PlayerPrefs of the runs before stay, as on a device.
		public static GameRun Preloader(bool firstStart = true)
		{
			UnityPlayer.Reset();
			Context.Reset();
			BKLogoutContext.SetNextSessionType(null);
			typeof(Facebook.Unity.FB).GetProperty("IsInitialized").SetValue(null, false);
			// the mock's missions, handed out once a process (the next login gets the next mission)
			typeof(BoardKings.MissonQuest.Mock.MockPlatformersConfiguration).GetField("_platformerIndex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);
			BoardKings.MissonQuest.Mock.MockPlatformersConfiguration.PlatformerMissionConfigurations = null;
			if (firstStart)
			{
				PlayerPrefs.DeleteAll();
				// the mock server's players that this process has loaded go with their saves
				MockServerPlayerData.ClearPlayerData(MockPlayer);
			}
			_current = new GameRun();
			Scenes.Register();
			UnityPlayer.LoadScene("preloader_scene");
			UnityPlayer.Frames(30);
			return _current;
		}

		// The device (guest) button clicked and main_scene's startup run for the given frames.
		public static GameRun Start(int frames = 60, bool perksPopup = true)
		{
			var run = Preloader();
			run.Click(DeviceButton);
			run.Frames(frames);
			// the mock's free-economy perks start at the perk timers' first tick, a second of the device's clock after the missions'
			// login, and their popup takes the player's engagement while it plays (a click on the engage button then is not taken):
			// a start that reached the board waits until it has played, as a user does (the live players' starts keep their seeded
			// frames: their tests click again where a game holds the engage button)
			if (!perksPopup || !run.Logged("Comms: Sending missionslogin")) return run;
			var timers = run.Get<BoardKings.Services.IPerksTimersService>();
			for (int i = 0; i < 60 && !timers.ShouldAnyTimerBeVisible(); i++) run.Frames(10);
			const string popup = PerksPopup + "_title";
			bool shown = Shown(popup);
			for (int i = 0; i < 60 && timers.ShouldAnyTimerBeVisible() && !(shown && !Shown(popup)); i++)
			{
				run.Frames(5);
				shown |= Shown(popup);
			}
			return run;
		}

		// Start with the mock live players' setting on (the remote events' configuration, as the README says to add it to the game's
		// configuration file) and the seed of their random messages; the setting goes off again for the starts after it.
		public static GameRun StartWithLivePlayers(int seed, int frames)
		{
			UnityEngine.Random.seed = seed;
			var settings = MideRel.Configuration.Data.ConfigurationSettings.Instance.Data;
			settings.RefreshConfigurations();
			var livePlayers = settings.GetConfigurable<BoardKings.RemoteEventService.Configuration.BKRemoteEventServiceConfiguration>();
			livePlayers.IsEnabled = true;
			livePlayers.UseMock = true;
			try
			{
				return Start(frames, false);
			}
			finally
			{
				livePlayers.IsEnabled = false;
				livePlayers.UseMock = false;
			}
		}

		public IInjectionBinder Binder
		{
			get { return ((MVCSContext)GameObject.Find("Game").GetComponent<BKGameRoot>().context).injectionBinder; }
		}

		public T Get<T>()
		{
			return Binder.GetInstance<T>();
		}

		public void Click(string path)
		{
			Program.Click(path);
		}

		public void Type(string path, string text)
		{
			Program.Type(path + " " + text);
		}

		// the device's back key
		public void Back()
		{
			UnityPlayer.PressKey(KeyCode.Escape);
		}

		// the application to the background (true) and back
		public void Pause(bool paused)
		{
			UnityPlayer.Pause(paused);
		}

		public void Frames(int n)
		{
			UnityPlayer.Frames(n);
		}

		public bool Logged(string text)
		{
			return Log.Exists(line => line.Contains(text));
		}

		// Whether the object at the path is in the scene and active.
		public static bool Shown(string path)
		{
			var found = Program.Find(path);
			return found != null && found.activeInHierarchy;
		}

		// Frames, ten at a time, until the condition holds (at most 600, or more until three seconds of the device's clock have
		// passed: the perk timers tick on that clock, however fast the frames step).
		public static void WaitFor(GameRun run, Func<bool> condition)
		{
			var start = DateTime.UtcNow;
			for (int i = 0; (i < 60 || DateTime.UtcNow - start < TimeSpan.FromSeconds(3)) && !condition(); i++) run.Frames(10);
			Assert.True(condition());
		}
	}
}
