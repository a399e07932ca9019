/*
 * Records whether the player has seen the welcome popup.
 */
namespace BoardKings.GameSettings
{
    public interface IWelcomePopupManager
    {
        bool IsSeenWelcomePopup { get; set; }
    }
}
