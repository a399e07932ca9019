using BoardKings.Themes.Data;

namespace BoardKings.Utils.ThemeStrategies
{
    /// <summary>
    /// Lit gatcha boxes: the lid renderers take the theme's box material.
    /// </summary>
    public class GatchaThemeLitStrategy : IThemeStrategy<IPlayerSkinAssets>
    {
        public static readonly GatchaThemeLitStrategy Instance = new GatchaThemeLitStrategy();

        public bool IsNameValid(string rendererName)
        {
            return rendererName.Contains("lid");
        }
    }
}
