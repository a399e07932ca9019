/*
 * Routes game analytics events through several pipelines, each made of a batcher, a serializer and
 * a sender. The in-session Mixpanel pipeline and the Mixpanel People pipeline are built on each
 * BeginSession. The anonymous pipeline is built at initialization. The Facebook and AppsFlyer
 * pipelines receive both session and anonymous events. Before an event is logged to every pipeline
 * it belongs to, it is filled with shared device, player, board, sale, attribution and server
 * properties. Session events and People updates raised before BeginSession are queued and flushed
 * when a session starts, and the class keeps per-session and per-travel statistics that EndSession
 * and EndTravel report and return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Analytics.Sender;
using BoardKings.Analytics.Serializer;
using BoardKings.Appsflyer;
using BoardKings.Appsflyer.Data;
using BoardKings.Board;
using BoardKings.Cards.Context;
using BoardKings.DeepLink;
using BoardKings.Game;
using BoardKings.Game.Communication;
using BoardKings.Game.FeatureFlags;
using BoardKings.Game.Session;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.Inventory;
using BoardKings.LoginSettings;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Police;
using BoardKings.Promotion;
using BoardKings.Quests;
using BoardKings.External.Facebook;
using BoardKings.Timing;
using MideRel;
using MideRel.Analytics;
using MideRel.Appsflyer;
using MideRel.Configuration.BuiltIn;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using MideRel.Facebook;
using MideRel.JellyAdIdentifier;
using MideRel.Logs;
using UnityEngine;
using BoardKings.Logs;

namespace BoardKings.Analytics {
    public class BKAnalyticsManager : IBKAnalyticsManager {
        private const string LOGGER_PREFIX = "BKAnalyticsManager";
        /// <summary>
        /// Environment tag written onto preloading events whenever the NoAdmin feature flag is off.
        /// </summary>
        private const string DEV_ENVIRONMENT = "DEV";
        /// <summary>
        /// Trigger value used when a deep link was found but carries no analytics type of its own.
        /// </summary>
        private const string SESSION_TRIGGERED_BY_NOTIFICATION_PARAM_VALUE = "Notification";
        /// <summary>
        /// Key looked up in the AppsFlyer attribution dictionary to fill each session event's
        /// AdsMediaSource.
        /// </summary>
        private const string MEDIA_SOURCE_KEY = "Ads_media_source";

        [Inject] public ISessionModel SessionModel { get; private set; }
        [Inject] public IConfigurationManager ConfigurationManager { get; private set; }
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public IQuestModel QuestModel { get; private set; }
        [Inject] public ILocalPlayerPoliceModel LocalPlayerPoliceModel { get; private set; }
        [Inject] public CardContext CardContext { get; private set; }
        [Inject] public IAppsFlyerModel AppsFlyerModel { get; private set; }
        [Inject] public IAppsflyerManager AppsflyerManager { get; private set; }
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public IFacebookManager FacebookManager { get; private set; }
        [Inject] public IBKFacebookService BKFacebookService { get; private set; }
        [Inject] public IBKLoggingService BKLoggingService { get; private set; }
        [Inject] public IFeatureFlagsModel FeatureFlagsModel { get; private set; }
        [Inject] public IBKLoadingService BKLoadingService { get; private set; }
        [Inject] public IDeepLinkModel DeepLinkModel { get; private set; }
        [Inject] public IServerTimeTranslator ServerTimeTranslator { get; private set; }
        [Inject] public ILoginSettingsModel LoginSettingsModel { get; private set; }
        [Inject] public IPromotionManager PromotionManager { get; set; }
        [Inject] public IInventoryModel InventoryModel { get; private set; }

        /// <summary>
        /// Built in BeginSession and set to null again in EndSession or Deconstruct, so it holds a
        /// manager only while a session is open.
        /// </summary>
        private IAnalyticsManager _inSessionAnalyticsManager;
        /// <summary>
        /// Rebuilt by ReinitializeAnonymousTracking, which lets the anonymous pipeline switch
        /// between its Mixpanel and Google Cloud forms at runtime.
        /// </summary>
        private IAnalyticsManager _anonymousAnalyticsManager;
        /// <summary>
        /// Created once in Initialize and shared by the session, anonymous and preloading send
        /// paths, so these events reach Facebook whether or not a session is open.
        /// </summary>
        private IAnalyticsManager _facebookAnalyticsManager;
        private IAnalyticsManager _appsflyerAnalyticsManager;
        private IAnalyticsManager _mixPanelPeopleAnalyticsManager;
        /// <summary>
        /// Counter behind each session event's EventNumber. It is incremented before use, so after
        /// a reset the first event sent gets number 1.
        /// </summary>
        private int _sessionEventSequence;
        private IJellyLogger _logger;
        /// <summary>
        /// Replaced by a new instance on every BeginSession and kept after EndSession, so the last
        /// session's values stay readable through SessionStatistics.
        /// </summary>
        private BKSessionStatistics _sessionStatistics;
        /// <summary>
        /// Exists only between a travel start and a non-paused EndTravel. A paused end keeps it,
        /// reset.
        /// </summary>
        private BKTravelStatistics _travelStatistics;

        /// <summary>
        /// Filled by LoadAnonymousTrackingData and handed to the Google Cloud serializer when the
        /// anonymous pipeline is built.
        /// </summary>
        private string _cloudAnalyticsAuthenticationToken;
        private string _cloudAnalyticsGameId;

        /// <summary>
        /// Assigned from the deep-link check in BeginSession once its promise resolves. It stays in
        /// place until the next session's check replaces it, and is copied into the start and end
        /// session events.
        /// </summary>
        private string _currentSessionTriggeredBy;

        /// <summary>
        /// Computed once in BeginSession, so every session event carries the same CurrentSale even
        /// if promotions change mid-session. SaleTimeLeft, by contrast, is recomputed per event.
        /// </summary>
        private string _sessionCurrentSale;

        /// <summary>
        /// The int.MinValue start makes the first UpdateSessionSequence comparison differ from any
        /// ordinary session number, so the counter is reset on the first session.
        /// </summary>
        private int _lastSavedSessionNumber = int.MinValue;

        /// <summary>
        /// Server-supplied properties attached to every session event. Nothing in this class
        /// removes entries, so keys persist across sessions and later values overwrite earlier
        /// ones.
        /// </summary>
        private IDictionary<string, object> _serverCommonProperties = new Dictionary<string, object>();

        /// <summary>
        /// Session events raised before BeginSession. Each keeps the server time stamped when it
        /// was queued.
        /// </summary>
        private List<BaseBKAnalyticsSessionEvent> _sessionEventWaitingList = new List<BaseBKAnalyticsSessionEvent>();
        private List<BKAnalyticsComplexPeopleUpdateEvent> _peopleUpdateWaitingList = new List<BKAnalyticsComplexPeopleUpdateEvent>();

        /// <summary>
        /// Throws until the first BeginSession has created statistics. After EndSession it still
        /// returns the finished session's object.
        /// </summary>
        public BKSessionStatistics SessionStatistics {
            get {
                if (_sessionStatistics != null) {
                    return _sessionStatistics;
                }
                throw new NotSupportedException("Never was in session");
            }
        }

        /// <summary>
        /// Throws when no travel is active: before any travel starts, or after a non-paused
        /// EndTravel has cleared the statistics.
        /// </summary>
        public BKTravelStatistics TravelStatistics {
            get {
                if (_travelStatistics != null) {
                    return _travelStatistics;
                }
                throw new NotSupportedException("Never was in travel");
            }
        }

        public bool IsInSession { get; private set; }
        public bool IsInTravel { get; private set; }
        /// <summary>
        /// Set from configuration in Initialize. The public send methods and Flush return early
        /// while it is false, but BeginSession, EndSession and the travel methods do not check it.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Splits a composite People update into its sub-events and logs each one to the People
        /// pipeline. Outside a session, the whole composite event is queued instead.
        /// </summary>
        public void SendPeopleUpdate( BKAnalyticsComplexPeopleUpdateEvent bkComplexPeopleUpdateEvent ) {
            if (!IsEnabled) {
                return;
            }

            if (!IsInSession) {
                _logger.Log("Cannot send 'MixPanel People' updates before session began", LogLevelType.Warn);
                _logger.Log("The event will be sent when the session begin.", LogLevelType.Warn);
                // Queued as the composite object; its sub-events are only produced when
                // FlushWaitingEvents passes it back through this method.
                _peopleUpdateWaitingList.Add(bkComplexPeopleUpdateEvent);
                return;
            }

            foreach (var bkSubPeopleEvent in bkComplexPeopleUpdateEvent.GetSubEvents()) {
                _mixPanelPeopleAnalyticsManager.LogEvent(bkSubPeopleEvent);
            }
        }

        /// <summary>
        /// Reloads the anonymous tracking settings from configuration and replaces the anonymous
        /// manager with a freshly built one.
        /// </summary>
        public void ReinitializeAnonymousTracking() {
            if (!IsEnabled) {
                return;
            }

            BKAnalyticsConfiguration configuration = ConfigurationManager.GetConfiguration<BKAnalyticsConfiguration>();

            // Must run before SetupAnonymousAnalyticsManager because the Google Cloud serializer
            // reads the token and game id loaded here.
            LoadAnonymousTrackingData(configuration);

            _anonymousAnalyticsManager = SetupAnonymousAnalyticsManager(configuration);
        }

        /// <summary>
        /// Sends a session event immediately when a session is open; otherwise it stamps the
        /// current server time on the event and queues it until BeginSession flushes the queue.
        /// </summary>
        public void SendSessionEvent(BaseBKAnalyticsSessionEvent bkAnalyticsEvent, bool isRaw = false) {
            if (!IsEnabled) {
                return;
            }

            if (!IsInSession) {
                _logger.Log("Cannot send in-session analytics event before session began", LogLevelType.Warn);
                _logger.Log("The event will be sent when the session begin.", LogLevelType.Warn);

                // The time is fixed now so the event keeps the moment it happened rather than the
                // moment it was flushed.
                bkAnalyticsEvent.EventTime = ServerTimeTranslator.CurrentUtcServerTime;
                _sessionEventWaitingList.Add(bkAnalyticsEvent);
                return;
            }

            SendSessionEventInternal(bkAnalyticsEvent);
        }

        public void SendLuckyStickerEvent(BKAnalyticsLuckyStickerEvent luckyStickerEvent) {
            SendSessionEvent(luckyStickerEvent);
        }

        // a startup promotion that was not shown (StartupPromotionalPopupsCommand)
        public void SendPromotionFailEvent(string promotionId, PromotionFailReasonType failReason, string failReasonDescription) {
            SendSessionEvent(new BKAnalyticsEventPromotionFail(promotionId, PromotionTriggerByType.Intro, failReason, failReasonDescription));
        }

        /// <summary>
        /// Fills the common session fields and then logs the event to the in-session, Facebook and
        /// AppsFlyer pipelines. Callers pass setEventTime false to keep a time stamped earlier.
        /// </summary>
        private void SendSessionEventInternal(BaseBKAnalyticsSessionEvent bkAnalyticsEvent, bool setEventTime = true) {
            CommonPopulateSessionEvent(bkAnalyticsEvent, setEventTime);

            SendEvent(bkAnalyticsEvent, _inSessionAnalyticsManager, _facebookAnalyticsManager, _appsflyerAnalyticsManager);
        }


        /// <summary>
        /// Fills only the device-level fields and logs the event to the anonymous, Facebook and
        /// AppsFlyer pipelines, without needing an open session.
        /// </summary>
        public void SendAnonymousEvent(BaseBKAnalyticsEvent bkAnalyticsEvent) {
            if (!IsEnabled) {
                return;
            }

            CommonPopulateAnonymousEvent(bkAnalyticsEvent);

            SendEvent(bkAnalyticsEvent, _anonymousAnalyticsManager, _facebookAnalyticsManager, _appsflyerAnalyticsManager);
        }


        public void SendPreloadingEvent(BaseBKPreloadAnalyticsEvent bkPreloadAnalyticsEvent) {
            if (!IsEnabled) {
                return;
            }

            // Preloading events are only sent while the feature flag is on and loading has not yet
            // finished.
            if (!FeatureFlagsModel.PreloadingAnalytics || BKLoadingService.IsLoaded) {
                return;
            }
            
            CommonPopulatePreloadingEvent(bkPreloadAnalyticsEvent);

            // Goes through SendAnonymousEvent, so the event also receives OS, platform, device id
            // and version before reaching the anonymous, Facebook and AppsFlyer pipelines.
            SendAnonymousEvent(bkPreloadAnalyticsEvent);
        }

        /// <summary>
        /// Opens a session by resetting the event counter if the session number changed, capturing
        /// the current sale, and building the in-session and People pipelines. It then creates new
        /// statistics, marks the session open, starts the asynchronous session-start event and
        /// flushes everything queued so far.
        /// </summary>
        public void BeginSession() {
            if (IsInSession) {
                _logger.Log("Trying to begin session when already in session", LogLevelType.Error);
                return;
            }

            UpdateSessionSequence();
            
            _sessionCurrentSale = GetCurrentSale();

            BKAnalyticsConfiguration analyticsConfiguration = ConfigurationManager.GetConfiguration<BKAnalyticsConfiguration>();
            // Both pipelines read SessionModel.LastLoginResponse.Key, so login must have produced
            // a response before a session begins.
            _inSessionAnalyticsManager = SetupInSessionAnalyticsManager(analyticsConfiguration);
            _mixPanelPeopleAnalyticsManager = SetupMixPanelPeopleAnalyticsManager(analyticsConfiguration);

            // Statistics are seeded with the current police count and energy so the end event can
            // report starting amounts.
            _sessionStatistics = new BKSessionStatistics(LocalPlayerPoliceModel.PoliceCount, PlayerModel.Energy);

            // Set before the flush so queued events and People updates are sent directly instead
            // of being queued again.
            IsInSession = true;

            // A travel paused by EndSession stays active across sessions, and its timer restarts
            // here so travel duration counts only time within a session.
            if (IsInTravel) {
                TravelStatistics.ResetStartTime();
            }

            // The start event is sent only when the deep-link check resolves. If that happens
            // later, the flushed waiting events are logged before the start event.
            DeepLinkModel.CheckForDeepLinks().Then(data => 
            {
            _currentSessionTriggeredBy = ToSessionTriggeredBy(data);
            
            SendSessionStartEvent();
            });

            FlushWaitingEvents();
        }

        /// <summary>
        /// Sends queued session events without restamping their time; each one receives its
        /// EventNumber and current balances now. Queued People updates are then re-sent through
        /// SendPeopleUpdate, which finds the session open.
        /// </summary>
        private void FlushWaitingEvents() {
            foreach (var bkAnalyticsEvent in _sessionEventWaitingList) {
                SendSessionEventInternal(bkAnalyticsEvent, false);
            }
            _sessionEventWaitingList.Clear();

            foreach (var bkComplexPeopleUpdateEvent in _peopleUpdateWaitingList) {
                SendPeopleUpdate(bkComplexPeopleUpdateEvent);
            }
            _peopleUpdateWaitingList.Clear();
        }

        /// <summary>
        /// No deep link gives null. A deep link without an analytics type gives "Notification".
        /// Otherwise the link's own analytics type is used.
        /// </summary>
        private static string ToSessionTriggeredBy(DeepLinkData deepLinkData) {
            if (deepLinkData == null) return null;
            return deepLinkData.AnalyticsType ?? SESSION_TRIGGERED_BY_NOTIFICATION_PARAM_VALUE;
        }

        /// <summary>
        /// Closes the session and returns its statistics. An active travel is ended as paused
        /// first, so its end event is logged while the session pipelines still exist.
        /// </summary>
        public BKSessionStatistics EndSession(bool isQuit) {
            if (!IsInSession) {
                throw new NotSupportedException("Trying to end session when not in session");
            }

            if (IsInTravel) {
                EndTravel(isPaused: true);
            }

            // Sent while IsInSession is still true, so the end event goes out immediately rather
            // than into the waiting list.
            SendEndSessionEvent();

            BKSessionStatistics lastSessionStatistics = SessionStatistics;

            IsInSession = false;

            // After this, session events raised before the next BeginSession fall back into the
            // waiting list.
            _inSessionAnalyticsManager = null;
            _mixPanelPeopleAnalyticsManager = null;

            return lastSessionStatistics;
        }

        /// <summary>
        /// Starts travel statistics and logs a travel-start event. If a travel is already active,
        /// it only logs an error and sends nothing.
        /// </summary>
        public void BeginTravel(TravelType travelType, bool isSuggested = false) {
            if (!InternalBeginTravel()) {
                return;
            }

            SendStartTravel(travelType, isSuggested);
        }

        /// <summary>
        /// Starts travel statistics without a start event; EndTravel will still send an end event
        /// for it.
        /// </summary>
        public void BeginSilentTravel() {
            InternalBeginTravel();
        }

        /// <summary>
        /// Logs a travel-end event. A paused end resets the statistics but keeps the travel active
        /// and returns the same, now reset, object. A full end clears the travel and returns the
        /// finished statistics.
        /// </summary>
        public BKTravelStatistics EndTravel(bool isPaused) {
            if (!IsInTravel) {
                throw new NotSupportedException("Trying to end travel when not in travel");
            }

            SendEndTravelEvent(isPaused);

            if (isPaused) {
                TravelStatistics.Reset();
                return TravelStatistics;
            }

            BKTravelStatistics lastTravelStatistics = TravelStatistics;
            IsInTravel = false;
            _travelStatistics = null;

            return lastTravelStatistics;
        }

        /// <summary>
        /// Merges server properties key by key into the stored set; null or empty input leaves the
        /// set unchanged.
        /// </summary>
        public void ApplyServerSessionCommonProperties(IDictionary<string, object> serverCommonProperties) {
            if (serverCommonProperties.IsNullOrEmpty()) {
                return;
            }

            foreach (KeyValuePair<string, object> keyValuePair in serverCommonProperties) {
                _serverCommonProperties[keyValuePair.Key] = keyValuePair.Value;
            }
        }

        /// <summary>
        /// Asks each existing pipeline to submit its pending batched events now. Managers that are
        /// null because no session is open are skipped.
        /// </summary>
        public void Flush() {
            if (!IsEnabled) {
                return;
            }

            FlushManagers(_anonymousAnalyticsManager, _inSessionAnalyticsManager, _facebookAnalyticsManager, _appsflyerAnalyticsManager);
        }

        /// <summary>
        /// Runs after injection and reads the enabled switch from configuration. When disabled, it
        /// clears the managers and stops, leaving every send path to return early on IsEnabled.
        /// </summary>
        [PostConstruct]
        public void Initialize() {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);

            BKAnalyticsConfiguration configuration = ConfigurationManager.GetConfiguration<BKAnalyticsConfiguration>();

            IsEnabled = configuration.IsEnabled;

            if (!IsEnabled) {
                Deconstruct();
                return;
            }
            
            // IsEnabled has just been set true, so this builds the anonymous pipeline before the
            // Facebook and AppsFlyer ones.
            ReinitializeAnonymousTracking();

            _facebookAnalyticsManager = SetupFacebookAnalyticsManager(configuration);
            _appsflyerAnalyticsManager = SetupAppsFlyerAnalyticsManager(configuration);
        }

        [Deconstruct]
        private void Deconstruct() {
            _inSessionAnalyticsManager = null;
            _anonymousAnalyticsManager = null;
            _facebookAnalyticsManager = null;
            _appsflyerAnalyticsManager = null;
        }

        /// <summary>
        /// Logs the event to each given manager in order, then writes one trace line naming the
        /// event.
        /// </summary>
        private void SendEvent(BaseBKAnalyticsEvent analyticsEvent, params IAnalyticsManager[] analyticManagers) {
            foreach (IAnalyticsManager analyticsManager in analyticManagers) {
                analyticsManager.LogEvent(analyticsEvent);
            }

            JellyLogger.Log($"Sending Analytic Event: {analyticsEvent.EventName}", LogLevelType.Trace);
        }

        /// <summary>
        /// Resets the event counter when the session model is not yet initialized or reports a
        /// session number other than the saved one. Example: saved 3, model reports 4, so 4 is
        /// saved and the counter returns to 0, and the next event is numbered 1.
        /// </summary>
        private void UpdateSessionSequence() {
            if (SessionModel.IsInitialized && _lastSavedSessionNumber == SessionModel.SessionNumber) {
                return;
            }
            
            _lastSavedSessionNumber = SessionModel.SessionNumber;
            _sessionEventSequence = 0;
        }

        /// <summary>
        /// The People pipeline serializes with the Mixpanel app token and the login key, and sends
        /// through the same Mixpanel sender factory as in-session events.
        /// </summary>
        private IAnalyticsManager SetupMixPanelPeopleAnalyticsManager(BKAnalyticsConfiguration configuration) {
            AnalyticsManager analyticsManager = new AnalyticsManager();
            IEventBatcher batcher = GetBatcher();
            var mixPanelSerializer = new BKMixPanelPeopleSerializer(configuration.MixPanelAppToken, SessionModel.LastLoginResponse.Key);
            IAnalyticsSender sender = CreateMixPanelAnalyticsSender(configuration);
            analyticsManager.AddAnalyticsPipe(batcher, mixPanelSerializer, sender);

            return analyticsManager;
        }

        private IAnalyticsManager SetupInSessionAnalyticsManager(BKAnalyticsConfiguration configuration) {
            AnalyticsManager analyticsManager = new AnalyticsManager();
            IEventBatcher batcher = GetBatcher();
            var inSessionSerializer = new BKMixPanelAnalyticsSerializer();
            // In-session events are keyed by the login response key, whereas the anonymous
            // Mixpanel form uses the device's unique identifier.
            inSessionSerializer.SetSettings(SessionModel.LastLoginResponse.Key, configuration.MixPanelAppToken);
            IAnalyticsSender sender = CreateMixPanelAnalyticsSender(configuration);
            analyticsManager.AddAnalyticsPipe(batcher, inSessionSerializer, sender);

            return analyticsManager;
        }

        private IAnalyticsManager SetupAnonymousAnalyticsManager(BKAnalyticsConfiguration configuration) {
            AnalyticsManager analyticsManager = new AnalyticsManager();
            IEventBatcher batcher = GetBatcher();

            IAnalyticsSerializer analyticsSerializer;
            IAnalyticsSender analyticsSender;
            // Google Cloud is used only when its feature flag is on and both the tracking URL and
            // token are non-empty; any missing piece falls back to Mixpanel.
            if (!FeatureFlagsModel.GoogleCloudAnalytics || string.IsNullOrEmpty(configuration.AnonymousTrackingUrl) || string.IsNullOrEmpty(configuration.AnonymousTrackingToken)) {
                var inSessionSerializer = new BKMixPanelAnalyticsSerializer();
                inSessionSerializer.SetSettings(JellyUniqueIdentifierUtil.GetUniqueIdentifier(), configuration.MixPanelAppToken);
                analyticsSerializer = inSessionSerializer;
                analyticsSender = CreateMixPanelAnalyticsSender(configuration);
            } else {
                // Uses the game id and decoded token cached by LoadAnonymousTrackingData, so those
                // must be loaded beforehand.
                analyticsSerializer = new GoogleCloudAnalyticsSerializer(configuration.AnonymousTrackingUrl, _cloudAnalyticsGameId, _cloudAnalyticsAuthenticationToken );
                analyticsSender   = CreateGoogleCloudAnalyticsSender(configuration);
            }

            analyticsManager.AddAnalyticsPipe(batcher, analyticsSerializer, analyticsSender);

            return analyticsManager;
        }

        private IAnalyticsManager SetupFacebookAnalyticsManager(BKAnalyticsConfiguration configuration) {
            AnalyticsManager analyticsManager = new AnalyticsManager();
            IEventBatcher batcher = GetBatcher();
            var facebookSerializer = new FacebookAnalyticsSerializer();
            IAnalyticsSender sender = CreateFacebookAnalyticsSender(configuration);
            analyticsManager.AddAnalyticsPipe(batcher, facebookSerializer, sender);

            return analyticsManager;
        }

        private IAnalyticsManager SetupAppsFlyerAnalyticsManager(BKAnalyticsConfiguration configuration) {
            AnalyticsManager analyticsManager = new AnalyticsManager();
            IEventBatcher batcher = GetBatcher();
            var appsFlyerSerializer = new BKAppsFlyerAnalyticsSerializer();
            IAnalyticsSender sender = CreateAppsFlyerAnalyticsSender(configuration);
            analyticsManager.AddAnalyticsPipe(batcher, appsFlyerSerializer, sender);

            return analyticsManager;
        }

        /// <summary>
        /// Each sender factory returns a LogAnalyticsSender labelled with the analytic type name
        /// when the configuration's Mock flag is set, and the real service sender otherwise.
        /// </summary>
        private IAnalyticsSender CreateGoogleCloudAnalyticsSender(BKAnalyticsConfiguration configuration) {
            return configuration.Mock
                       ? new LogAnalyticsSender(AnalyticType.GoogleCloud.ToString())
                       : (IAnalyticsSender)new GoogleCloudAnalyticsSender();
        }

        private IAnalyticsSender CreateMixPanelAnalyticsSender(BKAnalyticsConfiguration configuration) {
            return configuration.Mock
                       ? new LogAnalyticsSender(AnalyticType.MixPanel.ToString())
                       : (IAnalyticsSender)new MixPanelAnalyticsSender();
        }

        private IAnalyticsSender CreateFacebookAnalyticsSender(BKAnalyticsConfiguration configuration) {
            return configuration.Mock
                       ? new LogAnalyticsSender(AnalyticType.Facebook.ToString())
                       : (IAnalyticsSender)new FacebookSender(FacebookManager);
        }

        private IAnalyticsSender CreateAppsFlyerAnalyticsSender(BKAnalyticsConfiguration configuration) {
            return configuration.Mock
                       ? new LogAnalyticsSender(AnalyticType.Appsflyer.ToString())
                       : (IAnalyticsSender)new BKAppsFlyerAnalyticsSender(AppsflyerManager);
        }

        /// <summary>
        /// Each pipeline gets its own batcher instance with a batch size limit of 5 and a timeout
        /// value of 10, so batches are never shared between pipelines.
        /// </summary>
        private IEventBatcher GetBatcher() {
            AnalyticsEventBatcher batcher = new AnalyticsEventBatcher();
            batcher.SetupBatcher(new BatcherConfig {MaxBatchSize = 5, MaxBatchTimeout = 10f});

            return batcher;
        }

        /// <summary>
        /// Returns false without touching existing statistics when a travel is already active,
        /// which lets BeginTravel skip its start event.
        /// </summary>
        private bool InternalBeginTravel() {
            if (IsInTravel) {
                _logger.Log("Trying to begin travel when already in travel", LogLevelType.Error);
                return false;
            }
            _travelStatistics = new BKTravelStatistics();
            IsInTravel = true;
            return true;
        }

        private void SendEndSessionEvent() {
            // Session length is the unscaled time since the statistics' start time, rounded to the
            // nearest whole number. For example, 125.6 becomes 126.
            int sessionLength = Mathf.RoundToInt(Time.unscaledTime - SessionStatistics.StartTime);
            var bkAnalyticsEventSessionEnd = new BKAnalyticsEventSessionEnd {
                TotalRollsInSession = SessionStatistics.TotalRollsInSession,
                TotalCashEarned = SessionStatistics.TotalEarned.Cash,
                TotalGemsEarned = SessionStatistics.TotalEarned.PremiumCurrency,
                TotalCoinsEarned = SessionStatistics.TotalEarned.Keys,
                PoliceAmountStart = SessionStatistics.PoliceAmountStart,
                SessionLength = sessionLength,
                VideoOfferComplete = SessionStatistics.VideoOffersCompleted,
                VideoOfferRequested = SessionStatistics.VideoOffersRequested,
                CoinsUsedInSession = SessionStatistics.TotalUsed.Keys,
                CashUsedInSession = SessionStatistics.TotalUsed.Cash,
                GemsUsedInSession = SessionStatistics.TotalUsed.PremiumCurrency,
                RollsAmountStart = SessionStatistics.RollsAmountStart,
                TotalCoinsEarnedPiggyBankPass = SessionStatistics.TotalCoinsEarnedPiggyBankPass,
                TotalCoinsEarnedPiggyBankLand = SessionStatistics.TotalCoinsEarnedPiggyBankLand,
                TotalGemsEarnedTownHallPass = SessionStatistics.TotalGemsEarnedTownHallPass,
                TotalGemsEarnedTownHallLand = SessionStatistics.TotalGemsEarnedTownHallLand,
                DiscountedUpgradesAvailable = SessionStatistics.SaleOfferAmount,
                IsInJail = PlayerModel.IsInJail,
                TriggeredBy = _currentSessionTriggeredBy,
                IDFA = JellyAdIdentifierUtil.GetAdvertisingIdentifier()
            };

            SendSessionEvent(bkAnalyticsEventSessionEnd);
        }

        /// <summary>
        /// Called from the deep-link promise in BeginSession, so TriggeredBy is already set when
        /// this event is built.
        /// </summary>
        private void SendSessionStartEvent() {
            var bkAnalyticsEventSessionStart = new BKAnalyticsEventSessionStart {
                TriggeredBy = _currentSessionTriggeredBy,
                IsInJail = PlayerModel.IsInJail,
                IDFA = JellyAdIdentifierUtil.GetAdvertisingIdentifier()
            };

            SendSessionEvent(bkAnalyticsEventSessionStart);
        }

        private void SendStartTravel(TravelType travelType, bool isSuggested = false) {
            int travelNumber = SessionModel.TravelNumber;
            // The remote level and police count come from the board currently loaded in
            // BoardModel, that is the visited player's board, not the local player's own
            // progression.
            int remoteUserPLevel = BoardModel.ProgressionLevel;
            int remoteUserPoliceBalance = GetRemoteUserPoliceCount();
            var travelStartEvent = new BKAnalyticsEventTravelStart(
                travelNumber,
                travelType,
                BoardModel.BoardOwner,
                remoteUserPLevel,
                remoteUserPoliceBalance,
                isSuggested );

                SendSessionEvent( travelStartEvent );
            }

        private void SendEndTravelEvent(bool isPaused) {
            int travelNumber = SessionModel.TravelNumber;
            // Duration uses wall-clock time since the travel statistics' start, with the fraction
            // cut off. For example, 95.7 seconds gives 95.
            int travelDuration = (int)(DateTime.Now - TravelStatistics.StartTime).TotalSeconds;
            var bkAnalyticsEventTravelEnd = new BKAnalyticsEventTravelEnd( travelNumber ) {
                TravelRolls = TravelStatistics.TotalRolls,
                RemoteUserId = BoardModel.BoardOwner.PublicPlayerId,
                RemotePLevel = BoardModel.ProgressionLevel,
                TriggeredBy = CardContext.GetAnalyticsTriggeredBy(),
                TotalCoinsEarned = TravelStatistics.TotalEarned.Keys,
                TotalCashEarned = TravelStatistics.TotalEarned.Cash,
                TotalGemsEarned = TravelStatistics.TotalEarned.PremiumCurrency,
                TravelEnterJail = TravelStatistics.EnteredJail,
                RollsInJail = TravelStatistics.JailRolls,
                RemoteUserPoliceBalance = GetRemoteUserPoliceCount(),
                TravelDuration = travelDuration,
                TravelPaused = isPaused,
                TotalAttacks = TravelStatistics.TotalAttacks,
                TotalTakeOvers = TravelStatistics.TotalOccupied,
                BuildingsDestroyed = TravelStatistics.TotalDestroyed,
                BuildingsDamaged = TravelStatistics.TotalDamaged,
                TravelIncomeBonus = TravelStatistics.BonusPercentages
            };

            // The jail fine is reported only when the player entered jail during the travel and a
            // fine was actually recorded.
            if (TravelStatistics.EnteredJail) {
                if (TravelStatistics.JailFinePaid != null) bkAnalyticsEventTravelEnd.PaidInJail = TravelStatistics.JailFinePaid.Value.Keys;
            }

            // The piggy-bank fields are left unset on the event when no score or gain was recorded
            // for this travel.
            if (TravelStatistics.PiggyBankScore != null) {
                bkAnalyticsEventTravelEnd.TravelPiggyBankScore = TravelStatistics.PiggyBankScore.Value;
            }

            if (TravelStatistics.PiggyBankGain != null) {
                bkAnalyticsEventTravelEnd.TravelPiggyBankEarned = TravelStatistics.PiggyBankGain.Value.Keys;
            }

            SendSessionEvent(bkAnalyticsEventTravelEnd);
        }

        /// <summary>
        /// Device-level fields shared by every event type: operating system, platform, unique
        /// device id and bundle version.
        /// </summary>
        private void CommonPopulateAnonymousEvent(BaseBKAnalyticsEvent bkAnalyticsEvent) {
            bkAnalyticsEvent.OperatingSystem     = SystemInfo.operatingSystem;
            bkAnalyticsEvent.ApplicationPlatform = Application.platform.ToString();

            bkAnalyticsEvent.UDID = SessionModel.PlayerIdentifier.UniqueDeviceId;
            bkAnalyticsEvent.Version = ConfigurationManager.GetConfiguration<BuildConfiguration>().BundleVersion;
        }

        /// <summary>
        /// Preloading-only identifiers: Facebook id, third-party id and the client session number
        /// as text.
        /// </summary>
        private void CommonPopulatePreloadingEvent(BaseBKPreloadAnalyticsEvent bkAnalyticsEvent) {
            bkAnalyticsEvent.FBID = SessionModel.PlayerIdentifier.FacebookId;
            bkAnalyticsEvent.TPID = SessionModel.PlayerIdentifier.ThirdPartyId;
            bkAnalyticsEvent.SessionId = SessionModel.ClientSessionNumber.ToString();
            if (!FeatureFlagsModel.NoAdmin) {
                bkAnalyticsEvent.Env  = DEV_ENVIRONMENT;
            }
        }

        /// <summary>
        /// Adds the session layer on top of the device fields: the next sequence number, balances,
        /// board levels, sale data, avatar and theme. Facebook, AppsFlyer and server properties are
        /// added only when they are available.
        /// </summary>
        private void CommonPopulateSessionEvent(BaseBKAnalyticsSessionEvent bkAnalyticsEvent, bool setEventTime = true) {
            CommonPopulateAnonymousEvent(bkAnalyticsEvent);

            // The compound assignment increments the counter before storing it, so after a reset
            // the first event sent is numbered 1.
            bkAnalyticsEvent.EventNumber               = _sessionEventSequence += 1;
            bkAnalyticsEvent.SessionNumber             = SessionModel.SessionNumber;
            bkAnalyticsEvent.PlayerName                = PlayerModel.Name;
            bkAnalyticsEvent.CashBalance               = PlayerModel.Cash;
            bkAnalyticsEvent.PoliceBalance             = LocalPlayerPoliceModel.PoliceCount;
            bkAnalyticsEvent.CoinsBalance              = PlayerModel.Keys;
            bkAnalyticsEvent.PopulationBalance         = PlayerModel.Score;
            bkAnalyticsEvent.GemBalance                = PlayerModel.PremiumCurrency;
            bkAnalyticsEvent.RollBalance               = PlayerModel.Energy;
            bkAnalyticsEvent.PLevel                    = BoardModel.OwnProgressionLevel;
            bkAnalyticsEvent.BoardLevel                = BoardModel.OwnBoardLevel;
            bkAnalyticsEvent.IsOnTutorial              = PlayerModel.IsOnTutorial;
            bkAnalyticsEvent.CurrentSale               = _sessionCurrentSale;
            bkAnalyticsEvent.CurrentAvatarId           = InventoryModel.InventoryData.GetAvatarName(PlayerModel.AvatarId);
            bkAnalyticsEvent.CurrentThemeId            = InventoryModel.InventoryData.GetThemeData(InventoryModel.SelectedThemeId).ThemeName;
            bkAnalyticsEvent.SaleTimeLeft              = GetSaleTimeLeft();

            // False only for events flushed from the waiting list, which already carry the time
            // stamped when they were queued.
            if (setEventTime) {
                bkAnalyticsEvent.EventTime = ServerTimeTranslator.CurrentUtcServerTime;
            }

            // Quest and occupancy fields are left unset while the player is in the tutorial.
            if (!PlayerModel.IsOnTutorial) {
                bkAnalyticsEvent.FixesLeft           = QuestModel.FixQuestsCount;
                bkAnalyticsEvent.OccupiedBuildings   = BoardModel.OwnOccupiedCount;
                bkAnalyticsEvent.MeterLeft           = QuestModel.ProgressionPercentage;
            }

            if (BKFacebookService.IsLoggedIn) {
                bkAnalyticsEvent.FacebookUserPublicID = BKFacebookService.UserData.BusinessToken;
            }

            if (AppsFlyerModel.IsAppsFlyerDataSet) {
                CommonPopulateAppsFlyerDataToSessionEvent(bkAnalyticsEvent);
            }

            // Server properties are registered after the AppsFlyer attribution entries.
            if (!_serverCommonProperties.IsNullOrEmpty()) {
                CommonPopulateServerDataToSessionEvent(bkAnalyticsEvent);
            }
        }

        /// <summary>
        /// Returns whole seconds until the sale ends, but only while a sale is enabled and its
        /// timer is shown; otherwise it returns 0. Negative remaining time is clamped, so -30 gives
        /// 0, and 90.9 gives 90 because the cast truncates.
        /// </summary>
        private int GetSaleTimeLeft() {
            SaleSettings saleSettings = LoginSettingsModel.LoginSettings.SaleSettings;
            bool isSaleActive = saleSettings != null && saleSettings.SaleEnabled && saleSettings.ShowSaleTimer;
            if (isSaleActive) {
                return Mathf.Max((int)LoginSettingsModel.TimeToSaleEnd().TotalSeconds, 0);
            }
            return 0;
        }
        
        /// <summary>
        /// Joins the promotion popup id and the active sale id with a plus sign. For example, popup
        /// "A" and sale "B" give "A+B", one of them alone gives just that id, and neither gives
        /// null rather than an empty string.
        /// </summary>
        private string GetCurrentSale() {
            var sales = new List<string>();
            
            BoardKings.Promotion.PromotionPopupData promotionPopupData = PromotionManager.PromotionPopupData;
            if (promotionPopupData != null && !promotionPopupData.PromoPopupID.IsNullOrEmpty()) {
                sales.Add(promotionPopupData.PromoPopupID);
            }

            SaleSettings saleSettings = LoginSettingsModel.LoginSettings.SaleSettings;
            bool isSaleActive = saleSettings != null && saleSettings.SaleEnabled && !saleSettings.SaleID.IsNullOrEmpty();
            if (isSaleActive) {
                sales.Add(saleSettings.SaleID);
            }

            string currentSale = string.Join("+", sales.ToArray());
            return currentSale.IsNullOrEmpty() ? null : currentSale;
        }

        /// <summary>
        /// Copies each stored server property onto the event as a dynamic super property.
        /// </summary>
        private void CommonPopulateServerDataToSessionEvent(BaseBKAnalyticsSessionEvent bkAnalyticsEvent) {
            foreach (KeyValuePair<string, object> keyValuePair in _serverCommonProperties) {
                bkAnalyticsEvent.RegisterDynamicSuperProperty(keyValuePair.Key, keyValuePair.Value);
            }
        }

        /// <summary>
        /// Fills the AppsFlyer id and organic flag, plus the media source taken from the
        /// attribution data, then registers every attribution entry as a dynamic super property.
        /// </summary>
        private void CommonPopulateAppsFlyerDataToSessionEvent(BaseBKAnalyticsSessionEvent bkAnalyticsEvent) {
            AppsFlyerData appsFlyerData = AppsFlyerModel.GetAppsFlyerData();

            bkAnalyticsEvent.AppsFlyerId = appsFlyerData.AppsFlyerId;
            bkAnalyticsEvent.IsOrganic = appsFlyerData.IsOrganic;
            bkAnalyticsEvent.AdsMediaSource = GetMediaSource();

            foreach (KeyValuePair<string, string> keyValuePair in appsFlyerData.AttributionData) {
                bkAnalyticsEvent.RegisterDynamicSuperProperty(keyValuePair.Key, keyValuePair.Value);
            }
        }


        /// <summary>
        /// Null managers are skipped, so this is safe to call when no session pipeline exists.
        /// </summary>
        private void FlushManagers(params IAnalyticsManager[] analyticsManagers) {
            foreach (IAnalyticsManager analyticsManager in analyticsManagers) {
                if (analyticsManager == null) {
                    continue;
                }

                analyticsManager.SubmitAllPendingEvents();
            }
        }

        /// <summary>
        /// The token is replaced only when configuration supplies a non-empty one, so an earlier
        /// decoded token remains otherwise; the game id is always overwritten.
        /// </summary>
        private void LoadAnonymousTrackingData(BKAnalyticsConfiguration configuration) {
            if (!string.IsNullOrEmpty(configuration.AnonymousTrackingToken)) {
                _cloudAnalyticsAuthenticationToken = HashingUtils.BaseUnhash(configuration.AnonymousTrackingToken);
            }

            _cloudAnalyticsGameId = configuration.AnonymousTrackingGameId;
        }

        /// <summary>
        /// TryGetValue leaves the result null when the attribution data has no media source entry.
        /// </summary>
        private string GetMediaSource() {
            string mediaSource;
            AppsFlyerModel.GetAppsFlyerData().AttributionData.TryGetValue(MEDIA_SOURCE_KEY, out mediaSource);

            return mediaSource;
        }

        /// <summary>
        /// Counts police on the currently loaded board's data, which during travel is the remote
        /// player's board.
        /// </summary>
        private int GetRemoteUserPoliceCount() {
            int policeCount = BoardUtils.GetPoliceCount(BoardModel.BoardData);
            return policeCount;
        }
    }
}
