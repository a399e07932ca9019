/*
 * Wraps the wait for a building-upgrade response in a token, so that FinishedTokenedActions does
 * not run until the upgrade has arrived.
 */
using System;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Police.Signals;
using MideRel.Extensions;

namespace BoardKings.Tutorial.Commands
{
    public abstract partial class BaseWaitForBuildingQuestCommand : BaseWaitForThrowsTutorialCommand
    {
        [Inject]
        public ResponseBuildingUpgradeSuccessSignal ResponseBuildingUpgradeSuccessSignal { get; private set; }
        [Inject]
        public JailFineCollectedSignal JailFineCollectedSignal { get; private set; }

        protected void WaitForBuildingQuestTokened(Action<ServerResponseBuildingUpgrade, BuildingUpgradeRequestData> onWaitOver = null)
        {
            StartTokenedAction((token) =>
            {
                WaitForBuildingQuest((upgrade, buildingUpgradeData) =>
                {
                    // The token is returned before onWaitOver runs. If it was the last one,
                    // FinishedTokenedActions runs before the caller's callback.
                    FinalizeWithToken(token);
                    onWaitOver.SafeInvoke(upgrade, buildingUpgradeData);
                });
            });
        }
    }
}
