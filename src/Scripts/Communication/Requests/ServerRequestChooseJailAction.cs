/*
 * Server request that adds the chosen jail action type.
 */
using BoardKings.Game.Communication;

namespace Police.Communication
{
    public class ServerRequestChooseJailAction : BaseServerResourceRequest
    {
        public JailActionType ActionType { get; set; }
    }
}
