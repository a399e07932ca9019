/*
 * Analytics values naming where a Facebook invite was opened from.
 */
namespace BoardKings.Analytics
{
    public enum FacebookInviteSourceType
    {
        Menu,
        Train,
        OutOfRolls,
        PanelFreeInvite,
        Main,
        PromotionPopup
    }
}
