/*
 * Contract for the settings data that ILoginSettingsModel.Initialize receives. It covers energy
 * refill timing, per-level police limits, board expansions, bonus tables, steal and jail fine
 * ratios, an exchange ratio and several nested settings objects. Every member has both a getter
 * and a setter, so any holder of the interface can replace a value after loading.
 */
using BoardKings.Building;
using BoardKings.Building.Communication;
using BoardKings.Economy;
using BoardKings.GUI.Invite;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.Police;

namespace BoardKings.LoginSettings
{
	public interface ILoginSettingsData
	{
		int EnergyRefillTickDurationInSeconds { get; set; }

		int EnergyRefillTickAmount { get; set; }

		int[] TutorialAvailableIdolz { get; set; }

		/// <summary>
		/// Each entry is a byte, so a limit can only range from 0 to 255.
		/// </summary>
		byte[] CopLimitByPoliceLevel { get; set; }

		BoardExpansion[] BoardExpansions { get; set; }

		Bonuses PassBonuses { get; set; }

		Bonuses LandBonuses { get; set; }

		Bonuses DoubleBonuses { get; set; }

		VendingMachineSettings VendingMachineSettings { get; set; }

		BKResource FacebookConnectBonuses { get; set; }

		int MinSuggestedFriendScore { get; set; }

		BKResource FacebookInviteBonuses { get; set; }

		/// <summary>
		/// Held as a byte, so the base score is capped at 255.
		/// </summary>
		byte BaseBuildingScore { get; set; }

		BKResource RemoteBoardCashResources { get; set; }

		BKResource RemoteBoardKeyResources { get; set; }

		BKResource RemoteBoardPremiumResources { get; set; }

		BKResource DamageBuildingBonus { get; set; }

		BKResource DestroyBuildingBonus { get; set; }

		float KingStealPercent { get; set; }

		float RemoteBoardKeyStealPercent { get; set; }

		BKResource StartingJailFine { get; set; }

		float JailFineReductionRatioForEachRoll { get; set; }

		float JailFineReceivePercent { get; set; }

		/// <summary>
		/// A byte, so at most 255 rolls can be required.
		/// </summary>
		byte RollsToUnlockCarrotKingMinigame { get; set; }

		/// <summary>
		/// Each skin identifier in this array must fit in a byte, from 0 to 255.
		/// </summary>
		byte[] EnabledBoardSkins { get; set; }

		RemoteTilesDistribution RemoteTilesDistribution { get; set; }

		BKResource TownHallUpgradeBonus { get; set; }

		BKResource PiggyBankUpgradeBonus { get; set; }

		BKResource TrainStationUpgradeBonus { get; set; }

		int PremiumExchangeRatio { get; set; }

		InviteAllRewardSettings InviteAllRewardSettings { get; set; }

		SaleSettings SaleSettings { get; set; }

		BuildingFormula BuildingFormula { get; set; }

		PoliceRefreshOfferSettings PoliceRefreshOfferSettings { get; set; }

		BunniesVisualSettings BunniesVisualSettings { get; set; }

		TermsOfUseSettings TermsOfUseSettings { get; set; }
	}
}
