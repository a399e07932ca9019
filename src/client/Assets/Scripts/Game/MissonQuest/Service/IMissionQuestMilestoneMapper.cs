/*
 * Maps a MilestoneType to two delegates that both return promises. The progress delegate takes
 * MissionQuestProgressData, the same shape as IPlatformerDisplayer.StartWalking and StartAttack.
 * The win delegate matches IMissionQuestMilestoneDisplayer.StartMilestoneWonAction.
 */
using System;
using BoardKings.Economy;
using RSG;
using BoardKings.Landmarks.Data;

namespace BoardKings.MissonQuest.Service
{
    public interface IMissionQuestMilestoneMapper
    {
        Func<MissionQuestProgressData, IPromise> GetProgressActionForMilestoneType (MilestoneType milestoneType);
        Func<BKResource,MissionQuestPrizeType, LandmarkData, IPromise> GetWinActionForMilestoneType(MilestoneType milestoneType);
    }
}
