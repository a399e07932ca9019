// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): not available here; Activate leaves Social.Active as the engine's own (not signed in) platform.
namespace GooglePlayGames
{
	public static class PlayGamesPlatform
	{
		public static bool DebugLogEnabled { get; set; }

		public static void Activate() { }
	}
}
