using strange.extensions.signal.impl;

namespace BoardKings.GUI.News.Signals
{
    /// <summary>
    /// Dispatched to show the news panel.
    /// </summary>
    public class ShowNewsPanelSignal : Signal
    {
    }
}
