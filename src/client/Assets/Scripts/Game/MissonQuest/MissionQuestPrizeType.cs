/*
 * Prize tiers with explicit values from None at 0 up to Big at 3.
 */
namespace BoardKings.MissonQuest
{
    [System.Serializable]
    public enum MissionQuestPrizeType
    {
        None = 0,
        Small = 1,
        Medium = 2,
        Big = 3,
    }
}
