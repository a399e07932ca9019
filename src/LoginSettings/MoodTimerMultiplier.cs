namespace BoardKings.LoginSettings
{
    using System;

    /// <summary>
    /// The data object of the SmallPortions mood multiplier
    /// </summary>
    [Serializable]
    public class MoodTimerMultiplier
    {
        /// <summary>
        /// The type of mood mood to multiply by
        /// </summary>
        public PopulationMoral.PopulationMoralType MoralType { get; set; }

        /// <summary>
        /// The multiplier that is used when the user has the given mood type
        /// </summary>
        public float Multiplier { get; set; }
    }
}
