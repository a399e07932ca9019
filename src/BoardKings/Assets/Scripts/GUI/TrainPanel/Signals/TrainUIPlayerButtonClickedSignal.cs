/*
 * Signal carrying a TrainPlayerClickData, dispatched by train rows and player views.
 */
using BoardKings.GUI.TrainPanel.PlayerList;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.TrainPanel.Signals
{
    public class TrainUIPlayerButtonClickedSignal : Signal<TrainPlayerClickData> { }
}
