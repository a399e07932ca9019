/*
 * A scriptable asset that holds the list of resource visual settings and exposes them as a
 * dictionary keyed by resource type. The dictionary is built lazily from the list on first access.
 */
using BoardKings.GUI.ResourceChangeIndicator;
using MideRel.Extensions;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.GUI.Economy {

    /// <summary>
    /// Scriptable for holding the pallete of all used resources (visual settings).
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Resources Palate")]
    public class ResourcesPalateSO : ScriptableObject {

        [SerializeField]
        private List<ResourceTypeVisualSetting> _resourceVisualSettings;

        private Dictionary<ResourceType, ResourceTypeVisualSetting> _visualSettingsMap = new Dictionary<ResourceType, ResourceTypeVisualSetting>();

        /// <summary>
        /// The map is filled on any read that finds it empty; if the list is empty, a fill is tried
        /// again on every read. For duplicate types the last entry wins. The live dictionary is
        /// returned, so changes callers make to it persist.
        /// </summary>
        public Dictionary<ResourceType, ResourceTypeVisualSetting> VisualSettingsMap {
            get {
                if (_visualSettingsMap.IsNullOrEmpty<KeyValuePair<ResourceType, ResourceTypeVisualSetting>>()) {
                    MapVisualSettings();
                }
                return _visualSettingsMap;
            }
        }

        private void MapVisualSettings() {
            // Guards against adding entries again when the map is already filled.
            if (!_visualSettingsMap.IsNullOrEmpty<KeyValuePair<ResourceType, ResourceTypeVisualSetting>>()) {
                return;
            }
            foreach (ResourceTypeVisualSetting setting in _resourceVisualSettings) {
                _visualSettingsMap[setting.ResourceType] = setting;
            }
        }
    }
}
