namespace MideRel.Analytics {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;
	public interface IAnalyticsManager {
		void LogEvent (AbstractAnalyticsEvent eventToLog);

		void SubmitAllPendingEvents ();

		void UpdateAggregatedEvent<T> (Expression<Func<T, int>> expression, int delta) where T : AbstractAnalyticsEvent, new();
		void UpdateAggregatedEvent<T> (Expression<Func<T, float>> expression, float delta) where T : AbstractAnalyticsEvent, new();
		void UpdateAggregatedEvent<T> (Expression<Func<T, long>> expression, long delta) where T : AbstractAnalyticsEvent, new();

		void LogImmediateAggregatedEvent<T> () where T : AbstractAnalyticsEvent, new();

		void LogImmediateAllAggregatedEvents ();

		/// <summary>
		/// Sets the session context parameter for all future events,
		/// the client does not need to supply this data for every event.
		/// </summary>
		/// <param name='sessionContextParameter'>
		/// Session context parameter.
		/// </param>
		void SetSessionParameter (SessionEventContext sessionContextParameter);

		void AddAnalyticsPipe (IEventBatcher batcher, IAnalyticsSerializer serializer, IAnalyticsSender sender);
	}
	public interface IAnalyticsSender {
		event Action<string> ServerResponse;

		void SubmitSingleEvent (SerializedEventToSend eventToSend);

		void SubmitBatchedEvent (SerializedEventToSend eventToSend);
	}
	public interface IAnalyticsSerializer {
		event Action<SerializedEventToSend> OnSendSerializedEvent;

		event Action<SerializedEventToSend> OnSendSerializedEventBatch;

		/// <summary>
		/// Logs the event.
		/// </summary>
		/// <param name='eventToLog'>
		/// Event to log.
		/// </param>
		void LogEvent (AbstractAnalyticsEvent eventToLog, IDictionary<string, object> sessionContext);

		/// <summary>
		/// Logs the event batch.
		/// </summary>
		/// <param name='eventsToLog'>
		/// List of events to log.
		/// </param>
		void LogEventBatch (List<AbstractAnalyticsEvent> eventsToLog, IDictionary<string, object> sessionContext);
	}
	public interface IEventBatcher {
		event Action<List<AbstractAnalyticsEvent>> OnSubmitBatch;

		event Action<AbstractAnalyticsEvent> OnSubmitSingleEvent;

		/// <summary>
		/// Enqueues the object into the batch
		/// </summary>
		/// <param name='objectToEnqueue'>
		/// Object to enqueue.
		/// </param>
		void EnqueueIntoBatch (AbstractAnalyticsEvent objectToEnqueue);

		void SetupBatcher (BatcherConfig config);

		/// <summary>
		/// Submits the batch.
		/// </summary>
		void SubmitBatch ();
	}
}
namespace MideRel.Appsflyer {
	using System;
	using System.Collections.Generic;
	public interface IAppsflyerManager {
		string AppsflyerId {
			get;
		}
		bool IsInitialized {
			get;
		}

		void Initialize ();

		/// <summary>
		/// Use this method only if you need automatic organic conversion (for non-organic to organic transitions).
		/// Read more in the documentation: https://github.com/AppsFlyerSDK/appsflyer-unity-plugin/blob/master/Documentation/AppsFlyerSDK_unity_v5.x.x.md
		/// </summary>
		void SendConversionDataRequest ();

		void ProcessConversionData (Action<AppsflyerConversionData> callback);

		void TrackRichEvent (string eventName, Dictionary<string, string> eventData = null);

        void TrackEvent(string eventName, string eventValue);
	}
}
namespace MideRel.Appsflyer.ConversionDataProvider {
	using System;
	using System.Collections.Generic;
	public interface IAppsFlyerProvider {
		event Action<AppsflyerConversionData> ResponseReceived;

		void Register (AppsFlyerTrackerCallbacks appsflyerTrackerCallbacks);

		void Unregister (AppsFlyerTrackerCallbacks appsflyerTrackerCallbacks);

		string GetAppsFlyerId ();

		void RequestConversionData ();

		void TrackRichEvent (string eventName, Dictionary<string, string> eventData = null);

        void TrackEvent(string eventName, string eventValue);
	}
}
namespace MideRel.Billing.Engines.Interfaces {
	using MideRel.Billing;
	using MideRel.Billing.BillingEventArgs;
	using MideRel.Billing.Misc;
	using MideRel.Billing.PrePurchase.Data;
	using MideRel.Billing.ProductObject;
	using System;
	using System.Collections.Generic;
	public interface IBillingEngine {
		event Action<ProductListUpdatedEventArgs> ProductListUpdatedEvent;
		event Action<PurchaseProgressEventArgs> PurchaseProgressEvent;
		void Initialize (Action<InitializationCompleteEventArgs> initCompleteCallback);

		void Uninitialize ();

		/// <summary>
		/// Update the internal product list with given product IDs.
		/// Any non-existing product will be ignored. After request-response state, event to update list will be fired.
		/// </summary>
		void UpdateProductsList (List<string> productIds);

		void PurchaseProduct (PurchaseRequest purchaseRequest, AbstructPrePurchaseData prePurchaseData);

		void ConsumeProduct (TransactionProduct transactionProduct);

		void RestorePurchasedProducts ();
	}
}
namespace MideRel.Billing.Interfaces {
	using MideRel.Billing.BillingEventArgs;
	using MideRel.Billing.Engines.Interfaces;
	using MideRel.Billing.Misc;
	using MideRel.Billing.PrePurchase.Interfaces;
	using MideRel.Billing.ProductObject;
	using MideRel.Billing.Verification.Interfaces;
	using System;
	using System.Collections.Generic;
	public interface IBillingManager {
		event Action<ProductListUpdatedEventArgs> ProductListUpdatedEvent;
		event Action<PurchaseProgressEventArgs> ProductProgressUpdatedEvent;

		List<StoreProductDetails> AvailableProducts {
			get;
		}
		bool IsBillingInitialized {
			get;
		}
		IVerifier Verifier {
			get;
			set;
		}
		void Initialize (IVerifier verifier, Action<InitializationCompleteEventArgs> initCompleteCallback, IBillingEngine billingEngine, IPrePurchaseHandler purchaseHandler = null, float initTimeoutSecs = 5F);

		void Uninitialize ();

		void UpdateProductList (List<string> productIds, List<string> nonconsumableProductIds);

		void PurchaseProduct (PurchaseRequest purchaseRequest);

		void RestorePurchasedProducts ();
	}
}
namespace MideRel.Billing.Misc {
	using System;
	using System.Collections;
	public enum PurchaseProgressStateType {
		InitiatePurchase,
		PurchaseAuth,
		PurchaseStart,
		PurchaseSuccessful,
		PurchaseCanceled,
		PurchaseError,
		VerificationSuccess,
		VerificationError,
		VerificationFailed,
		PurchaseConsumeSuccess,
		PurchaseConsumeError
	}
}
namespace MideRel.Billing.PrePurchase.Interfaces {
	using MideRel.Billing.BillingEventArgs;
	using System;
	using System.Collections.Generic;
	public interface IPrePurchaseHandler {

		///  This method should be called to start a preparation pre-purchase flow.
		///  Callback will be called when a pre-pruchase flow will be completed, with a status for result.
		void StartPrePurchaseFlow (Action<PrePurchaseCompletedEventArgs> callback, params object [] args);
	}
}
namespace MideRel.Billing.Verification.Interfaces {
	using MideRel.Billing.ProductObject;
	using System;
	using System.Collections.Generic;
	public interface IVerifier {

		///  This method should be called to verify if purchase is valid (no subscription included)
		///  Callback will be called when a server-response will be got with a status for responsed items
		void Verify (TransactionProduct transactionProduct, Action<VerificationResult> verificationCallback);

		///  This method should be called to verify a set valid purchase items (no subscription included)
		///  Callback will be called when a server-response will be got with a status for responsed items
		void VerifyMultiple (List<TransactionProduct> transactionProduct, Action<List<VerificationResult>> verificationCallback);
	}
}
namespace MideRel.Billing.Verification.LocalVerification.VerificationHandlers.Interfaces {
	using MideRel.Billing.ProductObject;
	using MideRel.Billing.Verification;
	using System;
	public interface ILocalVerificationHandler {

		VerificationResult Verify (TransactionProduct transactionProduct);
	}
}
namespace MideRel.Configuration.Data.Interfaces {
	using MideRel.Configuration.Interfaces;
	using System;
	public interface IConfigurationSettingsData {
		/// <summary>
		/// Returns a configuration settings object of the given type.
		/// </summary>
		T GetConfigurable<T> () where T : class, IConfigurable;

		/// <summary>
		/// Returns a configuration settings object of the given type(Type).
		/// </summary>
		IConfigurable GetConfigurable (Type configurationType);
	}
}
namespace MideRel.Configuration.Interfaces {
	using System;
	public interface IConfigurableApplier {
		void ApplyConfiguration (IConfigurable configurable);
	}
	public interface IConfigurationManager {
		/// <summary>
		/// Returns a configuration of the given type.
		/// </summary>
		T GetConfiguration<T> () where T : class, IConfigurable;

		/// <summary>
		/// Returns a configuration of the given type(Type).
		/// </summary>
		object GetConfiguration (Type configurationType);
	}
}
namespace MideRel.Coroutines.Interfaces {
	public interface IJellyYieldInstruction {
		bool MoveNext ();
	}
}
namespace MideRel.DownloadableContent.Interfaces {
	using MideRel.DownloadableContent.Data;
	using MideRel.DownloadableContent.EventArguments;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	public interface IBundleDownloader {
		event Action<DownloadProgressEventArgs> DownloadProgressEvent;
		IEnumerator DownloadBundle (string bundleFullUrl, int version, uint crc, float timeout, Action<BundleDownloaderResult> callback);
	}
	public interface IDlcManager {
		/// <summary>
		/// Raised when progress of one of the downloads changes
		/// </summary>
		event Action<DownloadProgressEventArgs> ProgressUpdatedEvent;
		/// <summary>
		/// Raised if a bundle was downloaded and after it was loaded.
		/// Listeners get the relevant request id.
		/// </summary>
		event Action<BundleDownloadedEventArgs> BundleDownloadedEvent;

		float RequestTimeoutSecs {
			get;
			set;
		}

		float MaxRetryCount {
			get;
			set;
		}

		bool IsBundleCached (BundleDownloadParams bundleData);

		/// <summary>
		/// Invoke a bundle download request with the given bundle data and wait for the response
		/// To monitor download progress, subscribe to ProgressUpdate event.
		/// </summary>
		/// <param name='downloadParams'>
		/// Parsed bundle data received from the bundle wrapper
		/// </param>
		/// <param name='callback'>
		/// A lambda method to be executed with the bundle object retrieved form the request
		/// </param>
		int GetBundlePackage<T> (BundleDownloadParams downloadParams, Action<T> callback, bool isPriorityQueue = false) where T : AbstractBundlePackage;

		int GetBundlePackage (BundleDownloadParams downloadParams, Action<BundlePackage> callback, bool isPriorityQueue = false);

		IList<int> DownloadBundlesOfType<T> (IEnumerable<BundleDownloadParams> downloadRequests) where T : AbstractBundlePackage;

		float GetProgressByRequestId (int requestId);

		void Dispose ();
	}
	public interface IDlcUrlBuilder {
		string BuildUrl (string serverUrl, string bundleName, int bundleVersion);
	}
}
namespace MideRel.Facebook {
	using global::Facebook.Unity;
	using MideRel.Facebook.DataTypes.Permissions;
	using MideRel.Facebook.DataTypes.Requests;
	using MideRel.Facebook.DataTypes.SdkCallResults;
	using System;
	using System.Collections.Generic;
	public interface IFacebookManager {
		event Action<bool> UnityVisibilityChanged;

		void Login (AccessToken accessToken, Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback);

		void Login (FacebookRequestedPermission[] permissions, Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback);

		void RevokeLogin (Action<bool> callback);

		void LogOut (Action successCallback, Action<FacebookSdkCallFailReason, string> failedCallback);

		void Initialize (Action<FacebookSdkInitializedResult> initializedCallback, Action<FacebookSdkCallFailReason> initializeFailedCallback, string appId, bool cookie = true, bool logging = true, bool status = true, bool xfbml = true, bool frictionlessRequests = true, string authResponse = null, string jsSdkLocale = "en_US", IFacebookSdkMediator sdkMediator = null);

		void ApiCall (string query, HttpMethod httpMethod, Action<FacebookSdkApiCallResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback, IDictionary<string, string> formData = null);

		void PostToWall (FacebookPostToWallRequest request, Action<FacebookSdkShareCallResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFaildCallback);

		void PostOpenGraph (FacebookPostOpenGraphRequest request, Action<FacebookSdkApiCallResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback);

		void SendAppInvite (FacebookAppInviteRequest request, Action<FacebookSdkAppRequestResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback);

		void SendOGActionInvite (FacebookOGActionInviteRequest request, Action<FacebookSdkAppRequestResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback);

		void LogAppEvent (string eventName, float? value, Dictionary<string, object> parameters, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback);

		void LogPurchaseEvent (float value, string currency, Dictionary<string, object> parameters = null, Action<FacebookSdkCallFailReason, string> failedCallback = null);

		FacebookSdkLoginResult GetLoginResultForCurrentState ();

		IFacebookWebInterface Web {
			get;
		}

		bool IsInitialized {
			get;
		}

		bool IsLoggedIn {
			get;
		}
	}
	public interface IFacebookSdkMediator {
		event Action<bool> UnityVisibilityChanged;

		void IsAccessTokenSynchronized (AccessToken accessToken, Action<string[], bool> accessTokenSyncCallback);

		void LoginWithReadPermissions (FacebookRequestedPermission[] readPermissions, Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback);

		void LoginWithPublishPermissions (FacebookRequestedPermission[] publishPermissions, Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback);

		void LogOut (Action successCallback, Action<FacebookSdkCallFailReason, string> failedCallback);

		void RevokeLogin (Action<bool> callback);

		void Initialize (string appId, Action<FacebookSdkInitializedResult> initializedCallback, Action<FacebookSdkCallFailReason> initializeFailedCallback, bool cookie = true, bool logging = true, bool status = true, bool xfbml = true, bool frictionlessRequests = true, string authResponse = null, string jsSdkLocale = "en_US");

		void ApiCall (string query, HttpMethod httpMethod, Action<FacebookSdkApiCallResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback, IDictionary<string, string> formData = null);

		void PostToWall (FacebookPostToWallRequest request, Action<FacebookSdkShareCallResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFaildCallback);

		void SendAppInvite (FacebookAppInviteRequest request, Action<FacebookSdkAppRequestResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback);

		void SendOGActionInvite (FacebookOGActionInviteRequest request, Action<FacebookSdkAppRequestResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback);

		void LogAppEvent (string eventName, float? value, Dictionary<string, object> parameters, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback);

		void LogPurchaseEvent (float value, string currency, Dictionary<string, object> parameters = null, Action<FacebookSdkCallFailReason, string> failedCallback = null);

		void CanvasPay (string productId, int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, Action<FacebookSdkPayApiCallResult> resultCallback = null, Action<FacebookSdkCallFailReason, string> failCallback = null);

		bool IsInLoginProcess {
			get;
		}

		bool IsSdkInitialized {
			get;
		}

		bool IsLoggedIn {
			get;
		}

		AccessToken CurrentAccessToken {
			get;
		}
	}
	public interface IFacebookWebInterface {
		void Pay (string productId, int quantity = 1, string requestId = null, int? quantityMin = null, int? quantityMax = null, string pricepointId = null, string testCurrency = null, Action<FacebookSdkPayApiCallResult> resultCallback = null, Action<FacebookSdkCallFailReason, string> failCallback = null);
	}
}
namespace MideRel.Facebook.DataTypes.Permissions {
	using System;
	using System.Collections.Generic;
	public enum FacebookPermissionAction {
		Read,
		Publish
	}
	public enum FacebookPermissionName {
		Invalid,
		public_profile,
		email,
		contact_email,
		user_friends,
		user_hometown,
		user_about_me,
		user_birthday,
		user_education_history,
		user_events,
		user_games_activity,
		user_likes,
		user_location,
		user_managed_groups,
		user_photos,
		user_posts,
		user_relationships,
		user_relationship_details,
		user_religion_politics,
		user_tagged_places,
		user_videos,
		user_website,
		user_work_history,
		read_custom_friendlists,
		read_insights,
		read_audience_network_insights,
		read_mailbox,
		read_page_mailboxes,
		read_stream,
		manage_notifications,
		manage_pages,
		rsvp_event,
		pages_show_list,
		pages_manage_cta,
		pages_manage_instant_articles,
		pages_messaging,
		pages_messaging_phone_number,
		ads_read,
		ads_management,
		publish_pages,
		publish_actions
	}
	public enum FacebookPermissionPriority {
		Critical,
		Optional
	}
	public enum FacebookPermissionStatus {
		granted,
		declined
	}
}
namespace MideRel.Facebook.DataTypes.SdkCallResults {
	using System;
	public enum FacebookSdkCallFailReason {
		None,
		QueryIsEmpty,
		RequestIsEmpty,
		SdkIsNotInitialized,
		ApiCallException,
		AlreadyInProcessOfLogin,
		AlreadyInProcessOfInit,
		FailToPurchaseItem,
		UserCanceledPurchase,
		LoginCanceled,
		LoginResultIsInvalid,
		ErrorParsingFacebookResponse,
		ResponseIsInvalid,
		CriticalPermissionNotGranted,
		AccessTokenIsEmpty
	}
}
namespace MideRel.Ioc {
	using System;
	public interface IIocContainer {
		/// <summary>
		/// Registers automatic injection for the specificed source type.
		/// if concrete type is not specified, it will automatically try to register the specified type
		/// (as concrete) as well.
		/// </summary>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		/// <typeparam name="TConcrete">The 2nd type parameter.</typeparam>
		void Register<T, TConcrete> () where TConcrete : class, T;

		void Register (Type sourceType, Type concreteType);

		/// <summary>
		/// Registers injection of an already created instance.
		/// </summary>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		/// <typeparam name="TConcrete">The 2nd type parameter.</typeparam>
		/// <param name="concreteInstance">Concrete instance.</param>
		void Register<T, TConcrete> (TConcrete concreteInstance) where TConcrete : class, T;

		T Get<T> ();

		void RegisterPropertyInjector (IPropertyInjector injector);
	}
	public interface IPropertyInjector {
		void Inject (object injectionTarget);
	}
}
namespace MideRel.Logs {
	using System;
	using System.Runtime.InteropServices;
	public interface ILoggable {
		IJellyLogger InternalLogger {
			get;
			set;
		}
	}
	public interface IJellyLogger {
		event Action<LogLevelType, string> ReceivedLog;

		string LogPrefix {
			get;
			set;
		}

		bool IsEnabled {
			get;
			set;
		}

		LogLevelType MinLogLevel {
			get;
			set;
		}

		void Log (string message, [Optional, DefaultParameterValue (LogLevelType.Log)]LogLevelType logLevel, params object [] parameters);
	}
	public enum LogLevelType {
		Trace,
		Log,
		Warn,
		Error,
		Exception
	}
}
namespace MideRel.PushNotifications.Concrete {
	public static class PushNotificationsConsts {
		public const string PUSH_NOTIFICATION_PAYLOAD_KEY = "notificationData";
	}
}
namespace MideRel.PushNotifications.Interfaces {
	using MideRel.PushNotifications.Events;
	using System;
	using System.Collections.Generic;
	public interface IPushNotificationsService {
		/// <summary>
		/// If true local notifications will be send (if registered on)
		/// </summary>
		bool IsLocalEnabled {
			get;
			set;
		}

		/// <summary>
		/// If true remote notifications will be sent (if registered on)
		/// </summary>
		bool IsRemoteEnabled {
			get;
			set;
		}

		string DeviceToken {
			get;
		}

		bool IsInitialized {
			get;
		}

		/// <summary>
		/// Initializes the plugin with settings, must be called in the beginning
		/// Input callback is triggered when the service is ready to trigger push notification
		/// Timeout cause the process to go silently
		/// </summary>
		/// <param name='callback'>
		/// Callback.
		/// </param>
		void Initialize (Action<InitializePushEventArgs> callback, float timeOutSecs = 5F);

		/// <summary>
		/// Schedules the local notification.
		/// </summary>
		void ScheduleLocalNotification (string title, string message, DateTime when, string notificationPayload = null);

		void ScheduleLocalNotification (string title, string message, TimeSpan fromNow, string notificationPayload = null);

		void ClearAllNotifications ();

		void ClearLocalNotifications ();

		void ClearRemoteNotifications ();
	}
}
namespace MideRel.PushNotifications.Types {
	public enum PushNotificationType {
		Local,
		Remote
	}
}
namespace MideRel.ServerComms.GameServerComms {
	using System;
	using System.Collections;
	public enum ResponseStatusType {
		Pending,
		Ok,
		Timeout,
		Fail
	}
}
namespace MideRel.ServerComms.Interfaces {
	using MideRel.ServerComms.EventArguments;
	using MideRel.ServerComms.GameServerComms;
	using MideRel.ServerComms.MetaData;
	using System;
	using System.Collections.Generic;
	public interface IRequestResponseBus {
		string Text {
			get;
		}
		string Error {
			get;
		}
		bool IsDone {
			get;
		}
		void Dispose ();
	}
	public interface IRequestsMarshal : IServerRequestCallbacks {
		void SendRequest (IServerRequest gameServerRequest, Action<IServerRequest> callback);
	}
	public interface IServerCommunicator : IServerMessaging, IServerRequestCallbacks {
		RequestParameters DefaultRequestParameters {
			get;
			set;
		}
		CommunicatorSettings Settings {
			get;
			set;
		}
		int SendRequest<TRequest,TResponse> (string endPoint, TRequest request, Action<Response<TResponse>> callback = null, RequestParameters requestParameters = null, params string [] urlParameters) where TRequest : class where TResponse : class;
	}
	public interface IServerMessaging {
		void Register<TResponse> (Action<Response<TResponse>> listenerMethod);
		void Unregister<TResponse> (Action<Response<TResponse>> listenerMethod);
		void Raise<TResponse> (Response<TResponse> response);
	}
	public interface IServerRequest : IServerRequestCallbacks {
		int RequestId {
			get;
		}

		void StartRequest ();

		bool IsDone ();

		ServerResponse GetResponse ();
	}
	public interface IServerRequestCallbacks {
		event Action<ServerRequestEventArgs> OnSendRequest;

		event Action<ServerResponse> OnReceivedResponse;

		event Action<ServerResponse> OnRetry;

		event Action<ServerResponse> OnError;
	}
}
namespace MideRel.SocialGameServices {
	using UnityEngine.SocialPlatforms;
	public interface ISocialGamePlatform {
		SocialGameServicesSettings Settings {
			get;
			set;
		}
		void TryToAuthenticate (System.Action<bool> callback);
		void ShowLeaderboardUI ();
		void ShowAchievementsUI ();
		void ReportScore (float score, string boardId, System.Action<bool> callback);
		void ReportProgress (string achievementId, float progress, System.Action<bool> callback);
	}
	public interface ISocialGameServicesManager : ISocialGamePlatform {
		ISocialPlatform Active {
			get;
		}
	}
}
namespace MideRel.Utils {
	public enum TargetPlatformType {
		Editor,
		Android,
		Amazon,
		iOS,
		Facebook,
		WindowsPhone8,
		Metro
	}
}
namespace MideRel.VideoReward {
	public enum RewardVideoResultType {
		VideoRewarded,
		VideoNotRewarded,
		VideoPlayError
	}
}
namespace MideRel.VideoReward.Adapters {
	using MideRel.VideoReward;
	using System;
	public interface IVideoRewardAdapter {
		event Action<bool> VideoAvailabilityChanged;

		bool IsEnabled {
			get;
		}

		bool IsVideoAvailable {
			get;
		}

		bool IsCurrentlyPlayingVideo {
			get;
		}

		void PlayVideo (Action<RewardVideoResultType> onVideoEnded);

		void Enable ();

		void Disable ();
	}
}
namespace LitJson {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Reflection;
	using UnityEngine;
	internal enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value,
	}
	internal delegate void ExporterFunc (object obj, JsonWriter writer);
	public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
	internal delegate object ImporterFunc (object input);
	public delegate TValue ImporterFunc<TJson,TValue> (TJson input);
	internal struct PropertyMetadata
	{
		public MemberInfo Info;
		public bool IsField;
		public Type Type;
	}
	public delegate IJsonWrapper WrapperFactory ();
}
