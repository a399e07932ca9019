/*
 * InitDefaultTheme looks up the local fallback theme id, loads that theme's board skin into _skin
 * and applies it to MediatedView at once. ChangeLayout reuses that stored skin later, so
 * InitDefaultTheme has to run before it.
 */
using BoardKings.Board.Services;
using BoardKings.Themes;
using BoardKings.Themes.Data;
using BoardKings.Themes.Signals;
using RSG;
using strange.extensions.mediation.impl;

namespace BoardKings.Board
{
	// Builds its view's board from a layout, skinned with the theme that ships with the game.
	public abstract class BasicBoardMediator : Mediator
	{
		[Inject]
		public ILayoutProvider LayoutProvider { get; private set; }

		[Inject]
		public IThemeAssetsProvider ThemeAssetsProvider { get; private set; }

		[Inject]
		public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }

		private IBoardSkinData _skin;

		public abstract BasicBoardView MediatedView { get; }

		protected void InitDefaultTheme()
		{
			int themeId = ThemeAssetsProvider.GetLocalFallbackThemeId();
			_skin = ThemeAssetsLoader.GetBoardSkinData(new ThemeChangeData(themeId, themeId, true));
			ThemeUtils.ChangeBoardSkin(MediatedView.gameObject, _skin);
		}

		protected IPromise<SO_LayoutConnections> ChangeLayout(string layoutId)
		{
			return LayoutProvider.GetAsset(layoutId).Then(layout =>
			{
				MediatedView.CreateBoard(layout);
				// CreateBoard puts a fresh layout instance under the view, which the earlier skin
				// pass never touched, so the skin is applied again.
				ThemeUtils.ChangeBoardSkin(MediatedView.gameObject, _skin);
				return layout;
			});
		}
	}
}
