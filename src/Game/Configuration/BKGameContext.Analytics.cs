/*
 * Binds the analytics manager as one shared instance in the game context.
 */
using BoardKings.Analytics;

namespace BoardKings.Game.Configuration
{
	public partial class BKGameContext
	{
		partial void BindAnalytics()
		{
			injectionBinder.Bind<IBKAnalyticsManager>().To<BKAnalyticsManager>().ToSingleton();
		}
	}
}
