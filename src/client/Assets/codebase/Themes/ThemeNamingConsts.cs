namespace BoardKings.Themes
{
    public static class ThemeNamingConsts
    {
        private const string THEME_FOLDER_FORMAT = "{0:00}_{1}";

        // a theme's folder below Themes/ (and in its asset bundle), e.g. "01_basic"
        public static string GetThemeRelativeFolderName(int themeId, string themeName)
        {
            return string.Format(THEME_FOLDER_FORMAT, themeId, themeName);
        }
    }
}
