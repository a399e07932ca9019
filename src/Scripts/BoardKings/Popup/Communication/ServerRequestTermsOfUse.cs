/*
 * Server request carrying a terms-of-use version string and its status value.
 */
using BoardKings.Game.Communication;
using BoardKings.LoginSettings;
namespace BoardKings.GUI.Popup.Communication
{
    public class ServerRequestTermsOfUse : BaseServerRequest
    {
        public string TermsOfUseVersion { get; set; }
        public TermsOfUseStatusType Status { get; set; }
    }
}
