/*
 * Static slot for the session type that the next start should use; it stays null until set.
 */
namespace BoardKings.Game
{
	public static class BKLogoutContext
	{
		private static BKSessionType? _nextSessionType;

		public static BKSessionType? AutoUseSessionType { get { return _nextSessionType; } }

		public static void SetNextSessionType(BKSessionType? nextSessionType)
		{
			_nextSessionType = nextSessionType;
		}
	}
}
