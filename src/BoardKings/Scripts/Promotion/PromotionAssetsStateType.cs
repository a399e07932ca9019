/*
 * Loading state of promotion assets: uninitialized, pending, then success or failure.
 */
namespace BoardKings.Promotion
{
    public enum PromotionAssetsStateType
    {
        Uninitialized,
        Pending,
        Success,
        Failiure
    }
}
