/*
 * Builds the Mission_Start analytics event from the mission progress, the MissionQuestSourceType
 * trigger stored as its member name, and an optional initial monster hit points value.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventMissionQuestStart : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventMissionQuestStart(float missionProgress, MissionQuestSourceType triggeredBy, int? monsterInitialHP) : base("Mission_Start")
        {
            MissionProgression = missionProgress;
            TriggeredBy = triggeredBy.ToString();
            
            MonsterInitialHP = monsterInitialHP;
        }
        
        public float MissionProgression { get; private set; }
        public string TriggeredBy { get; private set; }
        /// <summary>
        /// Stays null when no initial hit points are passed, and its null default allows it to be
        /// omitted.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public int? MonsterInitialHP { get; private set; }
    }
    
    
    
}
