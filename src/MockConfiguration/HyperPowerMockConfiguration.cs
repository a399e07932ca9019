namespace BoardKings.LoginSettings.Mock
{
    using System;
    using BoardKings.Multipliers;
    using BoardKings.LoginSettings;

    /// <summary>
    /// Object for mocking Hyper power with. 
    /// </summary>
    [Serializable]
    public class HyperPowerMockConfiguration
    {
        /// <summary>
        /// Gets or sets a value indicating whether this power up is on.
        /// </summary>
        public bool IsFeatureOn { get; set; }

        /// <summary>
        /// Gets or sets the hyper power duration.
        /// </summary>
        public int DurationInMinutes { get; set; }

        /// <summary>
        /// Gets or sets the hyper power energy multiplier current value.
        /// </summary>
        public float EnergyMultiplier { get; set; }

        /// <summary>
        /// Gets or sets the hyper power multiplier current value.
        /// </summary>
        public MultiplierSetting Multiplier { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether we start the mock with
        /// hyper power already ON.
        /// </summary>
        public bool StartWithHyperPower { get; set; }

        /// <summary>
        /// Gets or sets the time from now (GetCurrentTimestampInSeconds) that hyper power will end.
        /// </summary>
        public int HyperEndSecondsFromNow { get; set; }

        /// <summary>
        /// Gets or sets the data for the hyper power banner
        /// </summary>
        public HyperPowerBanner BannerData { get; set; }
    }
}
