/*
 * Server response holding an array of promotional popup data and one navigation button offer.
 */
using BoardKings.Game.Communication;
using BoardKings.Promotion;
using BoardKings.Navigation;
namespace BoardKings.GUI.Popup.Communication
{
    public class ServerResponsePromotionalPopups : BaseServerResponse
    {
        public PromotionPopupData[] PromotionalPopups { get; set; }
        public NavigationOffer NavigationButtonOffer { get; set; }
    }
}
