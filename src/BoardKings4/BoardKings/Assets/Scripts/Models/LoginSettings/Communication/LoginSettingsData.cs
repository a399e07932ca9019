/*
 * Plain settings container filled from login data. LoginSettingsModel reads it through
 * ILoginSettingsData to derive tile counts, police limits, bonuses, gem prices and timers. The
 * class holds no logic, so every rule about how these values are used lives in that model.
 */
using BoardKings.Building.Communication;
using BoardKings.Economy;
using BoardKings.GUI.Invite;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.Police;
using BoardKings.Quests;
using BoardKings.Themes.ContentData;
using BoardKings.VideoReward;

namespace BoardKings.LoginSettings
{
    public class LoginSettingsData : ILoginSettingsData
    {
        /// <summary>
        /// Indexed by town hall level. Levels beyond the last entry reuse the last entry's
        /// NumberOfTiles, and the model caches the largest NumberOfTiles as MaxTilesCount.
        /// </summary>
        public BoardExpansion[] BoardExpansions { get; set; }

        /// <summary>
        /// The pass and land bonus sets are read only while the PreProgressionChanges feature flag
        /// is on; otherwise a keyed pass-by table is used.
        /// </summary>
        public Bonuses PassBonuses { get; set; }

        public Bonuses LandBonuses { get; set; }

        public Bonuses DoubleBonuses { get; set; }

        public VendingMachineSettings VendingMachineSettings { get; set; }

        public byte BaseBuildingScore { get; set; }

        public BKResource RemoteBoardCashResources { get; set; }

        public BKResource FacebookConnectBonuses { get; set; }

        public int MinSuggestedFriendScore { get; set; }

        public BKResource FacebookInviteBonuses { get; set; }

        public BKResource RemoteBoardKeyResources { get; set; }

        public BKResource RemoteBoardPremiumResources { get; set; }

        public BKResource DamageBuildingBonus { get; set; }

        public BKResource DestroyBuildingBonus { get; set; }

        public float KingStealPercent { get; set; }

        public float RemoteBoardKeyStealPercent { get; set; }

        public BKResource StartingJailFine { get; set; }
        public float JailFineReductionRatioForEachRoll { get; set; }
        public float JailFineReceivePercent { get; set; }

        public byte RollsToUnlockCarrotKingMinigame { get; set; }

        public byte[] EnabledBoardSkins { get; set; }

        public RemoteTilesDistribution RemoteTilesDistribution { get; set; }

        public BKResource TownHallUpgradeBonus { get; set; }

        public BKResource PiggyBankUpgradeBonus { get; set; }

        public BKResource TrainStationUpgradeBonus { get; set; }

        /// <summary>
        /// Multiplied by the number of missing rolls when the model computes the time until energy
        /// is full.
        /// </summary>
        public int EnergyRefillTickDurationInSeconds { get; set; }

        public int EnergyRefillTickAmount { get; set; }

        public int[] TutorialAvailableIdolz { get; set; }
        /// <summary>
        /// Indexed by police station level, with higher levels clamped to the last entry.
        /// </summary>
        public byte[] CopLimitByPoliceLevel { get; set; }

        /// <summary>
        /// The number of keys per gem; the model divides missing keys by it and rounds up.
        /// </summary>
        public int PremiumExchangeRatio { get; set; }

        public VideoRewardsSettings VideoRewardsSettings { get; set; }

        public UpgradeWithGemsSettings UpgradeWithGemsSettings { get; set; }

        public InviteAllRewardSettings InviteAllRewardSettings { get; set; }

        /// <summary>
        /// May be null, in which case the model reports no time left until the sale ends.
        /// </summary>
        public SaleSettings SaleSettings { get; set; }

        public BuildingFormula BuildingFormula { get; set; }

        public PoliceRefreshOfferSettings PoliceRefreshOfferSettings { get; set; }

        public BunniesVisualSettings BunniesVisualSettings { get; set; }

        public TermsOfUseSettings TermsOfUseSettings { get; set; }

        public BoardKings.PartyMode.Communication.PartySettings PartySettings { get; set; }

        public bool IsShowLoadingNotification { get; set; }
    }
}
