/*
 * After Initialize receives theme data, answers per theme id: availability, a readiness promise,
 * the bundle if present and the source type. It also prioritizes themes and names a local fallback
 * theme.
 */
using UnityEngine;
using BoardKings.Themes.ContentData;
using RSG;

namespace BoardKings.Themes
{
	public interface IThemeAssetsProvider
	{
		void Initialize( ThemeData[] themeIds );

		bool IsThemeAvailable( int themeId );

		RSG.IPromise GetThemeReadyPromise( int themeId );

		AssetBundle GetBundleIfAvailable( int themeId );

		ThemeAssetsSourceType GetThemeSourceType( int themeId );

		RSG.IPromise PrioritizeThemes( ThemeData[] themeIds );

		int GetLocalFallbackThemeId();
	}
}
