/*
 * Supplies the economy configuration, as MockRemoteConfigurationService does from mock data.
 */
using BoardKings.Economy;

namespace BoardKings.Game.RemoteConfiguration
{
    public interface IRemoteConfigurationService
    {
        IEconomyData GetEconomyConfiguration();
    }
}
