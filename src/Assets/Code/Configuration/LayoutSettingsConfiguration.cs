/*
 * Configuration holding remote and local layout bundle lists, plus a flag choosing local layouts
 * during development.
 */
using BoardKings.LoginSettings;
using MideRel.Configuration.Interfaces;

namespace BoardKings.Game.Configuration
{
	public class LayoutSettingsConfiguration : IConfigurable
	{
        public LayoutBundleData[] RemoteLayouts { get; set; }
		public LayoutBundleData[] LocalLayouts { get; set; }
		public bool UseLocalLayoutsForDevelopment { get; set; }
	}
}
