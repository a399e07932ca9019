/*
 * A news entry for a building that was damaged or destroyed. The DamageType decides both the verb
 * in the text and which analytics counter is raised.
 */
using BoardKings.News;
using BoardKings.Player;
using BoardKings.Mingleboard.Data;

namespace DataObjects.Player.Data.News
{
    public class DamageDestroyNewsItem : BaseBuildingNewsItem
    {
        private readonly string DAMAGE_INFO_TEXT = "{0} one of your buildings";
        private readonly string DAMAGE_TEXT = "Damaged";
        private readonly string DESTROY_TEXT = "Destroyed";

        public DamageDestroyNewsItem(BasePlayer byWhom, byte buildingIndex, BuildingDamageType damageType) : base(
            byWhom, buildingIndex)
        {
            DamageType = damageType;
        }

        public BuildingDamageType DamageType { get; set; }

        public override string GetInfoText()
        {
            // Any value other than Damage reads as "Destroyed".
            string action = DamageType == BuildingDamageType.Damage ? DAMAGE_TEXT : DESTROY_TEXT;
            return string.Format(DAMAGE_INFO_TEXT, action);
        }
        
        public override void UpdateNewsAnalyticParam(NewsAnalyticParams newsAnalyticParam)
        {
            // Unlike the text, analytics checks Damage and Destroy explicitly, so any other
            // DamageType raises neither counter.
            if (DamageType == BuildingDamageType.Damage)
            {
                newsAnalyticParam.IncreaseBuildingsDamaged();
            }
            if (DamageType == BuildingDamageType.Destroy)
            {
                newsAnalyticParam.IncreaseBuildingsDestroyed();
            }
        }
    }
}
