/*
 * Opens links, and builds a support mail link filled with player, session and device details. The
 * body is written line by line, the subject and body are percent-encoded, and the whole mailto
 * link is handed to Application.OpenURL.
 */
using System;
using System.Text;
using BoardKings.Economy;
using BoardKings.Game.Configuration;
using BoardKings.Game.Session;
using BoardKings.Player;
using MideRel.Configuration.BuiltIn;
using MideRel.Configuration.Interfaces;
using UnityEngine;

namespace BoardKings.Utils
{
    public static class OpenURLUtil
    {
        private const string SUPPORT_MAIL_FORMAT = "mailto:{0}?subject={1}&body={2}";
        private const string SUPPORT_SUBJECT = "Support Request";

        public static void OpenURL(string url)
        {
            // Null or empty links are ignored rather than passed on to the platform.
            if (!string.IsNullOrEmpty(url))
            {
                Application.OpenURL(url);
            }
        }

        /// <summary>
        /// Opens a mail to the support address, with the player's details below the text for the player to write.
        /// </summary>
        public static void OpenSupportURL(IConfigurationManager configurationManager, IPlayerModel playerModel, IResourcesModel resourcesModel, ISessionModel sessionModel)
        {
            var body = new StringBuilder();
            body.AppendLine("In English, please describe your issue below:");
            // Three empty lines leave room for the player's own text above the divider.
            body.AppendLine();
            body.AppendLine();
            body.AppendLine();
            body.AppendLine("Please do not remove the text below this line");
            body.AppendLine("=============================================");
            body.AppendLine("UTC Time: " + DateTime.UtcNow);
            body.AppendLine("Game Version: " + configurationManager.GetConfiguration<BuildConfiguration>().BundleVersion);
            // A player without this login id gets a note in place of the id.
            body.AppendLine("FB ID: " + (playerModel.FacebookId ?? "Not connected to Facebook"));
            body.AppendLine("Game ID: " + playerModel.PublicPlayerId);
            body.AppendLine("Ingame Name: " + playerModel.Name);
            body.AppendLine("Session: " + sessionModel.SessionNumber);
            body.AppendLine("Device: " + SystemInfo.deviceModel);
            body.AppendLine("OS Version: " + SystemInfo.operatingSystem);
            body.AppendLine("Remaining Rolls: " + resourcesModel.Energy);

            string supportMail = configurationManager.GetConfiguration<SettingsPanelConfiguration>().SupportMail;
            // Mailto query values must be percent-encoded, or spaces, ampersands and line breaks
            // in the body would cut or corrupt the link. For example, the subject becomes
            // Support%20Request.
            OpenURL(string.Format(SUPPORT_MAIL_FORMAT, supportMail, Uri.EscapeDataString(SUPPORT_SUBJECT), Uri.EscapeDataString(body.ToString())));
        }
    }
}
