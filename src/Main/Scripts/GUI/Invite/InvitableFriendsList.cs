using BoardKings.Utils.GUI.DynamicScrollList;

namespace BoardKings.GUI.Invite
{
    public class InvitableFriendsList : BaseDynamicScrollList<InvitableFriendsListItem>
    {
    }
}
