/*
 * Two components that tune dice particle effects from a per-power parameter set. The first drives
 * a contact burst with an optional shock effect. The second drives a trail built from particles
 * plus a trail renderer. Each SetPower call overwrites the relevant settings. A trail part whose
 * data is marked inactive is switched off, and its other settings are left as they were.
 */
using BoardKings.Effects;
using BoardKings.MultiplierEffects;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Dice
{
    public class DiceFxContact : BasicParticleSystemEffect
    {
        public ParticleSystem Particals;
        public ParticleSystem ParticalsShock;

        public void SetPower(DiceFxParametersPerPower fxParameters)
        {
            //set particals
            var emission = Particals.emission;
            // Replaces all existing bursts with a single burst at time zero that emits BurstCount
            // particles.
            emission.SetBursts(new ParticleSystem.Burst[] { new ParticleSystem.Burst(0, fxParameters.Contact.BurstCount) });
            Particals.startSpeed = fxParameters.Contact.StartSpeedMultiplier;

            //set particals shock
            ParticalsShock.startLifetime = fxParameters.ContactShock.LiveTime;
            ParticalsShock.startSize = fxParameters.ContactShock.StartSize;
            // Lifetime and size are written even when the shock object is being deactivated.
            ParticalsShock.gameObject.SetActive(fxParameters.ContactShock.IsActive);
        }
    }

    public class DiceFxTrail : MonoBehaviour
    {             
        public ParticleSystem Particals;
        public TrailRenderer Trail;
        /// <summary>
        /// Shader property name that the trail color is written to.
        /// </summary>
        const string COLOR_VALUE_NAME = "_Color";

        public void SetPower(DiceFxParametersPerPower fxParameters)
        {            
            SetParticlesPower(fxParameters.TrailParticals);
            SetTrailPower(fxParameters.Trail);
        }

        void SetParticlesPower(ParticalsTrailFxData data)
        {
            // The active state is applied first. The remaining values are set only for an active
            // particle system.
            Particals.gameObject.SafeSetActive(data.IsActive);
            if (data.IsActive)
            {
                Particals.startColor = data.StartColor;
                Particals.startSpeed = data.SpeedMultiplier;
                Particals.startSize = data.SizeMultiplier;
                var emission = Particals.emission;
                // The emission rate becomes EmissionMultiplier scaled by the shared linear curve.
                // Play is then called with the new values in place.
                emission.rate = new ParticleSystem.MinMaxCurve(data.EmissionMultiplier, DiceFxHelper.CurveLinearOneOne);
                Particals.Play(); 
            }
        }

        void SetTrailPower(TrailFxData data)
        {
            Trail.gameObject.SafeSetActive(data.IsActive);
            if(data.IsActive)
            {
                // The color goes onto the material in use at that moment. When OverridMaterial is
                // set, it replaces that material afterwards, so the override keeps its own color.
                Trail.material.SetColor(COLOR_VALUE_NAME, data.MainColor);
                Trail.time = data.Time;
                Trail.startWidth = data.StartWidth;
                if (data.OverridMaterial != null)
                {
                    Trail.material = data.OverridMaterial;
                }
            }
        }
    }
}
