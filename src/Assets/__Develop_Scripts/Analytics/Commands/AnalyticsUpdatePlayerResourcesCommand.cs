/*
 * Splits an injected signed resource delta into gains and spendings and adds both to the session
 * statistics. Nothing is recorded outside a session or for a zero delta.
 */
using BoardKings.Economy;
using strange.extensions.command.impl;

namespace BoardKings.Analytics.Commands
{
    public class AnalyticsUpdatePlayerResourcesCommand : Command
    {
        [Inject]
        public BKResource ParamModificationDelta { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        public override void Execute()
        {
            if(!BKAnalyticsManager.IsInSession || ParamModificationDelta.IsZero)
            {
                return;
            }

            // The gained resource keeps only positive values and the used resource keeps negated
            // negatives, so a delta of Cash +50 and Energy -3 records 50 cash earned and 3 energy
            // used, with zeros in the other slots.
            var gainedResource = new BKResource
            {
                Cash = ParamModificationDelta.Cash > 0 ? ParamModificationDelta.Cash : 0,
                Energy = ParamModificationDelta.Energy > 0 ? ParamModificationDelta.Energy : 0,
                Keys =  ParamModificationDelta.Keys > 0 ? ParamModificationDelta.Keys : 0,
                PremiumCurrency = ParamModificationDelta.PremiumCurrency > 0 ? ParamModificationDelta.PremiumCurrency : 0
            };

            var usedResource = new BKResource
            {
                Cash = ParamModificationDelta.Cash < 0 ? -ParamModificationDelta.Cash : 0,
                Energy = ParamModificationDelta.Energy < 0 ? -ParamModificationDelta.Energy : 0,
                Keys = ParamModificationDelta.Keys < 0 ? -ParamModificationDelta.Keys : 0,
                PremiumCurrency = ParamModificationDelta.PremiumCurrency < 0 ? -ParamModificationDelta.PremiumCurrency : 0
            };

            BKAnalyticsManager.SessionStatistics.AddEarnings(gainedResource);
            BKAnalyticsManager.SessionStatistics.AddUsedResources(usedResource);
        }
    }
}
