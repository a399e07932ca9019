using strange.extensions.signal.impl; 

namespace BoardKings.RemoteEventService.Signals {
    /**
     * Base signature: SetRemoteObjectVisibilitySignal ( bool )
     * */
    public class SetRemoteObjectVisibilitySignal : Signal<bool> {
    }
}
