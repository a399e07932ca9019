/*
 * Contract for a news model. It loads and sorts news items, reports whether the collection is
 * empty, returns the last item, new items and unread items, and saves the latest read time. It
 * also keeps unseen counts for pending friend requests and claimable prizes, each with an IfNeeded
 * update and a plain setter.
 */
using System.Collections.Generic;
using DataObjects.Player.Data.News;

namespace BoardKings.News
{
	public interface INewsNotificationsModel
	{
		List<BaseNewsItem> ItemsList { get; }

		int NewNewsCount { get; }

		void LoadAndSortNews( List<BaseNewsItem> items );

		bool IsNewsCollectionEmpty();

		BaseNewsItem GetLastNewsItem();

		void SaveLatestNewsReadTime();

		IEnumerable<BaseNewsItem> GetUnreadNews();

		int UnseenPendingFriendRequestsCount { get; }

		int UnseenClaimablePrizesCount { get; }

		void UpdatePendingRequestsNotificationsIfNeeded(int pendingRequests);

		void UpdateClaimablePrizesNotificationsIfNeeded(int claimablePrizes);

		void SetPendingRequestsNotifications(int pendingRequests);

		void SetClaimablePrizesNotifications(int claimablePrizes);
	}
}
