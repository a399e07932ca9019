namespace BoardKings.LoginSettings
{
    using System;

    /// <summary>
    /// Carries information to be shown in a banner when hyper power is active
    /// </summary>
    [Serializable]
    public class HyperPowerBanner
    {
        /// <summary>
        /// Gets or sets the refill amount for energy in regular mode
        /// </summary>
        public int OldRefillAmount { get; set; }

        /// <summary>
        /// Gets or sets the refill amount for energy in hyper power mode
        /// </summary>
        public int NewRefillAmount { get; set; }

        /// <summary>
        /// Gets or sets the capacity increase factor
        /// </summary>
        public int CapacityIncrease { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show an Energy Multiplier in the hyper power banner.
        /// </summary>
        public bool UseEnergyMultiplier { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show an Energy Capacity Multiplier in the hyper power banner.
        /// </summary>
        public bool UseEnergyCapacityMultiplier { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show a Multiplier in the hyper power banner.
        /// </summary>
        public bool UseMultiplier { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether we treat all Hyper abilities enabled as Hyper Power.
        /// </summary>
        public bool TreatAllEnabledAsHyperPower { get; set; }

        /// <summary>
        /// Gets or sets the energy refill capacity multiplier.
        /// when hyper power is active.
        /// </summary>
        public float EnergyCapacityMultiplier { get; set; }

        /// <summary>
        /// Validates is Hyper
        /// </summary>
        public bool ShowHyper => TreatAllEnabledAsHyperPower && UseEnergyCapacityMultiplier && UseEnergyMultiplier && UseMultiplier;

        /// <summary>
        /// Validates is it Turbo
        /// </summary>
        public bool ShowTurbo => UseEnergyMultiplier;

        /// <summary>
        /// Validates is it rock and roll
        /// </summary>
        public bool ShowRockAndRoll => UseEnergyCapacityMultiplier;

        /// <summary>
        /// Gets the turbo factor of the power ups.
        /// </summary>
        public float TurboFactor => NewRefillAmount / (float)OldRefillAmount;

        /// <summary>
        /// Gets energy capacity multiplier.
        /// </summary>
        public int CapacityMultiplier => (int)(CapacityIncrease / 100f) + 1;
    }

}
