namespace BoardKings.LoginSettings
{
    using System;

    /// <summary>
    /// Hyper power settings received from server
    /// </summary>
    [Serializable]
    public class HyperPowerData 
    {
        /// <summary>
        /// The multiplier to benefit from during the hyper power time
        /// </summary>
        public float EnergyMultiplier { get; set; }

        /// <summary>
        /// The timestamp of the hyper power end time
        /// </summary>
        public long HyperPowerEndTimeStamp { get; set; }

        /// <summary>
        /// Gets or sets the energy refill capacity multiplier.
        /// when hyper power is active.
        /// </summary>
        public float EnergyCapacityMultiplier { get; set; }
    }
}
