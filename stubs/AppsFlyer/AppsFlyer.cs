// Stand-in for the AppsFlyer SDK (global AppsFlyer class): no attribution; calls do nothing and there is no AppsFlyer id.
using System.Collections.Generic;

public static class AppsFlyer
{
	public static void setAppsFlyerKey(string key) { }
	public static void setCollectIMEI(bool collect) { }
	public static void setCollectAndroidID(bool collect) { }
	public static void setAppID(string appId) { }
	public static void setIsDebug(bool isDebug) { }
	public static void loadConversionData(string callbackObject, string onData, string onError) { }
	public static void trackEvent(string eventName, string eventValue) { }
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) { }
	public static string getAppsFlyerId() { return ""; }
}
