/*
 * Defines per-power settings for the card effect: a background color plus two particle groups
 * using the same ParticalsBaseValues as the button effect.
 */
using System;
using UnityEngine;

namespace BoardKings.MultiplierEffects
{   
    [Serializable]
    public class CardFxParametersPerPower
    {
        public string Name;
        public DiceFxPowerType PowType;

        public Color BgColor = Color.white;
        public ParticalsBaseValues Large_O = new ParticalsBaseValues();
        public ParticalsBaseValues Large_X = new ParticalsBaseValues();

        public CardFxParametersPerPower(DiceFxPowerType powType)
        {
            Name = powType.ToString();
            PowType = powType;
        }

        /// <summary>
        /// BgColor is kept; only the two particle groups return to defaults.
        /// </summary>
        public void Reset()
        {
            Large_O = new ParticalsBaseValues();
            Large_X = new ParticalsBaseValues();
        }
    }

}
