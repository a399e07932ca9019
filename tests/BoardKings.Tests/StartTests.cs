using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BoardKings.Board;
using BoardKings.Game;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Player;
using BoardKings.Utils.StrangeIOC;
using strange.extensions.command.impl;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using strange.extensions.signal.api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace BoardKings.Tests
{
	// The program's start as the example runs it: preloader_scene, its login choice, main_scene and its context.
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

		// The guest's first start runs the whole startup: the login answered by the mock server, the tutorial's skip (as the
		// shipped configuration says) and its instant login, the mock's board built in the scene with the player on the mock's tile,
		// the loading complete and the preloader gone, with no exception on the way.
		[Fact]
		public void TheGuestsFirstStartEndsOnTheMockBoardWithTheLoadingComplete()
		{
			var run = GameRun.Start(300);

			var player = MockServerPlayerData.GetPlayerData("default dana");
			var board = GameObject.Find("Game/Board").GetComponent<BoardView>();
			Assert.False(player.PlayerData.IsOnTutorial);
			Assert.True(run.Get<IBKLoadingService>().IsLoaded);
			Assert.Null(GameObject.Find("Preloader"));
			Assert.Equal(player.BoardData.Tiles.Count, board.Tiles.Count);
			Assert.Equal(player.BoardData.Buildings.Count, board.BuildingTiles.Count);
			Assert.Equal(player.PlayerData.CurrentTile, run.Get<IPlayerModel>().CurrentOnBoardIndex);
			Assert.Equal(board.Tiles[player.PlayerData.CurrentTile].transform.position, GameObject.Find("Game/Player").transform.position);
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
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

		// Every command and mediator that BKGameContext binds can be made with its injections: each [Inject] member that is not
		// given by the dispatch (a signal's argument, a parameter that an earlier ParameterSendingCommand of its sequence hands on)
		// or by the view (mediators) has a binding that the injection binder can fill. An interface that no class of the build
		// implements yet is not counted. (The startup sequence, bound once and dispatched at the launch, is the
		// startup test's.)
		[Fact]
		public void EveryBoundCommandAndMediatorCanBeCreatedWithItsInjections()
		{
			var run = GameRun.Start(1);
			var context = (MVCSContext)GameObject.Find("Game").GetComponent<BKGameRoot>().context;
			var missing = new List<string>();

			foreach (CommandBinding binding in Bindings(context.commandBinder).Values)
			{
				var arguments = ((IBaseSignal)Field(binding, "signal")).GetTypes();
				bool handedOn = false;
				foreach (Type command in (List<Type>)Field(binding, "commands"))
				{
					bool parameters = handedOn;
					missing.AddRange(Unfilled(run, command, member => arguments.Contains(member.Value) || parameters && member.Key.StartsWith("Param")));
					handedOn |= typeof(ParameterSendingCommand).IsAssignableFrom(command);
				}
			}
			foreach (DictionaryEntry binding in Bindings(context.mediationBinder))
				foreach (Type mediator in (List<Type>)Field(binding.Value, "mediators"))
					missing.AddRange(Unfilled(run, mediator, member => member.Value.IsAssignableFrom((Type)binding.Key)));

			Assert.True(missing.Count == 0, string.Join("\n", missing.Distinct()));
		}

		private static IEnumerable<string> Unfilled(GameRun run, Type type, Func<KeyValuePair<string, Type>, bool> given)
		{
			for (var t = type; t != null; t = t.BaseType)
				foreach (var member in t.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var inject = member.GetCustomAttribute<Inject>();
					var memberType = (member as PropertyInfo)?.PropertyType ?? (member as FieldInfo)?.FieldType;
					if (inject == null || memberType == null || given(new KeyValuePair<string, Type>(member.Name, memberType))) continue;
					string failure = null;
					try { run.Binder.GetInstance(memberType); }
					catch (InjectionException e) when (Unimplemented(e)) { }
					catch (Exception e) { failure = type.Name + "." + member.Name + ": " + e.GetType().Name + ": " + e.Message.Split('\n')[0]; }
					if (failure != null) yield return failure;
				}
		}

		private static bool Unimplemented(InjectionException e)
		{
			const string noBinding = "no binding for ";
			string message = e.Message.Split('\n')[0];
			int at = message.IndexOf(noBinding);
			var type = at < 0 ? null : typeof(BKGameRoot).Assembly.GetType(message.Substring(at + noBinding.Length));
			return type != null && type.IsInterface && !typeof(BKGameRoot).Assembly.GetTypes().Any(x => !x.IsAbstract && type.IsAssignableFrom(x));
		}

		private static IDictionary Bindings(object binder)
		{
			return (IDictionary)Field(binder, "bindings");
		}

		internal static object Field(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
		}
	}
}
