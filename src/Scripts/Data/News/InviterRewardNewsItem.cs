/*
 * A news entry for the rolls received when an invited player joins. The constructor does not set
 * GainedResources. GetInfoText reads its Energy together with the inviter's first name, and
 * analytics counts one accepted invite.
 */
using BoardKings.Economy;
using BoardKings.News;
using BoardKings.Player;

namespace DataObjects.Player.Data.News
{
    public class InviterRewardNewsItem : BaseNewsItem
    {
        private readonly string INVITER_REWARD_INFO_TEXT = "You received {0} rolls for inviting {1}";

        public InviterRewardNewsItem(BasePlayer byWhom) : base(byWhom)
        {
        }
        
        public BKResource GainedResources { get; set; }

        public override string GetInfoText()
        {
            return string.Format(INVITER_REWARD_INFO_TEXT, GainedResources.Energy, ByWhom.FirstName);
        }
        
        public override void UpdateNewsAnalyticParam(NewsAnalyticParams newsAnalyticParam)
        {
            newsAnalyticParam.IncreaseInviteAccepted();
        }
    }
}
