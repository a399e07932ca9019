/*
 * After login, builds one analytics profile update describing the player and sends it in a single
 * call. It covers device, platform, system language, sign-in method, Facebook profile data, build
 * version, notification settings and inventory. Each property uses an action type: add increments,
 * set overwrites, set_once keeps only the first value ever written, and union merges list entries
 * as a set. It also starts silent travel tracking when the current board is not the player's own,
 * and signals a Facebook-connected report when LoginContext says the Facebook reward was received.
 */
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Data;
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Scripts.Utils;
using MideRel.Configuration;
using MideRel.Configuration.BuiltIn;
using MideRel.Extensions;
using MideRel.Facebook.DataTypes.Json;
using MideRel.SocialGameServices;
using strange.extensions.injector.api;
using BoardKings.Board;
using BoardKings.External.Facebook;
using BoardKings.GameSettings;
using BoardKings.Inventory;
using BoardKings.Analytics.Signals;
using UnityEngine;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class PostLoginAnalyticsCommand : BaseStartupCommand
    {
        /// <summary>
        /// Values written to the ConnectionType property; GetConnectionTypeString picks among them.
        /// </summary>
        private const string CONNECTION_TYPE_FACEBOOK = "FB";
        private const string CONNECTION_TYPE_GOOGLE_PLAY_GAMES = "GooglePlay";
        private const string CONNECTION_TYPE_APPLE_GAME_CENTER = "GameCenter";
        private const string CONNECTION_TYPE_LOCAL_DEVICE = "Local";

        [Inject]
        public IGameSettingsModel GameSettingsModel { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IBKFacebookService BKFacebookService { get; set; }

        [Inject]
        public ISocialGameServicesManager SocialGameServicesManager { get; private set; }

        [Inject]
        public IInventoryModel InventoryModel { get; private set; }

        [Inject]
        public ReportAnalyticsFacebookConnectedSignal ReportAnalyticsFacebookConnectedSignal{ get; private set; }

        protected override void InternalExecute(bool forceFail)
        {
            // The start event is sent even when the command is forced to fail.
            ReportStartToAnalytics();

            // When forced to fail, the command retains itself and returns without sending the
            // profile update.
            if (forceFail)
            {
                Retain();
                return;
            }

            BKAnalyticsComplexPeopleUpdateEvent peopleUpdateEvent = new BKAnalyticsComplexPeopleUpdateEvent();
            RegisterDeviceDataToEvent(peopleUpdateEvent);
            // add with 1 raises the stored total by one on each run of this command.
            peopleUpdateEvent.RegisterPersonData(PersonProperty.TotalSessions, 1, MixPanelPeopleActionType.add);
            peopleUpdateEvent.RegisterPersonData(PersonProperty.SystemLanguage, Application.systemLanguage.ToString(), MixPanelPeopleActionType.set);
            RegisterAuthenticationDataToEvent(peopleUpdateEvent);
            RegisterFacebookDataToEvent(peopleUpdateEvent);
            RegisterVersionDataToEvent(peopleUpdateEvent);
            RegisterNotificationSettingsDataToEvent(peopleUpdateEvent);
            RegisterInventoryDataToEvent(peopleUpdateEvent);
            BKAnalyticsManager.SendPeopleUpdate(peopleUpdateEvent);

            // Silent travel starts only when the player is viewing another board and no travel is
            // already tracked, so it is not begun twice.
            if (!BoardModel.IsOwnBoard && !BKAnalyticsManager.IsInTravel)
            {
                BKAnalyticsManager.BeginSilentTravel();
            }

            if (LoginContext.RecivedFacebookReward)
            {
                ReportAnalyticsFacebookConnectedSignal.Dispatch();
            }
        }

        private void ReportStartToAnalytics()
        {
            BKAnalyticsEventPostLoginAnalytics analyticsEvent = new BKAnalyticsEventPostLoginAnalytics();
            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }

        /// <summary>
        /// Visitor notifications are read from the settings model directly, general notifications
        /// from its ActiveSettings.
        /// </summary>
        private void RegisterNotificationSettingsDataToEvent(BKAnalyticsComplexPeopleUpdateEvent personUpdateEvent)
        {
            personUpdateEvent.RegisterPersonData(PersonProperty.NotificationsVisitorsEnabled,
                                                 GameSettingsModel.VisitorNotificationsEnabled,
                                                 MixPanelPeopleActionType.set);
            personUpdateEvent.RegisterPersonData(PersonProperty.NotificationsGeneralEnabled,
                                                 GameSettingsModel.ActiveSettings.GeneralNotificationsEnabled,
                                                 MixPanelPeopleActionType.set);
        }

        private void RegisterAuthenticationDataToEvent(BKAnalyticsComplexPeopleUpdateEvent personUpdateEvent)
        {
            string connectionTypeString = GetConnectionTypeString();

            personUpdateEvent.RegisterPersonData(PersonProperty.ConnectionType,
                                                 connectionTypeString,
                                                 MixPanelPeopleActionType.set);
            // The same login flag is written twice. PreloadConnectedToFB uses set_once and keeps
            // the state seen on the first run, while ConnectedToFB is overwritten on every run.
            personUpdateEvent.RegisterPersonData(PersonProperty.PreloadConnectedToFB,
                                                 BKFacebookService.IsLoggedIn.ToString(),
                                                 MixPanelPeopleActionType.set_once);
            personUpdateEvent.RegisterPersonData(PersonProperty.ConnectedToFB,
                                                 BKFacebookService.IsLoggedIn.ToString(),
                                                 MixPanelPeopleActionType.set);
        }

        private void RegisterVersionDataToEvent(BKAnalyticsComplexPeopleUpdateEvent personUpdateEvent)
        {
            // FirstVersion keeps the bundle version of the first run and LastVersion tracks the
            // current one. PlayedVersions gathers every version seen: running 1.2 after 1.1 leaves
            // FirstVersion 1.1, LastVersion 1.2 and PlayedVersions {1.1, 1.2}.
            BuildConfiguration buildConfiguration = ConfigurationManager.GetConfiguration<BuildConfiguration>();
            string bundleVersion = buildConfiguration.BundleVersion;
            personUpdateEvent.RegisterPersonData(PersonProperty.FirstVersion,
                                                 bundleVersion,
                                                 MixPanelPeopleActionType.set_once);
            personUpdateEvent.RegisterPersonData(PersonProperty.LastVersion,
                                                 bundleVersion,
                                                 MixPanelPeopleActionType.set);
            personUpdateEvent.RegisterPersonData(PersonProperty.PlayedVersions,
                                                 new[] {bundleVersion},
                                                 MixPanelPeopleActionType.union);
        }

        /// <summary>
        /// Facebook properties are written only for a logged-in user. Gender, age bounds and
        /// country are skipped when null or empty, so earlier stored values remain, while both
        /// friend counts are always set, possibly to 0.
        /// </summary>
        private void RegisterFacebookDataToEvent(BKAnalyticsComplexPeopleUpdateEvent personUpdateEvent)
        {
            if(!BKFacebookService.IsLoggedIn)
            {
                return;
            }

            string minAge = BKFacebookService.UserData.AgeRangeData.Min;
            string maxAge = BKFacebookService.UserData.AgeRangeData.Max;
            // Country code comes from the location data when both it and the location exist;
            // otherwise location stays null and is skipped below.
            string location = null;
            if (BKFacebookService.UserData.Location != null && BKFacebookService.UserData.Location.LocationData != null)
            {
                location = BKFacebookService.UserData.Location.LocationData.CountryCode;
            }
            int amountBK = GetFriendsAmount(BKFacebookService.UserData.PlayingFriends);
            int amountFB = GetFriendsAmount(BKFacebookService.UserData.InvitableFriends);
            string gender = BKFacebookService.UserData.Gender;

            if(!gender.IsNullOrEmpty())
            {
                personUpdateEvent.RegisterPersonData(PersonProperty.FB_Gender,
                                                     gender,
                                                     MixPanelPeopleActionType.set);   
            }

            if(!minAge.IsNullOrEmpty())
            {
                personUpdateEvent.RegisterPersonData(PersonProperty.FB_MinAge,
                                                     minAge,
                                                     MixPanelPeopleActionType.set);    
            }

            if(!maxAge.IsNullOrEmpty())
            {
                personUpdateEvent.RegisterPersonData(PersonProperty.FB_MaxAge,
                                                     maxAge,
                                                     MixPanelPeopleActionType.set);    
            }

            if(!location.IsNullOrEmpty())
            {
                personUpdateEvent.RegisterPersonData(PersonProperty.FB_Location,
                                                     location,
                                                     MixPanelPeopleActionType.set);   
            }


            personUpdateEvent.RegisterPersonData(PersonProperty.BK_FriendAmount, 
                                                 amountBK, 
                                                 MixPanelPeopleActionType.set);  
            
            personUpdateEvent.RegisterPersonData(PersonProperty.FB_FriendAmount, 
                                                 amountFB, 
                                                 MixPanelPeopleActionType.set);
        }

        /// <summary>
        /// Counts the friends in a collection and returns 0 for a null collection or a null or
        /// empty Friends array; three friends give 3.
        /// </summary>
        private int GetFriendsAmount(FacebookFriendCollection friendCollection)
        {
            if(friendCollection == null || friendCollection.Friends.IsNullOrEmpty())
            {
                return 0;
            }

            return friendCollection.Friends.Length;
        }
  
        /// <summary>
        /// The device model is merged into the AndroidDevices list. The platform name and the
        /// operating system are each written as a first value, a last value and a merged list.
        /// </summary>
        private void RegisterDeviceDataToEvent(BKAnalyticsComplexPeopleUpdateEvent personUpdateEvent)
        {
            personUpdateEvent.RegisterPersonData(PersonProperty.AndroidDevices,
                                                 new[] { SystemInfo.deviceModel },
                                                 MixPanelPeopleActionType.union);

            string platformName = Application.platform.ToString();
            personUpdateEvent.RegisterPersonData(PersonProperty.ApplicationPlatforms, 
                                                 new [] { platformName }, 
                                                 MixPanelPeopleActionType.union);
            
            personUpdateEvent.RegisterPersonData(PersonProperty.FirstApplicationPlatform, 
                                                 platformName, 
                                                 MixPanelPeopleActionType.set_once);
            personUpdateEvent.RegisterPersonData(PersonProperty.LastApplicationPlatform, 
                                                 platformName, 
                                                 MixPanelPeopleActionType.set);
            
            personUpdateEvent.RegisterPersonData(PersonProperty.FirstOperatingSystem, 
                                                 SystemInfo.operatingSystem, 
                                                 MixPanelPeopleActionType.set_once);
            personUpdateEvent.RegisterPersonData(PersonProperty.LastOperatingSystem, 
                                                 SystemInfo.operatingSystem, 
                                                 MixPanelPeopleActionType.set);
            personUpdateEvent.RegisterPersonData(PersonProperty.OperatingSystems, 
                                                 new [] { SystemInfo.operatingSystem }, 
                                                 MixPanelPeopleActionType.union);
        }

        /// <summary>
        /// UniqueAvatarBalance is the number of unlocked avatar ids, and AvatarBalance sums
        /// TimesCollected across them. Two unlocked avatars collected 2 and 5 times give 2 and 7.
        /// </summary>
        private void RegisterInventoryDataToEvent(BKAnalyticsComplexPeopleUpdateEvent personUpdateEvent)
        {
            int [] unlocked = InventoryModel.InventoryData.UnlockedAvatarIds;
            personUpdateEvent.RegisterPersonData(PersonProperty.UniqueAvatarBalance
                , unlocked.Length
                , MixPanelPeopleActionType.set);

            int num = 0;
            foreach(int id in unlocked)
            {
                num += InventoryModel.InventoryData.GetAvatarById(id).TimesCollected;
            }

            personUpdateEvent.RegisterPersonData(PersonProperty.UniqueAvatarBalance
                , unlocked.Length
                , MixPanelPeopleActionType.set);

            personUpdateEvent.RegisterPersonData(PersonProperty.AvatarBalance
                , num
                , MixPanelPeopleActionType.set);


            // Theme and dice are reported by name for the selected ids, though the properties are
            // called ThemeID and DiceID.
            personUpdateEvent.RegisterPersonData(PersonProperty.ThemeID
                , InventoryModel.InventoryData.GetThemeData(InventoryModel.SelectedThemeId).ThemeName
                , MixPanelPeopleActionType.set);

            personUpdateEvent.RegisterPersonData(PersonProperty.DiceID
                , InventoryModel.InventoryData.GetDiceName(InventoryModel.SelectedDiceId)
                , MixPanelPeopleActionType.set);

        }

        /// <summary>
        /// Facebook comes first: a Facebook login returns "FB" even if the social games service is
        /// also authenticated. Otherwise an authenticated social service returns "GooglePlay", and
        /// anything else gives "Local".
        /// </summary>
        private string GetConnectionTypeString()
        {
            if(BKFacebookService.IsLoggedIn)
            {
                return CONNECTION_TYPE_FACEBOOK;
            }

            if (SocialServicesUtils.IsAuthenticated(SocialGameServicesManager))
            {
                return CONNECTION_TYPE_GOOGLE_PLAY_GAMES;
            }

            return CONNECTION_TYPE_LOCAL_DEVICE;
        }
    }
}
