/*
 * Runs the popup that asks whether to remove a friend. When shown, the context is taken as the
 * player, whose public id is kept for the delete request and every analytics event, and the view
 * is filled with that player and a picture provider. An enter event is sent on show, and an exit
 * event is registered to go out when the popup closes, carrying whether Yes was pressed. Yes shows
 * a transparent overlay and asks the friends service to delete the player. When the request
 * finishes, it hides the overlay, sends a removed event and closes.
 */
using BK.FriendConnector;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.External.Facebook;
using BoardKings.GUI.Overlay;
using BoardKings.Player;
using BoardKings.Player.Profile;

namespace BoardKings.GUI.Popup
{
    public class PopupDeleteFriendMediator : BasePopupMediator
    {
        private const string YES_BUTTON = "yesButton";
        private const string NO_BUTTON = "noButton";

        private string _playerId;
        private BasePlayer _player;
        /// <summary>
        /// Set when Yes is pressed and reported in the exit event.
        /// </summary>
        private bool _removedFriend;

        [Inject]
        public PopupDeleteFriendView MediatedPopupView { get; set; }

        [Inject]
        public IProfilePictureProvider ProfielPictureProvider { get; private set; }

        [Inject]
        public IFriendsManagementService FriendsManagementService { get; private set;  }

        [Inject]
        public IBKFacebookService BKFacebookService { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IOverlayManager OverlayManager { get; private set; }

        protected override PopupType PopupType
        {
            get { return PopupType.DeleteFriend; }
        }

        protected override PopupView MediatedBasePopupView
        {
            get
            {
                return MediatedPopupView;
            }
        }

        protected override void OnInitialize()
        {
            var popupConfig = new PopupConfig();
            popupConfig.SetOnClick(YES_BUTTON, PressedYes);
            popupConfig.SetOnClick(NO_BUTTON, PressedNo);
            popupConfig.ApplyToPopup(MediatedPopupView);
        }

        protected override void OnPopupShown(PopupView source)
        {
            base.OnPopupShown(source);

            // The context is read as a BasePlayer; _player supplies the id here and the Facebook
            // check in both popup events.
            _player = source.Context as BasePlayer;

            _playerId = _player.PublicPlayerId;

            MediatedPopupView.Initialize(_player, ProfielPictureProvider);

            SendRemovePopupOpenedAnalyticEvent();

            // Registered on each show, so the exit event goes out however the popup is closed,
            // whether by No, by Yes or by any other path.
            MediatedBasePopupView.RegisterOnClose(SendRemovePopupClosedAnalyticEvent);
        }

        private void PressedNo()
        {
            MediatedBasePopupView.Close();
        }

        private void PressedYes()
        {
            string token;
            // Set before the request starts, so the exit event reports true whatever the delete
            // result is.
            _removedFriend = true;
            OverlayManager.Show(OverlayType.Transparent, out token);

            // Finally runs on success and on failure alike, so the overlay is hidden and the popup
            // closed however the request ends.
            FriendsManagementService.DeleteFriend(_playerId)
                .Finally(() =>
                         {
                             OverlayManager.Hide(token);
                             SendFriendIgnoredAnalyticEvent();
                             MediatedBasePopupView.Close();
                         });
        }

        private void SendRemovePopupOpenedAnalyticEvent()
        {
            var analyticEvent = new BKAnalyticsEventRemoveFriendEnter(_playerId, GetUserType());
            BKAnalyticsManager.SendSessionEvent(analyticEvent);
        }

        private void SendRemovePopupClosedAnalyticEvent()
        {
            var analyticEvent = new BKAnalyticsEventRemoveFriendExit(_playerId, GetUserType(), _removedFriend);
            BKAnalyticsManager.SendSessionEvent(analyticEvent);
        }

        /// <summary>
        /// Returns Facebook when the Facebook service reports the player as a Facebook friend,
        /// otherwise None.
        /// </summary>
        private RemoteUserTypes GetUserType()
        {
            var userType = RemoteUserTypes.None;
            if (BKFacebookService.IsFacebookFriend(_player))
            {
                userType = RemoteUserTypes.Facebook;
            }
            return userType;
        }

        private void SendFriendIgnoredAnalyticEvent()
        {
            var bkAnalyticsEvent = new BKAnalyticsEventFriendRemoved(_playerId);
            BKAnalyticsManager.SendSessionEvent(bkAnalyticsEvent);
        }
    }
}
