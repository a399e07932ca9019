/*
 * A command that asks the injected remote configuration service to fetch the economy configuration
 * when it runs.
 */
using BoardKings.Logs;
using MideRel.Logs;
using strange.extensions.command.impl;

namespace BoardKings.Game.RemoteConfiguration.Commands
{
    public class RequestGetEconomyCommand : Command
    {
        [Inject]
        public IRemoteConfigurationService RemoteConfigurationService { get; private set; }

        public override void Execute()
        {
            // The call is fire-and-forget: Execute does not retain the command, so it finishes
            // right after this call returns.
            RemoteConfigurationService.GetEconomyConfiguration();
        }
    }
}
