/*
 * Serializable data pairing a start and end balance with a package index.
 */
using System;

namespace BoardKings.Types
{
    [Serializable]
    public class RangeMap
    {
        #region Getters And Setters

        public int StartBalance { get; set; }
        public int EndBalance { get; set; }
        public int PackageIndex { get; set; }

        #endregion
    }
}
