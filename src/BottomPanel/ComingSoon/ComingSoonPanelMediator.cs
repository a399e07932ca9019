/*
 * Drives the bottom "coming soon" panel. When the view asks to open, the mediator announces the
 * panel as opened, decides which teaser to show and its unlock threshold, and then shows the view.
 * When the view asks to close, it announces the panel as closed and hides the view. Listeners on
 * the view's own signals last from register to remove. Back-button and back-panel handling is
 * attached only while the mediator is enabled. Both of those routes close through RequestClose,
 * which broadcasts a close for every bottom panel instead of hiding this view directly.
 */
using strange.extensions.mediation.impl;
using BoardKings.GUI.BottomPanel.Signals;
using BoardKings.GUI.Signals;
using BoardKings.Back;
using BoardKings.Utils.GUI;
using Utils.GUI;
using BoardKings.Services;
using BoardKings.Landmarks;
using BoardKings.Gatcha;
using BoardKings.Player;
using BoardKings.Types;

namespace BoardKings.GUI.BottomPanel.ComingSoon
{
	public class ComingSoonPanelMediator : Mediator
    {
        #region Injects
        [Inject]
        public ComingSoonPanelView MediatedView { get; private set; }

        [Inject]
        public ILandmarkService LandmarkService { get; private set; }
        [Inject]
        public IVendingMachineModel VendingMachineModel { get; private set; }
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }
        [Inject]
        public IBackManager BackManager { get; private set; }
        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }
        [Inject]
        public IBKEventService EventService { get; private set; }

        [Inject]
        public BackPanelViewClickSignal BackPanelViewClickSignal { get; private set; }

        [Inject]
        public BottomPanelViewCloseSignal BottomPanelViewCloseSignal { get; private set; }
        [Inject]
        public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }
        [Inject]
        public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }
        #endregion Injects

        #region Mediator
        public override void OnRegister()
        {
            MediatedView.OnOpenRequestedSignal.AddListener(OnOpenRequested);
            MediatedView.OnCloseRequestedSignal.AddListener(OnCloseRequested);
            base.OnRegister();
        }
        /// <summary>
        /// Removes the same two listeners that OnRegister added, so the view's signals hold no
        /// handlers once the mediator is gone.
        /// </summary>
        public override void OnRemove()
        {
            MediatedView.OnOpenRequestedSignal.RemoveListener(OnOpenRequested);
            MediatedView.OnCloseRequestedSignal.RemoveListener(OnCloseRequested);
            base.OnRemove();
        }

        public override void OnEnabled()
        {
            base.OnEnabled();

            BackPanelViewClickSignal.AddListener(OnBackPanelClicked);
            BackManager.RegisterBack(MediatedView, RequestClose, true);
        }

        /// <summary>
        /// Undoes exactly what OnEnabled sets up, so the back handler and back-panel listener exist
        /// only while the component is enabled.
        /// </summary>
        public void OnDisable()
        {
            BackManager.UnregisterBack(MediatedView);
            BackPanelViewClickSignal.RemoveListener(OnBackPanelClicked);
        }
        #endregion

        private void OnOpenRequested(ComingSoonPanelContext context)
        {
            // Open notifications go out before the view is configured and shown.
            NotifyPanelOpened();
            SetUpView(context);
            MediatedView.Show(context.Immediate);
        }

        private void NotifyPanelOpened()
        {
            UIPanelOpenedSignal.Dispatch(UIPanelType.ComingSoonBar);
            EventService.PublishEvent(BKEventType.ComingSoonBottomPanelOpened);
        }

        private void OnBackPanelClicked(UnityEngine.Vector2 unused)
        {
            RequestClose();
        }

        private void OnCloseRequested(bool immediate)
        {
            NotifyPanelClosed();
            MediatedView.Hide(immediate);
        }
        private void NotifyPanelClosed()
        {
            UIPanelClosedSignal.Dispatch(UIPanelType.ComingSoonBar);
        }

        private void SetUpView(ComingSoonPanelContext context)
        {
            // The unlock animation plays only for the Gatcha teaser and only once the score has
            // reached the threshold. For example, with BunniesToUnlockAmount 500 and Score 600 it
            // plays, while at Score 400 it does not.
            bool shouldPlayGatchaAnimation = context.ComingSoonType == ComingSoonType.Gatcha &&
                ShouldPlayGatchaUnlockedAnimation();
            // Any type other than Gatcha, including Landmarks, takes its threshold from the
            // landmark cap score.
            int unlockAt = context.ComingSoonType == ComingSoonType.Gatcha
                ? VendingMachineModel.BunniesToUnlockAmount
                : GetLandmarkUnlockScore();
            // Takes the reciprocal of the golden aspect ratio, so a ratio of 1.25 gives a scale of
            // 0.8.
            float scale = 1f / CanvasScreenManager.GoldenAspectRatio;
            
            MediatedView.SetUpComingSoon(context.ComingSoonType, unlockAt, scale, shouldPlayGatchaAnimation);
        }

        private int GetLandmarkUnlockScore()
        {
            // A missing next cap score is shown as 0 instead of failing on the nullable.
            if (!LandmarkService.NextLandmarksCapScore.HasValue)
            {
                return 0;
            }
            return LandmarkService.NextLandmarksCapScore.Value;
        }

        private bool ShouldPlayGatchaUnlockedAnimation()
        {
            return PlayerModel.Score >= VendingMachineModel.BunniesToUnlockAmount;
        }

        /// <summary>
        /// Closes through the shared bottom-panel close signal with BottomPanelViewType.All, so
        /// back and back-panel clicks close every bottom panel, not just this one.
        /// </summary>
        private void RequestClose()
        {
            BottomPanelViewCloseSignal.Dispatch(BottomPanelViewType.All, true);
        }
    }
}
