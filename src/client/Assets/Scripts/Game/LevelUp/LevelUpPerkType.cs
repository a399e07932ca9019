/*
 * Level-up perk kinds, numbered implicitly from Expansion at 0 to ExtraCops at 8.
 */
namespace BoardKings.LevelUp
{
    public enum LevelUpPerkType
    {
        Expansion,
        RollsCapacity,
        TownHallGemsCapacity,
        CopCapacity,
        PiggyCoinCapacity,
        ExtraRolls,
        ExtraGems,
        ExtraCoins,
        ExtraCops,
    }
}
