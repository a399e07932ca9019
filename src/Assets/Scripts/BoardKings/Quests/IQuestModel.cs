/*
 * Contract for quest state built around building upgrade data. The data is set in bulk (optionally
 * silently), added one entry at a time, copied out, looked up by byte building index, and
 * iterated. On top of that data the model counts affordable and fixed quests, tracks the active
 * progression quest with a change signal, and gates gem quests and gem fillers. It also checks
 * discount validity and computes quick recovery prices, end times, progress and remaining time
 * from long timestamps.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Building.Communication;
using BoardKings.Economy;
using strange.extensions.signal.impl;

namespace BoardKings.Quests
{
	public interface IQuestModel
	{
		void SetBuildingUpgradeData(BuildingUpgradeData[] buildingUpgradeData, bool silent =false);

		BuildingUpgradeData[] CopyBuildingUpgradeData();
		void AddBuildingUpdateData(BuildingUpgradeData buildingUpgradeData);

		bool TryGetBuildingUpgradeData(byte buildingIndex, out BuildingUpgradeData buildingUpgradeData);

		bool IsRebuilding(byte buildingIndex);

		IEnumerable <BuildingUpgradeData>IterateBuildingUpgradeData();

		void UpdateAffordableQuestsCount();

		int AffordableQuestsCount { get; }

		bool HasQuestData { get; }

		BuildingType ActiveProgressionDependency { get; }

		BuildingUpgradeData ActiveProgressionQuest { get; }

		Signal ActiveProgressionQuestChanged { get; }

		BaseQuestData GetFirstQuestByType(QuestType questType);

		int FixQuestsCount { get; }

		int ProgressionPercentage { get; }

		void SetGemQuestStart(UpgradeWithGemsSettings upgradeWithGemsDependencySettings);

		bool GemQuestPreconditionMet();

		float GemQuestPricePrecentage();

		BuildingAffordableType CanPlayerAffordBuildingUpgrade (BuildingUpgradeData upgrade);

		bool IsDiscountQuestValid(BuildingUpgradeData upgrade);

		/// <summary>
		/// Takes a long total wait time but returns the price as an int.
		/// </summary>
		int CalculateQuickRecoveryQuestCurrentPrice(BuildingFormula formula, BuildingUpgradeData upgradeData, long totalWaitTime);

		/// <summary>
		/// startTime defaults to 0, so callers may omit it.
		/// </summary>
		long CalculateQuickRecoveryEndTime(BuildingFormula formula, BuildingUpgradeData upgradeData, long startTime = 0);

		float GetRecoveryProgressNormalizedPercentage(long startTime, long totalWaitTime);

		System.TimeSpan TimeToRecoveryEnd(long endTime);

		bool DidRecoveryTimerEnd(long endTime);

		bool QuestMenuOpen { get; set; }

		IEnumerable<BuildingUpgradeData> BuildingUpgradesData { get; }

		bool IsEligibleForGemFiller(BaseQuestData quest, BKResource playerResources);

		bool CanPlayerAffordGemFillerQuest(BaseQuestData quest);
	}
}
