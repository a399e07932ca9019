namespace BoardKings.LoginSettings.Mock
{
    using BoardKings.Timing;

    /// <summary>
    /// The basic Timer mock data
    /// </summary>
    [System.Serializable]
    public class TimerDataMockConfiguration
    {
        /// <summary>
        /// Gets or set seconds until the timer will start
        /// </summary>
        public int SecondsUntilStart { get; set; }

        /// <summary>
        /// Gets or set seconds until the timer will end
        /// </summary>
        public int SecondsUntilEnd { get; set; }
    }
}
