using System;
using BoardKings.Multipliers;
using BoardKings.LoginSettings;

namespace BoardKings.LoginSettings
{
    /// <summary>
    /// Hyper power settings data object
    /// </summary>
    [Serializable]
    public class HyperPowerSettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether this power up is on.
        /// </summary>
        public bool IsHyperPowerOn { get; set; }


        /// <summary>
        /// Gets or sets the hyper power duration.
        /// </summary>
        public int DurationInMinutes { get; set; }


        /// <summary>
        /// Gets or sets the hyper power energy multiplier current value.
        /// </summary>
        public float EnergyMultiplier { get; set; }

        /// <summary>
        /// Gets or sets the energy refill capacity multiplier.
        /// when hyper power is active.
        /// </summary>
        public float EnergyCapacityMultiplier { get; set; }

        /// <summary>
        /// Gets or sets the hyper power multiplier current value.
        /// </summary>
        public MultiplierSetting Multiplier { get; set; }

        /// <summary>
        /// Gets or sets the banner data
        /// </summary>
        public HyperPowerBanner BannerData { get; set; }
    }
}
