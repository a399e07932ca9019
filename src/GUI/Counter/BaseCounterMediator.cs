/*
 * Provides the shared behaviour for counter mediators. OnRegister subscribes to main-UI
 * visibility, the view's open and close requests, gatcha show and hide, and player moves, then
 * lets subclasses add their own listeners. OnRemove releases the subclass listeners first and the
 * base ones after. _isInteractible is false while the vending machine is shown or after a dice
 * throw lands on the gatcha building, and true again on hide or on any other landing. Open and
 * close requests announce CounterType through the panel signals, then call the OnOpen and OnClose
 * hooks.
 */
using System;
using BoardKings.Audio.SFX;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.Gatcha.Signals;
using BoardKings.Gatcha;
using BoardKings.Dice.Communication;
using BoardKings.Player.Signals;
using BoardKings.Building;

namespace BoardKings.GUI.Counter
{
    public abstract class BaseCounterMediator<T> : BaseMediator<T> where T : BaseCounterView
    {
        /// <summary>
        /// Only written here; subclasses decide how to use it.
        /// </summary>
        protected bool _isInteractible = true;

        [Inject]
        public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }
        [Inject]
        public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }
        [Inject]
        public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }
        [Inject]
        public OpenUIPanelSignal OpenUIPanelSignal { get; private set; }
        [Inject]
        public ISFXManager SFXManager { get; private set; }
        [Inject]
        public ShowGatchaSignal ShowGatchaSignal { get; private set; }
        [Inject]
        public HideGatchaSignal HideGatchaSignal { get; private set; }
        [Inject]
        public MovePlayerSignal MovePlayerSignal { get; private set; }

        protected virtual UIPanelType CounterType { get; set; }
        protected virtual TimeSpan TimeToShow { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();
            SetMainUIVisibilitySignal.AddListener(OnSetMainUIVisibility);
            MediatedView.OnOpenRequestedSignal.AddListener(OnOpenRequested);
            MediatedView.OnCloseRequestedSignal.AddListener(OnCloseRequested);
            ShowGatchaSignal.AddListener(OnOpenVendingMachine);
            HideGatchaSignal.AddListener(OnCloseVendingMachine);
            MovePlayerSignal.AddListener(OnPlayerMoveStart);
            // Subclass listeners are added after the base subscriptions are in place.
            AddCounterListeners();
        }

        public override void OnRemove()
        {
            // Subclass listeners are released before the base subscriptions.
            RemoveCounterListeners();
            SetMainUIVisibilitySignal.RemoveListener(OnSetMainUIVisibility);
            MediatedView.OnOpenRequestedSignal.RemoveListener(OnOpenRequested);
            MediatedView.OnCloseRequestedSignal.RemoveListener(OnCloseRequested);
            ShowGatchaSignal.RemoveListener(OnOpenVendingMachine);
            HideGatchaSignal.RemoveListener(OnCloseVendingMachine);
            MovePlayerSignal.RemoveListener(OnPlayerMoveStart);
            base.OnRemove();
        }

        private void OnOpenVendingMachine(OpenVendingMachineSourceType type)
        {
            _isInteractible = false;
        }

        private void OnCloseVendingMachine()
        {
            _isInteractible = true;
        }

        private void OnPlayerMoveStart(ServerResponseDiceThrow serverResponseDiceThrow, string actionToken, strange.extensions.promise.api.IPromise promise)
        {
            // A landing on the gatcha building turns interaction off; any other landing turns it
            // back on.
            if (serverResponseDiceThrow.LandedBuilding == BuildingType.Gatcha)
            {
                _isInteractible = false;
            } else
            {
                _isInteractible = true;
            }
        }


        /// <summary>
        /// Hides the counter and drops subclass listeners. OnRemove calls RemoveCounterListeners
        /// again later, so subclass removal must tolerate being called twice.
        /// </summary>
        protected virtual void OnEndedSuccessfully()
        {
            MediatedView.ShowHideCounter(false);
            RemoveCounterListeners();
        }

        protected virtual void InitializeView()
        {
            MediatedView.Initialize();
            MediatedView.ShowHideCounter(true);
        }

        protected virtual void OnOpenRequested()
        {
            UIPanelOpenedSignal.Dispatch(CounterType);
            OnOpen();
        }

        protected virtual void OnCloseRequested()
        {
            UIPanelClosedSignal.Dispatch(CounterType);
            OnClose();
        }

        protected virtual void OnSetMainUIVisibility(SetMainUIVisibilitySignalContext signalContext)
        {
            // A null context or a null ShowTopUI leaves the counter's visibility unchanged.
            if (signalContext?.ShowTopUI == null)
            {
                return;
            }

            MediatedView.ShowHideCounter(signalContext.ShowTopUI.Value);
        }

        protected virtual void AddCounterListeners()
        {
        }
        protected virtual void RemoveCounterListeners()
        {
        }

        protected virtual void OnOpen() { }
        protected virtual void OnClose() { }

        protected virtual void OnShowBarTimer(TimeSpan remainingTime)
        {
            MediatedView.UpdateTimerLabel(remainingTime);
            // The label is always updated. The timer object is shown only when the remaining time
            // is zero or more, so at exactly zero it shows with the ended text.
            if (remainingTime >= TimeSpan.Zero)
            {
                MediatedView.ShowTimer();
            }
        }

        protected virtual void OnTimerTicked()
        {
            // TimeToShow defaults to TimeSpan.Zero unless a subclass overrides it, in which case
            // the label reads as ended.
            MediatedView.UpdateTimerLabel(TimeToShow);
        }
    }
}
