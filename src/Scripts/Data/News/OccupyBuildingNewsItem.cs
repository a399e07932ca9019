/*
 * A news entry for another player taking over one of your buildings. It has fixed text and adds
 * one to the BuildingsOccupied count.
 */
using BoardKings.News;
using BoardKings.Player;

namespace DataObjects.Player.Data.News
{
    public class OccupyBuildingNewsItem : BaseBuildingNewsItem
    {
        private readonly string OCCUPY_INFO_TEXT = "Owns one of your buildings";

        public OccupyBuildingNewsItem(BasePlayer byWhom, byte buildingIndex) : base(byWhom, buildingIndex)
        {
        }

        public override string GetInfoText()
        {
            return OCCUPY_INFO_TEXT;
        }

        public override void UpdateNewsAnalyticParam(NewsAnalyticParams newsAnalyticParam)
        {
            newsAnalyticParam.IncreaseBuildingsOccupied();
        }
    }
}
