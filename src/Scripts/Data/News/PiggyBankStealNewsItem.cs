/*
 * A news entry for your piggy bank being broken and cash stolen. The text shows the Keys amount
 * with comma grouping.
 */
using BoardKings.Economy;
using BoardKings.News;
using BoardKings.Player;
using BoardKings.Utils;

namespace DataObjects.Player.Data.News
{
    public class PiggyBankStealNewsItem : BaseNewsItem
    {
        private readonly string PIGGY_STEAL_INFO_TEXT = "Destroyed your Piggy & stole {0} cash";

        public PiggyBankStealNewsItem(BasePlayer byWhom, BKResource stolenResources) : base(byWhom)
        {
            StolenResources = stolenResources;
        }

        public BKResource StolenResources { get; set; }

        public override string GetInfoText()
        {
            return string.Format(PIGGY_STEAL_INFO_TEXT, StringFormattingUtils.GetCommaCurrency(StolenResources.Keys));
        }
        
        public override void UpdateNewsAnalyticParam(NewsAnalyticParams newsAnalyticParam)
        {
            // Adds the cash taken from the piggy bank to PiggyBroken, not a count of breaks.
            newsAnalyticParam.IncreaseBuildingsPiggyBroken((int)StolenResources.Keys);
        }
    }
}
