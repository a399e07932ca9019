/*
 * Asks the terms service for the player's terms-of-use decision, using the terms settings from the
 * login settings model. It then sends that decision and the term version to the game server. The
 * command is retained and released once the server call succeeds or either step fails.
 */
using System;
using BoardKings.GUI.Popup.Signals;
using BoardKings.LoginSettings;
using BoardKings.Terms;
using BoardKings.Game.Communication;
using strange.extensions.command.impl;


namespace BoardKings.Game.StartupSequence.Commands
{
    public class ValidateUserWithTermsAndConditionsCommand : BaseStartupCommand
    {
        [Inject]
        public ShowPopupSignal ShowPopupSignal
        {
            get; private set;
        }

        [Inject]
        public ILoginSettingsModel LoginSettingsModel
        {
            get; private set;
        }

        [Inject]
        public IUserTermsService UserTermsService
        {
            get; private set;
        }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService
        {
            get; private set;
        }

        protected override void InternalExecute(bool forceFail = false)
        {
            // A login response must exist before this command runs; without one it throws.
            if (LoginContext.LoginResponse == null)
            {
                throw new Exception("Cannot initialize terms of use before login occured. login response is required.");
            }

            if (LoginSettingsModel.LoginSettings.TermsOfUseSettings == null)
            {
                // Without terms settings there is nothing to decide, and the command ends
                // unretained.
                return;
            }

            UserTermsService.InitializeAndGetTermsDecision(LoginSettingsModel.LoginSettings.TermsOfUseSettings).Then(termsStatusType =>
                {
                    // The version is read from the service's own TermsOfUseSettings, not from the
                    // login settings.
                    GameServerMediatorService.SendPlayerTermsOfUseDecision(termsStatusType, UserTermsService.TermsOfUseSettings.TermVersion).Then(response =>
                    {
                        Release();
                        return;
                    }).Catch(exception => Release());
                    return;
                }).Catch(exception => Release());

            // Keeps the command alive until one of the Release calls above runs.
            Retain();
        }
    }
}
