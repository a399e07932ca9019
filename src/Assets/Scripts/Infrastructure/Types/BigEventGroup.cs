/*
 * Declares a shared static list of nineteen event types, mostly screens, panels or flows being
 * opened, entered or started.
 */
using System.Collections.Generic;

namespace BoardKings.Types
{
    public class BigEventGroup
    {
        /// <summary>
        /// A public static field, so every reader shares this one list and any change made through
        /// it is seen everywhere.
        /// </summary>
        public static List<BKEventType> BigEvents = new List<BKEventType>
        {
            BKEventType.CardShown,
            BKEventType.InventoryOpened,
            BKEventType.ShopOpened,
            BKEventType.VMEntered,
            BKEventType.MissionPanelOpened,
            BKEventType.LandmarkBarOpened,
            BKEventType.SidePanelOpened,
            BKEventType.StealEntered,
            BKEventType.StartTravel,
            BKEventType.TournamentCampaignUIOpened,
            BKEventType.GlobalChallengeUIOpened,
            BKEventType.ComingSoonBottomPanelOpened,
            BKEventType.PartyStarted,
            BKEventType.CutsceneStarted,
            BKEventType.MiniGameInitiated,
            BKEventType.LevelUpEntered,
            BKEventType.MissionQuestUIOpened,
            BKEventType.ProgressionMapOpened,
            BKEventType.PackRewardOpened,
        };
    }
}
