/*
 * Response to the invite-all-friends call; it has only what BaseServerPlayerResourceResponse
 * defines.
 */
using BoardKings.Game;
using BoardKings.Game.Communication;
using BoardKings.Utils;
using MideRel.Logs;

namespace BoardKings.GUI.Invite.Communication
{
    public class ServerResponseInviteAllFriends : BaseServerPlayerResourceResponse
    {
    }
}
