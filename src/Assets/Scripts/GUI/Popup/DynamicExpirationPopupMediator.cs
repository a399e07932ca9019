/*
 * A generic mediator that ties a DynamicExpirationPopupView to the base popup flow. After
 * injection it copies the popup type from the view. On registration it subscribes to the view's
 * acknowledge event and scales the view to the screen. Both acknowledge and back close the popup.
 */
using BoardKings.GUI.Popup;
using BoardKings.Utils.StrangeIOC;
using Utils.GUI;

namespace BoardKings.GUI {

    public class DynamicExpirationPopupMediator<T> : BasePopupMediator where T : DynamicExpirationPopupView {

        /// <summary>
        /// Filled by Init from the view; the PopupType override returns it.
        /// </summary>
        protected PopupType _popupType;
        [Inject]
        public T MediatedView { get; private set; }
        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        protected override PopupType PopupType {
            get {
                return _popupType;
            }
        }

        protected override PopupView MediatedBasePopupView {
            get {
                return MediatedView;
            }
        }

        /// <summary>
        /// Runs after injection, so MediatedView is already set when the type is copied.
        /// </summary>
        [PostConstruct]
        public void Init() {
            _popupType = MediatedView.PopupType;
        }

        public override void OnRegister() {
            base.OnRegister();
            // This subscription is paired with the removal in OnRemove, so a view registered again
            // does not close twice.
            MediatedView.AcknowledgePressed += OnClose;
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
        }

        public override void OnRemove() {
            MediatedView.AcknowledgePressed -= OnClose;
            base.OnRemove();
        }

        protected override void OnBackClicked() {
            OnClose();
        }

        /// <summary>
        /// Virtual so subclasses can add to closing; it closes through the base popup property.
        /// </summary>
        public virtual void OnClose() {
            MediatedBasePopupView.Close();
        }
    }
}
