/*
 * Session analytics event named GDPR_Compliance_Open that carries the terms and conditions version
 * passed to it.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventGDPRComplianceOpen : BaseBKAnalyticsSessionEvent
    {
        public string TermsConditionsVersion;

        public BKAnalyticsEventGDPRComplianceOpen(string termVersion) : base("GDPR_Compliance_Open")
        {
            TermsConditionsVersion = termVersion;
        }
    }
}
