// Stand-in for Soomla Traceback (Soomla.Traceback): the settings are kept, nothing is sent.
namespace Soomla.Traceback
{
	public class SoomlaConfig
	{
		public bool TestMode;
		public string UserId;
		public bool ValidateVersions;
		public bool CollectAdvertisingId;
		public bool SendAttributionData;
	}

	public static class SoomlaTraceback
	{
		public static void Initialize(string appKey, SoomlaConfig config) { }
	}
}
