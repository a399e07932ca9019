/*
 * Decides whether a server response counts as successful and handles the side effects of a
 * failure. ValidateResponse sorts a response into missing, transport-failed, server-disputed or
 * OK, and builds an error message for the first three. It logs that message and sends it to
 * analytics through ReportCommunicationError and SendAnalyticsError, then updates the connectivity
 * service. For failures it shows a popup chosen by maintenance mode and the recovery type. The
 * validation type only changes the returned result, not whether errors are logged and reported.
 */
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Logs;
using BoardKings.Game.Signals;
using BoardKings.Game.Communication.Server;
using BoardKings.Analytics.Signals;
using BoardKings.Analytics.Events;
using MideRel.ServerComms.GameServerComms;
using MideRel.Logs;
using Debug = UnityEngine.Debug;
using strange.extensions.signal.impl;

namespace BoardKings.Game.Communication
{
	public class ResponseHandlingService : IResponseHandlingService
	{
		public ResponseHandlingService ()
		{
		}

		#region Constants

		private const string CRITICAL_ERROR_FORMAT = "Communication error {0} {1}";
		private const string MISSING_RESPONSE_ERROR = "Missing a response object for event {0}";
		private const string STATUS_ERROR_FORMAT = "Status {0} for response {1} : {2}";
		private const string SERVER_DISPUTE_FORMAT = "Server disputed: {0} status: {1} error: {2}";

		#endregion

		#region Properties

        [Inject]
        public IBKLoggingService LoggingService { get; private set; }

        [Inject]
        public IConnectivityService ConnectivityService { get; set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public ReconnectSignal ReconnectSignal { get; set; }

        [Inject]
		public ReportAnalyticsErrorSignal ReportAnalyticsErrorSignal { get; private set; }

		#endregion

		#region IResponseHandlingService implementation

		public bool ValidateResponse<T>(
			Response<T> response,
			string endpoint,
			ResponseValidationType validateServerResponse = ResponseValidationType.All,
			FailedResponseRecoveryType recoveryType = FailedResponseRecoveryType.FullStateOrReconnect)
            where T : BaseServerResponse
		{
			bool successful = false;
			bool timedOut = false;
			bool isMaintenanceMode = false;

			string error = string.Empty;
			// None turns every failure into success. All fails on both transport and server-result
			// problems. Any other value fails on transport problems only and accepts server
			// disputes.
			bool shouldReportErrors = validateServerResponse != ResponseValidationType.None;
			bool shouldValidateServerResponse = validateServerResponse == ResponseValidationType.All;

			if (response == null || response.ServerResponse == null)
			{
				if (!shouldReportErrors)
				{
					successful = true;
				}

				error = string.Format(MISSING_RESPONSE_ERROR, endpoint);
			}
			else if (response.ServerResponse.ResponseStatus != ResponseStatusType.Ok)
			{
				if (!shouldReportErrors)
				{
					successful = true;
				}

				error = string.Format(STATUS_ERROR_FORMAT, response.ServerResponse.ResponseStatus, endpoint, response.ServerResponse.ErrorMessage);
				// Only a Timeout status marks the failure as timed out. That choice later picks
				// the connectivity popup and skips the connectivity reset.
				timedOut = (response.ServerResponse.ResponseStatus == ResponseStatusType.Timeout);
			}
			else if (response.ResponseData.Result != ServerResponseStatusType.OK)
			{
				isMaintenanceMode = (response.ResponseData.Result == ServerResponseStatusType.MaintenanceMode);

				error = string.Format(SERVER_DISPUTE_FORMAT, endpoint, response.ResponseData.Result, response.ResponseData.Message);

				// A SessionExpired result asks for a reconnect whatever the validation type,
				// before the success decision is made.
				if (response.ResponseData.Result == ServerResponseStatusType.SessionExpired)
				{
					ReconnectSignal.Dispatch();
				}

				if (!shouldValidateServerResponse)
				{
					successful = true;
				}
			}
			else
			{
				successful = true;
			}

			if (!string.IsNullOrEmpty(error))
			{
				ReportCommunicationError(error, response, endpoint);
			}

			// Every outcome except a timeout, including a missing response, resets the retry count
			// to zero and reports a successful connection.
			if (!timedOut)
			{
				ConnectivityService.ConnectionRetryCount = 0;

				ConnectivityService.SuccessfulConnectionResponse();
			}

			if (!successful)
			{
                var errorCode = ErrorCodeUtils.GetServerResponseErrorCode(endpoint, response);

				// Maintenance mode takes precedence over the recovery type. Otherwise
				// FullStateOrReconnect shows ConnectivityError after a timeout and SomethingWrong
				// for other failures, Reconnect always shows SomethingWrong, and None shows
				// nothing. Every popup shown here is Critical.
				if (isMaintenanceMode)
				{
					ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.MaintenanceMode, errorCode, PopupPriorityType.Critical));
				}
				else
				{
					switch (recoveryType)
					{
						case FailedResponseRecoveryType.FullStateOrReconnect:
							{
								ShowPopupSignal.Dispatch(new ShowPopupData(timedOut ? PopupType.ConnectivityError : PopupType.SomethingWrong, errorCode, PopupPriorityType.Critical));
							}
							break;

						case FailedResponseRecoveryType.Reconnect:
							{
								ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.SomethingWrong, errorCode, PopupPriorityType.Critical));
							}
							break;

						case FailedResponseRecoveryType.None:
							break;
					}
				}
			}

			return successful;
		}

		private void ReportCommunicationError<T>(string errorMessage, Response<T> response, string endpoint) where T : BaseServerResponse
		{
			// A missing response or missing ServerResponse is reported with code -1 instead of
			// asking ErrorCodeUtils.
			var serverErrorCode = response == null || response.ServerResponse == null
				? -1
				: ErrorCodeUtils.GetServerResponseErrorCode(endpoint, response);

			LoggingService.Log(errorMessage, LogLevelType.Error);
			SendAnalyticsError(errorMessage, serverErrorCode, endpoint);
		}

		private void SendAnalyticsError(string errorMessage, int errorCode, string endpoint)
		{
			// Endpoints absent from ClientEndpointCodes.Map are reported with the default
			// ServerActionType value.
			ServerActionType endpointAsString = default(ServerActionType);
			if (ClientEndpointCodes.Map.ContainsKey(endpoint))
			{
				endpointAsString = ClientEndpointCodes.Map[endpoint];
			}

			var analyticsEvent = new BKAnalyticsEventServerError(errorMessage, errorCode, endpointAsString);
			ReportAnalyticsErrorSignal.Dispatch(analyticsEvent);
		}

		#endregion
	}
}
