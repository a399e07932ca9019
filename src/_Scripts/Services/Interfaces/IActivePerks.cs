/*
 * Read-only flags for active perks: double dice, super refill amount and duration, and super
 * energy base.
 */
namespace BoardKings.Services
{
    public interface IActivePerks
    {
        bool UseDoubleDice { get; }
        bool SuperRefillAmountActive { get; }
        bool SuperRefillDurationActive { get; }
        bool SuperEnergyBaseActive { get; }
    }
}
