/*
 * Signals for resource indication: one carries an indication context, the other sets an
 * alternative layer with a bool.
 */
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using strange.extensions.signal.impl;

namespace BoardKings.ResourcesIndication
{
    public interface IResourcesIndicationService
    {
        Signal<ResourceIndicationContext> IndicateResourceSignal { get; }
        Signal<bool> SetAlternativeLayerSignal { get; }
    }
}
