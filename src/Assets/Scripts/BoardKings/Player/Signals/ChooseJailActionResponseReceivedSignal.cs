using Police.Communication;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
    //Argument - The response form the server, of the action that was selected by the player.
    public class ChooseJailActionResponseReceivedSignal : Signal<JailActionType, ServerResponseChooseJailAction>
    {
    }
}
