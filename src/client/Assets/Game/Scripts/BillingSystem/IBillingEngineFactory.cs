/*
 * Abstraction over creating the billing engine for the current platform.
 */
using MideRel.Billing.Engines.Interfaces;

namespace BoardKings.Billing
{
    public interface IBillingEngineFactory
    {
        IBillingEngine CreatePlatformBillingEngine();
    }
}
