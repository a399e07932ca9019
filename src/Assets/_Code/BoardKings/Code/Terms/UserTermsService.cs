/*
 * Obtains the player's terms-of-use decision as a promise. InitializeAndGetTermsDecision stores
 * the settings and a fresh promise; if the settings hold no terms text it first loads it from the
 * terms URL and stores it, then in either case listens once on EndGDPRSignal and dispatches a
 * critical GDPR popup. The decision arriving on that signal is recorded in CurrentTermsDecision
 * and resolves the promise.
 */
using MideRel.Extensions;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.LoginSettings;
using BoardKings.Services;
using BoardKings.TemporaryResources;
using RSG;
using strange.extensions.signal.impl;

namespace BoardKings.Terms
{
    public class UserTermsService : BaseTextLoadingService, IUserTermsService
    {
        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject]
        public EndGDPRSignal EndGDPRSignal{ get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        public TermsOfUseSettings TermsOfUseSettings { get; private set; }

        public TermsOfUseStatusType CurrentTermsDecision { get; private set; }

        /// <summary>
        /// Replaced on each InitializeAndGetTermsDecision call; OnGDPRDecision resolves whichever
        /// promise is current at that moment.
        /// </summary>
        private Promise<TermsOfUseStatusType> _termsDecisionPromise;

        private void ShowTermsOfUsePopup()
        {
            // Subscribed before the popup is dispatched, and with AddOnce, so the first decision
            // is caught and the listener is removed after it fires.
            EndGDPRSignal.AddOnce(OnGDPRDecision);
            ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.GDPR,null,PopupPriorityType.Critical));
        }

        public IPromise<TermsOfUseStatusType> InitializeAndGetTermsDecision(TermsOfUseSettings settings)
        {
            TermsOfUseSettings = settings;
            _termsDecisionPromise = new Promise<TermsOfUseStatusType>();
            if (TermsOfUseSettings.TermsText.IsNullOrEmpty())
            {
                // The popup opens only after the text has loaded and been written into the
                // settings.
                GetTextFromUrl(TermsOfUseSettings.TermsOfUseUrl).Then(loadedText =>
                {
                    HandleLoadedTerms(loadedText);
                });
            }
            else
            {
                ShowTermsOfUsePopup();
            }

            return _termsDecisionPromise;
        }

        private void HandleLoadedTerms(string loadedText)
        {
            // The loaded text is stored into the settings before the popup is shown.
            TermsOfUseSettings.UpdateTermsText(loadedText);
            ShowTermsOfUsePopup();
        }

        private void OnGDPRDecision(TermsOfUseStatusType termsStatusType)
        {
            // Recorded before resolving so callbacks on the promise already see the new
            // CurrentTermsDecision.
            CurrentTermsDecision = termsStatusType;
            _termsDecisionPromise.Resolve(termsStatusType);
        }

    }
}
