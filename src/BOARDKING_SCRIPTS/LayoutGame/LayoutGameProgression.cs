/*
 * Point progress of a layout game, with refresh timing fields that may be absent.
 */
using System;

namespace BoardKings.LayoutGame
{
    [Serializable]
    public class LayoutGameProgression
    {
        public int CurrentPoints;
        public int StartPoints;
        public int EndPoints;

        public long? RefreshTimestamp;
        public int? TotalRefreshTime;
        public int? PointsRefresh;
    }
}
