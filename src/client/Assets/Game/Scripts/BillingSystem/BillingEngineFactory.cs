/*
 * Chooses the store engine by deployment platform: iOS gets the iOS engine, and every other
 * platform gets the Google one.
 */
using MideRel.Billing.Engines.Interfaces;
using MideRel.Billing.Engines.UnityIAP;
using MideRel.Utils;

namespace BoardKings.Billing
{
    public class BillingEngineFactory : IBillingEngineFactory
    {
        public IBillingEngine CreatePlatformBillingEngine()
        {
            if (TargetPlatformHelper.CurrentDeploymentPlatform == TargetPlatformType.iOS)
            {
                return new IosIAPBillingEngine();
            }
            return new GoogleIAPBillingEngine();
        }
    }
}
