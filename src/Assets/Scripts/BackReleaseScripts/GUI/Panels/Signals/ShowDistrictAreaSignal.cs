/*
 * Declares a StrangeIoC signal type that dispatches a single DistrictType value.
 */
using BoardKings.Path.Data;
using strange.extensions.signal.impl;

namespace BoardKings.MissionPanel.Signals
{
    public class ShowDistrictAreaSignal : Signal<DistrictType>
    {
    }
}
