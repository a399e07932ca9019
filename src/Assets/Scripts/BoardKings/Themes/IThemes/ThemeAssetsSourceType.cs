/*
 * Theme assets come from an AssetBundle (zero) or from Resources (one).
 */
namespace BoardKings.Themes
{
	public enum ThemeAssetsSourceType
	{
		AssetBundle,
		Resources
	}
}
