using strange.extensions.signal.impl;

namespace BoardKings.GUI.News.Signals
{
    /// <summary>
    /// Dispatched when the time of the latest news item found in storage is saved locally.
    /// </summary>
    public class FinishedSavingLatestNewsTimeSignal : Signal
    {
    }
}
