using BoardKings.Logs;
using MideRel.Logs;
using P31.Extensions;
using P31RestKit;
using P31RestKit.Models;
using strange.extensions.command.impl;

namespace BoardKings.Game.RemoteConfiguration.Commands
{
    public class RequestGetEconomyCommand : Command
    {
        [Inject]
        public IRemoteConfigurationService RemoteConfigurationService { get; private set; }

        public override void Execute()
        {
            RemoteConfigurationService.GetEconomyConfiguration();
        }
    }
}
