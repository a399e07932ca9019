/*
 * Color table embedded in the graphic settings asset that maps color, building and district enum
 * values to colors set in the inspector. Every lookup scans a serialized list with List.Find, so
 * when a type appears twice the first entry wins. Building color lookups fall back to one default
 * color when a type has no group. The group and district lookups return null instead and leave
 * that case to the caller.
 */
using System;
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Path.Data;
using UnityEngine;

namespace BoardKings.Scriptables
{
    [Serializable]
    public class BKGraphicData
    {
        [SerializeField]private List<BKColorTypePair> _bkColors;
        [SerializeField]private List<BKBuildingColorGroup> _bkBuildingTypeColorGroups;
        [SerializeField]private Color _bkDefaultBuildingColor;
        [SerializeField]private List<BKDistrictTypeColorPair> _bkDistrictTypeColorPairs;

        public Color GetColor(BKColorType type)
        {
            // Every requested type needs an entry: with none, Find returns null and reading Color
            // on it throws.
            return _bkColors.Find(arg => arg.Type == type).Color;
        }

        public Color GetBuildingTypeColor(BuildingType type)
        {
            var bkTypeColorGroup = GetBuildingTypeColorGroup(type);

            // A missing group yields the shared default color rather than a null group or an empty
            // color.
            return bkTypeColorGroup == null ? _bkDefaultBuildingColor : bkTypeColorGroup.MainColor;
        }
        
        public Color GetBuildingTypeUnlitColor(BuildingType type)
        {
            var bkTypeColorGroup = GetBuildingTypeColorGroup(type);

            return bkTypeColorGroup == null ? _bkDefaultBuildingColor : bkTypeColorGroup.UnlitColor;
        }

        public BKBuildingColorGroup GetBuildingTypeColorGroup(BuildingType type)
        {
            var group = _bkBuildingTypeColorGroups.Find(arg => arg.Type == type);

            return group;
        }
        
        public BKDistrictTypeColorPair GetDistrictTypeColorPair(DistrictType type)
        {
            var group = _bkDistrictTypeColorPairs.Find(arg => arg.Type == type);

            return group;
        }
        
        [Serializable]
        private class BKColorTypePair
        {
            public BKColorType Type;
            public Color Color;
        }

        [Serializable]
        public class BKBuildingColorGroup
        {
            public BuildingType Type;
            public Color MainColor;
            public Color UnlitColor;
            public Color SecondaryColor;
            public Color FadeColor;
        }
        
        [Serializable]
        public class BKDistrictTypeColorPair
        {
            public DistrictType Type;
            public Color DarkColor;
            public Color LightColor;
        }
    }
}
