/*
 * Registers a callback for every BKEventType, or for all but one or more excluded types. Each call
 * returns an int token that UnregisterEvents takes to remove it.
 */
using System;
using System.Collections.Generic;
using BoardKings.Types;

namespace BoardKings.Services
{
    public interface ISomethingBigHappenedService
    {
        int RegisterAllEvents(Action<BKEventType> callback);
        int RegisterAllEventsExcept(List<BKEventType> unWantedEvents, Action<BKEventType> callback);
        int RegisterAllEventsExcept(BKEventType unwantedEvent, Action<BKEventType> callback);
        void UnregisterEvents(int token);
    }
}
