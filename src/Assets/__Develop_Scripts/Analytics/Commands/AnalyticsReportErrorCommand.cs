/*
 * Strange command that sends an injected error event unless configuration filters it out.
 * ShouldReport runs first. Reported errors go out as session events while the analytics manager is
 * in a session, and as anonymous events otherwise.
 */
using System.Linq;
using BoardKings.Analytics.Events;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using strange.extensions.command.impl;

namespace BoardKings.Analytics.Commands
{
    public class AnalyticsReportErrorCommand : Command
    {
        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public BKAnalyticsEventError ParamReportedErrorEvent { get; private set; }

        public override void Execute()
        {
            if(!ShouldReport(ParamReportedErrorEvent.ErrorId))
            {
                return;
            }

            if(!BKAnalyticsManager.IsInSession)
            {
                BKAnalyticsManager.SendAnonymousEvent(ParamReportedErrorEvent);
                return;
            }

            BKAnalyticsManager.SendSessionEvent(ParamReportedErrorEvent);
        }

        /// <summary>
        /// A disabled flag wins over everything, and a null or empty exclusion list reports every
        /// code. Otherwise error id 7 is dropped when the list holds 7 and sent when it does not.
        /// </summary>
        private bool ShouldReport(int errorCode)
        {
            BKAnalyticsConfiguration config = ConfigurationManager.GetConfiguration<BKAnalyticsConfiguration>();

            if(config.DisableErrorReports)
            {
                return false;
            }

            if(config.ExcludedErrorCodes.IsNullOrEmpty())
            {
                return true;
            }

            return !config.ExcludedErrorCodes.Contains(errorCode);
        }
    }
}
