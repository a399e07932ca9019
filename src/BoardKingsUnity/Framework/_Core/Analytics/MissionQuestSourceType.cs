/*
 * Analytics values naming where a mission quest was opened from.
 */
namespace BoardKings.Analytics
{
    public enum MissionQuestSourceType
    {
        MainButton,
        Counter,
        PromotionPopup,
        Sequenced
    }
}
