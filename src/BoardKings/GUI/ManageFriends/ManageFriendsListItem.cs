/*
 * A row for a pending friend invite that turns its accept and ignore button clicks into two
 * separate signals. Neither signal carries any argument.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.ManageFriends
{
    public class PendingInviteListItem : BaseManageFriendsListItem
    {
        public readonly Signal AcceptClickedSignal = new Signal();
        public readonly Signal IgnoreClickedSignal = new Signal();

        public void OnAcceptClicked()
        {
            AcceptClickedSignal.Dispatch();
        }

        public void OnIgnoreClicked()
        {
            IgnoreClickedSignal.Dispatch();
        }
    }
}
