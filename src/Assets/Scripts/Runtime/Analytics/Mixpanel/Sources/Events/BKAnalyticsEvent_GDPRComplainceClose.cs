/*
 * Session event named GDPR_Compliance_Close that records the terms version and the action taken.
 * The action is Agree when the status is Agree and Close for every other status value.
 */
using BoardKings.LoginSettings;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventGDPRComplianceClose : BaseBKAnalyticsSessionEvent
    {
        public string GDPRActionTaken;
        public string TermsConditionsVersion;

        public BKAnalyticsEventGDPRComplianceClose(TermsOfUseStatusType termsOfUseStatusType, string termVersion)
            : base("GDPR_Compliance_Close")
        {
            GDPRActionTaken = termsOfUseStatusType == TermsOfUseStatusType.Agree ? "Agree" : "Close";
            TermsConditionsVersion = termVersion;
        }
    }
}
