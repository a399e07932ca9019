/*
 * Maps tile types to a cell index and encodes that index as an alpha value. The alpha is written
 * into party colours for fixed tile types.
 */
using UnityEngine;
using BoardKings.Utils;
using BoardKings.Layouts.Tool;

public static class MeshHelper
{
    public static float TypeToAlpha(this TileType type)
    {
        // The index is reduced modulo 16 and divided by 15. Steal gives 6, so 6/15 = 0.4. WildCard
        // gives 16 % 16 = 0, the same alpha as Townhall.
        return (type.TypeToCellIndex() % 16) / 15.0f;
    }

    public static float TypeToAlphaStealOpen() => 0.8666667f;

    //converted to layout buttom bonuses with tiles type
    public static int TypeToCellIndex(this TileType type)
    {
        // Types not listed fall to the default and share index 0 with Townhall.
        switch (type)
        {
            case TileType.Townhall: return 0;
            case TileType.Police: return 1;
            case TileType.Train: return 2;
            case TileType.Piggy:
            case TileType.MingleCoin:
                return 3;
            case TileType.Card: return 4;
            case TileType.LandmarkRegular:
            case TileType.LandmarkCard:
                return 5;
            case TileType.Steal: return 6;
            case TileType.MingleGem: return 7;
            case TileType.MingleDamage: return 8;
            case TileType.MingleDestroy: return 9;
            case TileType.MinglePiggy: return 10;
            case TileType.MingleOccupy: return 11;
            case TileType.Gatcha: return 12;
            case TileType.Card3x: return 13;
            case TileType.LandmarkSpecial: return 14;
            case TileType.LayoutGame: return 15;
            case TileType.WildCard: return 16; // move cell count with eatch new tile type
            default: return 0;
        }
    }
}
