/*
 * Mediates the manage-friends screen by serving as the list delegate, answering counts, names and
 * pictures straight from the friends service and turning row clicks into service calls, popups and
 * analytics events. The view is re-initialized with this mediator when the service's data first
 * becomes ready, whenever friends or invites change, and after a fresh data update started when
 * the side panel switches to this screen. Accept and ignore requests run behind an overlay that is
 * hidden once the request's promise settles.
 */
using System;
using BoardKings.Analytics;
using BK.FriendConnector;
using BoardKings.Analytics.Events;
using BoardKings.Audio.SFX;
using BoardKings.External.Facebook;
using BoardKings.External.Facebook.Signals;
using BoardKings.Game.FeatureFlags;
using BoardKings.Game.Session;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.SidePanel;
using BoardKings.GUI.SidePanel.Signals;
using BoardKings.LoginSettings;
using BoardKings.Player.Profile;
using BoardKings.Services;
using BoardKings.Utils.StrangeIOC;
using MideRel.Extensions;
using RSG;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.GUI.ManageFriends
{
    public class ManageFriendsMediator : BaseMediator<ManageFriendsView>, IManageFriendsListDelegate
    {
        [Inject]
        public IFriendsManagementService FriendsManagementService { get; private set; }

        [Inject]
        public IBKFacebookService BkFacebookService { get; private set; }
        
        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IOverlayManager OverlayManager { get; private set; }

        [Inject]
        public ConnectToFacebookSignal ConnectToFacebookSignal { get; private set; }

        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }

        [Inject]
        public IShareGameService ShareGameService { get; private set; }

        [Inject]
        public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

        [Inject]
        public ISessionModel SessionModel { get; private set; }

        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public SidePanelContentWillChangeSignal SidePanelContentWillChangeSignal { get; private set; }

        [Inject]
        public IFriendshipPrizeService FriendshipPrizeService { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();
            
            // Refreshes once the initial data promise resolves; later changes are covered by the
            // two change listeners below.
            FriendsManagementService.DataInitialized.Then(service =>
            {
                RefreshData();
            });
            
            AddListener(FriendsManagementService.FriendsChanged, RefreshData);
            AddListener(FriendsManagementService.InvitesChanged, RefreshData);
            
            // Only transitions into the manage-friends content start a new data update, and the
            // view refreshes when it completes.
            this.AddListener<SidePanelContentWillChangeSignal, SidePanelContentType, SidePanelContentType>(((from, to) =>
            {
                if (to == SidePanelContentType.ManageFriends)
                {
                    FriendsManagementService.BeginDataUpdate().Then(()=> { RefreshData();});
                }
            }));

            AddListener(MediatedView.InviteClickedSignal, () =>
            {
                SFXManager.Play("TapClick");
                // The same invite metadata feeds both the analytics event and the share call.
                InviteMetaData inviteMetaData = SessionModel.LastLoginResponse.InviteMetaData;
                SendInviteClickedAnalyticEvent(inviteMetaData.ShareURL);
                ShareGameService.ShareGame(SessionModel.LastLoginResponse.InviteMetaData);
            });
            AddListener(MediatedView.SearchClickedSignal, () =>
            {
                SFXManager.Play("TapClick");
                // Dispatches through GetSignal rather than the injected ShowPopupSignal, with no
                // data object for the search popup.
                this.GetSignal<ShowPopupSignal>().Dispatch(new ShowPopupData(PopupType.SearchInGameFriends, null, PopupPriorityType.Regular));
            });
        }

        private void RefreshData()
        {
            // Passing this mediator as the delegate rebuilds the list from the service's current
            // Friends and Invites.
            MediatedView.Initialize(this);
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
            
            // The incentive text is shown only while at least one invite prize is available.
            bool hasAvailableInvitePrizes = FriendshipPrizeService.GetPrizeTypeAmount(FriendInvitePrizeType.Available) > 0;
            MediatedView.ShowIncentivizeText = hasAvailableInvitePrizes;
        }

        /// <summary>
        /// The login row appears only while the Facebook service reports no logged-in user.
        /// </summary>
        public bool ShouldDisplayFacebookItem     { get { return !BkFacebookService.IsLoggedIn; } }
        public int  PendingInvitesCount { get { return FriendsManagementService.Invites.Count; } }
        public int  FriendsCount        { get { return FriendsManagementService.Friends.Count; } }

        /// <summary>
        /// Indices come from the list layout and are looked up in the service's current
        /// collections; an index past the end throws.
        /// </summary>
        public void ProfilePictureForPendingInvite(int index, Action<Sprite> callback)
        {
            // Assigns, rather than adds to, the loader's UpdateSprite handler; null sprites are
            // dropped so the row keeps its current image.
            ProfilePictureProvider.GetProfilePictureLoader(FriendsManagementService.Invites[index].Player).UpdateSprite = (sprite =>
            {
                if (sprite == null)
                {
                    return;
                }
                
                callback.SafeInvoke(sprite);
            });
        }

        public void ProfilePictureForFriend(int index, Action<Sprite> callback)
        {
            ProfilePictureProvider.GetProfilePictureLoader(FriendsManagementService.Friends[index]).UpdateSprite = (sprite =>
            {
                if (sprite == null)
                {
                    return;
                }
                
                callback.SafeInvoke(sprite);
            });
        }

        public string NameForPendingInvite(int index)
        {
            var request = FriendsManagementService.Invites[index];
            return request.Player.Name;
        }

        public string NameForFriend(int index)
        {
            return FriendsManagementService.Friends[index].Name;
        }

        public void IgnorePendingInviteClicked(int requestIndex)
        {
            SFXManager.Play("TapClick");
            // The player id is read before the async call and captured, so the analytics event
            // names the right player even if Invites changes meanwhile.
            var playerId = FriendsManagementService.Invites[requestIndex].Player.PublicPlayerId;
            ShowOverlayForPromise(FriendsManagementService.IgnoreRequest(playerId), () => { SendFriendIgnoredAnalyticEvent(playerId); });
        }

        public void AcceptPendingInviteClicked(int requestIndex)
        {
            SFXManager.Play("TapClick");
            var playerId = FriendsManagementService.Invites[requestIndex].Player.PublicPlayerId;
            ShowOverlayForPromise(FriendsManagementService.ApproveRequest(playerId), () => 
            {
                SendFriendApprovedAnalyticEvent(playerId);
            });
        }

        public void RemoveFriendClicked(int friendIndex)
        {
            SFXManager.Play("TapClick");
            // Only opens a critical-priority confirmation popup with the friend object as data;
            // the removal itself is not done here.
            ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.DeleteFriend, FriendsManagementService.Friends[friendIndex], PopupPriorityType.Critical));
        }

        public void ShowOverlayForPromise(IPromise promise, Action onDone)
        {
            string token;
            // The returned token identifies this overlay so the same one is hidden later.
            OverlayManager.Show(OverlayType.Transparent, out token, null, true);
            // Finally runs whether the promise resolves or rejects, so the overlay is always
            // hidden and onDone runs even when the request failed.
            promise.Finally(() =>
            {
                OverlayManager.Hide(token);
                onDone.SafeInvoke();
            });
        }

        public void LoginToFacebookClicked()
        {
            SFXManager.Play("TapClick");
            ConnectToFacebookSignal.Dispatch();
        }

        public bool IsFriendFacebook(int friendIndex)
        {
            // Asks the Facebook service about the friend object at this index in the current
            // Friends list.
            return BkFacebookService.IsFacebookFriend(FriendsManagementService.Friends[friendIndex]);
        }
        
        private void SendInviteClickedAnalyticEvent( string shareURL )
        {
            BKAnalyticsEventInviteFriendClicked inviteFriendClickedEvent =
                new BKAnalyticsEventInviteFriendClicked(
                    shareURL,
                    BKAnalyticsEventInviteFriendClicked.TriggeredByType.ManageFriendsScreen);
            BKAnalyticsManager.SendSessionEvent(inviteFriendClickedEvent, false);
        }
        
        private void SendFriendApprovedAnalyticEvent(string playerId)
        {
            BKAnalyticsEventFriendApproved friendApprovedEvent = new BKAnalyticsEventFriendApproved(playerId);
            BKAnalyticsManager.SendSessionEvent(friendApprovedEvent, false);
        }
        
        private void SendFriendIgnoredAnalyticEvent(string playerId)
        {
            BKAnalyticsEventFriendDeclined friendDeclinedEvent = new BKAnalyticsEventFriendDeclined(playerId);
            BKAnalyticsManager.SendSessionEvent(friendDeclinedEvent, false);
        }
    }
}
