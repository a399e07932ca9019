/*
 * Startup step that seeds the login settings model with the current settings and pass-by bonuses
 * taken from LoginContext's login response.
 */
using BoardKings.LoginSettings;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class InitializeLoginSettingsModelCommand : BaseStartupCommand
    {
        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; set; }

        protected override void InternalExecute(bool forceFail)
        {
            InitializeLoginSettingsModel();
        }

        private void InitializeLoginSettingsModel()
        {
            LoginSettingsModel.Initialize(LoginContext.LoginResponse.CurrentSettings, LoginContext.LoginResponse.PassByBonuses);
        }
    }
}
