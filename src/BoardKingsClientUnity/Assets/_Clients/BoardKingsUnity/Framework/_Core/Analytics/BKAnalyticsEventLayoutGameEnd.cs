/*
 * Builds the Minigame_End analytics event from a minigame's result. The constructor copies an
 * optional prize, the monster's current and initial hit points, the monster number, the game's
 * duration and name, the hit points won and the trigger into read-only properties on the session
 * event.
 */
using BoardKings.Economy;
using Newtonsoft.Json;


namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventLayoutGameEnd : BaseBKAnalyticsSessionEvent
    {
        public enum LayoutGameTrigger
        {
            Rolls,
            Card
        }        
        
        public BKAnalyticsEventLayoutGameEnd(BKResource? prize, int gameDuration, int monsterCurrentHp, int monsterInitialHp, int monsterNum, string minigameName, int hpWon , LayoutGameTrigger triggeredBy=LayoutGameTrigger.Rolls)
            :base("Minigame_End")
        {
            // With no prize, the three earned totals keep their zero defaults. Otherwise Keys
            // becomes coins, PremiumCurrency becomes gems and Energy becomes rolls.
            if (prize.HasValue)
            {
                TotalCoinsEarned = prize.Value.Keys;
                TotalGemsEarned = prize.Value.PremiumCurrency;
                TotalRollsEarned = prize.Value.Energy;

            }
            // The trigger is stored as the enum member name, so when no trigger is passed the
            // value recorded is "Rolls".
            TriggeredBy = triggeredBy.ToString();
            MiniGameDuration = gameDuration;          
            MonsterHP= monsterCurrentHp;
            MonsterInitialHP = monsterInitialHp;
            MonsterNum = monsterNum;
            MiniGameName = minigameName;
            HPWon=hpWon;
        }
        
        public long TotalCoinsEarned { get; private set; }
        public int TotalGemsEarned { get; private set; }
        public int TotalRollsEarned { get; private set; }
        public string TriggeredBy { get; private set; }
        public int MiniGameDuration { get; private set; }
        public int MonsterHP { get; private set; }
        public int MonsterInitialHP { get; private set; }
        public int MonsterNum { get; private set; }
        public string MiniGameName { get; private set; }
        public int HPWon { get; private set; }
    }
}
