/*
 * Hands rows to the dynamic scroll list on demand. Each row is taken from a FastPool built on the
 * prefab and filled from the news item at its index, and a disposed row is reset before it returns
 * to the pool. Every row has the prefab's rect size, read once here.
 */
using System.Collections.Generic;
using BoardKings.Player.Profile;
using DataObjects.Player.Data.News;
using MideRel.UI.DynamicScrollList;
using UnityEngine;

namespace BoardKings.GUI.News.NewsList
{
    public class NewsListProvider : IDynamicListProvider<NewsListItem>
    {
        private readonly List<BaseNewsItem> _newsList;
        private readonly IProfilePictureProvider _profilePictureProvider;
        private readonly FastPool _fastPool;

        /// <summary>
        /// The list reference is kept as given, so Count follows items added to or removed from
        /// that list later.
        /// </summary>
        public NewsListProvider(GameObject prefab, List<BaseNewsItem> newsList, IProfilePictureProvider profilePictureProvider)
        {
            _newsList = newsList;
            _profilePictureProvider = profilePictureProvider;
            _fastPool = FastPoolManager.GetPool(prefab, true);
            Rect itemRect = prefab.GetComponent<RectTransform>().rect;
            ItemWidth = itemRect.width;
            ItemHeight = itemRect.height;
        }

        public float ItemWidth { get; private set; }

        public float ItemHeight { get; private set; }

        public NewsListItem CreateItem(int index)
        {
            NewsListItem item = _fastPool.FastInstantiate<NewsListItem>(null);
            // index must lie in 0..Count-1, or the list indexer throws.
            item.Setup(_newsList[index], _profilePictureProvider);
            return item;
        }

        public void DisposeItem(NewsListItem item)
        {
            // Clearing first means a reused row never shows the previous item's texts.
            item.Reset();
            _fastPool.FastDestroy(item.RectTransform);
        }

        public int Count
        {
            get { return _newsList.Count; }
        }
    }
}
