/*
 * Initializes the building resource provider and then the avatar resource provider, then reports
 * this step's loading progress as complete. All of the work is synchronous and nothing here
 * retains the command.
 */
using BoardKings.Avatars;
using BoardKings.Building;
using MideRel.Logs;
using strange.extensions.injector.api;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class InitializeResourceProvidersCommand : BaseStartupCommand
    {
        [Inject]
        public IBuildingResourceProvider BuildingResourceProvider { get; private set; }

        [Inject]
        public IAvatarsResourceProvider AvatarsResourceProvider { get; private set; }

        [Inject]
        public IBKLoadingService LoadingService { get; private set; }

        protected override void InternalExecute(bool forceFail)
        {
            BuildingResourceProvider.Initialize();
            AvatarsResourceProvider.Initialize();

            LoadingService.ReportProgress<InitializeResourceProvidersCommand>(1f);
        }
    }
}
