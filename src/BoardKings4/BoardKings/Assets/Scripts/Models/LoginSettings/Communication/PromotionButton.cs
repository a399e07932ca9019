/*
 * One promotion popup button: its redirect and image URLs, its popup action and its offset.
 */
namespace BoardKings.LoginSettings
{
    public class PromotionButton
    {
        public string ButtonRedirectURL;

        public string ButtonImageURL { get; set; }

        public PromotionalPopupActionType PopupAction { get; set; }

        public Coordinates ButtonCoordinates { get; set; }
    }
}
