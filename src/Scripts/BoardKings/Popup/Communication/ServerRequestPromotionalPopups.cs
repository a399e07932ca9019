/*
 * Promotional popups server request with an optional, nullable end-tutorial flag.
 */
using BoardKings.Game.Communication;
namespace BoardKings.GUI.Popup.Communication
{
    public class ServerRequestPromotionalPopups : BaseServerRequest
    {
        public bool? EndTutorial { get; set; }
    }
}
