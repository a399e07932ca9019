/*
 * Keeps the welcome-popup-seen flag in memory only, starting false. GameSettingsModel copies it
 * into and out of its saved snapshot, and that is how the flag persists.
 */
using MideRel.SaveManger;
using UnityEngine;

namespace BoardKings.GameSettings
{
    public class WelcomePopupManager : IWelcomePopupManager
    {
        #region Fields

        private bool _isSeenWelcomePopup;

        #endregion

        //==================================================================================================================
        #region Properties

        public bool IsSeenWelcomePopup
        {
            get => _isSeenWelcomePopup;
            set => _isSeenWelcomePopup = value;
        }
        #endregion
    }
}
