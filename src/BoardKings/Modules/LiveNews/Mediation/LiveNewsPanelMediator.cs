/*
 * Shows a live-news banner for newly sorted news and hides it on main menu interaction. Unless the
 * news comes from login or a banner is already visible, the handler announces
 * LiveNewsWillShowSignal, fills the view from the newest item, activates the panel and plays its
 * show animation. The view's hide events are forwarded as LiveNewsWillHideSignal and
 * LiveNewsDidHideSignal. The panel is deactivated after the hide completes.
 */
using BoardKings.GUI.LiveNewsPanel.Signals;
using BoardKings.GUI.MainButton;
using BoardKings.GUI.MainButton.Signals;
using BoardKings.GUI.MainMenu.Signals;
using BoardKings.GUI.News.Signals;
using BoardKings.Logs;
using BoardKings.News;
using BoardKings.Player.Profile;
using BoardKings.Utils.StrangeIOC;
using DataObjects.Player.Data.News;
using MideRel.Logs;

namespace BoardKings.GUI.LiveNewsPanel {
	public class LiveNewsPanelMediator : BaseMediator<LiveNewsPanelView> {
		[Inject] public INewsNotificationsModel NewsNotificationsModel { get; private set; }
		[Inject] public IProfilePictureProvider ProfilePictureProvider { get; private set; }
		[Inject] public IBKLoggingService BKLoggingService { get; set; }

		private IJellyLogger Logger { get { return BKLoggingService.GetLogger(GetType().Name); } }

		public override void OnRegister() {
			base.OnRegister();

			AddListener<NewsSortedSignal, bool>(HandleIncomingNews);

			MediatedView.WillHide.AddListener(GetSignal<LiveNewsWillHideSignal>().Dispatch);
			MediatedView.DidHide.AddListener(() => { GetSignal<LiveNewsDidHideSignal>().Dispatch(); MediatedView.ActivateNewsPanel(false); });

			// Any main button click hides the banner, while icon clicks hide it only when the
			// opened content is not in the side panel.
			AddListener<MainMenuButtonClickedSignal, MainMenuButtonStateType>(mainButtonState => {
				Logger.Log("MAIN MENU BUTTON CLICKED LISTENER CALLED", LogLevelType.Log);
				MediatedView.PlayHideAnimation();
			});
			AddListener<MainMenuIconClickedSignal, bool>(isContentInSidePanel => {
				Logger.Log("MAIN MENU ICON CLICKED CALLED", LogLevelType.Log);
				if(!isContentInSidePanel) {
					Logger.Log("MAIN MENU ICON CLICKED HIDING LIVE NEWS PANEL", LogLevelType.Log);
					MediatedView.PlayHideAnimation();
				}
			});

		}

		private void HandleIncomingNews(bool newsFromLogin) {
			if (MediatedView.IsLiveNewsVisible || newsFromLogin) return;

			var newsItem = NewsNotificationsModel.GetLastNewsItem();

			GetSignal<LiveNewsWillShowSignal>().Dispatch();

			SyncView(newsItem);

			MediatedView.ActivateNewsPanel(true);
			MediatedView.PlayShowAnimation();
		}

		/// <summary>
		/// The default avatar is set first, so the banner does not keep the previous sender's
		/// picture until this sender's sprite arrives through UpdateSprite.
		/// </summary>
		private void SyncView(BaseNewsItem newsItem) {
			var color = MediatedView.ResourceProvider.GetColor(newsItem.GetType());
			var icon = MediatedView.ResourceProvider.GetIcon(newsItem);

			MediatedView.SetText(newsItem.ByWhom.Name, color, newsItem.GetInfoText());
			MediatedView.SetIcon(icon);
			MediatedView.SetIconBackground(color);
			MediatedView.SetAvatar(ProfilePictureProvider.DefaultAvatar);

			ProfilePictureProvider.GetProfilePictureLoader(newsItem.ByWhom).UpdateSprite = MediatedView.SetAvatar;
		}
	}
}
