/*
 * Nine appearance change sources, from Inventory at zero to Tournament at eight.
 */
namespace BoardKings.Themes
{
	public enum ChangeAppearanceSourceType
	{
		Inventory,
		ThemeUnlock,
		DiceUnlock,
		AvatarCollect,
		Tutorial,
		CheatEngine,
		SettingsPanel,
		LayoutMove,
		Tournament
	}
}
