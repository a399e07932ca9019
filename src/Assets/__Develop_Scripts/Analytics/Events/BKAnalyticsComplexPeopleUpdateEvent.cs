using System.Collections.Generic;
using BoardKings.Analytics.Events.Data;

namespace BoardKings.Analytics.Events
{
    /// <summary>
	/// Represents a Mixpanel People complex update event.
	/// </summary>
	public class BKAnalyticsComplexPeopleUpdateEvent
    {
        /// <summary>
        /// Dictionary containing all update events, based on the action type. 
        /// </summary>
        private Dictionary<MixPanelPeopleActionType, BKAnalyticsPeopleUpdateEvent> _internalUpdateEvents;
        private readonly Dictionary<string, object> _rootDictionary = new Dictionary<string, object>();

        private readonly Dictionary<string, object> _propertyDictionary = new Dictionary<string, object>();


        public BKAnalyticsComplexPeopleUpdateEvent()
        {
            _internalUpdateEvents = new Dictionary<MixPanelPeopleActionType, BKAnalyticsPeopleUpdateEvent>();
        }

        /// <summary>
        /// Registers person data to be updated.
        /// </summary>
        /// <param name="key">The key identifying the updated data.</param>
        /// <param name="value">The updated data</param>
        /// <param name="actionType">The update action type </param>
        public void RegisterPersonData(PersonProperty key, object value, MixPanelPeopleActionType actionType = MixPanelPeopleActionType.set)
        {
            var updateEvent = GetOrCreateSubEventByActionType( actionType );
            updateEvent.RegisterPersonData( key, value );
        }

        /// <summary>
        /// Registers person data to be updated for a property not registered in <see cref="PersonProperty"/>.
        /// </summary>
        /// <param name="key">The key identifying the updated data.</param>
        /// <param name="value">The updated data</param>
        /// <param name="actionType">The update action type </param>
        public void RegisterDynamicPersonData( string key, object value, MixPanelPeopleActionType actionType )
        {
            var updateEvent = GetOrCreateSubEventByActionType( actionType );
            updateEvent.RegisterDynamicPersonData( key, value );
        }

        /// <summary>
        /// Gets the sub events of this complex event.
        /// </summary>
        /// <returns>A collection of subevents.</returns>
        public ICollection<BKAnalyticsPeopleUpdateEvent> GetSubEvents()
        {
            return _internalUpdateEvents.Values;
        }

        /// <summary>
         /// Gets or creates an update event associated with a certain action type.
         /// </summary>
         /// <param name="actionType">The update action type.</param>
         /// <returns>An People update event.</returns>
        private BKAnalyticsPeopleUpdateEvent GetOrCreateSubEventByActionType( MixPanelPeopleActionType actionType )
        {
            BKAnalyticsPeopleUpdateEvent peopleEvent;

            if(!_internalUpdateEvents.TryGetValue(actionType, out peopleEvent))
            {
                peopleEvent = new BKAnalyticsPeopleUpdateEvent( actionType );
                _internalUpdateEvents[actionType] = peopleEvent;
            }

            return peopleEvent;
        }
    }
}
