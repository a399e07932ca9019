/*
 * Prize states; Unspecified equals Unqualified, both 0 and so the default.
 */
namespace BoardKings.StickerSystem
{
    public enum StickerPrizeStateType
    {
        Unqualified,
        Pending,
        Claimed,
        Disabled,
        Unspecified = Unqualified
    }
}
