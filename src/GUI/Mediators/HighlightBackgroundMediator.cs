/*
 * Connects the highlight signal to the view: each dispatched context is passed to Initialize, and
 * the view is enabled only if it accepts the context. The listener is added on register and
 * removed on remove.
 */
using BoardKings.Utils.StrangeIOC;

namespace BoardKings.GUI {
    public class HighlightBackgroundMediator : BaseMediator<HighlightBackgroundView> {

        [Inject]
        public HighlightBackgroundSignal HighlightBackgroundSignal { get; private set; }

        public override void OnRegister() {
            HighlightBackgroundSignal.AddListener(OnHighlightBackgroundCalled);

            base.OnRegister();
        }

        public override void OnRemove() {
            HighlightBackgroundSignal.RemoveListener(OnHighlightBackgroundCalled);

            base.OnRemove();
        }

        private void OnHighlightBackgroundCalled(SortingOrderContext context) {
            // A null context makes Initialize close the highlight instead, and a dispatch while a
            // context is active is ignored, so SetEnabled is skipped in both cases.
            if (MediatedView.Initialize(context)) {
                MediatedView.SetEnabled();
            }
        }
    }
}
