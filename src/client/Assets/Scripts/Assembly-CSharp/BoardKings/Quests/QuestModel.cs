/*
 * Holds the player's quests, one per building index. From them it derives the active progression
 * quest, the repair count, a progression percentage and how many quests the player can pay for.
 * SetBuildingUpgradeData replaces the whole set, recomputes the derived values and dispatches
 * QuestDataChangedSignal. It also dispatches ActiveProgressionQuestChanged when the progression
 * quest differs, and AddBuildingUpdateData rebuilds the set through it. Affordability tries a
 * discounted price, then the full price, then a gem-assisted path enabled by SetGemQuestStart's
 * settings. The rebuilding region turns quick recovery levels and server time into gem prices, end
 * times and progress.
 */
using System.Collections.Generic;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Building.Communication;
using BoardKings.Economy;
using BoardKings.LoginSettings;
using BoardKings.Player;
using BoardKings.Quests.Signals;
using BoardKings.Timing;
using System;
using System.Linq;
using strange.extensions.signal.impl;

namespace BoardKings.Quests
{
    public class QuestModel : IQuestModel
    {
        /// <summary>
        /// Null until the first SetBuildingUpgradeData call. HasQuestData tests this, and members
        /// that read the dictionary directly need it set.
        /// </summary>
        private Dictionary<byte, BuildingUpgradeData> _upgradeDataByBuildingIndex;

        /// <summary>
        /// Null until SetGemQuestStart is called. GemQuestPreconditionMet returns false while it is
        /// null, which stops the gem path before anything reads it.
        /// </summary>
        private UpgradeWithGemsSettings _upgradeWithGemsDependencySettings;

        [Inject]
        public QuestDataChangedSignal QuestDataChangedSignal { get; set; }

        [Inject]
        public IServerTimeTranslator ServerTimeTranslator { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; set; }

        [Inject]
        public IPlayerModel PlayerModel { get; set; }

        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; set; }

        /// <summary>
        /// Retrieves the first progression quest available.
        /// If no progression quests are available, then null is returned.
        /// </summary>
        public BuildingUpgradeData ActiveProgressionQuest { get; private set; }

        // dispatched when a new quest list changes the active progression quest (its last dependency done, the new layout's quest comes)
        public Signal ActiveProgressionQuestChanged { get; } = new Signal();

        public int FixQuestsCount { get; private set; }

        public int ProgressionPercentage { get; private set; }

        public BuildingType ActiveProgressionDependency { get; private set; }

        public int AffordableQuestsCount { get; private set; }

        // set by the quest menu while it is open
        public bool QuestMenuOpen { get; set; }

        public IEnumerable<BuildingUpgradeData> BuildingUpgradesData
        {
            // Yields nothing before any quest data is set.
            get { return HasQuestData ? _upgradeDataByBuildingIndex.Values : Enumerable.Empty<BuildingUpgradeData>(); }
        }

        /// <summary>
        /// Duplicates by building index keep their first entry, so two quests for building 5 leave
        /// only the earlier one in the dictionary. The progression quest and repair count are taken
        /// from the array as given.
        /// </summary>
        public void SetBuildingUpgradeData(BuildingUpgradeData[] buildingUpgradeData, bool silent = false)
        {
            var removeDuplicates = buildingUpgradeData
                .GroupBy(data => data.BuildingIndexToUpgrade)
                .Select(group => group.First());

            _upgradeDataByBuildingIndex = removeDuplicates.ToDictionary(data => data.BuildingIndexToUpgrade);

            BuildingUpgradeData previousProgressionQuest = ActiveProgressionQuest;
            ActiveProgressionQuest = buildingUpgradeData.FirstOrDefault(quest => quest.QuestType == QuestType.Dependency);

            FixQuestsCount = CalculateFixQuestsAmount(buildingUpgradeData);
            ProgressionPercentage = CalculateProgressionPercentage();
            // With no dependency quest, the previous ActiveProgressionDependency stays unchanged.
            if (ActiveProgressionQuest != null)
                ActiveProgressionDependency = GetBuildingData(ActiveProgressionQuest).Type;

            // silent suppresses both signals, but the derived values still update.
            if (!silent)
                QuestDataChangedSignal.Dispatch();
            if (!silent && ActiveProgressionQuest != previousProgressionQuest)
                ActiveProgressionQuestChanged.Dispatch();
        }

        public BaseQuestData GetFirstQuestByType(QuestType questType)
        {
            return BuildingUpgradesData.FirstOrDefault(quest => quest.QuestType == questType);
        }

        // a quest added to the current ones (in place of the building's quest before it)
        public void AddBuildingUpdateData(BuildingUpgradeData buildingUpgradeData)
        {
            // The stored quest for the same building is dropped before appending, so the new one
            // replaces it. With no quest data yet, the new quest becomes the only one. The call is
            // not silent, so both change signals can fire.
            SetBuildingUpgradeData(CopyBuildingUpgradeData()
                .Where(data => data.BuildingIndexToUpgrade != buildingUpgradeData.BuildingIndexToUpgrade)
                .Concat(new[] { buildingUpgradeData }).ToArray());
        }

        public BuildingUpgradeData[] CopyBuildingUpgradeData()
        {
            // A new array holds the stored entries, so callers can reorder or filter it without
            // changing the dictionary.
            if (!HasQuestData)
                return new BuildingUpgradeData[0];

            var buildingUpgradeData = new BuildingUpgradeData[_upgradeDataByBuildingIndex.Count];
            _upgradeDataByBuildingIndex.Values.CopyTo(buildingUpgradeData, 0);
            return buildingUpgradeData;
        }

        public bool TryGetBuildingUpgradeData(byte buildingIndex, out BuildingUpgradeData buildingUpgradeData)
        {
            return _upgradeDataByBuildingIndex.TryGetValue(buildingIndex, out buildingUpgradeData);
        }

        public bool IsRebuilding(byte buildingIndex)
        {
            BuildingUpgradeData data;
            if (TryGetBuildingUpgradeData(buildingIndex, out data))
            {
                // Rebuilding means a recovery start time is set and positive. An unknown building,
                // no start time or a zero time all give false.
                return data.QuickRecoveryStartedTimeStamp != null && data.QuickRecoveryStartedTimeStamp > 0;
            }

            return false;
        }

        public IEnumerable<BuildingUpgradeData> IterateBuildingUpgradeData()
        {
            // The dictionary is read lazily, when enumeration begins rather than when this method
            // is called.
            foreach (var upgradeData in _upgradeDataByBuildingIndex.Values)
            {
                yield return upgradeData;
            }
        }

        public bool HasQuestData
        {
            get { return _upgradeDataByBuildingIndex != null; }
        }

        private BuildingData GetBuildingData(BuildingUpgradeData upgradeData)
        {
            return upgradeData == null ? null : BoardModel.GetBuildingById(upgradeData.BuildingIndexToUpgrade);
        }

        public void UpdateAffordableQuestsCount()
        {
            // Another player's board counts as having no affordable quests.
            if (!BoardModel.IsOwnBoard)
            {
                AffordableQuestsCount = 0;
                return;
            }

            int count = 0;
            foreach (var item in _upgradeDataByBuildingIndex.Values)
            {
                BuildingData buildingData = GetBuildingData(item);

                // A quest is a candidate if it is a first build or repair on a building no one
                // occupies, or a dependency quest whose progress has reached its target. Only
                // Affordable and AffordableWithSale results are counted, and AffordableWithGems is
                // not.
                bool questForEmptyBuilding =
                    (item.QuestType == QuestType.FirstBuild || item.QuestType == QuestType.Repair) &&
                    buildingData.OccupiedBy == null;
                bool questForProgressingBuilding =
                    item.QuestType == QuestType.Dependency && item.CurrentProgress >= item.TargetProgress;

                if (questForEmptyBuilding || questForProgressingBuilding)
                {
                    switch (CanPlayerAffordBuildingUpgrade(item))
                    {
                        case BuildingAffordableType.Affordable:
                        case BuildingAffordableType.AffordableWithSale:
                            count++;
                            break;
                    }
                }
            }

            AffordableQuestsCount = count;
        }

        public float GemQuestPricePrecentage()
        {
            return _upgradeWithGemsDependencySettings.PricePrecentageToAllowUpgrades;
        }

        public void SetGemQuestStart(UpgradeWithGemsSettings upgradeWithGemsDependencySettings)
        {
            _upgradeWithGemsDependencySettings = upgradeWithGemsDependencySettings;
        }

        public bool GemQuestPreconditionMet()
        {
            if (_upgradeWithGemsDependencySettings == null)
            {
                return false;
            }

            // Only the first tile with the dependency type is checked, and if no such tile exists
            // the precondition fails.
            BuildingTileData buildingUpgradeForGemQuest = BoardModel.BuildingTiles
                    .FirstOrDefault(x => x.BuildingData.Type == _upgradeWithGemsDependencySettings.DependencyType);

            if (buildingUpgradeForGemQuest != null && buildingUpgradeForGemQuest.BuildingData.Level >= _upgradeWithGemsDependencySettings.DependencyLevel)
            {
                return true;
            }

            return false;
        }

        public BuildingAffordableType CanPlayerAffordBuildingUpgrade(BuildingUpgradeData upgrade)
        {
            // The cheapest option is checked first. The discounted price applies only when it is
            // set, the player stands on the quest's building and is not moving, and cash and keys
            // both cover it. Next comes the full price. After that, the tutorial or an unmet gem
            // precondition gives NotAffordable. Gems can fill the rest when cash and keys each
            // reach the price times the percentage setting. With a price of 1000 cash and 10 keys
            // and a setting of 0.8, 800 cash and 8 keys are enough.
            bool movingPlayer = PlayerModel.IsMoving;
            var playerResource = PlayerModel.GetPlayerResourcesClone();

            if (upgrade.DiscountedPrice != null && IsDiscountQuestValid(upgrade) && !movingPlayer)
            {
                if (playerResource.Cash >= upgrade.DiscountedPrice.Value.Cash)
                {
                    if (playerResource.Keys >= upgrade.DiscountedPrice.Value.Keys)
                    {
                        return BuildingAffordableType.AffordableWithSale;
                    }
                }
            }

            if (playerResource.Cash >= upgrade.Price.Cash)
            {
                if (playerResource.Keys >= upgrade.Price.Keys)
                {
                    return BuildingAffordableType.Affordable;
                }
            }

            if (PlayerModel.IsOnTutorial)
            {
                return BuildingAffordableType.NotAffordable;
            }

            if (GemQuestPreconditionMet() == false)
                return BuildingAffordableType.NotAffordable;

            var notEnoughCash = playerResource.Cash >= upgrade.Price.Cash * GemQuestPricePrecentage();
            var notEnoughKeys = playerResource.Keys >= upgrade.Price.Keys * GemQuestPricePrecentage();
            var canAfforduUpgradeWithGems = notEnoughCash && notEnoughKeys;

            if (canAfforduUpgradeWithGems)
            {
                return BuildingAffordableType.AffordableWithGems;
            }


            return BuildingAffordableType.NotAffordable;
        }

        // The gem filler: the player lacks part of the price, but holds the share of it that lets gems fill the rest.
        public bool IsEligibleForGemFiller(BaseQuestData quest, BKResource playerResources)
        {
            if (playerResources.CanAfford(quest.Price) || PlayerModel.IsOnTutorial || GemQuestPreconditionMet() == false)
                return false;

            return playerResources.Cash >= quest.Price.Cash * GemQuestPricePrecentage()
                   && playerResources.Keys >= quest.Price.Keys * GemQuestPricePrecentage();
        }

        // Eligible for the gem filler, and the player has the gems that fill the missing keys.
        public bool CanPlayerAffordGemFillerQuest(BaseQuestData quest)
        {
            var playerResources = PlayerModel.GetPlayerResourcesClone();
            return IsEligibleForGemFiller(quest, playerResources)
                   && playerResources.PremiumCurrency >= LoginSettingsModel.GetMissingGems(playerResources.Keys, quest.Price.Keys);
        }

        public bool IsDiscountQuestValid(BuildingUpgradeData upgrade)
        {
            // The discount holds only while the building attached to the player's current tile is
            // the quest's building.
            var currentOccupiedBuilding = BoardModel.GetAttachedBuilding(PlayerModel.CurrentOnBoardIndex).BuildingIndex;
            var repairQuestIndex = upgrade.BuildingIndexToUpgrade;

            return currentOccupiedBuilding == repairQuestIndex;
        }

        private int CalculateFixQuestsAmount(BuildingUpgradeData[] buildingUpgradeData)
        {
            // Counts repair entries in the array as passed, before duplicates are dropped. During
            // the tutorial the count is zero.
            if (PlayerModel.IsOnTutorial)
                return 0;

            var amount = 0;
            foreach (var quest in buildingUpgradeData)
            {
                if (quest.QuestType == QuestType.Repair)
                {
                    amount++;
                }
            }
            return amount;
        }

        private int CalculateProgressionPercentage()
        {
            if (ActiveProgressionQuest == null)
                return 0;

            var currentProgress = ActiveProgressionQuest.CurrentProgress;
            var minimumProgress = ActiveProgressionQuest.MinimumProgress;
            var targetProgress = ActiveProgressionQuest.TargetProgress;
            // Returns 100 minus the share already done. With a minimum of 10, a target of 60 and a
            // current value of 35, the range is 50 and the progress is 25, giving 100 - 50 = 50. A
            // current value of 20 gives 100 - 20 = 80. Integer division truncates the done share,
            // and a range of zero or less returns 0.
            var normalizedTargetProgress = targetProgress - minimumProgress;

            if (normalizedTargetProgress <= 0)
                return 0;

            var normalizedCurrentProgress = currentProgress - minimumProgress;

            return 100 - normalizedCurrentProgress * 100 / normalizedTargetProgress;
        }

        #region Rebuilding
        public int CalculateQuickRecoveryQuestCurrentPrice(BuildingFormula formula, BuildingUpgradeData upgradeData, long totalWaitTime)
        {
            // The full price is the recovery level times the per-level gem price, and once
            // recovery starts it shrinks with the wait time left. Example: level 3 at 20 gems
            // gives 60. With 25 of 100 wait ticks gone, 0.75 of the wait remains, so the price is
            // 45 after truncation to int. Past the wait, the price is clamped to 0.
            var totalCost = upgradeData.QuickRecoveryTargetLevel * formula.QuickRecoveryPricePerLevel.PremiumCurrency;

            if (!upgradeData.QuickRecoveryStartedTimeStamp.HasValue)
                return totalCost;

            var currentTime = ServerTimeTranslator.CurrentUtcServerTime;
            long serverCurrentTimeStamp = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(currentTime);

            var timeSinceRecoveryStarted = serverCurrentTimeStamp - upgradeData.QuickRecoveryStartedTimeStamp.Value;
            var timeSinceRecoveryStartedAsPercentage = (double)timeSinceRecoveryStarted / totalWaitTime;

            var percentageOfWaitTimeLeft = 1.0 - timeSinceRecoveryStartedAsPercentage;
            totalCost = (int)(totalCost * percentageOfWaitTimeLeft);

            return totalCost < 0 ? 0 : totalCost;
        }

        public long CalculateQuickRecoveryEndTime(BuildingFormula formula, BuildingUpgradeData upgradeData, long startTime = 0)
        {
            // Each target level adds the per-level seconds as ticks, so 30 seconds per level at
            // level 4 adds 120 seconds. With the default start of 0, the result is the duration
            // alone.
            long secondsToTicks = TimestampUtil.GetTicksFromSeconds(formula.QuickRecoverySecondsPerLevel);
            return startTime + secondsToTicks * upgradeData.QuickRecoveryTargetLevel;
        }

        public float GetRecoveryProgressNormalizedPercentage(long startTime, long totalWaitTime)
        {
            var currentTime = ServerTimeTranslator.CurrentUtcServerTime;
            long serverCurrentTimeStamp = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(currentTime);

            var timeSinceRebuildStarted = serverCurrentTimeStamp - startTime;
            // The elapsed fraction of the wait is not clamped: it is below 0 before the start and
            // above 1 after the end.
            var timeSinceRebuildStartedAsPercentage = (float)timeSinceRebuildStarted / totalWaitTime;

            return timeSinceRebuildStartedAsPercentage;
        }

        public TimeSpan TimeToRecoveryEnd(long endTime)
        {
            var currentTime = ServerTimeTranslator.CurrentUtcServerTime;
            long serverCurrentTimeStamp = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(currentTime);

            // The result is negative once the end time has passed.
            return TimeSpan.FromTicks(endTime - serverCurrentTimeStamp);
        }

        public bool DidRecoveryTimerEnd(long endTime)
        {
            return TimeToRecoveryEnd(endTime) <= TimeSpan.Zero;
        }
        #endregion
    }
}
