/*
 * Plays one particle burst per request. The particle system is chosen by resource type and the
 * particle count by blast type, using two inspector arrays that Awake indexes into dictionaries.
 * Each Blast first deactivates every effect so that only one shows at a time. It then rewrites
 * burst slot 0 of the chosen system and reactivates it. Nothing is shown when this object is
 * inactive or when either type has no entry.
 */
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.GUI.Economy {

    /// <summary>
    /// Script for driving blasts of resources animations on the screen.
    /// </summary>
    public class ResourceBlastDriver : MonoBehaviour {

        [SerializeField]
        private ResourceTypeEffect[] _resourceEffect;
        [SerializeField]
        private BlastConfiguration[] _blastConfigurations;

        /// <summary>
        /// Lookups built from the serialized arrays by MapConfigurations; when two entries share a
        /// key, the later one overwrites the earlier.
        /// </summary>
        private Dictionary<ResourceType, ResourceTypeEffect> _effectsMap = new Dictionary<ResourceType, ResourceTypeEffect>();
        private Dictionary<ResourceBlastType, BlastConfiguration> _configurationsMap = new Dictionary<ResourceBlastType, BlastConfiguration>();

        /// <summary>
        /// All effects start hidden and both maps are filled before any Blast call can run.
        /// </summary>
        private void Awake() {
            ResetEffects();
            MapConfigurations();
        }

        /// <summary>
        /// Shows the relevant effect for the resource and blast type.
        /// </summary>
        /// <param name="resourceType">Resource type.</param>
        /// <param name="resourceBlastType">Resource blast type.</param>
        public void Blast(ResourceType resourceType, ResourceBlastType resourceBlastType) {
            // While inactive in the hierarchy the call is ignored, and the effects keep their
            // current state.
            if (!gameObject.activeInHierarchy) {
                return;
            }

            // Hiding everything happens before the lookups, so a request with an unmapped type
            // still stops whatever was showing.
            ResetEffects();

            ResourceTypeEffect resourceTypeEffect;
            _effectsMap.TryGetValue(resourceType, out resourceTypeEffect);

            BlastConfiguration blastConfiguration;
            _configurationsMap.TryGetValue(resourceBlastType, out blastConfiguration);

            if (resourceTypeEffect == null || blastConfiguration == null) {
                return;
            }

            // One burst at time 0 that emits ParticlesCount particles, with one cycle and a 0.01 s
            // interval; writing it to slot 0 replaces the burst set on the asset.
            ParticleSystem.Burst burst = new ParticleSystem.Burst(0.0f, blastConfiguration.ParticlesCount, 1, 0.01f);
            resourceTypeEffect.PS.emission.SetBurst(0, burst);
            
            GameObjectUtils.SafeSetActive(resourceTypeEffect.PS.gameObject, true);
        }

        private void ResetEffects() {
            foreach (ResourceTypeEffect effect in _resourceEffect) {
                GameObjectUtils.SafeSetActive(effect.PS.gameObject, false);
            }
        }

        /// <summary>
        /// Both maps are recreated, replacing the instances from the field initializers.
        /// </summary>
        private void MapConfigurations() {
            _effectsMap = new Dictionary<ResourceType, ResourceTypeEffect>();
            _configurationsMap = new Dictionary<ResourceBlastType, BlastConfiguration>();

            foreach (ResourceTypeEffect resourceTypeEffect in _resourceEffect) {
                _effectsMap[resourceTypeEffect.ResourceType] = resourceTypeEffect;
            }

            foreach (BlastConfiguration blastConfiguration in _blastConfigurations) {
                _configurationsMap[blastConfiguration.ResourceBlastType] = blastConfiguration;
            }
        }

        /// <summary>
        /// Pairs a resource type with the particle system that plays for it.
        /// </summary>
        [Serializable]
        public class ResourceTypeEffect {
            public ResourceType ResourceType;
            public ParticleSystem PS;
        }

        /// <summary>
        /// Sets how many particles a blast of this type emits.
        /// </summary>
        [Serializable]
        public class BlastConfiguration {
            public ResourceBlastType ResourceBlastType;
            public int ParticlesCount;
        }
    }

}
