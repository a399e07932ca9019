/*
 * Base for popup mediators. Subclasses name their view and popup type, and get hooks for setup,
 * showing and the back action. Initialize runs after injection, subscribes OnPopupShown to the
 * view's OnShow and then calls OnInitialize. Back presses close the view unless OnBackClicked is
 * overridden.
 */
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.Popup
{
    public abstract class BasePopupMediator : Mediator
    {
        protected abstract PopupType PopupType { get; }
        protected abstract PopupView MediatedBasePopupView { get; }

        // whether the popup's buttons make the click sound (the popups that play it set this)
        protected bool IsAudioPlayedOnButtonClick { get; set; }

        [PostConstruct]
        public void Initialize()
        {
            MediatedBasePopupView.OnShow.AddListener(OnPopupShown);

            OnInitialize();
        }

        protected virtual void OnInitialize()
        {
            //No-op
        }

        protected virtual void OnPopupShown(PopupView source)
        {
            //No-op
        }

        public override void OnRegister()
        {
            base.OnRegister();

            // Added on register and removed on remove, so the mediator stops reacting to back
            // presses once it is removed.
            MediatedBasePopupView.BackClickedSignal.AddListener(OnBackClicked);
        }

        public override void OnRemove()
        {
            base.OnRemove();

            MediatedBasePopupView.BackClickedSignal.RemoveListener(OnBackClicked);
        }

        protected virtual void OnButtonClicked()
        {
            //No-op
        }

        protected virtual void OnBackClicked()
        {
            MediatedBasePopupView.Close();
        }
    }
}
