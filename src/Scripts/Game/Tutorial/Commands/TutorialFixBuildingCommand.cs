/*
 * Holds the tutorial step open until the first successful building upgrade response arrives, then
 * releases. AddOnce drops the listener after that one response, and skipping does nothing.
 */
using BoardKings.Building;
using BoardKings.Building.Signals;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialFixBuildingCommand : BaseTutorialCommand
    {
        [Inject]
        public ResponseBuildingUpgradeSuccessSignal ResponseBuildingUpgradeSuccessSignal { get; private set; }

        protected override void InternalExecute()
        {
            Retain();
            ResponseBuildingUpgradeSuccessSignal.AddOnce(OnBuildingFixed);
        }

        private void OnBuildingFixed(ServerResponseBuildingUpgrade response, BuildingUpgradeRequestData buildingUpgradeRequestData)
        {
            Release();
        }

        protected override void SkipStep()
        {
        }
    }
}
