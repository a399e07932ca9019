using System;
using BoardKings.LoginSettings;
using strange.extensions.signal.impl;

namespace BoardKings.Services
{
    /// <summary>
    /// This should not be used by anything that is not Energy related.
    /// </summary>
    public interface IEnergyModel
    {
        Signal EnergySettingsUpdatedSignal { get; }
        EnergySettings EnergySettings { get; }

        void Initialize(EnergySettings energySettings);
        void UpdatedEnergySettings(EnergySettings energySettings);
        TimeSpan GetTimeToNextFullRolls();
    }
}
