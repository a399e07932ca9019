/*
 * Perk timer kinds with explicit values 1 to 11; no member is 0, so the default value of this enum
 * matches none of them.
 */
namespace BoardKings.LoginSettings
{
    public enum PerkTimerType
    {
        RefillDuration = 1,
        RefillAmount = 2,
        MaxEnergy = 3,
        UnlockNextMultiplier = 4,
        
        CardsIncomeMultiplier = 5,
        UseDoubleDice = 6,
        Crm_Card = 7,
        Crm_TrainStation = 8,
        Crm_Steal = 9,
        PassBy = 10,
        
        MissionWheels = 11
    }
}
