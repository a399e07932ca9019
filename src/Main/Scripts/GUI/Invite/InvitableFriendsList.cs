/*
 * Dynamic scroll list of InvitableFriendsListItem entries that adds nothing to its base list.
 */
using MideRel.UI.DynamicScrollList;

namespace BoardKings.GUI.Invite
{
    public class InvitableFriendsList : BaseDynamicScrollList<InvitableFriendsListItem>
    {
    }
}
