/*
 * Tournament theme actions; the only member is pinned to 1, so a default of 0 matches no named
 * member.
 */
namespace BoardKings.Tournament.Communication.Attributes
{
    public enum ThemeActionType
    {
        AddThemeToInventoryAndPopup = 1
    }
}
