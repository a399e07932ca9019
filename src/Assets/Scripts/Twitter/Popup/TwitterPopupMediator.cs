/*
 * Drives the Twitter share popup: it wires the close and tweet buttons and shows the gem reward
 * held by the share flow manager. Both close paths dispatch TwitterPopupClosedSignal with the
 * close type, which the share flow manager uses to settle its popup promise. Tweeting first asks
 * the server for the share reward. Once that succeeds, it opens the tweet, waits two seconds, adds
 * the gems locally with an indicator on the board, and reports the close.
 */
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.TwitterShare;
using BoardKings.Board;
using BoardKings.GUI.Popup;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Twitter.Signals;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.RSGPromiseExtensions;
using UnityEngine;
using BoardKings.Game.Communication;

namespace BoardKings.Twitter.Popup
{
    public class TwitterPopupMediator : BaseReportingPopupMediator
    {
        private const float GRANT_REWARD_DELAY = 2.0f;
        private const string CLOSE_BUTTON_NAME = "CloseButton";
        private const string TWEET_BUTTON_NAME = "TweetButton";
        private const string GEMS_LABEL_NAME = "GemsLabel";

        /// <summary>
        /// Read when the close analytics event is built; both close paths set it before calling
        /// ReportClosed.
        /// </summary>
        private TwitterPopupCloseType _lastCloseType;

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IGameServerMediatorService ServerMediatorService { get; set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; set; }

        [Inject]
        public ITwitterManager TwitterManager { get; set; }
        
        [Inject]
        public ITwitterShareFlowManager TwitterShareFlowManager { get; set; }

        [Inject]
        public TwitterPopupClosedSignal TwitterPopupClosedSignal { get; set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public ShowBKResourceChangeIndicatorSignal ShowBKResourceChangeIndicatorSignal { get; private set; }

        [Inject]
        public TwitterPopupView MediatedPopupView { get; set; }

        protected override PopupType PopupType
        {
            get { return PopupType.TwitterShare; }
        }

        protected override PopupView MediatedBasePopupView
        {
            get { return MediatedPopupView; }
        }

        protected override void OnInitialize()
        {
            PopupConfig config = new PopupConfig();
            config.SetOnClick(CLOSE_BUTTON_NAME, OnCloseClicked);
            config.SetOnClick(TWEET_BUTTON_NAME, OnTweedClicked);
            // GemsReward is read once here, so the flow manager's Initialize must run before the
            // popup opens, or the label shows 0.
            config.SetText(GEMS_LABEL_NAME, TwitterShareFlowManager.GemsReward.ToString());
            config.ApplyToPopup(MediatedPopupView);
        }

        protected override BaseBKAnalyticsSessionEvent GeneratePopupAnalyticsCloseEvent(PopupActionType popupActionType)
        {
            return new BKAnalyticsEventTwitterSharePopupClosed(TwitterShareFlowManager.TwitterPopupMode, _lastCloseType, TwitterShareFlowManager.GemsReward);
        }

        protected override void OnBackClicked()
        {
            PreCloseAction();
            base.OnBackClicked();
        }

        private void OnCloseClicked()
        {
            PreCloseAction();
            MediatedBasePopupView.Close();
        }

        /// <summary>
        /// Shared by the back and close buttons: records Dismiss, reports the close and notifies
        /// the share flow.
        /// </summary>
        private void PreCloseAction()
        {
            _lastCloseType = TwitterPopupCloseType.Dismiss;
            ReportClosed(PopupActionType.Closed);
            TwitterPopupClosedSignal.Dispatch(_lastCloseType);
        }

        private void OnTweedClicked()
        {
            _lastCloseType = TwitterPopupCloseType.Tweet;
            // The close signal goes out before the server call, so the share flow's promise
            // resolves with Tweet even if the request later fails.
            TwitterPopupClosedSignal.Dispatch(_lastCloseType);

            // Each step runs only after the previous one succeeds, so if the server call is
            // rejected, no tweet opens, no gems are granted and this chain reports no close.
            ServerMediatorService.GetTwitterShareRewards()
                .Then(() => {
                    TwitterManager.Tweet(TwitterShareFlowManager.TweetText, TwitterShareFlowManager.TweetURL);
                })
                .Then(() => 
                {
                    return DelayedDispatcher.DelayedPromise(GRANT_REWARD_DELAY);
                })
                .Then(() => 
                {
                    // Gems are added on the client from the flow manager's current GemsReward,
                    // GRANT_REWARD_DELAY seconds after the tweet is opened.
                    GrantRewards(TwitterShareFlowManager.GemsReward);
                })
                .Then(() => 
                {
                    ReportClosed(PopupActionType.Closed);
                });

            // The popup closes right away, and the chain above keeps running after the view is
            // gone.
            MediatedBasePopupView.Close();
        }

        private void GrantRewards(int premium)
        {
            var resourceGained = new Economy.BKResource() { PremiumCurrency = premium };
            PlayerModel.ModifyResources(resourceGained);
            PlayerDataChangedSignal.Dispatch();

            // The indicator appears over the board tile at the player's current index and is drawn
            // at twice the normal scale.
            Vector3 worldPosition = BoardModel.GetPathTile(PlayerModel.CurrentOnBoardIndex).GridCell.WorldPosition;

            ShowBKResourceChangeIndicatorSignal.Dispatch(new BKResourceChangeIndicatorSignalContext
                                                         {
                                                             Resource = resourceGained,
                                                             WorldPosition = worldPosition,
                                                             Scale = 2.0f,
                                                         });
        }
    }
}
