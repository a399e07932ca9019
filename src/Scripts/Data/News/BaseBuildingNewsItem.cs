/*
 * An abstract base for news about a specific building. It stores the building index and supplies a
 * fallback info text that subclasses override.
 */
using BoardKings.Player;

namespace DataObjects.Player.Data.News
{
    public abstract class BaseBuildingNewsItem : BaseNewsItem
    {
        private readonly string BASE_CLASS_INFO_TEXT = "Something happened, but we're not sure what";

        protected BaseBuildingNewsItem(BasePlayer byWhom, byte buildingIndex) : base(byWhom)
        {
            BuildingIndex = buildingIndex;
        }

        public byte BuildingIndex { get; set; }

        public override string GetInfoText()
        {
            return BASE_CLASS_INFO_TEXT;
        }
    }
}
