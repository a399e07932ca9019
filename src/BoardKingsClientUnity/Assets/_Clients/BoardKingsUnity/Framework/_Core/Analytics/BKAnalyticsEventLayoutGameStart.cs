/*
 * Builds the Minigame_Start analytics event by copying the monster's current and initial hit
 * points, its number and the minigame name into read-only properties. It carries the same monster
 * fields as the Minigame_End event, but no prize or duration.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventLayoutGameStart : BaseBKAnalyticsSessionEvent
    {
        
        public BKAnalyticsEventLayoutGameStart(int monsterCurrentHp, int monsterInitialHp, int monsterNum, string minigameName)
            :base("Minigame_Start")
        {
            MonsterHP= monsterCurrentHp;
            MonsterInitialHP = monsterInitialHp;
            MonsterNum = monsterNum;
            MiniGameName = minigameName;
        }
        
        public int MonsterHP { get; private set; }
        public int MonsterInitialHP { get; private set; }
        public int MonsterNum { get; private set; }
        public string MiniGameName { get; private set; }
    }
}
