namespace BoardKings.LoginSettings
{
    using BoardKings.Building;

    /// <summary>
    /// Extension methods for the enum PerkTimerType
    /// </summary>
    public static class PerkTimerTypeExtensions
    {
        /// <summary>
        /// Gets the string that represents the given perk type full name
        /// </summary>
        /// <param name="timerType">The timer type.</param>
        /// <returns>The string that represents this type in its full name</returns>
        public static string ToFullName(this PerkTimerType timerType)
        {
            return timerType.GetType().Name + timerType.ToString();
        }

        /// <summary>
        /// Converts from a perk type to a crm tile type
        /// </summary>
        /// <param name="timerType">The timer type</param>
        /// <returns>The crm tile type that matches this perk type</returns>
        public static CrmTileType ToCrmTileType(this PerkTimerType timerType)
        {
            switch (timerType)
            {
                case PerkTimerType.Crm_Card:
                    return CrmTileType.Card;
                case PerkTimerType.Crm_Steal:
                    return CrmTileType.Steal;
                case PerkTimerType.Crm_TrainStation:
                    return CrmTileType.TrainStation;
                default:
                    return CrmTileType.None;
            }
        }

        /// <summary>
        /// Checks if the given type should be relevant for showing timer on the in game perks button
        /// </summary>
        /// <param name="timerType"> Timer type.</param>
        /// <returns> A bool that defines if this timer type should be relevant</returns>
        public static bool IsRelevantToShowTimer(this PerkTimerType timerType)
        {
            switch (timerType)
            {
                case PerkTimerType.RefillDuration:
                case PerkTimerType.RefillAmount:
                case PerkTimerType.MaxEnergy:
                case PerkTimerType.UnlockNextMultiplier:
                case PerkTimerType.CardsIncomeMultiplier:
                case PerkTimerType.UseDoubleDice:
                case PerkTimerType.Crm_Card:
                case PerkTimerType.Crm_TrainStation:
                case PerkTimerType.Crm_Steal:
                case PerkTimerType.PassBy:
                    return true;
                default:
                    return false;
            }
        }
    }
}
