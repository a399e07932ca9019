using System;
using BoardKings.Building;
using MideRel.Extensions;

namespace BoardKings.Tutorial.Commands
{
    public abstract partial class BaseWaitForBuildingQuestCommand
    {
        // Calls back once, on the next successful building upgrade.
        protected void WaitForBuildingQuest(Action<ServerResponseBuildingUpgrade, BuildingUpgradeRequestData> onWaitOver = null)
        {
            ResponseBuildingUpgradeSuccessSignal.AddOnce((upgrade, upgradeRequestData) => onWaitOver.SafeInvoke(upgrade, upgradeRequestData));
        }

        // Calls back once, when the next jail fine is collected.
        protected void WaitForCollectJailFine(Action onWaitOver = null)
        {
            JailFineCollectedSignal.AddOnce(() => onWaitOver.SafeInvoke());
        }
    }
}
