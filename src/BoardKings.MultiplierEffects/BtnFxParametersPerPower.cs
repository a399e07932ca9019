/*
 * Defines per-power settings for the button particle effect: each power type gets four particle
 * groups, each with an on/off switch, color, emission rate, size and speed multipliers and a
 * scale. FxButtonController.SetPower applies one such entry, multiplying the base speed and size
 * from StartParticalsParams by these multipliers.
 */
using System;
using UnityEngine;

namespace BoardKings.MultiplierEffects
{
    [Serializable]  
    public class ParticalsBaseValues
    {
        public bool IsActive = true;
        public Color StartColor = Color.white;
        public float EmissionRate = 1f;
        public float SizeMultiplier = 1f;
        public float SpeedMultiplier = 1f;
        public float Scale = 1f;
    }

    [Serializable]
    public class BtnFxParametersPerPower
    {
        public string Name;
        public DiceFxPowerType PowType;

        public ParticalsBaseValues Large_O = new ParticalsBaseValues();
        public ParticalsBaseValues Large_X = new ParticalsBaseValues();
        public ParticalsBaseValues Micro = new ParticalsBaseValues();
        public ParticalsBaseValues Wave = new ParticalsBaseValues();

        public BtnFxParametersPerPower(DiceFxPowerType powType)
        {
            Name = powType.ToString();
            PowType = powType;
        }

        /// <summary>
        /// Replaces all four particle groups with fresh defaults, discarding any edited values
        /// while keeping Name and PowType.
        /// </summary>
        public void Reset()
        {
            Large_O = new ParticalsBaseValues();
            Large_X = new ParticalsBaseValues();
            Micro = new ParticalsBaseValues();
            Wave = new ParticalsBaseValues();
        }
    }
}
