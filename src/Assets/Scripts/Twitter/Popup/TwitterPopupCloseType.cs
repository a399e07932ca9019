/*
 * The two values that the share popup's DisplayPopup promise can resolve with.
 */
namespace BoardKings.Twitter.Popup
{
    public enum TwitterPopupCloseType
    {
        Dismiss,
        Tweet
    }
}
