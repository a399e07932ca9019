/*
 * States of the invite panel, from logged out to all friends invited.
 */
namespace BoardKings.GUI.Invite
{
  public enum InvitePanelStateType
  {
    LoggedOut,
    LoggedIn,
    ZeroFriends,
    InvitedAll
  }
}
