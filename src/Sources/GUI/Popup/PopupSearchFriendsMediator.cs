/*
 * Mediates the in-game friend search popup. The view raises a code-search signal and an invite
 * signal. A search first compares the code with the player's own share code; otherwise it asks the
 * friends service and passes the result back to the view, or a null player with Pending on
 * failure. A successful invite sends an analytics event, updates the view and starts a two-second
 * coroutine that closes the popup. OnClose is registered on each showing; it stops that coroutine
 * if it is still pending, plays a close sound and reports the close.
 */
using System.Collections;
using BK.FriendConnector;
using BoardKings.Audio.SFX;
using BoardKings.Analytics.Events;
using BoardKings.FriendConnector.Communication.Data;
using BoardKings.FriendConnector.Communication.Responses;
using BoardKings.Player;
using BoardKings.Player.Profile;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.GUI.Popup
{
	public class PopupSearchFriendsMediator : BaseReportingPopupMediator
	{
		private const float AUTO_CLOSE_TIME = 2.0f;
		/// <summary>
		/// Handle of the pending auto-close coroutine, or null when none is running; cleared when
		/// it finishes or is stopped on close.
		/// </summary>
		private Coroutine _stopRoutine;

		[Inject]
		public IFriendsManagementService FriendsManagementService { get; private set; }
		[Inject]
		public Game.Session.ISessionModel SessionModel{ get; private set; }
		[Inject]
		public IPlayerModel playerModel {get; private set;}
		[Inject]
		public IProfilePictureProvider ProfilePictureProvider { get; private set; }
		[Inject]
		public ICanvasScreenManager CanvasScreenManager { get; private set; }
		[Inject]
		public PopupSearchFriendsView MediatedPopupSearchFriends { get; private set; }
		[Inject]
		public ISFXManager SfxManager { get; private set; }

		protected override PopupView MediatedBasePopupView { get { return MediatedPopupSearchFriends; } }
		protected override PopupType PopupType { get { return PopupType.SearchInGameFriends; } }

		protected override void OnInitialize()
		{
			MediatedPopupSearchFriends.CodeSearchRequestSignal.AddListener(SearchCodeResult);
			MediatedPopupSearchFriends.InvitePlayerRequestSignal.AddListener(InvitePlayer);

			// Screen-size adjustment runs once at initialization, while the view's Initialize with
			// the picture provider runs on every showing.
			MediatedPopupSearchFriends.AdjustUIToScreenSize(CanvasScreenManager);
		}

		protected override void OnPopupShown(PopupView source)
		{
			MediatedPopupSearchFriends.Initialize(ProfilePictureProvider);
			MediatedBasePopupView.RegisterOnClose(OnClose);

			base.OnPopupShown(source);
		}

		private void SearchCodeResult(string code)
		{
			// Searching for one's own share code skips the service call and shows the local
			// player's cloned data with IsYou.
			if (code == SessionModel.LastLoginResponse.InviteMetaData.ShareCode)
			{
				MediatedPopupSearchFriends.FoundPlayerResult(playerModel.GetPlayerDataClone(), code, FriendRequestStateType.IsYou);
				return;
			}
			FriendsManagementService.SearchPlayer(code).Then(
				(ServerResponseSearchFriend searchResult) =>
				{
					MediatedPopupSearchFriends.FoundPlayerResult(searchResult.FriendData, code, searchResult.FriendRequestStateType);
				}
			).Catch(
				(System.Exception exception) =>
				{
					// On any service error the view receives a null player with the Pending state
					// for that code.
					MediatedPopupSearchFriends.FoundPlayerResult(null, code, FriendRequestStateType.Pending);
				}
			);
		}

		private void InvitePlayer(BasePlayer player)
		{
			// Only a successful request sends the analytics event, updates the view and starts the
			// auto-close timer.
			FriendsManagementService.SendRequest(player.PublicPlayerId).Then(()=>
				{
					SendSearchSendAnalyticsEvent(player.PublicPlayerId);
					MediatedPopupSearchFriends.PlayerInvited(player);
					_stopRoutine = StartCoroutine(AutoClose());
				}
			);
		}

		private IEnumerator AutoClose()
		{
			yield return new WaitForSeconds(AUTO_CLOSE_TIME);
			MediatedBasePopupView.Close();
			_stopRoutine = null;

		}

		private void OnClose()
		{
			// Stops the timer when the user closes the popup before the two seconds elapse.
			if (_stopRoutine != null)
			{
				StopCoroutine(_stopRoutine);
				_stopRoutine = null;
			}
			SfxManager.Play("PopupClose");
			ReportClosed(PopupActionType.Closed);
		}

		private void SendSearchSendAnalyticsEvent(string playedId)
		{
			var analyticsEvent = new BKAnalyticsEventCodeSend(playedId);
			BKAnalyticsManager.SendSessionEvent(analyticsEvent);
		}
	}
}
