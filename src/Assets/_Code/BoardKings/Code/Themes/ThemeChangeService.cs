using BoardKings.Themes.Data;
using BoardKings.Themes.Signals;
using RSG;

namespace BoardKings.Themes
{
    // Changes the board's theme: once the theme's assets are there (in the build, or its bundle downloaded) its board skin is
    // loaded, and the board, its tiles and buildings take it (ApplyNewThemeSignal).
    public class ThemeChangeService : IThemeChangeService
    {
        [Inject]
        public IThemeAssetsProvider ThemeAssetsProvider { get; private set; }

        [Inject]
        public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }

        [Inject]
        public ApplyNewThemeSignal ApplyNewThemeSignal { get; private set; }

        public void ChangeTheme(ThemeChangeData themeChangeData)
        {
            IPromise<IBoardSkinData> skinPromise = ThemeAssetsProvider.GetThemeReadyPromise(themeChangeData.CurrentSkin)
                .Then(() => ThemeAssetsLoader.GetBoardSkinDataPromise(themeChangeData));
            ApplyNewThemeSignal.Dispatch(skinPromise);
        }
    }
}
