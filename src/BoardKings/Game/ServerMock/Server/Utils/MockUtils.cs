/*
 * Picks up to three board themes the player doesn't own yet, in ascending id order rather than at
 * random. For example, owning skin 0 gives [1, 2, 3].
 */
using System.Collections.Generic;
using System.Linq;

namespace BoardKings.Game.ServerMock.Server.Utils
{
	public static class MockUtils
	{
		public static readonly byte[] ThemeOptions = new byte[5] { 0, 1, 2, 3, 4 };

		private const int MAX_THEMES_TO_SELECT = 3;

		public static List<byte> GetRandomThemes(MockServerPlayerData playerData)
		{
			// If the player owns all five skins, the result is empty.
			List<byte> availableThemeOptions = new List<byte>(ThemeOptions.Where((byte themeId) => !playerData.PlayerMetaData.AvailableBoardSkins.Contains(themeId)));
			return availableThemeOptions.Take(MAX_THEMES_TO_SELECT).ToList();
		}
	}
}
