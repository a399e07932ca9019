/*
 * Holds the data for presenting a theme choice: the theme ids as bytes, the refresh rule and
 * price, and an optional score for the next unlock.
 */
using System.Collections.Generic;
using BoardKings.Economy;

namespace BoardKings.GUI.SelectTheme {
public class PresentThemeSelectionData
{
    public List<byte> ThemeSelectionList { get; set; }
    public bool IsSelectionRefreshable { get; set; }
    public BKResource RefreshPrice { get; set; }
    public int? NextThemeUnlockScore { get; set; }
}
}
