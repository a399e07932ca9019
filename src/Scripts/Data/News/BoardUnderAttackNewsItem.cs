/*
 * A news entry for another player visiting your board. It has fixed text and no analytics
 * override, so it adds to no counter.
 */
using BoardKings.Player;

namespace DataObjects.Player.Data.News
{
    public class BoardUnderAttackNewsItem : BaseNewsItem
    {
        private readonly string BOARD_UNDER_ATTACK_INFO_TEXT = "Visited your board";

        public BoardUnderAttackNewsItem(BasePlayer byWhom) : base(byWhom)
        {
        }

        public override string GetInfoText()
        {
            return BOARD_UNDER_ATTACK_INFO_TEXT;
        }
    }
}
