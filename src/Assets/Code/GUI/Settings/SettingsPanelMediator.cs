/*
 * Connects the settings panel view to game settings, audio volume, notifications, Facebook login,
 * achievements, community links, credits and the support email. OnRegister subscribes to the
 * view's signals and to global signals. Each settings-changing view signal first updates the
 * `_settings` copy or the model, then runs OnDataChanged, which saves and applies it.
 * OnShowSettingsSignal reloads `_settings` from the model and pushes it into the view.
 * Visitor-notification changes are held behind a dirty flag and sent to the server only once, when
 * the side panel closes.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Data;
using BoardKings.Audio.SFX;
using BoardKings.External.Facebook;
using BoardKings.External.Facebook.Signals;
using BoardKings.Game;
using BoardKings.Game.Configuration;
using BoardKings.Game.Signals;
using BoardKings.GameSettings;
using BoardKings.GameSettings.Signals;
using BoardKings.GUI.Invite;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Settings.Signals;
using BoardKings.GUI.SidePanel.Signals;
using BoardKings.Player;
using BoardKings.Utils;
using MideRel.Configuration;
using MideRel.Configuration.BuiltIn;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.SocialGameServices;
using System;
using System.Text;
using UnityEngine;

namespace BoardKings.GUI.Settings
{
    public class SettingsPanelMediator : strange.extensions.mediation.impl.Mediator
    {
        //Fields
        private const string SUPPORT_MAIL_FORMAT = "mailto:{0}?subject={1}&body={2}";
        /// <summary>
        /// Set when the visitor-notification toggle changes; OnSidePanelWillDisappear reads it to
        /// send at most one UpdateServerSettingsSignal per panel visit, then clears it.
        /// </summary>
        private bool _remoteNotificationsDirtyFlag;
        /// <summary>
        /// Working settings edited by the view handlers and passed to SaveAndApply; replaced with
        /// GameSettingsModel.ActiveSettings every time the panel is shown.
        /// </summary>
        private GameSettingsData _settings = new GameSettingsData();

        //Properties
        [Inject] public SettingsPanelView MediatedSettingsView { get; set; }
        [Inject] public ISFXManager SFXManager { get; set; }
        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject] public ShowSettingsSignal ShowSettingsSignal { get; set; }
        [Inject] public ConnectToFacebookSignal ConnectToFacebookSignal { get; set; }
        [Inject] public LogoutToPreloaderSignal LogoutToPreloaderSignal { get; set; }
        [Inject] public IBKFacebookService BKFacebookService { get; set; }
        [Inject] public IGameSettingsModel GameSettingsModel { get; set; }
        [Inject] public ISocialGameServicesManager SocialGameServicesManager { get; set; }
        [Inject] public IConfigurationManager ConfigurationManager { get; private set; }
        [Inject] public SidePanelWillDisappearSignal SidePanelWillDisappearSignal { get; private set; }
        [Inject] public UpdateServerSettingsSignal UpdateServerSettingsSignal { get; private set; }
        [Inject] public ShowPopupSignal ShowPopupSignal { get; private set; }
        [Inject] public CreditsClickedSignal CreditsClickedSignal { get; set; }
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public IInvitableFriendsModel InvitableFriendsModel { get; private set; }

        /// <summary>
        /// Builds a prefilled support email: a prompt with blank space for the player's text, a
        /// separator, then diagnostic lines (time, build, Facebook and player IDs, name, device,
        /// OS, rolls).
        /// </summary>
        private void OnSupportClick()
        {
            string supportMail = ConfigurationManager.GetConfiguration<SettingsPanelConfiguration>().SupportMail;
            string subject = "Support Request";

            StringBuilder bodyTextSb = new StringBuilder();
            // The three empty lines that follow leave room for the player to type above the
            // separator.
            AddEmailLine(bodyTextSb, "In English, please describe your issue below:");
            AddEmailLine(bodyTextSb, string.Empty);
            AddEmailLine(bodyTextSb, string.Empty);
            AddEmailLine(bodyTextSb, string.Empty);
            AddEmailLine(bodyTextSb, "Please do not remove the text below this line");
            AddEmailLine(bodyTextSb, "=============================================");

            AddEmailLine(bodyTextSb, "UTC Time: " + DateTime.UtcNow);
            AddEmailLine(bodyTextSb, "Game Version: " + ConfigurationManager.GetConfiguration<BuildConfiguration>().BundleVersion);
            AddEmailLine(bodyTextSb, "FB ID: " + GetFacebookId());
            AddEmailLine(bodyTextSb, "Game ID: " + PlayerModel.PublicPlayerId);
            AddEmailLine(bodyTextSb, "All Game IDs: " + PlayerModel.GetAllUniquePublicPlayerIds());
            AddEmailLine(bodyTextSb, "Ingame Name: " + PlayerModel.Name);
            AddEmailLine(bodyTextSb, "Device: " + SystemInfo.deviceModel);
            AddEmailLine(bodyTextSb, "OS Version: " + SystemInfo.operatingSystem);
            AddEmailLine(bodyTextSb, "Remaining Rolls: " + PlayerModel.Energy);

            // Subject and body are URL-escaped so that spaces, newlines and '&' cannot break the
            // query string of the mailto link.
            supportMail = string.Format(SUPPORT_MAIL_FORMAT, supportMail, WWW.EscapeURL(subject), WWW.EscapeURL(bodyTextSb.ToString()));
            OpenURLUtil.OpenURL(supportMail);
        }

        private void AddEmailLine(StringBuilder sb, string text)
        {
            sb.AppendLine(text);
        }

        private string GetFacebookId()
        {
            // A player without a Facebook link gets readable text in the email instead of an empty
            // value.
            return PlayerModel.FacebookId != null ? PlayerModel.FacebookId : "Not connected to Facebook";
        }

        private void ShowCredits()
        {
            // The credits-clicked notification is dispatched before the popup request, so
            // listeners hear of the click before the popup is queued at Critical priority.
            CreditsClickedSignal.Dispatch();
            ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.Credits, null, PopupPriorityType.Critical));
        }

        // Methods
        public override void OnRegister()
        {
            ShowSettingsSignal.AddListener(OnShowSettingsSignal);
            SidePanelWillDisappearSignal.AddListener(OnSidePanelWillDisappear);
            MediatedSettingsView.AchievementsClicked.AddListener(OnAchievementsClicked);
            MediatedSettingsView.CommunityLinkClicked.AddListener(OnCommunityLinkClicked);
            MediatedSettingsView.CreditsClicked.AddListener(() => ShowCredits());

            // The help URL is read once here and captured by the lambda, so a configuration change
            // after registration is not picked up.
            string helpURL = ConfigurationManager.GetConfiguration<SettingsPanelConfiguration>().HelpUrl;
            MediatedSettingsView.HelpClicked.AddListener(() => OpenURLUtil.OpenURL(helpURL));
            MediatedSettingsView.SupportClicked.AddListener(OnSupportClick);
            // Passed as a method group, so a login click directly dispatches
            // ConnectToFacebookSignal with no local handling.
            MediatedSettingsView.FacebookLoginClicked.AddListener(ConnectToFacebookSignal.Dispatch);
            MediatedSettingsView.FacebookLogoutClicked.AddListener(OnFacebookLogout);
            // General notifications live in `_settings` and reach the model through
            // OnDataChanged's SaveAndApply.
            MediatedSettingsView.ToggleGeneralNotificationsClicked.AddListener(() => _settings.GeneralNotificationsEnabled = MediatedSettingsView.IsGeneralNotificationsEnabled);
            MediatedSettingsView.ToggleVisitorNotificationsClicked.AddListener(() =>
            {
                // Visitor notifications go straight into the model, not into `_settings`, and are
                // marked dirty so the server update waits for the side panel to close.
                GameSettingsModel.VisitorNotificationsEnabled = MediatedSettingsView.IsVisitorNotificationsEnabled;
                _remoteNotificationsDirtyFlag = true;
            });

            MediatedSettingsView.SFXVolumeChanged.AddListener(() =>
                {
                    _settings.SFXVolume = MediatedSettingsView.SFXVolume;
                    // A slider dragged to 0 counts as muted, so the mute icon follows the slider.
                    _settings.IsSFXMuted = MediatedSettingsView.SFXVolume <= 0;
                    MediatedSettingsView.IsSFXMuted = _settings.IsSFXMuted;
                });

            MediatedSettingsView.MusicVolumeChanged.AddListener(() =>
                {
                    _settings.MusicVolume = MediatedSettingsView.MusicVolume;
                    _settings.IsMusicMuted = MediatedSettingsView.MusicVolume <= 0;
                    MediatedSettingsView.IsMusicMuted = _settings.IsMusicMuted;
                });

            MediatedSettingsView.ToggleMusicClicked.AddListener(() =>
                {
                    // Muting keeps the stored volume. For example, with volume 0.6, muting shows
                    // the slider at 0 while 0.6 is kept, and unmuting moves the slider back to
                    // 0.6.
                    _settings.IsMusicMuted = !_settings.IsMusicMuted;
                    MediatedSettingsView.IsMusicMuted = _settings.IsMusicMuted;
                    // The view's volume setter detaches its slider listener while writing, so this
                    // does not fire MusicVolumeChanged back into the handler above.
                    MediatedSettingsView.MusicVolume = _settings.IsMusicMuted ? 0 : _settings.MusicVolume;
                });

            MediatedSettingsView.ToggleSFXClicked.AddListener(() =>
                {
                    _settings.IsSFXMuted = !_settings.IsSFXMuted;
                    MediatedSettingsView.IsSFXMuted = _settings.IsSFXMuted;
                    MediatedSettingsView.SFXVolume = _settings.IsSFXMuted ? 0 : _settings.SFXVolume;
                });

            // These are subscribed after the per-control handlers above, so on each dispatch
            // `_settings` or the model is updated before OnDataChanged saves it.
            var settingsChangedSignals = new[]
            {
                MediatedSettingsView.MusicVolumeChanged,
                MediatedSettingsView.SFXVolumeChanged,
                MediatedSettingsView.ToggleGeneralNotificationsClicked,
                MediatedSettingsView.ToggleVisitorNotificationsClicked,
                MediatedSettingsView.ToggleMusicClicked,
                MediatedSettingsView.ToggleSFXClicked
            };
            foreach (var settingsChangedSignal in settingsChangedSignals)
            {
                settingsChangedSignal.AddListener(OnDataChanged);
            }
        }

        private void OnDataChanged()
        {
            // Runs for every settings change, including volume drags, so the notification
            // analytics update is also sent on each volume change.
            GameSettingsModel.SaveAndApply(_settings);
            ReportNotificationSettingsToAnalytics();
        }

        private void OnFacebookLogout()
        {
            // The disconnect is reported and saved invitable friends are deleted before the logout
            // dispatch hands control to the preloader.
            var connectionEvent = new BKAnalyticsEventConnectToFacebook(FacebookActionType.Disconnect);
            BKAnalyticsManager.SendSessionEvent(connectionEvent);
            InvitableFriendsModel.DeleteSavedFriends();
            var data = new LogoutToPreloaderData
            {
                SessionType = BKSessionType.ManualLoginSelection,
                LogOutFacebook = true
            };
            LogoutToPreloaderSignal.Dispatch(data);
        }

        private void OnSidePanelWillDisappear()
        {
            // The flag is cleared whether or not a dispatch happened, so the next visit starts
            // clean.
            if (_remoteNotificationsDirtyFlag)
            {
                UpdateServerSettingsSignal.Dispatch();
            }
            _remoteNotificationsDirtyFlag = false;
        }

        public void OnShowSettingsSignal()
        {
            SFXManager.Play("OpenPopup");
            // Replacing `_settings` here means edits always start from the model's active
            // settings, not from what was shown last time.
            _settings = GameSettingsModel.ActiveSettings;
            RefreshViewState();
        }

        // Methods
        public override void OnRemove()
        {
            // CommunityLinkClicked is the one view signal that the view's OnDestroy does not
            // clear, so it is detached here explicitly.
            ShowSettingsSignal.RemoveListener(OnShowSettingsSignal);
            MediatedSettingsView.CommunityLinkClicked.RemoveListener(OnCommunityLinkClicked);
            SidePanelWillDisappearSignal.RemoveListener(OnSidePanelWillDisappear);
        }

        private void OnAchievementsClicked()
        {
            // Shows achievements at once if already authenticated. Otherwise it tries to
            // authenticate first; on failure nothing is shown.
            if (SocialGameServicesManager.Active.localUser != null && SocialGameServicesManager.Active.localUser.authenticated)
            {
                SocialGameServicesManager.Active.ShowAchievementsUI();
            }
            else
            {
                SocialGameServicesManager.TryToAuthenticate(success =>
                {
                    if (success)
                    {
                        SocialGameServicesManager.Active.ShowAchievementsUI();
                    }
                });
            }
        }

        private void OnCommunityLinkClicked(CommunityLinkType linkType)
        {
            SettingsPanelConfiguration settingsPanelConfiguration = ConfigurationManager.GetConfiguration<SettingsPanelConfiguration>();

            string communityLink;
            switch (linkType)
            {
                case CommunityLinkType.Facebook:
                    communityLink = settingsPanelConfiguration.FacebookCommunityLink;
                    break;
                case CommunityLinkType.Instagram:
                    communityLink = settingsPanelConfiguration.InstagramCommunityLink;
                    break;
                case CommunityLinkType.Twitter:
                    communityLink = settingsPanelConfiguration.TwitterCommunityLink;
                    break;
                // An unknown link type is logged and ignored without analytics.
                default:
                    JellyLogger.Log("Unrecognized CommunityLinkType provided");
                    return;
            }

            // Empty or missing configured links return early, so analytics are only sent when a
            // URL is actually opened.
            if (communityLink.IsNullOrEmpty()) return;

            ReportCommunityOpeningToAnalytics(linkType);
            OpenURLUtil.OpenURL(communityLink);
        }

        private void ReportCommunityOpeningToAnalytics(CommunityLinkType linkType)
        {
            BKAnalyticsEventOpenCommunityLink eventData = new BKAnalyticsEventOpenCommunityLink(linkType);
            BKAnalyticsManager.SendSessionEvent(eventData);
        }

        private void RefreshViewState()
        {
            MediatedSettingsView.IsMusicMuted = _settings.IsMusicMuted;
            MediatedSettingsView.IsSFXMuted = _settings.IsSFXMuted;
            // A muted channel shows its slider at 0 while the stored volume is kept for unmuting.
            MediatedSettingsView.SFXVolume = _settings.IsSFXMuted ? 0 : _settings.SFXVolume;
            MediatedSettingsView.MusicVolume = _settings.IsMusicMuted ? 0 : _settings.MusicVolume;
            MediatedSettingsView.IsFacebookLoggedIn = BKFacebookService.IsLoggedIn;
            // Visitor notifications come from the model because they are stored there rather than
            // in `_settings`.
            MediatedSettingsView.IsVisitorNotificationsEnabled = GameSettingsModel.VisitorNotificationsEnabled;
            MediatedSettingsView.IsGeneralNotificationsEnabled = _settings.GeneralNotificationsEnabled;
        }

        private void ReportNotificationSettingsToAnalytics()
        {
            BKAnalyticsComplexPeopleUpdateEvent analyticsEvent = new BKAnalyticsComplexPeopleUpdateEvent();
            // Reads the toggle state from the view rather than `_settings`; the two match after
            // the general-notification handler has run.
            analyticsEvent.RegisterPersonData(PersonProperty.NotificationsGeneralEnabled, MediatedSettingsView.IsGeneralNotificationsEnabled, MixPanelPeopleActionType.set);
            BKAnalyticsManager.SendPeopleUpdate(analyticsEvent);
        }
    }
}
