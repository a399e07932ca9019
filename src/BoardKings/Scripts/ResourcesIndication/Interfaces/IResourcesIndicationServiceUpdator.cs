/*
 * Drives resource-change indications in three forms: a list of contexts, a given resource with one
 * context, or one context returned as a promise the caller can wait on.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using RSG;

namespace BoardKings.ResourcesIndication
{
    public interface IResourcesIndicationServiceUpdator
    {
        void IndicateResources(List<ResourceIndicationContext> indicatedResources);
        void IndicateResources(BKResource resources, ResourceIndicationContext indicationContext);
        IPromise IndicateResources(ResourceIndicationContext indicationContext);
    }
}
