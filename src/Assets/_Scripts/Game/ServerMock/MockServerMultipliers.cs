using System.Collections.Generic;
using BoardKings.LoginSettings.Mock;
using BoardKings.Multipliers;
using BoardKings.Tutorial;

namespace BoardKings.Game.ServerMock.Server
{
    /// <summary>
    /// The mock server's roll multipliers, as the mock's configuration (MultipliersMockConfiguration) sets them: the login offers them,
    /// and a throw whose request names one of them spends that many rolls and gains that many times its rewards.
    /// </summary>
    public partial class MockServer
    {
        private static MultipliersMockConfiguration MultipliersConfiguration
        {
            get
            {
                MultipliersMockConfiguration configuration = MockConfiguration.Instance.MultipliersMockConfiguration;
                return configuration != null && configuration.IsActive ? configuration : null;
            }
        }

        private static List<MultiplierSetting> GetAvailableMultiplierSettings()
        {
            return MultipliersConfiguration == null ? null : MultipliersConfiguration.MultiplierSettings;
        }

        private static int GetCurrentMultiplierId()
        {
            return MultipliersConfiguration == null ? 0 : MultipliersConfiguration.MultiplierId;
        }

        private static MultiplierOutOfRollsStrategy GetMultiplierOutOfRollsStrategy()
        {
            return MultipliersConfiguration == null ? MultiplierOutOfRollsStrategy.DontChange : MultipliersConfiguration.OutOfRollsStrategy;
        }

        private static void ApplyRollMultiplier(BoardTraverseResult result, int multiplierId)
        {
            List<MultiplierSetting> settings = GetAvailableMultiplierSettings();
            MultiplierSetting setting = settings == null ? null : settings.Find(multiplierSetting => multiplierSetting.MultiplierId == multiplierId);
            if (setting == null || setting.Multiplier <= 1)
            {
                return;
            }

            foreach (var stepGains in result.StepsGain)
            {
                for (int i = 0; i < stepGains.Count; i++)
                {
                    stepGains[i] *= setting.Multiplier;
                }
            }

            result.LandGain *= setting.Multiplier;
            // the throw's own roll is spent as many times
            result.TraverseResources *= setting.Multiplier;
        }
    }
}
