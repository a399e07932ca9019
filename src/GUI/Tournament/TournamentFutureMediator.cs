/*
 * Runs the future-tournament panel. When the view is enabled, it registers a back handler. If a
 * future tournament state exists, it also plays a popup sound and fills in the tournament name and
 * the active tournament's remaining time. When the view is disabled, the back handler is
 * unregistered. While the mediator is registered, timer updates from the campaign service keep the
 * countdown text current. A back press asks for the campaign panel's Future tab to be closed.
 */
using BoardKings.Audio.SFX;
using BoardKings.Back;
using BoardKings.Tournament;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;

namespace BoardKings.GUI.Tournament
{
    public class TournamentFutureMediator : BaseMediator<TournamentFutureView>
    {
        [Inject] public ITournamentCampaignService TournamentCampaignService { get; private set; }
        [Inject] public ISFXManager SFXManager { get; private set; }
        [Inject] public IBackManager BackManager { get; private set; }
        [Inject] public CloseUIPanelSignal CloseUIPanelSignal { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();

            MediatedView.OnViewEnabledSignal.AddListener(OnViewEnabled);
            MediatedView.OnViewDisabledSignal.AddListener(OnViewDisabled);

            // This is paired with the -= in OnRemove. Without that pairing, the service's event
            // would keep a delegate to this mediator and keep updating a removed view.
            TournamentCampaignService.ActiveTournamentTimerUpdated += UpdateActiveTournamentTimer;

            MediatedView.Initialize(TournamentCampaignService.TournamentVisualConfiguration);
        }

        public override void OnRemove()
        {
            base.OnRemove();

            MediatedView.OnViewEnabledSignal.RemoveListener(OnViewEnabled);
            MediatedView.OnViewDisabledSignal.RemoveListener(OnViewDisabled);

            TournamentCampaignService.ActiveTournamentTimerUpdated -= UpdateActiveTournamentTimer;
        }

        private void OnViewEnabled()
        {
            BackManager.RegisterBack(MediatedView, OnBackPressed, false);

            BoardKings.Tournament.Data.TournamentState tournamentState = TournamentCampaignService.FutureTournamentState;

            // With no future tournament, the back handler is still registered. The sound and the
            // view setup are skipped, so the view keeps whatever text it already held.
            if(tournamentState == null)
            {
                return;
            }

            SFXManager.Play("OpenPopup", false);
            MediatedView.SetUpView(TournamentCampaignService.ActiveTournamentService.TimeToEnd, tournamentState.TournamentName);
        }

        private void OnViewDisabled()
        {
            BackManager.UnregisterBack(MediatedView);
        }

        private void OnBackPressed()
        {
            CloseUIPanelSignal.Dispatch(UIPanelType.TournamentCampaignUI, TournamentCampaignViewType.Future);
        }

        private void UpdateActiveTournamentTimer()
        {
            MediatedView.SetEndEventTimer(TournamentCampaignService.ActiveTournamentService.TimeToEnd);
        }
    }
}
