/*
 * Plain data pairing a trigger id with its description text.
 */
namespace BoardKings.StickerSystem
{
    public class StickerTriggerData
    {
        public StickerTriggerData()
        {
        }

        public string TriggerId { get; set; }
        public string TriggerDescription { get; set; }
    }
}
