/*
 * Collect_Box analytics event for collecting a vending machine box. The base avatar-data event
 * receives the box type, personalization flag, theme, utility item and avatar data. This class
 * adds only the count passed as timesCollected, reported as Duplicates.
 */
using BoardKings.Economy;
using BoardKings.Gatcha;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventVendingMachineCollectBox : BaseBKAnalyticsAvatarData
    {
        #region Properties

        public int Duplicates { get; private set; }
        #endregion

        #region Constructor

        public BKAnalyticsEventVendingMachineCollectBox(GatchaBoxType gatchaBoxType, bool isPersonalized, string themeId, int timesCollected, PurchaseItemType itemUtilityType,
                                                        int itemUtilityAmount, BKAnalyticsAvatarData analyticsAvatarData) : 
            base("Collect_Box", gatchaBoxType, isPersonalized, themeId, itemUtilityType, itemUtilityAmount, analyticsAvatarData)
        {
            this.Duplicates = timesCollected;
        }
        #endregion
    }
}
