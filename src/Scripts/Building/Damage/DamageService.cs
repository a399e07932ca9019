using System;

using UnityEngine;

using BoardKings.Tournament;

namespace BoardKings.Building.Damage {

    /// <summary>
    /// Handler for managing Damaging assets.
    /// </summary>
    public class DamageService : IDamageService {

        DamageType _damageType;

        IDamageMap _damageMap = new DamageMap();

        [Inject]
        public ITournamentCampaignService TournamentCampaignService { get; private set; }

        /// <summary>
        /// Called when current damage type hasn't been set.
        /// </summary>
        public void Initialize() {

            _damageMap.Initialize();

            int customDamage = TournamentCampaignService.TournamentCampaignDamageType;

            if (Enum.IsDefined(typeof(DamageType), customDamage)) {
                _damageType = (DamageType)customDamage;
            }
        }

        /// <summary>
        /// Called when we want to set up the damage type
        /// </summary>
        public void Initialize(DamageType damageType) {

            _damageMap.Initialize();

            _damageType = damageType;
        }

        public DamageType DamageType { get { return _damageType; } }

        [Deconstruct]
        public void Deconstruct() {

            _damageMap.Clean();
        }

        public void ApplyDamage(IDamageable damageable, bool animate) {

            if (damageable == null) {
                return;
            }

            if (damageable.DamageableComponents != null) {

                for (int i = 0; i < damageable.DamageableComponents.Count; i++) {

                    ApplyDamageOnDamageable(damageable.DamageableComponents[i]);
                }
            }

            damageable.Damage(animate);
        }

        private void ApplyDamageOnDamageable(IDamageableComponent damageable) {

            // we have to skip if blank material, we don't want to spent that memory for damaging assets
            if(damageable.Texture == null || damageable.IsDamaged) {

                return;
            }
            
            Material brokenMaterial = _damageMap.GetBrokenMaterial(damageable);

            damageable.DamagableMaterial = brokenMaterial;
        }
    }
}
