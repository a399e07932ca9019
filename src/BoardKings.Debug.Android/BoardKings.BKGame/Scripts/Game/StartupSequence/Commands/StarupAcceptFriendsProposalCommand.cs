/*
 * If the login response names a player who sent a friend request, shows a friendship invitation
 * popup at regular priority. The startup command stays retained until the popup reports that it
 * finished showing or TIMEOUT seconds pass, whichever comes first.
 */
using BoardKings.GUI.Popup;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.Utils.DelayDispatch;
using RSG;
using strange.extensions.command.impl;
using BoardKings.GUI.Popup.Signals;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class StarupAcceptFriendsProposalCommand : Command
    {
        private const float TIMEOUT = 10f;

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public LoginContext LoginContext { get; private set; }

        public override void Execute()
        {
            if (LoginContext.LoginResponse.FriendRequestPlayer == null)
            {
                // No pending request: the command finishes at once without retaining.
                return;
            }

            Retain();

            Promise resolution = new Promise();
            var delayedDispatcher = new DelayedDispatcher();
            var delayPromise = delayedDispatcher.DelayedPromise(TIMEOUT);

            var data = new ShowPopupData(PopupType.FriendshipInvitation, LoginContext.LoginResponse.FriendRequestPlayer, PopupPriorityType.Regular);
            // AddOnce, so only the first finish notification resolves the promise.
            data.OnShowFinishedSignal.AddOnce(resolution.Resolve);

            ShowPopupSignal.Dispatch(data);

            Promise.Race(resolution, delayPromise).Finally(Release);
        }
    }
}
