/*
 * A Strange IoC signal that carries a MusicType to its bound listeners or commands.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Music.Signals
{
    public class ChangeMusicSignal : Signal<MusicType>
    {
    }
}
