/*
 * Passes a layout theme's board and glue parts to their controllers. The tiles controller and
 * connections are held as references but get no theme here.
 */
using BoardKings.Layouts.Theme;
using BoardKings.Utils;
using UnityEngine;

public class InGameLayoutFacade : MonoBehaviour
{
    public BoardKings.Layouts.Tool.ExportLayoutConnections Connections;
    public BoardKings.Layouts.InGame.InGameBoardController Board;
    public BoardKings.Layouts.InGame.InGameGlueController Glue;
    public BoardKings.Layouts.InGame.InGameTilesController Tiles;

    public void SetTheme(ThemeLayoutData themeData)
    {
        Board.SetTheme(themeData.Board);
        Glue.SetTheme(themeData.Glue);
    }
}
