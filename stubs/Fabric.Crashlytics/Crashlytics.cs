// Stand-in for Fabric Crashlytics (Fabric.Crashlytics): nothing is reported; reports are written to the console.
using System;

namespace Fabric.Crashlytics
{
	public static class Crashlytics
	{
		public static void RecordCustomException(string name, string reason, string stackTrace)
		{
			Console.WriteLine("Crashlytics: " + name + ": " + reason + "\n" + stackTrace);
		}

		public static void SetUserName(string name) { }

		public static void SetKeyValue(string key, string value) { }

		public static void Crash()
		{
			Console.WriteLine("Crashlytics: crash requested");
		}
	}
}
