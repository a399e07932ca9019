/*
 * Bunny-added analytics event that passes the bunny type and the name Bunny_Add to its base.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsBunniesAddedEvent : BaseBKAnalyticsBunniesChangedEvent
    {
        public BKAnalyticsBunniesAddedEvent(ChangedBunnyType bunnyType)
            : base(bunnyType, "Bunny_Add")
        {
        }
    }
}
