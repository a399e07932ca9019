/*
 * Keeps an in-memory publish/subscribe registry keyed by event type. Subscribing wraps each
 * handler in a BKEventData entry with a numeric token, which callers hand back to unsubscribe.
 * PublishEvent walks a snapshot of the list and uses each entry's state to cope with handlers that
 * publish, subscribe or unsubscribe while it runs. Every list is emptied when the injection
 * context signals it is being destroyed.
 */
using System.Collections.Generic;
using BoardKings.Types;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;
using MideRel.Extensions;

namespace BoardKings.Services
{
    public class BKEventService : IBKEventService
    {
        /// <summary>
        /// Static, so tokens are unique across all instances; it is bumped before use, so the first
        /// token handed out is 2.
        /// </summary>
        private static int _tokenCounter = 1;

        public class BKEventData
        {
            /// <summary>
            /// Available entries may run; Locked marks an entry whose handler is running right now;
            /// ScheduledForRemoval marks one unsubscribed and waiting to be dropped.
            /// </summary>
            public enum EventState
            {
                Available = 0,
                Locked = 1,
                ScheduledForRemoval = 2,
            }
            
            public System.Action EventHandler { get; set; }
            public bool Once { get; set; }
            public EventState State { get; set; }
            public int Token { get; set; }
        }

        [Inject]
        public ContextBeingDestroyedSignal ContextBeingDestroyedSignal { get; private set; }

        private readonly Dictionary<BKEventType, List<BKEventData>> _eventMap =
            new Dictionary<BKEventType, List<BKEventData>>();
        
        [PostConstruct]
        public void PostConstruct()
        {
            // StrangeIoC calls PostConstruct after injection, so the signal property is already
            // set here.
            ContextBeingDestroyedSignal.AddOnce(CleanUp);
        }

        public void PublishEvent(BKEventType eventType)
        {
            if (!_eventMap.TryGetValue(eventType, out var eventList))
            {
                return;
            }

            List<BKEventData> removeEventsList = new List<BKEventData>();
            
            // Iterates a copy so handlers can change the real list; entries added during this
            // publish are not called until the next one.
            foreach (var eventData in new List<BKEventData>(eventList))
            {
                // Skips entries already running, so a handler that republishes its own event is
                // not re-entered, and skips entries already unsubscribed.
                if (eventData.State != BKEventData.EventState.Available)
                {
                    continue;
                }
                
                eventData.State = BKEventData.EventState.Locked;
                
                eventData.EventHandler.SafeInvoke();
                
                // A handler that unsubscribed itself while running was only marked, so it is
                // removed here together with one-shot handlers.
                if (eventData.Once || eventData.State == BKEventData.EventState.ScheduledForRemoval)
                {
                    removeEventsList.Add(eventData);
                }
                else
                {
                    eventData.State = BKEventData.EventState.Available;
                }
            }

            foreach (var removableEvent in removeEventsList)
            {
                eventList.Remove(removableEvent);
            }
        }

        public int SubscribeHandler(BKEventType eventType, System.Action eventHandler, bool once = false)
        {
            _tokenCounter++;
            
            SubscribeHandlerToToken(eventType, eventHandler, once, _tokenCounter);

            return _tokenCounter;
        }

        public int SubscribeHandlerGroup(IEnumerable<BKEventType> eventGroup, System.Action<BKEventType> eventHandler)
        {
            _tokenCounter++;
            
            foreach (var eventType in eventGroup)
            {
                var cachedEventType = eventType;
                // Each wrapper passes its own event type to the shared handler, and all wrappers
                // share one token. Example: if the last token handed out was 5, a group of two
                // events gets token 6 for both.
                void Handler() => eventHandler.Invoke(cachedEventType);
                SubscribeHandlerToToken(cachedEventType, Handler, false, _tokenCounter);
            }

            return _tokenCounter;
        }

        public void RemoveHandler(BKEventType eventType, int token)
        {
            if (!_eventMap.TryGetValue(eventType, out var eventList))
            {
                return;
            }

            BKEventData eventData = null;

            // Only the first entry with the token is found, so a group that listed the same event
            // twice leaves the second entry subscribed after one call.
            foreach (var currentEventData in eventList)
            {
                if (currentEventData.Token != token)
                {
                    continue;
                }

                eventData = currentEventData;
                break;
            }

            if (eventData == null)
            {
                return;
            }
            
            // An idle entry is removed at once; one whose handler is running is only marked, and
            // PublishEvent drops it when the handler returns.
            if (eventData.State == BKEventData.EventState.Available)
            {
                eventData.State = BKEventData.EventState.ScheduledForRemoval;
                eventList.Remove(eventData);
            }
            else
            {
                eventData.State = BKEventData.EventState.ScheduledForRemoval;
            }
        }

        public void RemoveHandlerGroup(IEnumerable<BKEventType> eventGroup, int token)
        {
            foreach (var eventType in eventGroup)
            {
                RemoveHandler(eventType, token);
            }
        }

        public void CleanUp()
        {
            foreach (var kvp in _eventMap)
            {
                kvp.Value.Clear();
            }
            
            _eventMap.Clear();
        }

        private void SubscribeHandlerToToken(BKEventType eventType, System.Action eventHandler, bool once, int token)
        {
            if (!_eventMap.ContainsKey(eventType))
            {
                _eventMap.Add(eventType, new List<BKEventData>());
            }
            
            _eventMap[eventType].Add(new BKEventData
            {
                EventHandler = eventHandler,
                Once = once,
                Token = _tokenCounter,
                State = BKEventData.EventState.Available
            });
        }
    }
}
