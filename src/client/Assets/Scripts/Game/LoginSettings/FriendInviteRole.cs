/*
 * Sides of a friend invite: Inviter at 0 and Invitee at 1.
 */
namespace BoardKings.LoginSettings
{
    public enum FriendInviteRole
    {
        Inviter,
        Invitee
    }    
}
