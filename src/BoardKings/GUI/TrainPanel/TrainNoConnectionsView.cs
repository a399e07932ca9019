/*
 * Turns the connect and invite button handlers into signals for the mediator to subscribe to; the
 * view keeps no other state.
 */
using strange.extensions.signal.impl;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.TrainPanel
{
    public class TrainNoConnectionsView : View
    {
        public readonly Signal ConnectToFacebookClickedSignal = new Signal();
        public readonly Signal InviteAFriendClickedSignal = new Signal();

        public void ConnectToFacebookButtonClicked()
        {
            ConnectToFacebookClickedSignal.Dispatch();
        }

        public void InviteAFriendClicked()
        {
            InviteAFriendClickedSignal.Dispatch();
        }
    }
}
