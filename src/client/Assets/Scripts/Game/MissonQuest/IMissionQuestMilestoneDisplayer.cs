/*
 * Displayer that plays the milestone-won action for given resources, prize tier and landmark as a
 * promise, and shows a single reward through ShowRewardA2B.
 */
using RSG;
using BoardKings.Economy;
using BoardKings.Game.DisplayManager;
using BoardKings.Landmarks.Data;

namespace BoardKings.MissonQuest
{
    public interface IMissionQuestMilestoneDisplayer : IDisplayer
    {
       IPromise StartMilestoneWonAction(BKResource resources, MissionQuestPrizeType type, LandmarkData landmark);
       void ShowRewardA2B(BKResource reward);
    }
}
