/*
 * A news entry for cash stolen by a player. Its text shows the Keys amount with comma grouping,
 * and it adds that amount to the Stolen analytics total.
 */
using BoardKings.Economy;
using BoardKings.News;
using BoardKings.Player;
using BoardKings.Utils;

namespace DataObjects.Player.Data.News
{
    public class CarrotKingStealNewsItem : BaseNewsItem
    {
        private readonly string KING_STEAL_INFO_TEXT = "Stole {0} cash from you";

        public CarrotKingStealNewsItem(BasePlayer byWhom, BKResource stolenResources) : base(byWhom)
        {
            StolenResources = stolenResources;
        }

        public BKResource StolenResources { get; set; }

        public override string GetInfoText()
        {
            return string.Format(KING_STEAL_INFO_TEXT, StringFormattingUtils.GetCommaCurrency(StolenResources.Keys));
        }

        public override void UpdateNewsAnalyticParam(NewsAnalyticParams newsAnalyticParam)
        {
            // Adds the amount of cash taken, not 1, and casts Keys to int.
            newsAnalyticParam.IncreaseBuildingsStolen((int)StolenResources.Keys);
        }
    }
}
