using BoardKings.Themes.Data;

namespace BoardKings.Utils.ThemeStrategies
{
    /// <summary>
    /// Avatar models: the renderers named after the avatar take the theme's avatar materials.
    /// </summary>
    public class AvatarThemeStrategy : IThemeStrategy<AvatarSkinAssets>
    {
        public static readonly AvatarThemeStrategy Instance = new AvatarThemeStrategy();

        public bool IsNameValid(string rendererName)
        {
            return rendererName.Contains("avatar");
        }
    }
}
