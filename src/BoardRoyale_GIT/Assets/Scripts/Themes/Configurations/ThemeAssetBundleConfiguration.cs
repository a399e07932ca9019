/*
 * Configuration that lists the themes bundled into the build, each given by theme name and asset
 * bundle version.
 */
using MideRel.Configuration.Interfaces;
using System.Collections.Generic;

namespace BoardKings.Themes
{
	public class ThemeAssetBundleConfiguration : IConfigurable
    {
		public List<EmbeddedTheme> ThemesIncludedInBuild { get; set; }
    }

	public class EmbeddedTheme
	{
		public string ThemeName { get; set; }

		public int AssetBundleVersion { get; set; }
	}
}
