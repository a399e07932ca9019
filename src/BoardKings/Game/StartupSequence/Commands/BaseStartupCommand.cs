/*
 * Base for startup commands that lets the admin model force a chosen command to fail. The sealed
 * Execute asks the admin model whether this concrete type should fail and passes the answer to
 * InternalExecute. Afterwards it clears the forced failure, so the forced failure happens only
 * once. Helpers fill in and send preload analytics events.
 */
using System;
using BoardKings.Admin;
using BoardKings.Analytics;
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.FeatureFlags;
using BoardKings.Game.Session;
using BoardKings.Game.StartupSequence.Context;
using MideRel.Configuration.Interfaces;
using MideRel.Logs;
using strange.extensions.command.impl;

namespace BoardKings.Game.StartupSequence.Commands
{
	public abstract class BaseStartupCommand : Command
	{
		protected const string FORCE_FAIL_MESSAGE = "Failed startup command manually";

		private const string WILL_FAIL_FORMAT = "Will fail {0}";

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		[Inject]
		public LoginContext LoginContext { get; private set; }

		[Inject]
		public IConfigurationManager ConfigurationManager { get; private set; }

		[Inject]
		public ISessionModel SessionModel { get; private set; }

		[Inject]
		public IAdminModel AdminModel { get; private set; }

		[Inject]
		public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

		public sealed override void Execute()
		{
			// With the NoAdmin flag set, the admin model is never consulted and the command runs
			// normally.
			bool flag = !FeatureFlagsModel.NoAdmin && AdminModel.ShouldStartaupCommandFail(GetType());
			if (flag)
			{
				JellyLogger.Log(string.Format("Will fail {0}", GetType().Name), LogLevelType.Warn);
			}
			InternalExecute(flag);
			// Clearing happens only after InternalExecute returns; if it throws, the failure stays
			// set.
			if (flag)
			{
				AdminModel.ClearStartupFailure();
			}
		}

		protected void ReportPreloadingAnalyticsEvent(BaseBKPreloadAnalyticsEvent preloadAnalyticsEvent)
		{
			BKAnalyticsManager.SendPreloadingEvent(preloadAnalyticsEvent);
		}

		/// <summary>
		/// A null exception gives a null error message.
		/// </summary>
		protected void PopulateErrorProperties(BaseBKPreloadAnalyticsEvent preloadAnalyticsEvent, ClientReportableEventType clientEventType, Exception errorException, int subErrorCode = 0)
		{
			string errorMessage = errorException?.Message;
			PopulateErrorProperties(preloadAnalyticsEvent, clientEventType, errorMessage, subErrorCode);
		}

		protected void PopulateErrorProperties(BaseBKPreloadAnalyticsEvent preloadAnalyticsEvent, ClientReportableEventType clientEventType, string errorMessage, int subErrorCode = 0)
		{
			// The code combines the event type with subErrorCode (default 0) and is stored as
			// text.
			preloadAnalyticsEvent.ErrorCode = ErrorCodeUtils.GetClientErrorCode(clientEventType, subErrorCode).ToString();
			preloadAnalyticsEvent.ErrorMessage = errorMessage;
		}

		/// <summary>
		/// forceFail is true when the admin model chose this type; FORCE_FAIL_MESSAGE serves as the
		/// message for that path.
		/// </summary>
		protected abstract void InternalExecute(bool forceFail);
	}
}
