/*
 * Android provider that sets up the AppsFlyer SDK on every conversion-data request, with IMEI and
 * Android ID collection turned off, and then asks for the data. Results return through the
 * AppsFlyerTrackerCallbacks methods named in the load call.
 */
namespace MideRel.Appsflyer.ConversionDataProvider
{
	public class AndroidAppsflyerProvider 
		: BaseAppsflyerProvider
	{
		public AndroidAppsflyerProvider(bool isDebug, string appflyerAppName, string appsflyerDeveloperKey) 
			: base(isDebug, appflyerAppName, appsflyerDeveloperKey)
		{
		}

		public override void RequestConversionData()
		{
			AppsFlyer.setAppsFlyerKey( AppsflyerDeveloperKey );
			AppsFlyer.setCollectIMEI( false );
			AppsFlyer.setCollectAndroidID( false );
			AppsFlyer.setAppID( AppflyerAppName );
			AppsFlyer.setIsDebug( IsDebug );

			AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks","didReceiveConversionData","didReceiveConversionDataWithError");
		}
	}
}
