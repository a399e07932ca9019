/*
 * Registers the models, services, signals, commands and views for friends, invites, news,
 * leaderboard, party mode, the terms of use, the remote event service and the player name popup.
 * Most services and models are bound as shared singletons resolved on first request. The remote
 * event service and avatar info panel manager are instead bound to values obtained while this
 * method runs, so what they depend on must already be available at that point. Leaderboard, friend
 * loading and invite responses run as commands per dispatch, and each popup or panel view gets its
 * own mediator.
 */
using BoardKings.GUI.Invite;
using BoardKings.GUI.Invite.Commands;
using BoardKings.GUI.Invite.Communication;
using BoardKings.GUI.Invite.Signals;
using BoardKings.Invite;
using BoardKings.GUI.Leaderboard;
using BoardKings.GUI.ManageFriends;
using BoardKings.GUI.Leaderboard.Communication.Commands;
using BoardKings.GUI.Leaderboard.Communication.Signals;
using BoardKings.GUI.LiveNewsPanel;
using BoardKings.GUI.LiveNewsPanel.Signals;
using BoardKings.GUI.News;
using BoardKings.GUI.News.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.PartyMode;
using BoardKings.GUI.Popup.Signals;
using BoardKings.News;
using BoardKings.PartyMode;
using BoardKings.Player.Friends;
using BoardKings.Player.AvatarInfoPanel;
using BoardKings.Player.Miscousy;
using BoardKings.Player.Remote;
using BoardKings.RemoteEventService;
using BoardKings.RemoteEventService.Configuration;
using BoardKings.RemoteEventService.OpLogs;
using BoardKings.RemoteEventService.Signals;
using BoardKings.Terms;
using BoardKings.Tutorial.Server.Realtime;
using BK.FriendConnector;
using MideRel.Configuration.Interfaces;

namespace BoardKings.Game.Configuration
{
	// Friends (the invite panel with the player's code and the friendship prizes, the friends' management, the search by code),
	// invites, news, leaderboard, party, terms of use and the player's name.
	public partial class BKGameContext
	{
		partial void BindSocial()
		{
			// The news, friends, terms and friendship prize services and models are each one
			// shared instance, so state one user of an interface loads is seen by every other
			// user.
			injectionBinder.Bind<INewsNotificationsModel>().To<NewsNotificationsModel>().ToSingleton();
			injectionBinder.Bind<IInvitableFriendsModel>().To<InvitableFriendsModel>().ToSingleton();
			injectionBinder.Bind<IFriendsManagementService>().To<FriendManagementService>().ToSingleton();
			injectionBinder.Bind<ILocalPlayerPlayingFriendsModel>().To<LocalPlayerPlayingFriendsModel>().ToSingleton();
			injectionBinder.Bind<IUserTermsService>().To<UserTermsService>().ToSingleton();
			// EndGDPRSignal is a singleton, so whichever class dispatches it reaches every
			// listener injected with it.
			injectionBinder.Bind<EndGDPRSignal>().ToSingleton();
			injectionBinder.Bind<IFriendshipPrizeService>().To<FriendshipPrizeService>().ToSingleton();
			// The invitable friends and news signals are singletons, so the panels listening for
			// loaded friends, sorted news or live news showing and hiding share one instance with
			// whoever dispatches them.
			injectionBinder.Bind<InvitableFriendsLoadedSignal>().ToSingleton();
			injectionBinder.Bind<NewsSortedSignal>().ToSingleton();
			injectionBinder.Bind<LiveNewsWillShowSignal>().ToSingleton();
			injectionBinder.Bind<LiveNewsWillHideSignal>().ToSingleton();
			injectionBinder.Bind<LiveNewsDidHideSignal>().ToSingleton();
			// the remote players' events: the service that BKRemoteEventServiceConfiguration chooses (not enabled: the null service)
			injectionBinder.Bind<IOpLogEventProvider>().To<OpLogEventProvider>().ToSingleton();
			// ToValue binds an instance built right now, not on first request. The configuration
			// manager's BKRemoteEventServiceConfiguration creates the service from the op-log
			// provider bound on the line above and from the tutorial event provider.
			// IConfigurationManager and both providers must therefore already be resolvable when
			// this line runs. Moving the op-log binding below it would leave GetInstance with no
			// binding to resolve.
			injectionBinder.Bind<IBKRemoteEventService>().ToValue(injectionBinder.GetInstance<IConfigurationManager>()
				.GetConfiguration<BKRemoteEventServiceConfiguration>()
				.Instantiate(injectionBinder.GetInstance<IOpLogEventProvider>(), injectionBinder.GetInstance<ITutorialEventProvider>()));
			injectionBinder.Bind<SetRemoteObjectVisibilitySignal>().ToSingleton();
			// The remote object visibility signal, Miscousy controller and party mode service are
			// shared by every class that injects them.
			injectionBinder.Bind<IMiscousyController>().To<MiscousyController>().ToSingleton();
			injectionBinder.Bind<IPartyModeService>().To<PartyModeService>().ToSingleton();
			// the remote players' name panels (RemotePlayerCollectionMediator), on the UI canvas
			injectionBinder.Bind<IAvatarInfoPanelManager>().ToValue(Root.GetComponentInChildren<AvatarInfoPanelManager>(true));
			// Leaderboard requests, invitable friends loading and the invite-all response each run
			// their command on every dispatch of their signal.
			commandBinder.Bind<RequestLeaderboardSignal>().To<RequestLeaderboardCommand>();
			commandBinder.Bind<LoadInvitableFriendsSignal>().To<LoadInvitableFriendsCommand>();
			commandBinder.Bind<ResponseInviteAllFriendsSuccessSignal>().To<ResponseInviteAllFriendsSuccessCommand>();
			// Each news, leaderboard, friends, invite, party, terms and name popup or panel view
			// type below gets its own mediator when an instance registers.
			mediationBinder.Bind<LiveNewsPanelView>().To<LiveNewsPanelMediator>();
			mediationBinder.Bind<NewsPanelView>().To<NewsPanelMediator>();
			mediationBinder.Bind<RemotePlayerCollectionView>().To<RemotePlayerCollectionMediator>();
			mediationBinder.Bind<LeaderboardUIView>().To<LeaderboardUIMediator>();
			mediationBinder.Bind<PopupFriendshipInvitationView>().To<PopupFriendshipInvitationMediator>();
			mediationBinder.Bind<PopupDeleteFriendView>().To<PopupDeleteFriendMediator>();
			mediationBinder.Bind<PopupSearchFriendsView>().To<PopupSearchFriendsMediator>();
			mediationBinder.Bind<InviteFriendsView>().To<InviteFriendsMediator>();
			mediationBinder.Bind<ManageFriendsView>().To<ManageFriendsMediator>();
			mediationBinder.Bind<InvitePanelView>().To<InvitePanelMediator>();
			mediationBinder.Bind<InviteFriendsBadgeView>().To<InviteFriendsBadgeMediator>();
			mediationBinder.Bind<PopupInvitedAllFriendsView>().To<PopupInvitedAllFriendsMediator>();
			mediationBinder.Bind<PopupBeginPartyConfirmView>().To<PopupBeginPartyConfirmMediator>();
			mediationBinder.Bind<PopupGDPRView>().To<PopupGDPRMediator>();
			mediationBinder.Bind<PopupEnterNameView>().To<PopupEnterNameMediator>();
		}
	}
}
