/*
 * Player progression: level and progress within it, settable next layout level and pack style, the
 * active building type and upgrade quest, and a bool change signal.
 */
using BoardKings.Building;
using BoardKings.LevelUp.Communication;
using strange.extensions.signal.impl;

namespace BoardKings.Progression
{
    public interface IProgressionService
    {
        UpgradePerkPopupData UpgradePerkPopupData { get; set; }
        int ProgressionLevel { get; }
        int ProgressInLevel { get; }
        int? NextLayoutAtLevel { get; set; }
        string NextLevelPackStyle { get; set; }
        Signal<bool> ProgressionChangedSignal { get; }
        BuildingType ActiveProgressionType { get; }
        BuildingUpgradeData ActiveProgressionQuest { get; }
    }
}
