/*
 * Checks that typed JSON naming the server's assembly and namespaces still binds to the client's
 * own types through AssemblyIgnoringTypedBinder, both directly and after a registered namespace
 * translation.
 */
using BoardKings.Game.Communication;
using DataObjects.Timers;
using Newtonsoft.Json;
using Xunit;

namespace BoardKings.Tests
{
	// The server sends typed JSON ($type with the server's assembly and namespaces); the communicator
	// binds it to the client's own types with AssemblyIgnoringTypedBinder.
	public class ServerJsonBindingTests
	{
		/// <summary>
		/// TypeNameHandling.Auto lets the JSON's $type pick the concrete type under T, which the
		/// binder resolves; warning 618 is silenced because Newtonsoft marks Binder obsolete.
		/// </summary>
		private static T Read<T>(string json, AssemblyIgnoringTypedBinder binder)
		{
			return JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings
			{
				TypeNameHandling = TypeNameHandling.Auto,
#pragma warning disable 618
				Binder = binder,
#pragma warning restore 618
			});
		}

		[Fact]
		public void ServerTypeFromAnotherAssemblyBindsToTheClientType()
		{
			var binder = new AssemblyIgnoringTypedBinder(false);
			var data = Read<SimpleTimerData>(
				"{\"$type\":\"DataObjects.Timers.MaxEnergyTimerData, GameServer.Objects\",\"Default\":5,\"EndTimeStamp\":42}", binder);

			// The JSON names the GameServer.Objects assembly, yet the result is the client's
			// MaxEnergyTimerData with both fields read.
			var timer = Assert.IsType<MaxEnergyTimerData>(data);
			Assert.Equal(5, timer.Default);
			Assert.Equal(42, timer.EndTimeStamp);
		}

		[Fact]
		public void RegisteredNamespaceIsTranslatedBeforeBinding()
		{
			var binder = new AssemblyIgnoringTypedBinder(false);
			binder.RegisterNamespaceTranslation("Server.Timers.", "DataObjects.Timers.");

			Assert.Equal(typeof(ExtendedTimerData), binder.BindToType("GameServer.Objects", "Server.Timers.ExtendedTimerData"));
			// A binder without the translation finds no such type and returns null.
			Assert.Null(new AssemblyIgnoringTypedBinder(false).BindToType("GameServer.Objects", "Server.Timers.ExtendedTimerData"));
		}
	}
}
