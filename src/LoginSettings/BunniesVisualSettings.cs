namespace BoardKings.LoginSettings
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Settings relevant to the collect visual
    /// </summary>
    [Serializable]
    public class BunniesVisualSettings
    {
        /// <summary>
        /// Gets or sets the the cap increase for coins payouts
        /// when compared to the arrival cap
        /// </summary>
        public double CoinsCapIncrease { get; set; }

        /// <summary>
        /// Gets or sets the absolute minimum amount of coins that will be paid out
        /// </summary>
        public long CoinsCapMinimum { get; set; }

        /// <summary>
        /// Gets or sets the absolute maximum of coins that will be paid out
        /// </summary>
        public long CoinsCapMaximum { get; set; }

        /// <summary>
        /// Gets or sets the absolute minimum amount of rolls that will be paid out
        /// </summary>
        public int RollsCapMinimum { get; set; }

        /// <summary>
        /// Gets or sets the absolute maximum amount of rolls that will be paid out
        /// </summary>
        public int RollsCapMaximum { get; set; }

        /// <summary>
        /// Gets or sets the absolute minimum amount of gems that will be paid out
        /// </summary>
        public int GemsCapMinimum { get; set; }

        /// <summary>
        /// Gets or sets the absolute maximum amount of gems that will be paid out
        /// </summary>
        public int GemsCapMaximum { get; set; }

        /// <summary>
        /// Gets or sets the percentage of the dolls that the first phase of collecting resources
        /// will last for. (smallPortions)
        /// </summary>
        public float SmallEndAtPrecentage { get; set; }

        /// <summary>
        /// Gets or sets the eq we will use to check if we need to attack
        /// with the attack sequnce the coins increment
        /// </summary>
        public float CoinsMaximumMinimumRatio { get; set; }

        /// <summary>
        /// Defines the number of times the SmallPortions mood will multiply
        /// the bunnies fall time.
        /// 3 will mean that the bunnies will fall for 3 times as long as the normal sequence and on the
        /// 4th time an attack will happen.
        /// </summary>
        public int SmallPortionsTimerMultiplier { get; set; }

        /// <summary>
        /// This multiplier is used to make the "Too High" mood bunnies come every time 
        /// we need the small portions to come.
        /// The value should be smaller than 1 to make the bunnies come faster
        /// </summary>
        public float CoinsSmallPortionsMultiplier { get; set; }

        /// <summary>
        /// The multiplier for rolls
        /// </summary>
        public float RollsSmallPortionsMultiplier { get; set; }

        /// <summary>
        /// The multiplier for gems
        /// </summary>
        public float GemsSmallPortionsMultiplier { get; set; }

        /// <summary>
        /// Gets or sets the minimum time in seconds that the bunnies will fly in the visual
        /// </summary>
        public float MinTimeToShowResourcesInSeconds { get; set; }

        /// <summary>
        /// Gets or sets the maximum time in seconds that the bunnies will fly in the visual
        /// </summary>
        public float MaxTimeToShowResourcesInSeconds { get; set; }

        /// <summary>
        /// Gets or sets the time in seconds to mark a user as inactive
        /// </summary>
        public float TimeToSetUserAsInactive { get; set; }

        /// <summary>
        /// Gets or sets the mood multiplier dictionary
        /// </summary>
        public List<MoodTimerMultiplier> MoodTimerMultiplier { get; set; }

        /// <summary>
        /// Check if we should shuffle the start point of the bunnies
        /// </summary>
        public bool IsNeedShuffle { get; set; }
    }
}
