/*
 * Connects the invite panel view to the invitable-friends model, Facebook invite signals, the game
 * server and analytics. When friends are loaded, it rebuilds the view in one of three states:
 * invited all, no friends, or a list of unselected friends with an invited percentage. Invite
 * clicks stage IDs in the model and start the Facebook invite. When the invite finishes, the
 * invited friends are saved and progress is updated. If nobody remains, the server's invite-all
 * reward is requested, followed by a gift animation and a popup. Listeners added in OnRegister are
 * removed in OnRemove.
 */
using strange.extensions.mediation.impl;
using BoardKings.GUI.Invite.Signals;
using BoardKings.External.Facebook.Signals;
using System.Collections.Generic;
using strange.extensions.promise.api;
using BoardKings.Player.Profile;
using MideRel.Facebook.DataTypes.Json;
using BoardKings.Analytics;
using MideRel.Extensions;
using BoardKings.Analytics.Events;
using BoardKings.GUI.SidePanel.Signals;
using BoardKings.GUI.SidePanel;
using BoardKings.Game.Communication;
using BoardKings.GUI.Invite.Communication;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Popup;
using BoardKings.Audio.SFX;

namespace BoardKings.GUI.Invite{
	public class InvitePanelMediator : Mediator {

		const int PERCENTAGE_MAX_VALUE = 100;
		[Inject] public InvitePanelView MediatedInvitePanelView{ get; set; }
		[Inject] public IInvitableFriendsModel InvitableFriendsModel { get; private set; }
		[Inject] public IProfilePictureProvider ProfilePictureProvider { get; private set; }
		[Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
		[Inject] public IGameServerMediatorService GameServerMediatorService { get; private set; }
		[Inject] public InvitableFriendsLoadedSignal InvitableFriendsLoadedSignal { get; private set; }
		[Inject] public StartFacebookFriendsInviteSignal StartFacebookFriendsInviteSignal { get; private set; }
		[Inject] public FacebookInviteFinishedSignal FacebookInviteFinishedSignal { get; private set; }
		[Inject] public SidePanelContentWillChangeSignal SidePanelContentWillChangeSignal { get; private set; }
		[Inject] public ShowPopupSignal ShowPopupSignal { get; private set; }
		[Inject] public ConnectToFacebookSignal ConnectToFacebookSignal { get; private set; }
		[Inject] public ShowInvitePanelSignal ShowInvitePanelSignal { get; private set; }
		[Inject] public ISFXManager SFXManager { get; private set; }
		[Inject] public ResponseInviteAllFriendsSuccessSignal ResponseInviteAllFriendsSuccessSignal { get; private set; }

		[PostConstruct]
		public void InitializeDefaultState(){
			// Starts the view in its logged-out state; SetupFriendsToView switches it to logged
			// in.
			MediatedInvitePanelView.ApplyUserLoggedOut();
		}

		public override void OnRegister() {
			InvitableFriendsLoadedSignal.AddListener(SetupFriendsToView);
			FacebookInviteFinishedSignal.AddListener(ProcessFacebookInvites);
			ShowInvitePanelSignal.AddListener(OnShowInvitePanel);
			SidePanelContentWillChangeSignal.AddListener(OnSidePanelContentChange);

			MediatedInvitePanelView.OnInvite.AddListener(OnInviteClicked);
            MediatedInvitePanelView.OnMarkedToInviteChange.AddListener(OnMarkedToInviteChange);
			MediatedInvitePanelView.OnUserPressFacebookLogin.AddListener(OnUserPressedLogin);
		}
		
		private void SetupFriendsToView(){
			// Clearing first lets this rebuild from scratch, since it also runs after each
			// finished invite.
			MediatedInvitePanelView.ClearView();
			MediatedInvitePanelView.InitializeInvitableFriendsBonusText(InvitableFriendsModel.InviteBonusEnergy);

			// Either the flag set for today or an empty invitable list with recorded invites shows
			// the invited-all state and skips the list.
			if(InvitableFriendsModel.AlreadyInvitedAllToday || InvitableFriendsModel.DidInviteAll){
				ForceInvitedAllToView();
				return;
			}

			InitializeLoggedInToView();

			if(InvitableFriendsModel.InvitableFriends.IsNullOrEmpty()){
				MediatedInvitePanelView.ApplyNoFriends();
				return;
			}

			List<InvitableFriendData> fbInviteableFriendsRankedList = new List<InvitableFriendData>();
			foreach(FacebookFriend friend in InvitableFriendsModel.InvitableFriends){
				// Each friend is wrapped unselected, in the model's order.
				fbInviteableFriendsRankedList.Add(WrapToFriendData(friend));
			}

			MediatedInvitePanelView.InitializeInvitableFriends(fbInviteableFriendsRankedList, ProfilePictureProvider);

			UpdateInvitedPercentage ();
		}

		private float GetFriendsPercentage (int friendsAmount){
			int invitableFriendsRemaining = InvitableFriendsModel.InvitableFriends.Count;
			int alreadyInvitedFriends = InvitableFriendsModel.AlreadyInvitedFriendsCount;
			// Gives friendsAmount as a percentage of all friends, remaining plus already invited.
			// With 6 remaining, 4 invited and friendsAmount 4, the result is 100 - 100*(10-4)/10 =
			// 40. The multiplication is done in int and the division in float.
			float friendsPercent = PERCENTAGE_MAX_VALUE - (100*(invitableFriendsRemaining + alreadyInvitedFriends - friendsAmount)/ (float)(invitableFriendsRemaining + alreadyInvitedFriends));
			return friendsPercent;
		}

		private void UpdateInvitedPercentage () {
			// Only already invited friends count here; marked friends are added in
			// OnMarkedToInviteChange.
			float friendsPercent = GetFriendsPercentage (InvitableFriendsModel.AlreadyInvitedFriendsCount);

			MediatedInvitePanelView.SetInvitedFriendsPercentage (friendsPercent);
		}
		public void ForceInvitedAllToView(){
			MediatedInvitePanelView.ForceInviteAll();
		}

		private void InitializeLoggedInToView(){
			MediatedInvitePanelView.ApplyUserLoggedIn();
		}

		private void OnUserPressedLogin () {
			ConnectToFacebookSignal.Dispatch ();
		}

		private InvitableFriendData WrapToFriendData(FacebookFriend friend){
			return new InvitableFriendData(){IsSelected = false, Friend = friend};
		}

		private void OnShowInvitePanel(FacebookInviteSourceType source){
			if(source == FacebookInviteSourceType.PanelFreeInvite){
				SFXManager.Play("OpenPopup",false);
			}
			// The source is kept for the next invite dispatch and for analytics; until a show, it
			// holds the enum's default value.
			_inviteSource = source;
			ReportInviteOpenToAnalytics();
		}
		FacebookInviteSourceType _inviteSource;
		private void OnInviteClicked(List<string> friendsIDs){
			InvitableFriendsModel.StageFriendsForInvitation(friendsIDs);
			// The model merges these IDs with any staged earlier, and the invite starts with the
			// last panel source attached.
			StartFacebookFriendsInviteSignal.Dispatch(_inviteSource, true);
		}

		private void ReportInviteOpenToAnalytics(){
			BKAnalyticsEventInviteOpen analyticsEventInviteOpen = new BKAnalyticsEventInviteOpen(_inviteSource);
			BKAnalyticsManager.SendSessionEvent(analyticsEventInviteOpen);
		}

		private void ProcessFacebookInvites(List<string> invitedFriends){
			// Saving comes first because it removes the invited names from the invitable list,
			// which the percentage, DidInviteAll and the rebuilt view all read.
			SaveInvitedFriends(invitedFriends);
			MediatedInvitePanelView.ClearMarkedToInvite();
			UpdateInvitedPercentage();

			if(InvitableFriendsModel.DidInviteAll){
				// The reward request is not awaited: the view is rebuilt below at once, and since
				// DidInviteAll now holds, it shows the invited-all state.
				IPromise<ServerResponseInviteAllFriends> responseInviteAllPromise = GameServerMediatorService.RequestInviteAllFriends();
				responseInviteAllPromise.Then(OnResponseInviteAllFriends);
			}
			SetupFriendsToView();
		}

		private void OnResponseInviteAllFriends(ServerResponseInviteAllFriends response){
			ResponseInviteAllFriendsSuccessSignal.Dispatch(response);
			// The success signal is sent before the animation; the popup, with critical priority,
			// waits until the animation promise resolves.
			IPromise giftAnimationPromise = PlayGiftAnimation();
			giftAnimationPromise.Then(()=>{
				ShowPopupData showPopup = new ShowPopupData(PopupType.InvitedAllFriends, null, PopupPriorityType.Critical);
				ShowPopupSignal.Dispatch(showPopup);
			});
		}

		private IPromise PlayGiftAnimation(){
			IPromise playGiftAnimationPromise = MediatedInvitePanelView.PlayGiftOpenAnimation();
			return playGiftAnimationPromise;
		}

		private void SaveInvitedFriends(List<string> friendsToSave){
			InvitableFriendsModel.SaveFriends(friendsToSave);
		}

		private void OnMarkedToInviteChange(int markedFriendsCount){
			// Previews progress as if the marked friends were invited too. With 6 remaining, 4
			// invited and 2 marked, the result is 100 - 100*(10-6)/10 = 60.
			float friendsPercent = GetFriendsPercentage(markedFriendsCount + InvitableFriendsModel.AlreadyInvitedFriendsCount);
			MediatedInvitePanelView.SetMarkedToInviteFriendsPercentage (friendsPercent);
		}

		private void OnSidePanelContentChange(SidePanelContentType from, SidePanelContentType to){
			// Only leaving the invite content hides the panel; changes between other contents, or
			// into Invite, are ignored.
			if(from != SidePanelContentType.Invite){
				return;
			}
			HidePanel();
		}

		private void HidePanel(){
			MediatedInvitePanelView.OnHidePanel();
		}

		public override void OnRemove() {
			InvitableFriendsLoadedSignal.RemoveListener(SetupFriendsToView);
			FacebookInviteFinishedSignal.RemoveListener(ProcessFacebookInvites);
			ShowInvitePanelSignal.RemoveListener(OnShowInvitePanel);
			SidePanelContentWillChangeSignal.RemoveListener(OnSidePanelContentChange);

			MediatedInvitePanelView.OnInvite.RemoveListener(OnInviteClicked);
			MediatedInvitePanelView.OnMarkedToInviteChange.RemoveListener(OnMarkedToInviteChange);
			MediatedInvitePanelView.OnUserPressFacebookLogin.RemoveListener(OnUserPressedLogin);
		}
	}
}
