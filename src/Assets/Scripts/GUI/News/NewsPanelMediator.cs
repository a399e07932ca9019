using System.Collections.Generic;
using BoardKings.GUI.News.Signals;
using BoardKings.News;
using BoardKings.Player.Profile;
using DataObjects.Player.Data.News;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.News
{
	// The news feed (the side panel's news content): the news that the server sends (with the login, a throw's or an upgrade's
	// answer) join the news model, sorted, and the view's list; news that come while playing are then announced by the live news
	// (NewsSortedSignal, not for the login's). Opening the feed from the main menu marks the news read.
	public class NewsPanelMediator : Mediator
	{
		[Inject]
		public NewsPanelView MediatedNewsPanelView { get; private set; }

		[Inject]
		public INewsNotificationsModel NewsNotificationsModel { get; private set; }

		[Inject]
		public IProfilePictureProvider ProfilePictureProvider { get; private set; }

		[Inject]
		public LoadNewsSignal LoadNewsSignal { get; private set; }

		[Inject]
		public NewsSortedSignal NewsSortedSignal { get; private set; }

		[Inject]
		public ShowNewsPanelSignal ShowNewsPanelSignal { get; private set; }

		public override void OnRegister()
		{
			LoadNewsSignal.AddListener(OnLoadNews);
			ShowNewsPanelSignal.AddListener(OnShowNews);
		}

		public override void OnRemove()
		{
			LoadNewsSignal.RemoveListener(OnLoadNews);
			ShowNewsPanelSignal.RemoveListener(OnShowNews);
		}

		private void OnLoadNews(List<BaseNewsItem> news, bool isFromLogin)
		{
			var allNews = NewsNotificationsModel.IsNewsCollectionEmpty() ? new List<BaseNewsItem>() : new List<BaseNewsItem>(NewsNotificationsModel.ItemsList);
			allNews.AddRange(news);
			NewsNotificationsModel.LoadAndSortNews(allNews);

			MediatedNewsPanelView.LoadNews(news, ProfilePictureProvider);
			NewsSortedSignal.Dispatch(isFromLogin);
		}

		private void OnShowNews()
		{
			MediatedNewsPanelView.UpdateNewsSecondsAgo();

			if (!NewsNotificationsModel.IsNewsCollectionEmpty())
			{
				NewsNotificationsModel.SaveLatestNewsReadTime();
			}
		}
	}
}
