/*
 * A news entry for another player getting jailed on your board. It has fixed text and no analytics
 * override.
 */
using BoardKings.Player;

namespace DataObjects.Player.Data.News
{
    public class RemotePlayerJailedNewsItem : BaseNewsItem
    {
        private readonly string REMOTE_JAIL_INFO_TEXT = "Got locked up in your jail";

        public RemotePlayerJailedNewsItem(BasePlayer byWhom) : base(byWhom)
        {
        }

        public override string GetInfoText()
        {
            return REMOTE_JAIL_INFO_TEXT;
        }
    }
}
