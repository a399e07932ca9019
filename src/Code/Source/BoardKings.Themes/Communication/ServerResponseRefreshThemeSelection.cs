/*
 * Refresh reply that adds to BaseServerPlayerResourceResponse the theme selection as a byte list,
 * whether that selection can be refreshed, and the refresh price.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Game.Communication;

namespace BoardKings.Themes.Communication
{
    public class ServerResponseRefreshThemeSelection : BaseServerPlayerResourceResponse
	{
		public List<byte> ThemeSelectionList { get; set; }
		public bool IsSelectionRefreshable { get; set; }
		public BKResource RefreshPrice { get; set; }
	}
}
