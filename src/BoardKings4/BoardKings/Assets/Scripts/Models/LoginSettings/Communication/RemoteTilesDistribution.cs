/*
 * Remote board tile settings: a count of destroy tiles plus float percentages for damage, occupy,
 * cash, keys and premium.
 */
namespace BoardKings.LoginSettings
{
    public class RemoteTilesDistribution
    {
        public int DestroyTileAmount { get; set; }

        public float DamagePercent { get; set; }

        public float OccupyPercent { get; set; }

        public float CashPercent { get; set; }

        public float KeysPercent { get; set; }

        public float PremiumPercent { get; set; }
    }
}
