/*
 * Wraps the Facebook manager with promise-based initialization, login, logout, invites and
 * profile-picture loading, and keeps a read-only list of friends who already play. Each flow is
 * delegated to a processor created in PostConstruction, and repeat calls while a flow is running
 * get back the same pending promise. Login is the longest path: it initializes if needed, picks an
 * access-token or permissions login, fetches full user data, caches playing friends and then
 * settles the shared login promise. `_loginPromise` and `_isPermissionsLogin` carry that state
 * between callbacks and are reset by ClearLogin once the promise is settled.
 */
using BoardKings.Utils;
using System;
using System.Linq;
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.Configuration.Interfaces;
using MideRel.Facebook;
using MideRel.Facebook.DataTypes.Requests;
using MideRel.Facebook.DataTypes.SdkCallResults;
using BoardKings.Player;
using System.Collections.ObjectModel;
using strange.extensions.promise.impl;
using strange.extensions.promise.api;
using BoardKings.Logs;
using BoardKings.Game.Communication;
using BoardKings.External.Facebook.Processors;
using BoardKings.External.Facebook.Processors.Initialize;
using BoardKings.External.Facebook.Processors.Login;
using BoardKings.External.Facebook.Processors.UserData;
using BoardKings.Player.Profile;
using BoardKings.External.Facebook.Data;
using BoardKings.External.Facebook.Processors.Logout;

namespace BoardKings.External.Facebook
{
    /// <summary>
    /// Service to handle Board Kings Facebook features
    /// </summary>
    public class BKFacebookService : IBKFacebookService
    {
        /// <summary>
        /// Prefix passed to the logging service to get this class's logger.
        /// </summary>
        private const string LOG_PREFIX = "BKFacebook";

        private const string PROFILE_PICTURE_URL_TEMPLATE = "https://graph.facebook.com/v2.5/{0}/picture";
        /// <summary>
        /// Timeout passed to UrlImageUtil for a single picture load.
        /// </summary>
        private const int SINGLE_PROFILE_PIC_LOAD_TIMEOUT = 5;

        private const string INVITE_REQUEST_MESSAGE = "Come play Board Kings!";
        private const string INVITE_REQUEST_TITLE = "Come play Board Kings!";
        private const string INVITE_REQUEST_DATA = "invite";

        private const string ERROR_USER_IS_NOT_LOGGED_IN = "User is not logged in";
        private const string ERROR_SENDING_INVITE = "Failed to send invite";
        private const string ERROR_SENDING_INVITE_WITH_REASON = "Failed to send invite, reason: {0} , error message: {1}";

        private const string INVITE_SUCCESSS = "Succeeded to send invite";

        private IJellyLogger _logger;

        [Inject]
        public IFacebookManager FacebookManager { get; private set; }
        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }
        [Inject]
        public IBKLoggingService BKLoggingService { get; set; }
        [Inject]
        public IConnectivityService ConnectivityService { get; private set; }

        public bool IsInitialized { get { return FacebookManager.IsInitialized; } }
        public bool IsLoggedIn { get { return FacebookManager.IsLoggedIn; } }
        /// <summary>
        /// Stored only; nothing in this class reads it.
        /// </summary>
        public bool IsRequestInvitableFriendsPermission { get; set; }
        public bool FacebookLocationEnabled
        {
            get
            {
                // Read from configuration on every access rather than cached.
                var facebookConfig = this.ConfigurationManager.GetConfiguration<BKFacebookConfiguration>();
                return facebookConfig.FacebookLocationPermission;
            }
        }
        /// <summary>
        /// Comes from the last successful user-data fetch, so it is null before any login has
        /// finished.
        /// </summary>
        public FacebookFullUserData UserData { get { return _retrieveFullUserDataProcessor != null ? _retrieveFullUserDataProcessor.LastFullUserData : null; } }
        public string CurrentAccessToken
        {
            get
            {
                // Read from the SDK's static current token, so it reflects whatever session the
                // SDK holds, not only logins made through this class.
                AccessToken accessToken = AccessToken.CurrentAccessToken;
                if (accessToken == null)
                {
                    return null;
                }
                return accessToken.TokenString;
            }
        }

        /// <summary>
        /// Read-only view over `_playingFriends`, so clearing and refilling that list in
        /// CachePlayers updates this collection in place.
        /// </summary>
        public ReadOnlyCollection<BasePlayer> PlayingFriends { get; private set; }
        private readonly List<BasePlayer> _playingFriends = new List<BasePlayer>();
        /// <summary>
        /// Non-null only while a login is in progress; every Login call made in that time gets this
        /// same promise.
        /// </summary>
        private IPromise _loginPromise;
        /// <summary>
        /// Records which login processor is running, so failure handling knows which one to ask for
        /// the fail reason and whether to retry.
        /// </summary>
        private bool _isPermissionsLogin;


        private IFailableFacebookProcessor _initializeFacebookProcessor;
        private ILoginProcessor _accessTokenLoginProcessor;
        private ILoginProcessor _permissionsLoginProcessor;
        private IGetFullUserDataProcessor _retrieveFullUserDataProcessor;
        private IFailableFacebookProcessor _logoutFacebookProcessor;

        [PostConstruct]
        public void PostConstruction()
        {
            // The logger and the processors must exist before any public method runs, because
            // every flow uses them.
            this._logger = this.BKLoggingService.GetLogger(LOG_PREFIX);
            this.PlayingFriends = new ReadOnlyCollection<BasePlayer>(_playingFriends);

            this._initializeFacebookProcessor = new DefaultInitializeProcessor(FacebookManager, ConfigurationManager);
            this._accessTokenLoginProcessor = new AccessTokenLoginProcessor(FacebookManager);
            this._permissionsLoginProcessor = new PermissionsLoginProcessor(FacebookManager);
            this._retrieveFullUserDataProcessor = new DefaultGetFullUserDataProcessor(FacebookManager, this);
            this._logoutFacebookProcessor = new DefaultLogoutProcessor(FacebookManager);
        }

        /// <summary>
        /// Loads a profile picture for the given facebook id.
        /// </summary>
        /// <returns>The pending picture asynchronously.</returns>
        /// <param name="facebookId">Facebook identifier.</param>
        public IPromise<Sprite> LoadProfilePictureByFacebookId(string facebookId)
        {
            // The Facebook ID is inserted into the graph picture URL template, and the resulting
            // URL is loaded with the single-picture timeout.
            string profilePictureURL = string.Format(PROFILE_PICTURE_URL_TEMPLATE, facebookId);
            return UrlImageUtil.LoadPictureByImageUrl(profilePictureURL, SINGLE_PROFILE_PIC_LOAD_TIMEOUT);
        }

        /// <summary>
        /// Initialize Facebook system
        /// </summary>
        /// <returns></returns>
        public IPromise Initialize()
        {
            // A call made while initialization is running joins that run instead of starting a
            // second one.
            if (this._initializeFacebookProcessor.IsProcessing)
            {
                return this._initializeFacebookProcessor.CurrentProcess;
            }

            this._initializeFacebookProcessor.Process();
            return this._initializeFacebookProcessor.CurrentProcess;
        }

        /// <summary>
        /// Login using Facebook
        /// </summary>
        /// <returns></returns>
        public IPromise Login()
        {
            // The first caller creates the promise, and later callers share it until ClearLogin
            // runs.
            if (this._loginPromise != null)
            {
                return this._loginPromise;
            }
            this._loginPromise = new Promise();

            if (!IsInitialized)
            {
                // If initialization fails, FailLogin runs with `_isPermissionsLogin` still false,
                // so the reported reason comes from the access-token processor.
                Initialize().Then(InternalLogin).Fail(FailLogin);
                return this._loginPromise;
            }

            InternalLogin();
            return this._loginPromise;
        }

        /// <summary>
        /// Logout of Facebook, clearing cached credentials
        /// </summary>
        public IPromise Logout()
        {
            // Logout is also used inside OnLoginFailed, so a call made during that cleanup joins
            // the same run.
            if (this._logoutFacebookProcessor.IsProcessing)
            {
                return this._logoutFacebookProcessor.CurrentProcess;
            }

            this._logoutFacebookProcessor.Process();
            return this._logoutFacebookProcessor.CurrentProcess;
        }


        /// <returns>A promise of the invite request result.</returns>
        public IPromise<FacebookSdkAppRequestResult> InviteFriends()
        {
            // A null list leaves the choice of recipients to the Facebook invite dialog.
            return InviteFriends(null);
        }

        /// <param name="friendsToInvite">Facebook ID array.</param>
        public IPromise<FacebookSdkAppRequestResult> InviteFriends(string[] friendsToInvite)
        {

            var promise = new Promise<FacebookSdkAppRequestResult>();
                        
            // If there is no internet available, no need to answer an invite.
            if (!ConnectivityService.IsInternetReachable)
            {
                ConnectivityService.ShowNoConnection(true);
                return promise;
            }

            if (!IsLoggedIn)
            {
                promise.ReportFail(new Exception(ERROR_USER_IS_NOT_LOGGED_IN));
                return promise;
            }

            // Open Graph invites are used only when the configuration has both a non-empty invite
            // ID and the Open Graph flag set; otherwise a plain app invite is sent.
            var facebookConfig = this.ConfigurationManager.GetConfiguration<BKFacebookConfiguration>();
            var OGInviteId = facebookConfig.FacebookOpenGraphInviteId;

            // Both callbacks capture this call's promise, so overlapping invites settle their own
            // promises.
            Action<FacebookSdkAppRequestResult> callback = (result) => { this.AppRequestResult(result, promise); };
            Action<FacebookSdkCallFailReason, string> fail = (reason, errorMessage) => { this.AppRequestFailed(reason, errorMessage, promise); };

            if (!OGInviteId.IsNullOrEmpty() && facebookConfig.IsOpenGraphEnabled)
            {
                var ogRequest = new FacebookOGActionInviteRequest(
                          OGActionType.SEND,
                          OGInviteId,
                          INVITE_REQUEST_MESSAGE,
                          friendsToInvite,
                          INVITE_REQUEST_TITLE,
                          INVITE_REQUEST_DATA);
                FacebookManager.SendOGActionInvite(ogRequest, callback, fail);
            }
            else
            {
                var friendRequest = new FacebookAppInviteRequest(
                          INVITE_REQUEST_MESSAGE,
                          friendsToInvite,
                          INVITE_REQUEST_TITLE,
                          INVITE_REQUEST_DATA
                          );
                FacebookManager.SendAppInvite(friendRequest, callback, fail);
            }
            return promise;

        }

        void AppRequestResult(FacebookSdkAppRequestResult result, Promise<FacebookSdkAppRequestResult> promise)
        {
            // A result that was cancelled, has an error string or is missing counts as a failure,
            // even though the SDK call itself succeeded.
            if (result == null || result.Canceled || !String.IsNullOrEmpty(result.Error))
            {
                promise.ReportFail(new Exception(ERROR_SENDING_INVITE));
                _logger.Log(ERROR_SENDING_INVITE, LogLevelType.Error);
            }
            else
            {
                promise.Dispatch(result);
                _logger.Log(INVITE_SUCCESSS, LogLevelType.Log);
            }
        }

        void AppRequestFailed(FacebookSdkCallFailReason reason, string errorMessage, Promise<FacebookSdkAppRequestResult> promise)
        {
            promise.ReportFail(new Exception(ERROR_SENDING_INVITE));
            // The caller gets only a generic exception, while the log gets the SDK fail reason and
            // message.
            _logger.Log(string.Format(ERROR_SENDING_INVITE_WITH_REASON, reason.ToString(), errorMessage), LogLevelType.Error);
        }


        /// <summary>
        /// Check if a player is among the Facebook friends already playing
        /// </summary>
        /// <returns>A bool if player is already playing as Facebook friend</returns>
        /// <param name="player">Player instance</param>
        public bool IsFriend(BasePlayer player)
        {
            if (player == null)
            {
                return false;
            }

            // Friends are matched only by Facebook ID, against the list cached at the last
            // successful login.
            return PlayingFriends.Any(playingFriend => playingFriend.FacebookId.Equals(player.FacebookId));
        }

        public bool IsFacebookFriend(BasePlayer player)
        {
            return IsFriend(player);
        }

        /// <summary>
        /// Login, to use when all conditions of permission checks and initialization
        /// are valid
        /// </summary>
        private void InternalLogin()
        {
            // With no connection, the login state is reset so that a later Login call starts
            // fresh.
            if (!ConnectivityService.IsInternetReachable)
            {
                ConnectivityService.ShowNoConnection(true);
                ClearLogin();
                return;
            }

            // An existing token is reused only when the SDK is initialized, reports a login and
            // holds a current token; otherwise the user is asked for permissions.
            bool usePreExisting = IsInitialized && IsLoggedIn && AccessToken.CurrentAccessToken != null;
            IPromise loginPromise = null;
            if (usePreExisting)
            {
                loginPromise = StartAccessTokenLogin();
            }
            else
            {
                loginPromise = StartPermissionsLogin();
            }
            loginPromise.Then(OnLoginSuccess).Fail(OnLoginFailed);
        }

        private void OnLoginSuccess()
        {
            // User data must be fetched before the login is reported as successful, because
            // CachePlayers and UserData read the fetched result.
            _retrieveFullUserDataProcessor.Process();
            _retrieveFullUserDataProcessor.CurrentProcess
                .Then(CachePlayers)
                .Then(ApproveLogin)
                .Fail(FailLogin);
        }

        private void CachePlayers()
        {
            _playingFriends.Clear();
            var bNoFriends = this.UserData == null || this.UserData.PlayingFriends == null || this.UserData.PlayingFriends.Friends.IsNullOrEmpty();
            if (bNoFriends)
            {
                return;
            }

            foreach (var friend in this.UserData.PlayingFriends.Friends)
            {
                _playingFriends.Add(new BasePlayer() { FacebookId = friend.ScopedId, Name = ProfileUtils.GetProfileName(friend.Name) });
            }
        }

        private void OnLoginFailed(Exception exception)
        {
            // The fail reason is read from whichever processor last ran, as `_isPermissionsLogin`
            // records.
            ILoginProcessor failedProcessor = GetLoginProcessor();
            // If a critical permission was refused, the grant is revoked and the session logged
            // out before failing, so the next login asks for permissions again.
            if (failedProcessor.LastFailReason == FacebookSdkCallFailReason.CriticalPermissionNotGranted)
            {
                FacebookManager.RevokeLogin(delegate(bool revokeResult)
                    {
                        Logout().Finally(() => { FailLogin(exception); });
                    });
            }
            else if (_isPermissionsLogin)
            {
                // A permissions login that fails ends the attempt, because nothing else is left to
                // try.
                FailLogin(exception);
            }
            else
            {
                Logout().Finally(delegate
                    {
                        // A failed token login is retried once as a permissions login; the retry
                        // sets `_isPermissionsLogin`, so a second failure goes to FailLogin
                        // instead of looping.
                        StartPermissionsLogin().Then(OnLoginSuccess).Fail(OnLoginFailed);
                    });
            }
        }

        private IPromise StartPermissionsLogin()
        {
            // The flag is set before Process so that callbacks which fire immediately still find
            // the right processor.
            this._isPermissionsLogin = true;
            _permissionsLoginProcessor.Process();
            return _permissionsLoginProcessor.CurrentProcess;
        }

        private IPromise StartAccessTokenLogin()
        {
            this._isPermissionsLogin = false;
            _accessTokenLoginProcessor.Process();
            return _accessTokenLoginProcessor.CurrentProcess;
        }

        private void ApproveLogin()
        {
            _loginPromise.Dispatch();

            // The state is reset only after dispatching, so handlers running during Dispatch that
            // call Login still get this promise back.
            ClearLogin();
        }

        private void FailLogin(Exception exception)
        {
            ILoginProcessor failedProcessor = GetLoginProcessor();
            // The incoming exception is replaced by one built from the processor's fail reason, so
            // callers can react to the SDK reason; this read must come before ClearLogin resets
            // the flag.
            _loginPromise.ReportFail(new FacebookSdkCallFailException(failedProcessor.LastFailReason));

            ClearLogin();
        }

        private ILoginProcessor GetLoginProcessor()
        {
            ILoginProcessor failedProcessor = (_isPermissionsLogin) ? _permissionsLoginProcessor : _accessTokenLoginProcessor;
            return failedProcessor;
        }

        private void ClearLogin()
        {
            this._loginPromise = null;
            this._isPermissionsLogin = false;
        }

    }
}
