/*
 * Exposes one call that changes the theme from a ThemeChangeData.
 */
using BoardKings.Themes.Signals;


namespace BoardKings.Themes
{
	public interface IThemeChangeService
	{
		void ChangeTheme( ThemeChangeData themeChangeData );
	}
}
