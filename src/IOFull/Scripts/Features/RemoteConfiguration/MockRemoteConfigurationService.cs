using BoardKings.Economy;
using BoardKings.Game.ServerMock.Server;
using BoardKings.LoginSettings;

namespace BoardKings.Game.RemoteConfiguration
{
    /// <summary>
    /// The economy configuration as the client's mock server has it: taken from the mock login settings and the
    /// mock player's maximum energy.
    /// </summary>
    public class MockRemoteConfigurationService : IRemoteConfigurationService
    {
        // the mock player's MaxEnergy (MockServerPlayerData)
        private const int MOCK_MAX_PLAYER_ENERGY = 50;
        // No figures for the building price simulation are in the mock data: the plainest ones, one building bought
        // a session at a price that does not vary.
        private const float SIMULATION_BUILDING_AMOUNT_BUY_PER_SESSION = 1f;
        private const float SIMULATION_BUILDING_PRICE_VARIATION_PERCENT = 0f;

        public IEconomyData GetEconomyConfiguration()
        {
            return GenerateMockEconomyData();
        }

        public static EconomyData GenerateMockEconomyData()
        {
            LoginSettingsData loginSettings = MockLoginSettings.GetDefaultLoginSettings();

            return new EconomyData
            {
                BaseBuildingScore = loginSettings.BaseBuildingScore,
                EnergyRefillTickDurationInSeconds = loginSettings.EnergyRefillTickDurationInSeconds,
                MaxPlayerEnergy = MOCK_MAX_PLAYER_ENERGY,
                RemoteBoardKeyStealPercent = loginSettings.RemoteBoardKeyStealPercent,
                StartingJailFine = loginSettings.StartingJailFine,
                JailFineReductionRatioForEachRoll = loginSettings.JailFineReductionRatioForEachRoll,
                RollsToUnlockSteal = loginSettings.RollsToUnlockCarrotKingMinigame,
                ThemeCount = loginSettings.EnabledBoardSkins.Length,
                SimulationBuildingAmountBuyPerSession = SIMULATION_BUILDING_AMOUNT_BUY_PER_SESSION,
                SimulationBuildingPriceVariationPercent = SIMULATION_BUILDING_PRICE_VARIATION_PERCENT
            };
        }
    }
}
