/*
 * Mediates the dynamic transition popup. The popup type is copied from the view after injection,
 * so the base sees the type configured on the view. On register, the mediator scales the view to
 * the screen and routes acknowledgement to the base back handling. On each platformer timer tick,
 * it pushes the remaining time, clamped at zero and shown with days. OnRemove unsubscribes both
 * handlers before the base cleanup.
 */
using BoardKings.GUI.Popup;
using BoardKings.MissonQuest;
using System;
using Utils.GUI;

namespace BoardKings.GUI.TransitionPopup
{
    public class DynamicTransitionPopupMediator : BasePopupMediator
    {
        private PopupType _popupType;
   
        [Inject]
        public DynamicTransitionPopupView MediatedTransitionPopupView { get; private set; }

        [Inject]
        public IPlatformersService PlatformersService { get; private set; }

        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        protected override PopupType PopupType
        {
            get { return _popupType; }
        }

        protected override PopupView MediatedBasePopupView
        {
            get { return MediatedTransitionPopupView; }
        }

        private TimeSpan TimeToShow
        {
            get
            {
                TimeSpan timeTillEnd = PlatformersService.TimeToEnd;
                return timeTillEnd > TimeSpan.Zero ? timeTillEnd : TimeSpan.Zero;
            }
        }

        [PostConstruct]
        public void Init()
        {
            // Runs after injection and before OnRegister, so the PopupType override already
            // returns the view's configured type when the base registers.
            _popupType = MediatedTransitionPopupView.PopupType;
        }

        public override void OnRegister()
        {
            base.OnRegister();

            // Both acknowledge and close in the view raise this event, so either one goes through
            // the base back handling.
            MediatedTransitionPopupView.AcknowledgePressed += OnBackClicked;

            MediatedTransitionPopupView.AdjustUIToScreenSize(CanvasScreenManager);

            PlatformersService.PlatformersTimerTicked += OnTimerTicked;

        }

        public override void OnRemove()
        {
            MediatedTransitionPopupView.AcknowledgePressed -= OnBackClicked;

            PlatformersService.PlatformersTimerTicked -= OnTimerTicked;

            base.OnRemove();
        }

        private void OnTimerTicked()
        {
            // The clamped zero value makes the view show its ended text instead of a countdown.
            MediatedTransitionPopupView.UpdateTimerLabel(TimeToShow, true);
        }
    }
}
