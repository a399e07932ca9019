/*
 * Configuration object holding remote and local theme bundle arrays, plus a flag for using local
 * themes in development.
 */
using BoardKings.Themes.ContentData;
using MideRel.Configuration.Interfaces;

namespace BoardKings.Game.Configuration
{
	public class ThemeSettingsConfiguration : IConfigurable
	{
		#region Properties

		public ThemeBundleData[] RemoteThemes { get; set; }
		public ThemeBundleData[] LocalThemes { get; set; }
		public bool UseLocalThemesForDevelopment { get; set; }

		#endregion
	}
}
