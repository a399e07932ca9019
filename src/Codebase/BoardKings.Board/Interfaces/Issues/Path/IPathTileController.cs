/*
 * Registers path tiles and exposes them in an int-keyed dictionary. It also hides or shows the
 * tiles, sets party colors and party mode, and preselects the tile for the next dice result.
 */
using BoardKings.Board.Data;
using BoardKings.Game.DisplayManager;
using BoardKings.Layouts.InGame;
using BoardKings.Path.Data;
using BoardKings.Themes.Data;
using RSG;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Board
{
    /// <summary>
    /// Because it also implements ITilesDisplayer, every implementation must provide the
    /// path-visuals and progression-indicator toggles as well.
    /// </summary>
    public interface IPathTileController : ITilesDisplayer, IDisplayer
	{
		void Initialize(InGameTilesController visualTilesController);
		void Reset();
		void RegisterTile(IPathTile tile);
		Dictionary<int, IPathTile> TileDictionary { get; }

		void HideAllTiles();
		IPromise ShowAllTiles();
		void SetPartyColors(List<Color> colors);
        void TogglePartyMode(bool on);

        void SelectTileForNextDiceResult(int selectedTileNumber);
    }
}
