/*
 * Signal carrying tapped chest info; it is dispatched with null when no chest was hit.
 */
using BoardKings.Platformer;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Signals
{
    public class PlatformerProgressionShowChestInfoSignal : Signal<PlatformerProgressionChestInfo> {}
}
