/*
 * Holds analytics settings as plain get/set properties behind IConfigurable. It groups an enable
 * flag, a Mixpanel token, a mock switch, error-report filtering and anonymous tracking details.
 * Nothing here validates or defaults values, so reference properties stay null until they are set.
 */
using MideRel.Configuration.Interfaces;

namespace BoardKings.Analytics
{
    public class BKAnalyticsConfiguration : IConfigurable
    {   
        public bool IsEnabled
        { 
            get;
            set;
        }

        public string MixPanelAppToken
        { 
            get;
            set;
        }

        public bool Mock
        {
            get;
            set;
        }

        public bool DisableErrorReports
        {
            get;
            set;
        }

        public int[] ExcludedErrorCodes
        {
            get;
            set;
        }

        public string AnonymousTrackingUrl
        {
            get;
            set;
        }

        public string AnonymousTrackingToken
        {
            get;
            set;
        }

        public string AnonymousTrackingGameId
        {
            get;
            set;
        }
    }
}
