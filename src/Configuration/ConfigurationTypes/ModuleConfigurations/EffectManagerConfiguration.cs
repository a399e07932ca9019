/*
 * Registers configured effects with an effect manager. Each entry maps an effect name to a
 * Resources path, and the IEffect component of the loaded prefab is registered under that name.
 * Entries that fail to load or lack an IEffect are logged and skipped. The SortedDictionary makes
 * registration run in name order.
 */
using System.Collections.Generic;
using MideRel.Configuration.Interfaces;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.Effects.Configuration
{
    public class EffectManagerConfiguration : IConfigurable
    {
        public SortedDictionary<string, string> EffectResources { get; set; }

        public void Configure(IEffectManager effectManager)
        {
            LoadAndCacheEffects(effectManager);
        }

        private void LoadAndCacheEffects(IEffectManager effectManager)
        {
            foreach (var effect in EffectResources)
            {
                #region HotFix
                var effectObj = Resources.Load<GameObject>(effect.Value);
                #endregion HotFix
                // A missing object and a missing component both end in the same log and skip.
                var effectParticle = effectObj != null ? effectObj.GetComponent<IEffect>() : null;

                if (effectParticle == null)
                {
                    JellyLogger.Log("Could not load effect resource for " + effect.Key, LogLevelType.Error);
                    continue;
                }

                effectManager.RegisterEffect(effect.Key, effectParticle);
            }
        }
    }
}
