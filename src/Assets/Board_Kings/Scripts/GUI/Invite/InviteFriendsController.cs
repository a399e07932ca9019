/*
 * Connects the invite-friends screen to the game services. On register it subscribes to the view's
 * four button signals, and on remove it unsubscribes them. Each time the screen is enabled it
 * refills the view from the last login response, the pending-invite count and the current
 * friendship prize data. A prize claim sends a server request. Its response updates the prize
 * service, the prize row, the player's resources and analytics, and spawns a resource effect when
 * anything was granted.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Audio.SFX;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Game.Session;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.Utils.StrangeIOC;
using System;
using BK.FriendConnector;
using BoardKings.FriendConnector.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.LoginSettings;
using BoardKings.Player.Profile;
using BoardKings.Player.Signals;
using BoardKings.Services;
using BoardKings.Utils;
using RSG;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.Invite
{
    public class InviteFriendsMediator : BaseMediator<InviteFriendsView>
    {
        [Inject] public ISessionModel SessionModel { get; private set; }
        [Inject] public IFriendshipPrizeService FriendshipPrizeService { get; private set; }
        [Inject] public IFriendsManagementService FriendsManagementService { get; private set; }
        [Inject] public IShareGameService ShareGameService { get; private set; }
        [Inject] public IProfilePictureProvider ProfilePictureProvider { get; private set; }
        [Inject] public IGameServerMediatorService GameServerMediatorService { get; private set; }
        [Inject] public ISFXManager SFXManager { get; private set; }
        [Inject] public IResourcesModel ResourcesModel { get; set; }
        [Inject] public ICanvasScreenManager CanvasScreenManager { get; private set; }
        [Inject] public ShopResourceBoughtSignal ShopResourceBoughtSignal { get; private set; }
        [Inject] public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }
        [Inject] public ShowFriendsManagementSignal ShowFriendsManagementSignal { get; private set; }
        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject] public ShowPopupSignal ShowPopupSignal { get; set; }        

        /// <summary>
        /// Subscribes the handlers before fitting the layout to the screen, so button presses reach
        /// this mediator for as long as the view is registered.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();
            MediatedView.InvitePressedSignal.AddListener(PressedInvite);
            MediatedView.ManagePressedSignal.AddListener(PressedManageFriends);
            MediatedView.SearchPressedSignal.AddListener(PressedSearch);
            MediatedView.ClaimPrizePressedSignal.AddListener(PressedClaimPrize);
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
        }

        /// <summary>
        /// Removes exactly the listeners added in OnRegister before the base teardown, so a removed
        /// view leaves no handlers on its signals.
        /// </summary>
        public override void OnRemove()
        {
            MediatedView.InvitePressedSignal.RemoveListener(PressedInvite);
            MediatedView.ManagePressedSignal.RemoveListener(PressedManageFriends);
            MediatedView.SearchPressedSignal.RemoveListener(PressedSearch);
            MediatedView.ClaimPrizePressedSignal.RemoveListener(PressedClaimPrize);
            base.OnRemove();
        }

        /// <summary>
        /// Runs on every enable rather than once, so reopening the screen shows the latest invite
        /// count and prize states.
        /// </summary>
        public override void OnEnabled()
        {
            base.OnEnabled();
            // With no session or no login response yet, the view keeps whatever it showed before
            // and no prize rows are built.
            if (SessionModel != null && SessionModel.LastLoginResponse != null)
            {
                MediatedView.InitializeFriendship(SessionModel.LastLoginResponse.InviteMetaData, FriendsManagementService.Invites.Count);
                MediatedView.InitializePrizes(FriendshipPrizeService.PrizeData, ProfilePictureProvider);
            }
        }

        private void PressedManageFriends()
        {
            SFXManager.Play("TapClick");
            ShowFriendsManagementSignal.Dispatch(ManageFriendsTriggeredBy.Invite);
        }

        private void PressedSearch()
        {
            SFXManager.Play("TapClick");
            ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.SearchInGameFriends, null, PopupPriorityType.Regular));
        }

        private void PressedClaimPrize(string prizeId)
        {
            SFXManager.Play("TapClick");

            // The index is read before the request because the response replaces the prize data
            // through SetNewPrizes. It may be null when the id is unknown, and then no analytics
            // event is sent.
            int? prizeIndex = FriendshipPrizeService.GetPrizeIndex(prizeId);

            // Everything below runs only when the server promise resolves. Nothing is updated
            // locally before that, and a rejected promise changes nothing on screen.
            GameServerMediatorService.RequestClaimFriendPrize(prizeId).Then((response) =>
            {
                if (response.FriendshipPrizeData != null)
                {
                    // The claimed prize is looked up in the server's new list, not the old one, so
                    // the row is redrawn with its post-claim state.
                    var prize = response.FriendshipPrizeData.Prizes.Find((item) => { return item.Id == prizeId; });
                    // The new prize data is stored even when the claimed id is missing from it, so
                    // later screens read the server's list.
                    FriendshipPrizeService.SetNewPrizes(response.FriendshipPrizeData);
                    if (prize != null)
                    {
                        MediatedView.ChangePrize(prize, ProfilePictureProvider);
                        SendPrizeClaimedAnalyticEvent(response.DeltaResources, prize.RoleOfPlayer, prizeIndex);
                    }
                }

                // The reward effect and sound are skipped for an all-zero delta. Resources are
                // still overwritten below, so a claim that grants nothing still syncs the totals.
                if (!response.DeltaResources.IsZero)
                {
                    SpawnPrizeFX(prizeId, response.DeltaResources);
                }

                // Replaces the local resource totals with the server's absolute values rather than
                // adding the delta, then tells listeners the player data changed.
                ResourcesModel.SetPlayerResources(response.CurrentResources);
                PlayerDataChangedSignal.Dispatch();
            });
        }

        private void PressedInvite()
        {
            SFXManager.Play("TapClick");
            InviteMetaData shareData = SessionModel.LastLoginResponse.InviteMetaData;
            ShareGameService.ShareGame(shareData);
            SendInviteClickedAnalyticEvent(shareData.ShareURL);
        }

        private void SpawnPrizeFX(string prizeId, BKResource prize)
        {
            // The reward effect is only dispatched while the screen is visible, because its world
            // position comes from the prize row's claim button.
            if (MediatedView.isActiveAndEnabled)
            {
                ResourceType changeType = prize.GetResourceChangeType();
                ShopResourceBoughtSignalContext signalContext = new ShopResourceBoughtSignalContext()
                {
                    ResourceVisualAmount = prize.GetPurchaseItemAmount(),
                    WorldPosition = MediatedView.GetSFXPosition(prizeId),
                    Type = changeType
                };

                ShopResourceBoughtSignal.Dispatch(signalContext);
                PlayEffectAudio(changeType);
            }
        }

        private void PlayEffectAudio(ResourceType type)
        {
            // Resource types without a case here play no extra sound. The visual effect above was
            // already dispatched.
            switch (type)
            {
                case ResourceType.Energy:
                    {
                        SFXManager.Play("StepOnCard");
                        break;
                    }
                case ResourceType.Keys:
                    {
                        SFXManager.Play("StepOnCarrots");
                        break;
                    }
                case ResourceType.Gems:
                    {
                        SFXManager.Play("StepOnCash");
                        break;
                    }
            }
        }

        private void SendInviteClickedAnalyticEvent(string shareURL)
        {
            var analyticsEvent = new BKAnalyticsEventInviteFriendClicked(shareURL, BKAnalyticsEventInviteFriendClicked.TriggeredByType.InviteFriendsScreen);
            BKAnalyticsManager.SendSessionEvent(analyticsEvent, false);
        }

        private void SendPrizeClaimedAnalyticEvent(BKResource prize, FriendInviteRole playerRole, int? index)
        {
            // An index that is null gives no event.
            if (index.HasValue)
            {
                // The stored index is zero-based, so it is sent as one-based, e.g. the first prize
                // is reported as 1.
                var analyticsEvent = new BKAnalyticsEventFriendshipPrizeClaimClicked(index.Value + 1, prize.GetPurchaseItemType(), prize.GetPurchaseItemAmount(), playerRole);
                BKAnalyticsManager.SendSessionEvent(analyticsEvent, false);
            }
        }
    }
}
