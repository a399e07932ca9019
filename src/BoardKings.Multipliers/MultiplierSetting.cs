/*
 * Serializable data for one multiplier option: id, multiplier value, unlock and show levels,
 * title, an HTML color string, a ';'-separated effect list and a reward pack style id.
 */
using System;

namespace BoardKings.Multipliers
{
    [Serializable]
    public class MultiplierSetting
    {
        public MultiplierSetting() { }

        public int MultiplierId { get; set; }
        public int Multiplier { get; set; }
        public int UnlockLevel { get; set; }
        public int ShowLevel { get; set; }
        public string Title { get; set; }
        public string Color { get; set; }
        public string Effect { get; set; }
        public string RewardPackStyleId { get; set; }
    }
}
