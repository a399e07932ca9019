/*
 * Shows a capped, time-ordered list of news items by handing them, with a profile picture
 * provider, to a scroll list through a new NewsListProvider. Loaded items accumulate across calls.
 * UpdateNewsSecondsAgo rebuilds the scroll list from the kept items without sorting them again.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.GUI.News.NewsList;
using BoardKings.Player.Profile;
using DataObjects.Player.Data.News;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GUI.News
{
    public class NewsPanelView : View
    {
        [SerializeField]
        private NewsListItem _newsItemPrefab;

        [SerializeField]
        private NewsScrollList _newsList;

        [SerializeField]
        private int _maxNewsItems = 30;

        private List<BaseNewsItem> _currentNews = new List<BaseNewsItem>();
        private IProfilePictureProvider _profilePictureProvider;

        public void LoadNews(List<BaseNewsItem> newsList, IProfilePictureProvider profilePictureProvider)
        {
            _profilePictureProvider = profilePictureProvider;

            // New items are appended to those already held, then sorted by SecondsAgo ascending so
            // the most recent comes first. For example, 25 held plus 10 new gives 35, and only the
            // 30 with the smallest SecondsAgo are kept.
            _currentNews.AddRange(newsList);
            _currentNews = _currentNews.OrderBy(x => x.SecondsAgo).ToList();

            if (_currentNews.Count > _maxNewsItems)
            {
                _currentNews = _currentNews.Take(_maxNewsItems).ToList();
            }

            SyncNewsItemControllersToNews(_currentNews);
        }

        public void UpdateNewsSecondsAgo()
        {
            SyncNewsItemControllersToNews(_currentNews);
        }

        private void SyncNewsItemControllersToNews(List<BaseNewsItem> newsList)
        {
            NewsListProvider newsListProvider = new NewsListProvider(_newsItemPrefab.gameObject, newsList, _profilePictureProvider);
            _newsList.Setup(newsListProvider);
        }
    }
}
