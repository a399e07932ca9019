using System.Collections.Generic;
using DataObjects.Player.Data.News;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.News.Signals
{
    /// <summary>
    /// Dispatched to load the list of news items.
    /// </summary>
    public class LoadNewsSignal : Signal<List<BaseNewsItem>, bool>
    {
    }
}
