/*
 * Serializable layout map: the list of layouts, an unlocked flag, and two optional integers that
 * are null when no value is set.
 */
using System;
using System.Collections.Generic;

namespace BoardKings.LoginSettings
{
    [Serializable]
    public class LayoutMap
    {
        public List<LayoutData> Layouts { get; set; }
        
        public bool HasUnlockedMap { get; set; }
        
        public int? MapLookAhead { get; set; }
        
        public int? NextLayoutAtLevel { get; set; }
    }
}
