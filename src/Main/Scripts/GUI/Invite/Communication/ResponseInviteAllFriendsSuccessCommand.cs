/*
 * Command that handles a successful invite-all-friends response. It copies the resources returned
 * by the server into the player model and then announces that player data changed.
 */
using BoardKings.Game;
using BoardKings.Player;
using BoardKings.Player.Signals;
using strange.extensions.command.impl;
using UnityEngine;

namespace BoardKings.GUI.Invite.Communication
{
    public class ResponseInviteAllFriendsSuccessCommand : Command
    {
        [Inject]
        public ServerResponseInviteAllFriends ParamServerResponseInviteAllFriends { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        public override void Execute()
        {
            PlayerModel.SetPlayerResources(ParamServerResponseInviteAllFriends.CurrentResources);
            // The signal is dispatched after the resources are stored, so listeners read the
            // updated values.
            PlayerDataChangedSignal.Dispatch();
        }
    }


    /// <summary>
    /// Signal that carries the invite-all-friends response object.
    /// </summary>
    public class ResponseInviteAllFriendsSuccessSignal : strange.extensions.signal.impl.Signal<ServerResponseInviteAllFriends>
    {
    }
}
