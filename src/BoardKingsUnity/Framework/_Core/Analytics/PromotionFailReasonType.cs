namespace BoardKings.Analytics
{
    /// <summary>
    /// Why a promotion popup was not shown (reported with BKAnalyticsEventPromotionFail).
    /// </summary>
    public enum PromotionFailReasonType
    {
        TwitterBlock,
        TutorialBlock
    }
}
