/*
 * Contract for the player's inventory state. It holds the selected theme, avatar and dice, and
 * signals readiness through InventoryDataReadySignal. It also changes appearance, unlocks content
 * and collects avatars, and some of these return RSG promises so callers can wait for them to
 * finish.
 */
using strange.extensions.signal.impl;
using BoardKings.Inventory.Data;
using BoardKings.Player;
using BoardKings.Themes;
using BoardKings.Themes.ContentData;
using BoardKings.Themes.Signals;
using RSG;

namespace BoardKings.Inventory
{
	public interface IInventoryModel
	{
		Signal InventoryDataReadySignal { get; }
		int SelectedThemeId { get; set; }
		int SelectedAvatarId { get; set; }
		int SelectedDiceId { get; set; }
		int SelectedDiceThemeId { get; }
		int? NextThemeUnlockScore { get; set; }
		IInventoryData InventoryData { get; }

		/// <summary>
		/// The source defaults to the settings panel. ChangeAppearenceNoServer is the variant that
		/// returns no promise.
		/// </summary>
		IPromise ChangeAppearence(ChangeAppearanceData changeAppearanceData,
			ChangeAppearanceSourceType changeAppearanceSourceType = ChangeAppearanceSourceType.SettingsPanel);
		void ChangeAppearenceNoServer(ChangeAppearanceData changeAppearanceData, ChangeAppearanceSourceType changeAppearanceSourceType);
		void ApplyPlayerInventoryState(PlayerMetaData playerMetaData, ThemeData[] themes, int ownBoardSkin);
		void UnlockDice(int diceId);
		/// <summary>
		/// sendServerRequest defaults to false, and the returned promise lets callers wait in
		/// either case.
		/// </summary>
		IPromise UnlockTheme(int themeId, bool sendServerRequest = false);
		void CollectAvatar(AvatarData avatarData);
		void RegisterAvatarDataToPeopleUpdate(int avatarId);
	}
}
