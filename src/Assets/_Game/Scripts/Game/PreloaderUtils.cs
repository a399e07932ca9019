/*
 * Saves a session type as an int under a fixed key, storing null as -1, which PreloaderUIMediator
 * reads back as no saved type.
 */
using MideRel.SaveManger;
using BoardKings.Game;

namespace BoardKings.Game
{
    public static class PreloaderUtils 
    {
        public const string PLAYER_PREFS_LAST_USED_SESSION_TYPE = "last_used_session_type";

        public static void SaveLastUsedSessionType(BKSessionType? sessionType)
        {
            JellySaveManager.SaveInt(PLAYER_PREFS_LAST_USED_SESSION_TYPE, sessionType.HasValue ? (int)sessionType.Value : -1);
        }
    }
}
