/*
 * Mediates the credits popup. The close button and the background both close it, and it shows the
 * player's public ID and the app version. All values are gathered into one PopupConfig during
 * initialization and applied to the view once. It derives from BasePopupMediator directly, so no
 * popup analytics are reported here.
 */
using BoardKings.GameSettings;
using BoardKings.Player;
using MideRel.Configuration.BuiltIn;
using MideRel.Configuration.Interfaces;

namespace BoardKings.GUI.Popup
{
    public class PopupCreditsMediator : BasePopupMediator
    {
        private const string CLOSE_BUTTON_NAME = "closeButton";
        private const string BACKGROUND_NAME = "background";
        private const string PLAYER_ID_NAME = "playerid";
        private const string APP_VERSION_NAME = "appversion";

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        [Inject]
        public IGameSettingsModel GameSettingsModel { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }


        [Inject]
        public PopupCreditsView MediatedPopupCreditsView { get; private set; }

        protected override PopupType PopupType
        {
            get
            {
                return PopupType.Credits;
            }
        }

        protected override PopupView MediatedBasePopupView
        {
            get
            {
                return MediatedPopupCreditsView;
            }
        }

        protected override void OnInitialize()
        {
            var popupConfig = new PopupConfig();
            popupConfig.SetClickToClose(CLOSE_BUTTON_NAME);
            popupConfig.SetClickToClose(BACKGROUND_NAME);
            // Both values are set before ApplyToPopup, since the config is applied only once.
            PopulatePlayerId(popupConfig);
            PopulateAppVersion(popupConfig);

            popupConfig.ApplyToPopup(MediatedPopupCreditsView);
        }

        private void PopulatePlayerId(PopupConfig popupConfig)
        {
            string playerId = PlayerModel.PublicPlayerId;
            // Placed in an input element through SetInputText, not as plain text.
            popupConfig.SetInputText(PLAYER_ID_NAME, playerId);
        }

        private void PopulateAppVersion(PopupConfig popupConfig)
        {
            // The version shown is BundleVersion from the BuildConfiguration held by the
            // configuration manager.
            var buildConfig = ConfigurationManager.GetConfiguration<BuildConfiguration>();
            string appVersion = buildConfig.BundleVersion;
            popupConfig.SetText(APP_VERSION_NAME, appVersion);
        }
    }
}
