/*
 * The kinds of gatcha box: Utility, Theme, Generic and Gold.
 */
namespace BoardKings.Gatcha
{
    public enum GatchaBoxType
    {
        Utility,
        Theme,
        Generic,
        Gold
    }
}
