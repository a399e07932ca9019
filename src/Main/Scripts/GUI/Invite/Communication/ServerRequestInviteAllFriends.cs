/*
 * Request for the invite-all-friends call; it adds nothing to BaseServerRequest.
 */
using BoardKings.Game.Communication;
using UnityEngine;

namespace BoardKings.GUI.Invite.Communication
{
    public class ServerRequestInviteAllFriends : BaseServerRequest
    {
    }
}
