/*
 * Binds the generic dynamic scroll list to news rows, adding nothing of its own.
 */
using MideRel.UI.DynamicScrollList;

namespace BoardKings.GUI.News.NewsList
{
    public class NewsScrollList : BaseDynamicScrollList<NewsListItem>
    {
    }
}
