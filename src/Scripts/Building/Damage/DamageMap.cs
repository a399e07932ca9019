/*
 * Keeps broken-look materials for each break category, with one copy per source texture.
 * Initialize loads a base material from Resources for every BreakCategoryType value and stores a
 * copy of it under key 0. GetBrokenMaterial then lazily clones that base for each new texture and
 * sets the texture as _Color_Map. Clean destroys every stored copy, and Initialize calls it itself
 * before rebuilding the map.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace BoardKings.Building.Damage {

    /// <summary>
    /// Handler for storing materials specified for damaged canvases.
    /// </summary>
    public class DamageMap : IDamageMap {

        static Array _breakTypes = Enum.GetValues(typeof(BreakCategoryType));

        const string MATERIAL_PATH_FORMAT = "Damage/{0}BreakMaterial";

        const string BREAK_TEXTURE_NAME = "_Color_Map";

        Dictionary<BreakCategoryType, Dictionary<int, Material>> _brokenMaterialMap;

        public Material GetBrokenMaterial(IDamageableComponent damageableComponent) {

            var materialMap = _brokenMaterialMap[damageableComponent.BreakCategory];
            var texture = damageableComponent.Texture;

            EnsureMaterialExists(materialMap, texture);

            // Keyed by the texture's hash code, so within one category the same texture always
            // maps to the same cloned material.
            return materialMap[texture.GetHashCode()];
        }

        public void Initialize() {

            Clean();

            _brokenMaterialMap = new Dictionary<BreakCategoryType, Dictionary<int, Material>>();
            for (int i = 0; i < _breakTypes.Length; i++) {

                var type = (BreakCategoryType)_breakTypes.GetValue(i);
                var materialMap = new Dictionary<int, Material>();

                // For example, the Glass category loads "Damage/GlassBreakMaterial".
                var path = string.Format(MATERIAL_PATH_FORMAT, type.ToString());
                var material = Resources.Load<Material>(path);
                var instance = UnityEngine.Object.Instantiate(material);

                // Key 0 holds the base copy that EnsureMaterialExists clones for each new texture.
                materialMap.Add(0, instance);
                _brokenMaterialMap.Add(type, materialMap);
            }
        }

        public void Clean() {

            if (_brokenMaterialMap == null) {
                return;
            }

            foreach (var map in _brokenMaterialMap.Values) {

                foreach (var item in map.Values) {

                    UnityEngine.Object.Destroy(item);
                }

                map.Clear();
            }

            _brokenMaterialMap.Clear();
            // Set to null so that a second Clean returns at once.
            _brokenMaterialMap = null;
        }

        private void EnsureMaterialExists(Dictionary<int, Material> materialMap, Texture texture) {

            if (materialMap.ContainsKey(texture.GetHashCode())) {
                return;
            }

            var instance = UnityEngine.Object.Instantiate(materialMap[0]);
            instance.SetTexture(BREAK_TEXTURE_NAME, texture);

            materialMap.Add(texture.GetHashCode(), instance);
        }
    }
}
