/*
 * Drives the vending machine panel's visibility, music and back-button handling from gatcha
 * signals. The shown and box-animation-finished signals show the panel and register a back handler
 * that hides the gatcha. The hidden and box-animation-started signals hide the panel and
 * unregister that handler. Before the gatcha shows, the engage button is pushed into an invisible
 * state, which is popped once the gatcha is hidden. The view's back-to-board click dispatches
 * HideGatchaSignal.
 */
using BoardKings.Back;
using BoardKings.EngageButton;
using BoardKings.Gatcha;
using BoardKings.Gatcha.Signals;
using BoardKings.MiniGames.EngageButton;
using BoardKings.Music;
using BoardKings.Music.Signals;
using BoardKings.Utils.StrangeIOC;

namespace BoardKings.GUI.GatchaPanel
{
    public class VendingMachinePanelMediator : BaseMediator<VendingMachinePanelView>
    {
        [Inject]
        public IEngageButtonService EngageButtonService { get; private set; }
        [Inject]
        public IBackManager BackManager { get; private set; }
        [Inject]
        public ChangeMusicSignal ChangeMusicSignal { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();
            AddListener(MediatedView.GoBackToBoardClicked, OnGoBackToBoard);
            AddListener<ShowGatchaSignal, OpenVendingMachineSourceType>(OnGatchaWillShow);
            AddListener<GatchaShownSignal>(OnGatchaShown);
            AddListener<GatchaHiddenSignal>(OnGatchaHidden);
            AddListener<OpenBoxAnimationStartedSignal>(OnOpenBoxAnimationStarted);
            AddListener<OpenBoxAnimationFinishedSignal>(OnOpenBoxAnimationFinished);
        }

        private void OnOpenBoxAnimationStarted()
        {
            SetViewState(false);
        }
        
        private void OnOpenBoxAnimationFinished()
        {
            SetViewState(true);
        }

        private void OnGatchaShown()
        {
            ChangeMusicSignal.Dispatch(MusicType.Gatcha);
            SetViewState(true);
        }

        private void OnGatchaWillShow(OpenVendingMachineSourceType openVendingMachineSourceType)
        {
            var engageButtonHiddenState = new InvisibleEngageButtonState();
            // The same state instance is pushed here and popped below, so the pop matches this
            // push.
            EngageButtonService.EngageButtonPushStateSignal.Dispatch(engageButtonHiddenState);

            // AddOnce, so each show pops the hidden state a single time on the next hide.
            GetSignal<GatchaHiddenSignal>().AddOnce(() => EngageButtonService.EngageButtonPopStateSignal.Dispatch(engageButtonHiddenState));
        }

        private void OnGoBackToBoard()
        {
            GetSignal<HideGatchaSignal>().Dispatch();
        }

        private void OnGatchaHidden()
        {
            ChangeMusicSignal.Dispatch(MusicType.Local);
            // Hiding also restores local music and, through SetViewState, drops the back handler.
            SetViewState(false);
        }

        private void SetViewState(bool state)
        {
            if (state)
            {
                // Pressing back while the panel is shown hides the gatcha, the same as the
                // back-to-board button.
                BackManager.RegisterBack(MediatedView, () => GetSignal<HideGatchaSignal>().Dispatch(), true);
            }
            else
            {
                BackManager.UnregisterBack(MediatedView);
            }

            MediatedView.ShowHidePanel(state);
        }
    }
}
