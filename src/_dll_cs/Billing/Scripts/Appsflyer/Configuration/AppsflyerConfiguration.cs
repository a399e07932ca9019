/*
 * Settings that pick the AppsFlyer provider: Disabled wins over Mock, so setting both yields the
 * no-op provider. Otherwise the Android provider gets Debug, the app id and the developer key.
 */
using MideRel.Appsflyer.ConversionDataProvider;
using MideRel.Configuration.Interfaces;


namespace MideRel.Appsflyer.Configuration
{
	public class AppsflyerConfiguration : IConfigurable
	{
		public bool Disabled { get; set; }
		public string AppsflyerDeveloperKey { get; set; }
		public bool Debug{ get; set; }
		public bool Mock{ get; set; }

		public IAppsFlyerProvider GetAppsFlyerProvider(string appId)
		{
			if (Disabled) {
				return new DisabledAppsflyerProvider();
			}

			if (Mock) {
				return new MockAppsflyerProvider ();
			}

			return new AndroidAppsflyerProvider(Debug, appId, AppsflyerDeveloperKey);
		}
	}
}
