using BoardKings.Game;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace BoardKings.Tests
{
	// The program's start as the example runs it: preloader_scene, its login choice (job A1), main_scene and its context.
	public class StartTests
	{
		[Fact]
		public void FirstStartShowsTheLoginChoiceAndTheGuestButtonLoadsTheMainScene()
		{
			var run = GameRun.Preloader();
			Assert.NotNull(GameObject.Find(GameRun.DeviceButton));

			run.Click(GameRun.DeviceButton);
			run.Frames(1);

			Assert.Equal("main_scene", SceneManager.GetActiveScene().name);
			Assert.Equal(BKSessionType.Device, run.Get<BKLoadingContext>().SessionType);
			Assert.Null(GameObject.Find(GameRun.DeviceButton));
		}

		// StartCommand, the startup sequence's first step, injects what every step needs (the analytics manager, the session,
		// the admin's choices, the login context); the analytics manager sets up its pipes as it is made for it.
		[Fact]
		public void StartCommandRunsWhenTheMainSceneLoads()
		{
			var run = GameRun.Start();

			Assert.True(run.Logged("Pipe added to Analytics Manager"), string.Join("\n", run.Log));
		}

		[Fact]
		public void NextStartReusesTheLastSessionType()
		{
			GameRun.Start(1);

			var run = GameRun.Preloader(false);
			run.Frames(1);

			Assert.True(run.Logged("Auto-connecting to to session: Device"));
			Assert.Equal("main_scene", SceneManager.GetActiveScene().name);
		}
	}
}
