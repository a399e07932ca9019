/*
 * A serializable snapshot of one board: its id, layout, expansion level, skin, path tiles,
 * buildings and remote players. Clone copies the object shallowly, then deep-copies only the tile
 * and building lists, so LayoutGameData and Players stay shared with the original. GetDataString
 * writes one flat string from the id, level and skin, followed by each tile's and each building's
 * own data string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BoardKings.Building;
using BoardKings.LayoutGame;
using BoardKings.Path.Data;

namespace BoardKings.Board.Data
{
    [Serializable]
    public class BoardData
    {
        public string PublicBoardId { get; set; }

        // the layout's name ("<tiles>Tiles<Shape>"); null for the plain square board
        public string LayoutId { get; set; }

        public LayoutGameData LayoutGameData { get; set; }

        // how many times the board was expanded
        public byte Level { get; set; }

        public int Skin { get; set; }

        public List<PathTileData> Tiles { get; set; }

        public List<BuildingData> Buildings { get; set; }

        // the other players on this board when it was sent; null when none
        public List<BoardKings.Player.Remote.RemotePlayerData> Players { get; set; }

        /// <summary>
        /// A new object starts with empty tile and building lists, so Clone and GetDataString can
        /// iterate without null checks.
        /// </summary>
        public BoardData()
        {
            Tiles = new List<PathTileData>();
            Buildings = new List<BuildingData>();
        }

        public BoardData Clone()
        {
            var clone = (BoardData)MemberwiseClone();
            // Each tile and building is cloned, so editing the copy's lists or entries leaves the
            // original alone.
            clone.Tiles = Tiles.ConvertAll(tile => tile.Clone());
            clone.Buildings = Buildings.ConvertAll(building => building.Clone());
            return clone;
        }

        public string GetDataString()
        {
            var builder = new StringBuilder();
            // Commas separate only these three fields. For example, id "b1", level 3 and skin 2
            // give "b1,3,2", and the tile and building strings follow with no separator added
            // here.
            builder.Append(PublicBoardId).Append(',').Append(Level).Append(',').Append(Skin);
            for (int i = 0; i < Tiles.Count; i++)
            {
                // The tile's position in the list is handed to it, so its string can carry its
                // index.
                builder.Append(Tiles[i].GetDataString(i));
            }

            foreach (BuildingData building in Buildings)
            {
                builder.Append(building.GetDataString());
            }

            return builder.ToString();
        }
    }
}
