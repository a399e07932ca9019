/*
 * Collects, once in the constructor, one text entry for each field that differs between two
 * boards: skin, level, the tile and building counts, and per-index tile and building fields up to
 * the shorter list. HasDelta reports whether any entries exist, and ToString joins them with "; "
 * or returns "no delta". A generic Compare prints both values, while two overloads print a delta
 * enum unless it is None.
 */
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;

namespace BoardKings.Board.DeltaUtils
{
    // What differs between two states of a board (A: the local one, B: the server's), for the logs.
    public class BoardDataDelta : IDeltaComparer
    {
        private readonly List<string> _differences = new List<string>();

        public BoardDataDelta(BoardData a, BoardData b)
        {
            // Two nulls give no differences; a single null gives one entry naming the missing side
            // and skips all other checks.
            if (a == null || b == null)
            {
                if (a != b)
                {
                    _differences.Add(a == null ? "A is missing" : "B is missing");
                }
                return;
            }

            Compare("skin", a.Skin, b.Skin);
            Compare("level", a.Level, b.Level);
            Compare("tile count", a.Tiles.Count, b.Tiles.Count);
            // Only indexes present on both sides are compared; extra tiles show up only in the
            // count entry.
            for (int i = 0; i < a.Tiles.Count && i < b.Tiles.Count; i++)
            {
                Compare("tile " + i + " building", a.Tiles[i].LinkedBuildingIndex, b.Tiles[i].LinkedBuildingIndex);
                Compare("tile " + i + " cop", GetBoolDelta(a.Tiles[i].HasCop, b.Tiles[i].HasCop));
            }

            Compare("building count", a.Buildings.Count, b.Buildings.Count);
            for (int i = 0; i < a.Buildings.Count && i < b.Buildings.Count; i++)
            {
                BuildingData buildingA = a.Buildings[i];
                BuildingData buildingB = b.Buildings[i];
                Compare("building " + i + " type", buildingA.Type, buildingB.Type);
                Compare("building " + i + " level", buildingA.Level, buildingB.Level);
                Compare("building " + i + " damaged", GetBoolDelta(buildingA.IsDamaged, buildingB.IsDamaged));
                Compare("building " + i + " occupy", GetOccupyDelta(buildingA, buildingB));
            }
        }

        public bool HasDelta
        {
            get { return _differences.Count > 0; }
        }

        public override string ToString()
        {
            return HasDelta ? string.Join("; ", _differences) : "no delta";
        }

        private void Compare<T>(string what, T a, T b)
        {
            if (!EqualityComparer<T>.Default.Equals(a, b))
            {
                // For example, levels 3 and 4 give "level: 3 / 4".
                _differences.Add(string.Format("{0}: {1} / {2}", what, a, b));
            }
        }

        private void Compare(string what, BoolDeltaType delta)
        {
            if (delta != BoolDeltaType.None)
            {
                _differences.Add(what + ": " + delta);
            }
        }

        private void Compare(string what, OccupyDelta delta)
        {
            if (delta != OccupyDelta.None)
            {
                _differences.Add(what + ": " + delta);
            }
        }

        private static BoolDeltaType GetBoolDelta(bool a, bool b)
        {
            // For example, a false and b true give AFalseBTrue.
            return a == b ? BoolDeltaType.None : b ? BoolDeltaType.AFalseBTrue : BoolDeltaType.BFalseATrue;
        }

        private static OccupyDelta GetOccupyDelta(BuildingData a, BuildingData b)
        {
            if (a.OccupiedBy == null && b.OccupiedBy == null)
            {
                return OccupyDelta.None;
            }

            if (a.OccupiedBy == null || b.OccupiedBy == null)
            {
                // Names the side that is occupied when only one is.
                return a.OccupiedBy != null ? OccupyDelta.AOccupiedBUnoccupied : OccupyDelta.BOccupiedAUnoccupied;
            }

            // Both occupied: the occupiers are compared with ==, and any mismatch is reported
            // without their values.
            return a.OccupiedBy == b.OccupiedBy ? OccupyDelta.None : OccupyDelta.OccupierIdMismatch;
        }
    }
}
