using strange.extensions.signal.impl;

namespace BoardKings.GUI.News.Signals
{
    /// <summary>
    /// Dispatched when the news items have finished sorting
    /// </summary>
    public class NewsSortedSignal : Signal<bool>
    {
    }
}
