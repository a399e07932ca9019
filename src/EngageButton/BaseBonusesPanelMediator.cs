/*
 * Generic base mediator for bonus panels. It subscribes to the view's outside-press and
 * visibility-change signals on registration and unsubscribes on removal. Subclasses decide how the
 * panel closes and may react to visibility changes. The injected popup signal, delayed dispatcher
 * and back manager are available to them.
 */
#region Using Directives

using BoardKings.Utils.Animation;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.StrangeIOC;

#endregion

namespace BoardKings.EngageButton
{
    public abstract class BaseBonusesPanelMediator<T> : BaseMediator<T> where T : BaseBonusesPanelView
    {
        #region Injections

        [Inject]
        public GUI.Popup.Signals.ShowPopupSignal ShowPopupSignal { get; private set; }
        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject]
        public Back.IBackManager BackManager { get; private set; }

        #endregion

        public override void OnRegister()
        {
            this.MediatedView.OnOutsidePressedSignal.AddListener(this.ClosePanel);
            this.MediatedView.PanelVisibilityChanging.AddListener(this.OnVisibilityChanging);

            base.OnRegister();
        }

        public override void OnRemove()
        {
            this.MediatedView.OnOutsidePressedSignal.RemoveListener(this.ClosePanel);
            this.MediatedView.PanelVisibilityChanging.RemoveListener(this.OnVisibilityChanging);

            base.OnRemove();
        }

        #region helpers

        protected abstract void ClosePanel();


        /// <summary>
        /// Empty by default; receives the new visibility each time the view dispatches
        /// PanelVisibilityChanging.
        /// </summary>
        protected virtual void OnVisibilityChanging(bool shown)
        {

        }

        #endregion
    }
}
