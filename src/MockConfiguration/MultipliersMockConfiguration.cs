namespace BoardKings.LoginSettings.Mock
{
    using System;
    using System.Collections.Generic;
    using BoardKings.Multipliers;

    /// <summary>
    /// Object for mocking multipliers with. 
    /// </summary>
    [Serializable]
    public class MultipliersMockConfiguration
    {
        /// <summary>
        /// Gets or sets a value indicating whether [feature on].
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets the multiplier settings.
        /// </summary>
        public List<MultiplierSetting> MultiplierSettings { get; set; }

        /// <summary>
        /// Gets or sets id of the multiplier that currently applies.
        /// </summary>
        public int MultiplierId { get; set; }

        /// <summary>
        /// Gets or sets the out of rolls strategy.
        /// OutOfRollsStrategy applies to all the multipliers
        /// </summary>
        public MultiplierOutOfRollsStrategy OutOfRollsStrategy { get; set; }

        /// <summary>
        /// Gets all the multipliers that are unlocked from level 0.
        /// </summary>
        public List<MultiplierSetting> UnlockedMultiplierSettings
        {
            get
            {
                var result = new List<MultiplierSetting>();
                foreach (var multiplierSetting in this.MultiplierSettings)
                {
                    var setting = new MultiplierSetting
                    {
                        Color = multiplierSetting.Color,
                        Effect = multiplierSetting.Effect,
                        MultiplierId = multiplierSetting.MultiplierId,
                        Multiplier = multiplierSetting.Multiplier,
                        RewardPackStyleId = multiplierSetting.RewardPackStyleId,
                        UnlockLevel = 0,
                        ShowLevel = multiplierSetting.ShowLevel,
                        Title = multiplierSetting.Title,
                    };
                    result.Add(setting);
                }

                return result;
            }
        }
    }
}
