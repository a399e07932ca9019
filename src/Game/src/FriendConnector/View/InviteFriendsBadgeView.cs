/*
 * Unity view for the friends badge. It holds separate containers for the invite count text, the
 * unclaimed-prize notice and the no-notifications icon, all inside one container that
 * ShowNotifications switches on or off. Each toggle skips its container when it is unassigned in
 * the inspector.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using BoardKings.GUI.Base;
using BoardKings.Utils;

namespace BK.FriendConnector	
{
	public class InviteFriendsBadgeView : BaseBadgeView
	{
		public Signal OnBadgeClickSignal { get; private set; }

		[SerializeField]
		private bool _showNotifications;

		/// <summary>
		/// The setter applies the value to the outer container immediately. Setting the backing
		/// field directly would not do this.
		/// </summary>
		public bool ShowNotifications
		{
			get
			{
				return _showNotifications;
			}
			set
			{
				_showNotifications = value;
				ToggleAllNotifications(_showNotifications);
			}
		}

		// All-notifications like number-of-friend-requests, ask-for-claim-prize, nothing-to-claim-and-ask-to-add-friend
		[SerializeField] private GameObject _allNotificationsContainer;

		// Normal Badge
		[SerializeField] private GameObject _badgeTextContainer;

		/// Prize Badge
		// The ui container for the unclaimed prizes notification.
		[SerializeField] private GameObject _unclaimedPrizesContainer;
		// The ui container responsible for the behavior: when there are no new friend invites and no claimable prizes.
		[SerializeField] private GameObject _noNotificationsContainer;
		/// <summary>
		/// Serialized in the inspector and read-only at runtime. The mediator compares it with the
		/// signalled location and maps it to an invite source.
		/// </summary>
		[SerializeField] private FriendBadgeLocationType _badgeLocation;
		public FriendBadgeLocationType BadgeLocation
		{
			get
			{
				return _badgeLocation;
			}
		}

		/// <summary>
		/// OnBadgeClickSignal stays null until this runs. The serialized ShowNotifications value is
		/// applied here so the initial visibility matches the inspector setting.
		/// </summary>
		[PostConstruct]
		public void Initialize()
		{
			OnBadgeClickSignal = new Signal();
			ToggleAllNotifications(_showNotifications);
		}

		private void ToggleAllNotifications(bool show)
		{
			if (_allNotificationsContainer != null)
			{
				GameObjectUtils.SafeSetActive(_allNotificationsContainer, show);
			}
		}

		public override void ToggleBadgeText( bool show )
		{
			if (_unclaimedPrizesContainer != null)
			{
				GameObjectUtils.SafeSetActive(_badgeTextContainer, show);
			}
			else
			{
				base.ToggleBadgeText(show);
			}
		}

		public void ToggleUnclaimedPrizesNotification(bool show)
		{
			if (_unclaimedPrizesContainer != null)
			{
				GameObjectUtils.SafeSetActive(_unclaimedPrizesContainer, show);
			}
		}

		public void ToggleNoNotificationsIcon(bool show)
		{
			if (_noNotificationsContainer != null)
			{
				GameObjectUtils.SafeSetActive(_noNotificationsContainer, show);
			}
		}

		/// <summary>
		/// Public entry point for the click, forwarded to the mediator through OnBadgeClickSignal.
		/// </summary>
		public void OnBadgeClick()
		{
			OnBadgeClickSignal.Dispatch();
		}
	}
}
