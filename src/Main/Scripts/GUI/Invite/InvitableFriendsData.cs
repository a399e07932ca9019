/*
 * Wraps a Facebook friend with a selection flag and a signal that fires when that flag actually
 * changes.
 */
using MideRel.Facebook.DataTypes.Json;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Invite
{
    public class InvitableFriendData
    {
        public FacebookFriend Friend;
        public Signal OnSelectedChanged = new Signal();

        private bool _isSelected;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Assigning the current value does nothing, so listeners hear only real changes.
                if (value == _isSelected)
                {
                    return;
                }

                _isSelected = value;
                OnSelectedChanged.Dispatch();
            }
        }
    }
}
