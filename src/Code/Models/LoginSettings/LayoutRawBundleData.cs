/*
 * Serializable identifier and version number for a raw layout bundle.
 */
namespace BoardKings.LoginSettings
{
	[System.Serializable]
	public class LayoutRawBundleData
	{
		public string Id;
		public int Version;
	}
}
