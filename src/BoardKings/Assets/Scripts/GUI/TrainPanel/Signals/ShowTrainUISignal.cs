/*
 * Parameterless signal type; dispatching it passes no data to listeners.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.TrainPanel.Signals
{
    public class ShowTrainUISignal : Signal { }
}
