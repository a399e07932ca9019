using BoardKings.Economy;
using BoardKings.Game.ServerMock.Server;
using BoardKings.LoginSettings;

namespace BoardKings.Game.RemoteConfiguration
{
    /// <summary>
    /// The economy configuration as the client's mock server has it: taken from the mock login settings,
    /// with the mock's own figures for the building price simulation.
    /// </summary>
    public class MockRemoteConfigurationService : IRemoteConfigurationService
    {
        private const int MOCK_MAX_PLAYER_ENERGY = 50;
        private const float SIMULATION_BUILDING_AMOUNT_BUY_PER_SESSION = 2f;
        private const float SIMULATION_BUILDING_PRICE_VARIATION_PERCENT = 0.1f;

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
