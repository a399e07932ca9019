/*
 * Applies one power level to the four particle systems of a button effect and shows, hides or
 * triggers it. SetPower pairs each particle system with its ParticalsBaseValues and with the
 * matching base speed and size from StartParticalsParams. Disabled groups are turned off; the
 * others get color, speed, size, scale and emission rate. OnPress forwards to FxButtonPress.
 */
using UnityEngine;

namespace BoardKings.MultiplierEffects
{
    public class FxButtonController : MonoBehaviour
    {
        public GameObject FxHolder;
        public ParticleSystem Large_O;
        public ParticleSystem Large_X;
        public ParticleSystem Micro;
        public ParticleSystem Wave;
        public FxButtonPress FxPress;

        public void SetPower(BtnFxParametersPerPower fxParameters, StartParticalsParams startValues)
        {
            SetParticalsParams(Large_O, fxParameters.Large_O, startValues.sSpeedMax_OX, startValues.sSizeMax_OX);
            SetParticalsParams(Large_X, fxParameters.Large_X, startValues.sSpeedMax_X, startValues.sSizeMax_X);
            SetParticalsParams(Micro, fxParameters.Micro, startValues.sSpeedMax_M, startValues.sSizeMax_M);
            SetParticalsParams(Wave, fxParameters.Wave, startValues.sSpeedMax_W, startValues.sSizeMax_W);
        }

        public void Show()
        {
            FxHolder.SetActive(true);
        }

        public void Hide()
        {
            FxHolder.SetActive(false);
        }

        public void OnPress()
        {
            FxPress.OnPress();
        }

        private void SetParticalsParams(ParticleSystem particals, ParticalsBaseValues parameters, float startSpeed, float startSize)
        {
            if (!parameters.IsActive)
            {
                particals.gameObject.SetActive(false);
                return;
            }

            particals.gameObject.SetActive(true);
            particals.startColor = parameters.StartColor;
            // Final value is base times multiplier; Micro with base speed 12 and SpeedMultiplier
            // 1.5 starts at 18, and base size 0.1 with SizeMultiplier 2 gives 0.2.
            particals.startSpeed = startSpeed * parameters.SpeedMultiplier;
            particals.startSize = startSize * parameters.SizeMultiplier;
            particals.transform.localScale = Vector3.one * parameters.Scale;

            // The emission module is a struct that writes straight through to its particle system,
            // so setting rate on this local copy takes effect.
            ParticleSystem.EmissionModule em = particals.emission;
            em.rate = parameters.EmissionRate;
        }
    }
}
