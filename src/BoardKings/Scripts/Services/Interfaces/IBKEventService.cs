/*
 * Publish and subscribe keyed by BKEventType. Each subscribe call returns an int token that the
 * matching remove call needs. A handler can be one-shot through once. A group of types can share
 * one handler that receives the event type. CleanUp is also offered.
 */
using System;
using System.Collections.Generic;
using BoardKings.Types;

namespace BoardKings.Services
{
    public interface IBKEventService
    {
        void PublishEvent(BKEventType eventType);
        int SubscribeHandler(BKEventType eventType, Action eventHandler, bool once = false);
        void RemoveHandler(BKEventType eventType, int token);
        int SubscribeHandlerGroup(IEnumerable<BKEventType> eventGroup, Action<BKEventType> eventHandler);
        void RemoveHandlerGroup(IEnumerable<BKEventType> eventGroup, int token);
        void CleanUp();
    }
}
