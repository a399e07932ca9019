/*
 * Registers callbacks for the BigEventGroup.BigEvents group on the event service, optionally minus
 * some event types, and returns the service's token so the group can be removed later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Types;
using strange.extensions.signal.impl;
using BoardKings.Navigation;
using MideRel.Logs;

namespace BoardKings.Services
{
    public class SomethingBigHappenedService : ISomethingBigHappenedService
    {
        [Inject] public IBKEventService EventService { get; private set; }

        private int InternalRegisterToSomethingBig(IEnumerable<BKEventType> wantedEvents, Action<BKEventType> callback)
        {
            return EventService.SubscribeHandlerGroup(wantedEvents, callback);
        }

        public int RegisterAllEvents(Action<BKEventType> callback)
        {
            return InternalRegisterToSomethingBig(BigEventGroup.BigEvents, callback);
        }

        public int RegisterAllEventsExcept(List<BKEventType> unWantedEvents, Action<BKEventType> callback)
        {
            // Except drops every listed unwanted type and also removes duplicates; unwanted types
            // not in BigEvents have no effect.
            return InternalRegisterToSomethingBig(BigEventGroup.BigEvents.Except(unWantedEvents), callback);
        }

        public int RegisterAllEventsExcept(BKEventType unwantedEvent, Action<BKEventType> callback)
        {
            // Wraps the single type in a list and reuses the list overload.
            return RegisterAllEventsExcept(new List<BKEventType>() { unwantedEvent }, callback);
        }

        public void UnregisterEvents(int token)
        {
            // Removal passes the full BigEvents list with the token, whichever subset was
            // registered.
            EventService.RemoveHandlerGroup(BigEventGroup.BigEvents, token);
        }
    }
}
