/*
 * Fetches the economy configuration from the remote configuration service and initializes the
 * economy model with it. It then reports this step's progress as complete and releases the
 * command. The fetch is synchronous, so all of this happens inside Execute.
 */
using BoardKings.Economy;
using BoardKings.Game.RemoteConfiguration;
using MideRel.Configuration;
using MideRel.Configuration.BuiltIn;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class LoadConfigurationCommand : Command
    {
        private static EconomyData _mockData;

        [Inject]
        public IBKLoadingService LoadingService { get; private set; }

        [Inject]
        public IRemoteConfigurationService RemoteConfigurationService { get; private set; }

        [Inject]
        public IEconomyModel EconomyModel { get; private set; }

        public override void Execute()
        {
            OnConfigrationReceived(RemoteConfigurationService.GetEconomyConfiguration());
        }

        private void OnConfigrationReceived(IEconomyData economyData)
        {
            EconomyModel.Initialize(economyData);

            LoadingService.ReportProgress<LoadConfigurationCommand>(1);
            Release();
        }
    }
}
