/*
 * Declares a parameterless StrangeIoC signal used to request mission data at login.
 */
using strange.extensions.signal.impl;

namespace BoardKings.MissonQuest.Signals
{
    public class RequestMissionsLoginSignal : Signal { }
}
