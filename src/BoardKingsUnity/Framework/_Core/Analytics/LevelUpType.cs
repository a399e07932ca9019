/*
 * Analytics level-up kinds; None comes first, so it is the default.
 */
namespace BoardKings.Analytics
{
    public enum LevelUpType
    {
        None,
        Rolls,
        Coins,
        Police,
        Gems
    }
}
