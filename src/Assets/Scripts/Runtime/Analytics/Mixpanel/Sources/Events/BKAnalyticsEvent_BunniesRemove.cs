/*
 * Bunny-removed analytics event that passes the bunny type and the name Bunny_Remove to its base.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsBunniesRemovedEvent : BaseBKAnalyticsBunniesChangedEvent
    {
        public BKAnalyticsBunniesRemovedEvent(ChangedBunnyType bunnyType)
             : base(bunnyType, "Bunny_Remove")
        {
        }
    }
}
