using strange.extensions.signal.impl;

namespace BoardKings.GUI.News.Signals
{
    /// <summary>
    /// Dispatched to save the time of the latest news item found in storage locally.
    /// </summary>
    public class SaveLatestNewsTimeSignal : Signal<int>
    {
    }
}
