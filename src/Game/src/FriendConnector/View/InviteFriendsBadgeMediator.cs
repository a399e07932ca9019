/*
 * Keeps a friends badge in step with pending friend invites and claimable friendship prizes.
 * Service and panel events first update the counts in the news notifications model, then run
 * OnNotificationDataChanged, which tries two update functions in a given priority order; the first
 * one that finds an unseen count takes over the badge, and if neither does, the no-notifications
 * icon is shown. The two private flags record which notification is on screen, and the click
 * handler reads them to choose the panel to open. Opening either panel writes the current counts
 * back to the model and then re-evaluates the badge.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.FriendConnector.Signals;
using BoardKings.GUI;
using BoardKings.GUI.Base;
using BoardKings.GUI.Invite.Signals;
using BoardKings.LoginSettings;
using BoardKings.News;
using System;
using System.Collections.Generic;
using strange.extensions.context.api;

namespace BK.FriendConnector	
{
	public class InviteFriendsBadgeMediator : BaseBadgeMediator
	{
		[Inject] public InviteFriendsBadgeView MediatedBadgeView { get; private set; }
		[Inject] public INewsNotificationsModel NewsNotificationsModel { get; private set; }
		[Inject] public IFriendsManagementService FriendsManagementService { get; private set; }
		[Inject] public IFriendshipPrizeService FriendshipPrizeService { get; private set; }
		[Inject] public ShowFriendsManagementSignal ShowFriendsManagementSignal { get; private set; }
		[Inject] public ShowInvitePanelSignal ShowInvitePanelSignal { get; private set; }
		[Inject] public CurrentFriendsBadgeChangedSignal CurrentFriendsBadgeChangedSignal { get; private set; }

		protected override BaseBadgeView BaseBadgeView { get { return MediatedBadgeView; } }
		private bool _showingUnclaimedPrizesNotification;
		private bool _showingFriendInvitesNotification;

		public override void OnRegister()
		{
			base.OnRegister();

			FriendsManagementService.InvitesChanged.AddListener(OnPendingRequestsChanged);
			// The callback receives the service and handles its current Invites, so invites that
			// exist before any InvitesChanged event still reach the badge.
			FriendsManagementService.DataInitialized.Then(service =>
				{
					OnPendingRequestsChanged(service.Invites);
				});
			FriendshipPrizeService.PrizeDataChanged.AddListener(OnPrizeDataChanged);
			FriendshipPrizeService.PrizeDataInitialized.AddListener(OnPrizesDataInitialized);
			ShowFriendsManagementSignal.AddListener(OnFriendsManagementPanelOpened);
			ShowInvitePanelSignal.AddListener(OnFriendsInvitePanelOpened);
			CurrentFriendsBadgeChangedSignal.AddListener(OnCurrentFriendsBadgeChanged);
			MediatedBadgeView.OnBadgeClickSignal.AddListener(OpenRelevantPanel);
		}

		/// <summary>
		/// Calling OnPrizeDataChanged tries the prize notification first, so without this guard a
		/// late prize initialization would replace an invite badge that is already shown.
		/// </summary>
		private void OnPrizesDataInitialized()
		{
			// We prefer showing the friends request notification instead of the prize notification.
			// We also block the case where the friend prize data initializes when the notification was already shown.
			if (_showingFriendInvitesNotification)
			{
				return;
			}

			OnPrizeDataChanged();
		}

		/// <summary>
		/// Invites changed, so invites get first choice and prizes are the fallback.
		/// </summary>
		private void OnPendingRequestsChanged(List<FriendRequestData> newRequests)
		{
			NewsNotificationsModel.UpdatePendingRequestsNotificationsIfNeeded(newRequests.Count);
			OnNotificationDataChanged(UpdatePendingRequestsNotification, UpdateUnclaimedPrizesNotification);
		}

		/// <summary>
		/// Prize data changed, so prizes get first choice and invites are the fallback.
		/// </summary>
		private void OnPrizeDataChanged()
		{
			int totalClaimablePrizes = FriendshipPrizeService.GetPrizeTypeAmount(FriendInvitePrizeType.Claimable);
			NewsNotificationsModel.UpdateClaimablePrizesNotificationsIfNeeded(totalClaimablePrizes);
			OnNotificationDataChanged(UpdateUnclaimedPrizesNotification, UpdatePendingRequestsNotification);
		}

		/// <summary>
		/// Each update function returns true when it has taken over the badge, which stops the
		/// chain. For example, with 3 unseen requests and 2 unseen prizes, OnPendingRequestsChanged
		/// shows the request badge and OnPrizeDataChanged shows the prize notification. With both
		/// counts at zero, both functions return false and the code below hides everything except
		/// the no-notifications icon.
		/// </summary>
		private void OnNotificationDataChanged(Func<bool> firstChoiceUpdate, Func<bool> secondChoiceUpdate)
		{
			if (firstChoiceUpdate())
			{
				return;
			}

			if (secondChoiceUpdate())
			{
				return;
			}

			MediatedBadgeView.ToggleUnclaimedPrizesNotification(false);
			ToggleBadge(false); // no badge number/notification
			MediatedBadgeView.ToggleNoNotificationsIcon(true); // no claimable prize and no pending invites
		}

		/// <summary>
		/// The flag is reset first, so a zero count returns false. The prize notification is not
		/// hidden on that path; the other update function or the fallback in
		/// OnNotificationDataChanged handles that.
		/// </summary>
		private bool UpdateUnclaimedPrizesNotification()
		{
			_showingUnclaimedPrizesNotification = false;
			if (NewsNotificationsModel.UnseenClaimablePrizesCount != 0)
			{
				MediatedBadgeView.ToggleNoNotificationsIcon(false);
				ToggleBadge(false); // no badge number/notification
				_showingUnclaimedPrizesNotification = true;
				_showingFriendInvitesNotification = false;
				MediatedBadgeView.ToggleUnclaimedPrizesNotification(true); // claimable prizes are waiting to be claimed
			}
			return _showingUnclaimedPrizesNotification;
		}

		/// <summary>
		/// The unseen count only decides whether the badge shows. The number on the badge is the
		/// full invite list size, so 1 unseen request out of 4 invites shows 4.
		/// </summary>
		private bool UpdatePendingRequestsNotification()
		{
			_showingFriendInvitesNotification = false;
			if (NewsNotificationsModel.UnseenPendingFriendRequestsCount != 0)
			{
				int pendingFriendsCount = FriendsManagementService.Invites.Count;

				MediatedBadgeView.ToggleNoNotificationsIcon(false);
				MediatedBadgeView.ToggleUnclaimedPrizesNotification(false);  // we are showing the badge - no need for the unclaimed prizes notification
				_showingUnclaimedPrizesNotification = false;
				_showingFriendInvitesNotification = true;
				SetAndShowBadge(pendingFriendsCount); // show the number of friend requests waiting to be approved - we are dealing with both cases
			}
			return _showingFriendInvitesNotification;
		}

		/// <summary>
		/// Dispatching either signal also reaches this mediator's own
		/// OnFriendsManagementPanelOpened or OnFriendsInvitePanelOpened listener. The badge is then
		/// re-evaluated with invites first.
		/// </summary>
		private void OpenRelevantPanel()
		{
			if (_showingFriendInvitesNotification)
			{
				ShowFriendsManagementSignal.Dispatch(ManageFriendsTriggeredBy.Main);
			}
			else
			{
				ShowInvitePanelSignal.Dispatch(GetInviteSourceFromBadgeLocation(MediatedBadgeView.BadgeLocation));
			}
			OnNotificationDataChanged(UpdatePendingRequestsNotification, UpdateUnclaimedPrizesNotification);
		}

		/// <summary>
		/// Sidepanel maps to Menu; MainHUD and any other location map to Main.
		/// </summary>
		private FacebookInviteSourceType GetInviteSourceFromBadgeLocation(FriendBadgeLocationType badgeLocation)
		{
			switch(badgeLocation)
			{
				case FriendBadgeLocationType.MainHUD:
					return FacebookInviteSourceType.Main;
				case FriendBadgeLocationType.Sidepanel:
					return FacebookInviteSourceType.Menu;
				default:
					return FacebookInviteSourceType.Main;
			}
		}

		/// <summary>
		/// The current invite count is written into the model before the badge is re-evaluated. The
		/// signal's argument is not used.
		/// </summary>
		private void OnFriendsManagementPanelOpened(ManageFriendsTriggeredBy unused)
		{
			int pendingFriendsCount = FriendsManagementService.Invites.Count;
			NewsNotificationsModel.SetPendingRequestsNotifications(pendingFriendsCount);
			OnNotificationDataChanged(UpdatePendingRequestsNotification, UpdateUnclaimedPrizesNotification);
		}

		/// <summary>
		/// Same pattern as above, using the current claimable prize amount.
		/// </summary>
		private void OnFriendsInvitePanelOpened(FacebookInviteSourceType unused)
		{
			int claimablePrizes = FriendshipPrizeService.GetPrizeTypeAmount(FriendInvitePrizeType.Claimable);
			NewsNotificationsModel.SetClaimablePrizesNotifications(claimablePrizes);
			OnNotificationDataChanged(UpdatePendingRequestsNotification, UpdateUnclaimedPrizesNotification);
		}

		/// <summary>
		/// Only the badge whose location equals the new location shows notifications; every other
		/// badge hides them. The previous location is ignored.
		/// </summary>
		private void OnCurrentFriendsBadgeChanged(FriendBadgeLocationType from, FriendBadgeLocationType to)
		{
			MediatedBadgeView.ShowNotifications = to == MediatedBadgeView.BadgeLocation;
		}

		/// <summary>
		/// Listeners are removed before base.OnRemove, mirroring OnRegister.
		/// </summary>
		public override void OnRemove()
		{
			FriendsManagementService.InvitesChanged.RemoveListener(OnPendingRequestsChanged);
			FriendshipPrizeService.PrizeDataChanged.RemoveListener(OnPrizeDataChanged);
			FriendshipPrizeService.PrizeDataChanged.RemoveListener(OnPrizeDataChanged);
			FriendshipPrizeService.PrizeDataInitialized.RemoveListener(OnPrizesDataInitialized);
			ShowFriendsManagementSignal.RemoveListener(OnFriendsManagementPanelOpened);
			ShowInvitePanelSignal.RemoveListener(OnFriendsInvitePanelOpened);
			CurrentFriendsBadgeChangedSignal.RemoveListener(OnCurrentFriendsBadgeChanged);
			MediatedBadgeView.OnBadgeClickSignal.RemoveListener(OpenRelevantPanel);
			base.OnRemove();
		}
	}
}
