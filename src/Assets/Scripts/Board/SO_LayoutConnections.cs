using System.Collections.Generic;
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts.Theme;
using MiniGames;
using UnityEngine;

namespace BoardKings.Board
{
    // A board layout's configuration asset: its id, its layout and board, its mayor, and the layout games it supports.
    public class SO_LayoutConnections : ScriptableObject
    {
        public string Id;
        public string Name;
        public int Version;

        public GameObject MayorChat;
        public Sprite MayorPortrait;
        public GameObject MayorBunny;

        // the layout itself (tiles, buildings, glue, anchors) and its board
        public DefinitionLayout Layout;
        public BoardLayoutData BoardData = new BoardLayoutData();

        public MiniGameExportData LayoutGame;
        public List<MiniGameExportData> SupportedLayoutGames = new List<MiniGameExportData>();
    }
}
