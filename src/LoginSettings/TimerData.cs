namespace BoardKings.LoginSettings
{
    using System;

    /// <summary>
    /// Timer data that get for the server.
    /// </summary>
    [Serializable]
    public class TimerData
    {
        /// <summary>
        /// Gets or sets the start time stamp
        /// </summary>
        public long StartTimeStamp { get; set; }

        /// <summary>
        /// Gets or sets the end time stamp
        /// </summary>
        public long EndTimeStamp { get; set; }
    }
}
