/*
 * Loads per-theme visuals: board skin data, either directly or through an RSG promise; player and
 * dice skins; avatar, tint and dice sprites; inventory box assets; and vending machine boxes by
 * box type. Inner and outer glue objects, keyed by theme and board size, and steal lock sprites
 * arrive as promises.
 */
using UnityEngine;
using BoardKings.Themes.Data;
using BoardKings.Themes.Signals;
using BoardKings.Inventory;
using BoardKings.Gatcha;

namespace BoardKings.Themes
{
	public interface IThemeAssetsLoader
	{
		IBoardSkinData GetBoardSkinData( ThemeChangeData themeChangeData );

		RSG.IPromise<IBoardSkinData> GetBoardSkinDataPromise( ThemeChangeData themeChangeData );

		IPlayerSkinAssets GetPlayerSkinData( int themeId );

		IDiceSkinAssets GetDiceSkinData( int themeId,int diceId );

		Sprite LoadAvatarSprite( int avatarId );

		Sprite LoadFlatAvatarSprite( int avatarId );

		RSG.IPromise<GameObject> LoadInnerGlue( int themeId, int boardSize );

		RSG.IPromise<GameObject> LoadOuterGlue( int themeId, int boardSize );

		Sprite LoadAvatarTintBackground( byte avatarType );

		Sprite LoadFlatDice( int diceId );

		RSG.IPromise<Sprite> LoadStealLockSprite( int themeId );

		InventoryThemeBoxAssets LoadInventoryBox(int themeId);

		GameObject LoadVendingMachineBox( GatchaBoxType boxType, int themeId );
	}
}
