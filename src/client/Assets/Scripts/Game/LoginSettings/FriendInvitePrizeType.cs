/*
 * Friend invite prize states, Available, Claimable and Claimed, numbered 0 to 2.
 */
namespace BoardKings.LoginSettings
{
    public enum FriendInvitePrizeType
    {
        Available,
        Claimable,
        Claimed
    }
}
