/*
 * At login, copies the tweet text and link from the login response into the Twitter configuration
 * and sets up the share flow with the server's gem reward and popup mode. If that mode asks for a
 * popup on login, the popup is shown. The command stays retained until the popup flow settles or
 * TIMEOUT seconds pass, whichever comes first.
 */
using System;
using BoardKings.Twitter;
using BoardKings.Player;
using BoardKings.Twitter.Popup;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.Utils.DelayDispatch;
using MideRel.Configuration.Interfaces;
using RSG;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class StartupTwitterPopupCommand : strange.extensions.command.impl.Command
    {
        /// <summary>
        /// Seconds that startup waits for the share popup before the command releases.
        /// </summary>
        private const float TIMEOUT = 10f;

        [Inject]
        public ITwitterShareFlowManager TwitterShareFlowManager { get; private set; }

        [Inject]
        public IConfigurationManager ConfigurationManager
        {
            get; private set;
        }
      
        [Inject]
        public IPlayerModel PlayerModel { get; set; }

        [Inject]
        public LoginContext LoginContext
        {
            get; private set;
        }

        public override void Execute()
        {
            var twitterConfiguration = this.ConfigurationManager.GetConfiguration<TwitterConfiguration>();
            // True only when the configuration hasn't been overwritten yet and at least one
            // response value is non-empty. Example: an empty URL with non-empty text overrides
            // both fields, so TweetURL becomes empty; if both are empty, the configuration is left
            // alone.
            bool shouldOverrideTwitterConfiguration = !twitterConfiguration.WasOverwritten() &&
                                                !(string.IsNullOrEmpty(LoginContext.LoginResponse.TwitterPostUrl) &&
                                                  string.IsNullOrEmpty(LoginContext.LoginResponse.TwitterPostText));

            if (shouldOverrideTwitterConfiguration)
            {
                // Marking it first makes later runs of this command skip the copy.
                twitterConfiguration.MarkAsOverwritten();
                twitterConfiguration.TweetText = LoginContext.LoginResponse.TwitterPostText;
                twitterConfiguration.TweetURL = LoginContext.LoginResponse.TwitterPostUrl;
            }

            // A missing popup mode in the metadata is treated as None.
            var popupMode = LoginContext.LoginResponse.MetaData.TwitterPopupMode ?? TwitterPopupModeType.None;
            TwitterShareFlowManager.Initialize(LoginContext.LoginResponse.TwitterPopupGemsReward, popupMode);

            var shouldShowTwitterDialog = TwitterShareFlowManager.ShouldShowPopupOnEvent(TwitterPopupModeType.OnLogin);

            if (shouldShowTwitterDialog)
            {
                ShowTwitterSharePopup();
            }
        }

        void ShowTwitterSharePopup()
        {
            // No popup during the tutorial; the command then ends without retaining.
            if (PlayerModel.IsOnTutorial)
            {
                return;
            }

            Retain();
            var showPopupPromise = TwitterShareFlowManager.DisplayPopup().Finally((Action)null);
            var delayPromise = new DelayedDispatcher().DelayedPromise(TIMEOUT);

            // Race settles with whichever promise finishes first, so Release runs after about
            // TIMEOUT seconds at the latest.
            Promise.Race(showPopupPromise, delayPromise).Finally(this.Release);
        }       
    }
}
