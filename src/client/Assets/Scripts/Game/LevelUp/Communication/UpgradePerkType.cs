/*
 * Upgrade perk kinds with explicit values: 1 to 10 for the regular perks, 100 and 101 for
 * MultiplierUnlock and IncreasedRollsRegeneration, and 999 for LevelUp. No member is 0, so
 * default(UpgradePerkType) matches none of them.
 */
namespace BoardKings.LevelUp.Communication
{
    public enum UpgradePerkType
    {
        Expansion = 1,
        OneTimeResources = 2,
        IncreaseRollsCapacity = 3,
        IncreaseThGemsCapacity = 4,
        IncreaseCopCapacity = 5,
        IncreasePiggyBankCapacity = 6,
        Theme = 7,
        IncreaseLandmarkCapacity = 8,
        Bunnies = 9,
        NewLayout = 10,
        MultiplierUnlock = 100,
        IncreasedRollsRegeneration = 101,
        LevelUp = 999
    }
    
}
