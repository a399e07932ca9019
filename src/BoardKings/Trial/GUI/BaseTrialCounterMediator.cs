/*
 * Abstract mediator shared by trial counter widgets. Subclasses supply the view and its panel
 * type. The base turns the view's open and close requests into panel opened and closed dispatches
 * that carry that type, then calls the OnOpen or OnClose hook. It also follows main-UI visibility
 * changes to show or hide the counter. Subclasses overriding OnRegister or OnRemove must call
 * these base versions so the listeners are attached and detached.
 */
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.Utils.GUI;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.PlayerTrial
{
    public abstract class BaseTrialCounterMediator : Mediator
    {
        protected abstract BaseTrialCounterView MediatedCounterView { get; }

        [Inject]
        public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }

        [Inject]
        public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }

        [Inject]
        public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }

        protected abstract UIPanelType CounterType { get; }

        public override void OnRegister()
        {
            base.OnRegister();

            SetMainUIVisibilitySignal.AddListener(OnSetMainUIVisibility);

            MediatedCounterView.OnOpenRequestedSignal.AddListener(OnOpenRequested);
            MediatedCounterView.OnCloseRequestedSignal.AddListener(OnCloseRequested);
        }

        public override void OnRemove()
        {
            SetMainUIVisibilitySignal.RemoveListener(OnSetMainUIVisibility);

            MediatedCounterView.OnOpenRequestedSignal.RemoveListener(OnOpenRequested);
            MediatedCounterView.OnCloseRequestedSignal.RemoveListener(OnCloseRequested);

            base.OnRemove();
        }

        private void OnOpenRequested()
        {
            // The panel-opened dispatch happens before the subclass hook, so listeners see the
            // panel as open before the subclass refreshes its data.
            UIPanelOpenedSignal.Dispatch(CounterType);

            OnOpen();
        }

        private void OnCloseRequested()
        {
            UIPanelClosedSignal.Dispatch(CounterType);

            OnClose();
        }

        private void OnSetMainUIVisibility(SetMainUIVisibilitySignalContext signalContext)
        {
            // ShowTopUI is nullable; when it is null, the counter's visibility stays as it was, so
            // contexts that change only other parts of the UI leave it untouched.
            if (signalContext.ShowTopUI.HasValue)
            {
                MediatedCounterView.ShowHideCounter(signalContext.ShowTopUI.Value);
            }
        }

        protected virtual void OnOpen() { }
        protected virtual void OnClose() { }
    }
}
