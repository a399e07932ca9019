/*
 * Two-sided difference kinds between A and B, for a boolean and for occupancy, plus a HasDelta
 * contract.
 */
using UnityEngine;
using BoardKings.Board;
using BoardKings.Utils;

namespace BoardKings.Board.DeltaUtils
{
    public enum BoolDeltaType
    {
        None,
        AFalseBTrue,
        BFalseATrue,
    }

    public enum OccupyDelta
    {
        None,
        AOccupiedBUnoccupied,
        BOccupiedAUnoccupied,
        OccupierIdMismatch,
    }

    public interface IDeltaComparer
    {
        bool HasDelta { get; }
    }
}
