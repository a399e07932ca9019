/*
 * Lists the three social networks a community link can point to.
 */
namespace BoardKings.GUI.Settings
{
    public enum CommunityLinkType
    {
        Facebook,
        Instagram,
        Twitter
    }
}
