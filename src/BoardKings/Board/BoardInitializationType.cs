/*
 * Occasions a board setup can be tagged with, Login first at value 0.
 */
using UnityEngine;

namespace BoardKings.Board
{
    public enum BoardInitializationType
    {
        Login,
        PostTutorialLogin,
        BuildingUpgrade,
        ArrivalToMingle,
        GotBackToOwnBoard,
        GridChanged,
        FullStateUpdate,
        MingleTileRegeneration,
    }
}
