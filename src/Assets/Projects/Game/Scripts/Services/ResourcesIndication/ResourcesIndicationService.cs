/*
 * Sends resource-indication contexts to listeners through a signal, either at once or after a
 * delay that runs as a coroutine on a shared helper GameObject. A list of contexts is walked by a
 * coroutine that passes each one through the single-context path and waits a fixed half second
 * between them. A BKResource is first turned into such a list. The single-context path returns the
 * context's own promise, so settling it is up to whoever handles the signal. The alternative-layer
 * signal is only exposed here; this class never dispatches it.
 */
using System.Collections;
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using MideRel.Utils;
using strange.extensions.signal.impl;
using RSG;
using UnityEngine;

namespace BoardKings.ResourcesIndication
{
    public class ResourcesIndicationService : IResourcesIndicationService, IResourcesIndicationServiceUpdator
    {
        public const float DEFAULT_INDICATOR_SCALE = 1;
        public const float INDICATION_DELAY = 0.5f;

        private Signal<bool> _setAlternativeLayerSignal = new Signal<bool>();
        private Signal<ResourceIndicationContext> _indicateResourceSignal = new Signal<ResourceIndicationContext>();
        /// <summary>
        /// One cached WaitForSeconds is yielded for every gap between list items, so the gap is
        /// always INDICATION_DELAY, whatever each context's own Delay is.
        /// </summary>
        private WaitForSeconds _indicationDelay = new WaitForSeconds(INDICATION_DELAY);

        public Signal<ResourceIndicationContext> IndicateResourceSignal
        {
            get { return _indicateResourceSignal; }
        }

        public Signal<bool> SetAlternativeLayerSignal
        {
            get { return _setAlternativeLayerSignal; }
        }

        public IPromise IndicateResources(ResourceIndicationContext indicationContext)
        {
            // With a positive Delay the promise is returned now and the dispatch comes later; with
            // zero or a negative Delay the dispatch is synchronous.
            if (indicationContext.Delay > 0)
            {
                JBMonoHelper.HelperGameObject.StartCoroutine(IndicateDispatchRoutine(indicationContext));
            }
            else
            {
                _indicateResourceSignal.Dispatch(indicationContext);
            }
            return indicationContext.Promise;
        }

        /// <summary>
        /// Returns nothing, so callers cannot wait for the whole list to be shown.
        /// </summary>
        public void IndicateResources(List<ResourceIndicationContext> indicatedResources)
        {
            JBMonoHelper.HelperGameObject.StartCoroutine(IndicateRoutine(indicatedResources));
        }

        public void IndicateResources(BKResource resources, ResourceIndicationContext indicationContext)
        {
            var resourcesToIndicate = ResourceIndicationContext.FromBKResource(resources, indicationContext);
            IndicateResources(resourcesToIndicate);
        }

        private IEnumerator IndicateDispatchRoutine(ResourceIndicationContext indicationContext)
        {
            yield return new WaitForSeconds(indicationContext.Delay);
            _indicateResourceSignal.Dispatch(indicationContext);
        }

        /// <summary>
        /// Per-item delays stack on top of the gaps: three contexts with Delay 1 start at 0, 0.5
        /// and 1.0 s and dispatch at about 1, 1.5 and 2 s.
        /// </summary>
        private IEnumerator IndicateRoutine(List<ResourceIndicationContext> indicatedResources)
        {
            foreach (var indicationContext in indicatedResources)
            {
                IndicateResources(indicationContext);
                yield return _indicationDelay;
            }
        }
    }
}
