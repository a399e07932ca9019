/*
 * A ScriptableObject that holds the list of perk visual settings and builds a lookup by perk type
 * the first time it is read. If two entries share a type, the later one wins. The map is kept
 * until it is cleared through the "Reset map" context menu, so changes to the list after the first
 * lookup are not seen before that.
 */
using System.Collections.Generic;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.GUI.Shop
{
    [CreateAssetMenu(menuName = "Scriptables/Perks visual resources")]
    public class PerksBadgesResourcesSO : ScriptableObject
    {
        [SerializeField]
        private List<PerksVisualSettings> _perksVisualSettings;

        private Dictionary<PerksType, PerksVisualSettings> _visualSettingsMap = new Dictionary<PerksType, PerksVisualSettings>();

        public Dictionary<PerksType, PerksVisualSettings> VisualSettingsMap
        {
            get
            {
                // An empty map is rebuilt on every read, so an empty list triggers a rebuild
                // attempt each time.
                if (_visualSettingsMap.IsNullOrEmpty())
                {
                    MapVisualSettings();
                }
                return _visualSettingsMap;
            }
        }

        private void MapVisualSettings()
        {
            if (!_visualSettingsMap.IsNullOrEmpty())
            {
                return;
            }

            foreach (var perkVisualSetting in _perksVisualSettings)
            {
                _visualSettingsMap[perkVisualSetting.PerkType] = perkVisualSetting;
            }
        }

        [ContextMenu("Reset map")]
        private void ResetMap()
        {
            if (_visualSettingsMap.IsNullOrEmpty())
            {
                return;
            }
            _visualSettingsMap.Clear();
        }
    }
}
