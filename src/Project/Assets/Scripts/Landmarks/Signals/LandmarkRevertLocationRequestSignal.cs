/*
 * A parameterless StrangeIoC signal that carries no data to its listeners.
 */
namespace BoardKings.Landmarks.Signals
{
    using strange.extensions.signal.impl;

    public class LandmarkRevertLocationRequestSignal : Signal
    {
       
    }
}
