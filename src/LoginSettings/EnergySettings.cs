namespace BoardKings.LoginSettings
{
    using System;
    using BoardKings.Services;

    /// <summary>
    /// Energy Settings
    /// </summary>
    [Serializable]
    public class EnergySettings : IActivePerks
    {
        /// <summary>
        /// How much energy to award per award period
        /// </summary>
        public int EnergyRefillAmount { get; set; }

        /// <summary>
        /// How many seconds will pass between two consecutive award periods
        /// </summary>
        public int EnergyRefillDurationInSeconds { get; set; }

        /// <summary>
        /// The current default max energy refill base
        /// </summary>
        public int FullEnergyBase { get; set; }

        /// <summary>
        /// This will be added to Full Energy Base to get Full Energy
        /// </summary>
        public int ExtraEnergyDelta { get; set; }

        /// <summary>
        /// Check if double dice is active
        /// </summary>
        public bool UseDoubleDice { get; set; }

        /// <summary>
        /// Check if super refill amount is active
        /// </summary>
        public bool SuperRefillAmountActive { get; set; }

        /// <summary>
        /// Check if super refill duration is active
        /// </summary>
        public bool SuperRefillDurationActive { get; set; }

        /// <summary>
        /// Check if the settings of base max energy has been changed by server 
        /// </summary>
        public bool SuperEnergyBaseActive { get; set; }
    }
}
