/*
 * Builds the Community event, with the opened community link's enum name as the channel.
 */
using BoardKings.GUI.Settings;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventOpenCommunityLink : BaseBKAnalyticsSessionEvent
    {
        public string Channel;

        public BKAnalyticsEventOpenCommunityLink(CommunityLinkType communityLink) : base("Community")
        {
            Channel = communityLink.ToString();
        }
    }
}
