/*
 * Plain data for one prize: gift type, amount, multiplier and probability, with no checks on their
 * ranges.
 */
using BoardKings.PlayerTrial.Data;

namespace BoardKings.StickerSystem
{
    public class Prize
    {
        public Prize()
        {
        }

        public GiftingValuablesType Type { get; set; }
        public long Amount { get; set; }
        public float Multiplier { get; set; }
        public float Probability { get; set; }
    }
}
