/*
 * Terms-of-use status values: Close at 0 and Agree at 1.
 */
namespace BoardKings.LoginSettings
{
    public enum TermsOfUseStatusType
    {
        Close,
        Agree
    }
}
