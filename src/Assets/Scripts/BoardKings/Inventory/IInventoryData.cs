/*
 * Read-only contract over the player's inventory. It gives the unlocked avatar and theme ids and
 * the full theme list. Its lookups map avatar and dice ids or names to their themes, names and
 * sorting positions, and can also lock or unlock a theme by id.
 */
using BoardKings.Player;
using BoardKings.Themes.ContentData;

namespace BoardKings.Inventory
{
	public interface IInventoryData
	{
		int[] UnlockedAvatarIds { get; }
		int[] UnlockedThemeIds { get; }
		ThemeData[] AllThemes { get; }

		void UnlockTheme(int themeId);
		void LockTheme(int themeId);
		AvatarData GetAvatarById(int avatarGid);
		int[] GetUnlockedDieIds();
		ThemeData GetThemeData(int themeId);
		ThemeData GetThemeData(string themeName);
		ThemeData GetAvatarTheme(string avatarName);
		ThemeData GetDiceTheme(string diceName);
		string GetAvatarName(int avatarId);
		string GetDiceName(int diceId);
		ThemeData GetAvatarTheme(int avatarId);
		ThemeData GetDiceTheme(int diceId);
		ThemeData GetThemeByOrder(int index);
		int GetDiceSortingIndex(int diceId);
		int GetAvatarSortingIndex(int avatarId);
		int GetThemeSortingIndex(int themeId);
		int GetThemeSortingIndex(string themeName);
		/// <summary>
		/// These resolve a dice or avatar from a theme index plus an index inside that theme, and
		/// return an int.
		/// </summary>
		int GetDiceFromIndexPath(int themeIndex, int diceIndex);
		int GetAvatarFromIndexPath(int themeIndex, int avatarIndex);
	}
}
