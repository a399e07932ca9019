/*
 * Theme actions: None is 0 and the default; LockTheme is 1.
 */
namespace BoardKings.Tournament.Data
{
    public enum TournamentThemeActionType
    {
        None = 0,
        LockTheme = 1
    }
}
