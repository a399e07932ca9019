using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DataObjects.Player.Data.News;
using MideRel.Extensions;
using MideRel.SaveManger;

namespace BoardKings.News
{
    public class NewsNotificationsModel : INewsNotificationsModel 
    {
        public List<BaseNewsItem> ItemsList { get; private set; }
        public int NewNewsCount { get; private set; }

        private const string PLAYERPREFS_LAST_SEEN_NEWS = "LastSeenNews";

        // the counts the player last saw (in the friends and invite panels)
        private int _seenPendingFriendRequests;
        private int _seenClaimablePrizes;

        public int UnseenPendingFriendRequestsCount { get; private set; }
        public int UnseenClaimablePrizesCount { get; private set; }

        public void UpdatePendingRequestsNotificationsIfNeeded(int pendingRequests)
        {
            UnseenPendingFriendRequestsCount = System.Math.Max(pendingRequests - _seenPendingFriendRequests, 0);
        }

        public void UpdateClaimablePrizesNotificationsIfNeeded(int claimablePrizes)
        {
            UnseenClaimablePrizesCount = System.Math.Max(claimablePrizes - _seenClaimablePrizes, 0);
        }

        public void SetPendingRequestsNotifications(int pendingRequests)
        {
            _seenPendingFriendRequests = pendingRequests;
            UnseenPendingFriendRequestsCount = 0;
        }

        public void SetClaimablePrizesNotifications(int claimablePrizes)
        {
            _seenClaimablePrizes = claimablePrizes;
            UnseenClaimablePrizesCount = 0;
        }

        public bool IsNewsCollectionEmpty()
        {
            return ItemsList.IsNullOrEmpty();
        }

        public void LoadAndSortNews(List<BaseNewsItem> items)
        {
            ItemsList = new List<BaseNewsItem>(items.OrderBy(x => x.When).ToList());
            
            SetNewNewsCount();
        }

        public BaseNewsItem GetLastNewsItem()
        {
            if (IsNewsCollectionEmpty())
            {
                return null;
            }

            return ItemsList[ItemsList.Count - 1];
        }

        public IEnumerable<BaseNewsItem> GetUnreadNews()
        {
            if (IsNewsCollectionEmpty())
            {
                return new List<BaseNewsItem>();
            }
            
            return ItemsList.Skip(ItemsList.Count - NewNewsCount);
        }

        public void SaveLatestNewsReadTime()
        {
            BaseNewsItem baseNewsItem = GetLastNewsItem();
            JellySaveManager.SaveString(PLAYERPREFS_LAST_SEEN_NEWS, baseNewsItem.When.ToString(CultureInfo.InvariantCulture), false);
            SetNewNewsCount();
        }

        private void SetNewNewsCount()
        {
            int count = ItemsList.Count;
            string lastReadNewsTime = JellySaveManager.Load(PLAYERPREFS_LAST_SEEN_NEWS, string.Empty);
            
            if (string.IsNullOrEmpty(lastReadNewsTime))
            {
                NewNewsCount = count;
                return;
            }

            long lastSeenNewsWhen = long.Parse(lastReadNewsTime.ToString(CultureInfo.InvariantCulture));

            BaseNewsItem newsItem;
            long newsItemWhen;
            for (int i = 0; i < ItemsList.Count; i++)
            {
                newsItem = ItemsList[i];
                newsItemWhen = newsItem.When;
                if (newsItemWhen - lastSeenNewsWhen <= 0)
                {
                    count--;
                }
                else
                {
                    break;
                }
            }

            NewNewsCount = count;
        }
    }
}
