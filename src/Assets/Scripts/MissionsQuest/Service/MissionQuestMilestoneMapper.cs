/*
 * Maps a milestone type to the display action that plays it: walking for path sections, attacking
 * for the end section, and a shared milestone-won action for both types.
 */
using System;
using BoardKings.Game.DisplayManager;
using BoardKings.Landmarks.Data;
using RSG;
using strange.extensions.injector.api;
using UnityEngine;

namespace BoardKings.MissonQuest.Service
{
    public class MissionQuestMilestoneMapper : IMissionQuestMilestoneMapper, IDisplayBorrower
    {
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        public Func<MissionQuestProgressData, IPromise> GetProgressActionForMilestoneType(MilestoneType milestoneType)
        {
            Func<MissionQuestProgressData, IPromise> action = null;
            switch (milestoneType)
            {
                case MilestoneType.Intermediate:
                    // The action is assigned inside the UseDisplayer callback, so the method
                    // returns only what that callback has set by the time UseDisplayer returns;
                    // otherwise it returns null, and it also returns null for any other milestone
                    // type.
                    DisplayManager.UseDisplayer<IPlatformerDisplayer>(this, milestoneDisplayer =>
                    {
                        action = milestoneDisplayer.StartWalking;
                    });
                    break;
                case MilestoneType.MissonEnd:
                    DisplayManager.UseDisplayer<IPlatformerDisplayer>(this, milestoneDisplayer =>
                    {
                        action = milestoneDisplayer.StartAttack;
                    });
                    break;
            }

            return action;
        }

        public Func<global::BoardKings.Economy.BKResource, MissionQuestPrizeType, LandmarkData, IPromise> GetWinActionForMilestoneType(MilestoneType milestoneType)
        {
            Func<global::BoardKings.Economy.BKResource, MissionQuestPrizeType, LandmarkData, IPromise> action = null;
            switch (milestoneType)
            {
                case MilestoneType.Intermediate:
                case MilestoneType.MissonEnd:
                    // Both milestone types get the same won action, taken from the milestone
                    // displayer in the same callback pattern.
                    DisplayManager.UseDisplayer<IMissionQuestMilestoneDisplayer>(this, milestoneDisplayer =>
                    {
                        action = milestoneDisplayer.StartMilestoneWonAction;
                    });
                    break;
            }

            return action;
        }
    }
}
