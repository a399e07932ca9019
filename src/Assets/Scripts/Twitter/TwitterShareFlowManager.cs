/*
 * Runs the Twitter share popup flow. Initialize stores the gem reward and popup mode and takes the
 * tweet text and URL from TwitterConfiguration, using built-in defaults when either is empty.
 * ShouldShowPopupOnEvent allows the popup only for the stored mode, never for None, and never
 * after this player has closed it. DisplayPopup shows the popup and returns a promise that
 * resolves with the close type when TwitterPopupClosedSignal fires, at which point the popup is
 * recorded as dismissed.
 */
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Player;
using BoardKings.Twitter.Signals;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using MideRel.SaveManger;
using BoardKings.Utils.RSGPromiseExtensions;
using RSG;

namespace BoardKings.Twitter.Popup
{
    public class TwitterShareFlowManager : ITwitterShareFlowManager
    {
        private const string DEFAULT_TWEET_TEXT = "Think you can beat me? #boardkings #gamingposts #game";
        private const string DEFAULT_TWEET_URL = "http://m.onelink.me/YOUR_LINK_ID";

        private const string TWITTER_POPUP_DISMISSED_SAVE_KEY_FORMAT = "{0}_TwitterPopupDismissed";

        public int GemsReward { get; private set; }
        public TwitterPopupModeType TwitterPopupMode { get; private set; }
        public string TweetText { get; private set; }
        public string TweetURL { get; private set; }
        private Promise<TwitterPopupCloseType> _currentPopupPromise = null;

        public bool WasPopupDismissed
        {
            // Stored per player ID; any close, whether Tweet or Dismiss, saves 1 under this key.
            get { return JellySaveManager.Load(GetTwitterPopupSaveKey(), 0) > 0; }
        }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; set; }

        [Inject]
        public TwitterPopupClosedSignal TwitterPopupClosedSignal { get; set; }

        [Inject]
        public IConfigurationManager ConfigurationManager { get; set; }

        public void Initialize(int gemsRward, TwitterPopupModeType popupMode)
        {
            GemsReward = gemsRward;
            TwitterPopupMode = popupMode;

            var config = ConfigurationManager.GetConfiguration<TwitterConfiguration>();
            var tweetText = config.TweetText;
            var tweetURL = config.TweetURL;

            TweetText = tweetText.IsNullOrEmpty() ? DEFAULT_TWEET_TEXT : tweetText;
            TweetURL = tweetURL.IsNullOrEmpty() ? DEFAULT_TWEET_URL : tweetURL;
        }

        public bool ShouldShowPopupOnEvent(TwitterPopupModeType popupMode)
        {
            if (popupMode == TwitterPopupModeType.None)
            {
                return false;
            }

            // For example, stored mode A with event mode A and no earlier close gives true; any
            // other mode gives false.
            return (TwitterPopupMode == popupMode && !WasPopupDismissed);
        }
        

        public IPromise<TwitterPopupCloseType> DisplayPopup()
        {
            if(_currentPopupPromise != null) 
            {
                // A popup promise still open from an earlier call is rejected, so only the newest
                // caller receives a close type.
                _currentPopupPromise.RejectWithGenericException("Unfulfilled twitter popup promise");
            }
         
            _currentPopupPromise = new Promise<TwitterPopupCloseType>();

            var popupData = new ShowPopupData(PopupType.TwitterShare);
            popupData.TriggerName = TwitterPopupMode.ToString();
            ShowPopupSignal.Dispatch(popupData);

            TwitterPopupClosedSignal.AddListener(OnTwitterPopupClosed);

            return _currentPopupPromise;
        }

        private void OnTwitterPopupClosed(TwitterPopupCloseType closeType)
        {
            // The listener removes itself, so one close settles exactly one promise.
            TwitterPopupClosedSignal.RemoveListener(OnTwitterPopupClosed);
            _currentPopupPromise.Resolve(closeType);
            _currentPopupPromise = null;
            MarkPopupDismissed();
        }

        protected void MarkPopupDismissed()
        {
            JellySaveManager.SaveInt(GetTwitterPopupSaveKey(), 1);
        }

        private string GetTwitterPopupSaveKey()
        {
            // For example, ID "abc" gives the key "abc_TwitterPopupDismissed".
            return string.Format(TWITTER_POPUP_DISMISSED_SAVE_KEY_FORMAT, PlayerModel.PublicPlayerId);
        }
    }
}
