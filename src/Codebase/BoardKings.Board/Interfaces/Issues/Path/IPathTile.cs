/*
 * Contract for one tile on the movement path. A tile is set up from view data and building data,
 * then kept in sync through calls for quest indicators, police, highlight, earned resources, king
 * rolls and king changes, gatcha lock state, quest and sticker items, party mode and visibility.
 * Every method returns void, so none of them tells the caller when visual work has finished. Id
 * and TileContext are read-only properties.
 */
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Layouts.InGame;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Quests.Signals;
using BoardKings.Themes.Data;

namespace BoardKings.Board
{
    public interface IPathTile
    {
        int Id { get; }

        TileContext TileContext { get; }

        void ApplyTheme(IBoardSkinData skinData);

        /// <summary>
        /// When the call goes through this interface and crmTileType is omitted, the argument is
        /// None.
        /// </summary>
        void SetupTile(PathTileViewData tileData,
                       BuildingData buildingData,
                       CrmTileType crmTileType = CrmTileType.None);

        void SyncQuestIndicator(BuildingData buildingData, PathTileViewData tileData);

        void PutPoliceOnTile(PathTileViewData tileData);
        void SetHighlight(float targetValue);
        /// <summary>
        /// Animated counterpart of SetHighlight, which also takes a tween duration and a delay.
        /// </summary>
        void TweenHighlight(float targetValue, float tweenDuration, float tweenDelay);
        void UpdateResourceText(BKResource resourceEarned);
        void UpdateKingRolls(int rollsToUnlock);
        void OnKingUpdated(MinglePlayer currentKing);
        void ChangeOnTopVisualsVisibility(bool isVisible);
        void SetGatchaState(bool isLocked, int bunniesToUnlock);
        void ChangeUpgradeIndicatorsVisibility(bool isVisible);
        void ShowHideLayoutQuestItem(bool show, bool immediate);
        void ShowHideMissionQuestItem(bool show);
        void ShowHideStickerPackItem(bool show);
        void SetVisibility(bool visible);
        void TogglePartyMode(bool on);

        void Dispose();
    }
}
