/*
 * Hyper power state. It is initialized from settings and updated with data. Callers query the
 * nullable end timestamp, whether it is active, whether energy capacity is bigger, and which of
 * three display variants to show.
 */
using BoardKings.LoginSettings;

namespace BoardKings.Services
{
    public interface IHyperPowerService
    {
        HyperPowerSettings HyperPowerSettings { get; }
        long? HyperPowerEndTimeStamp { get; }
        bool IsHyperPowerActive { get; }
        bool IsEnergyCapacityBigger { get; }
        bool ShowHyper { get; }
        bool ShowTurbo { get; }
        bool ShowRockAndRoll { get; }

        void Initialize(HyperPowerSettings hyperPowerSettings);
        void UpdateData(HyperPowerData hyperPowerData);
    }
}
