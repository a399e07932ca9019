/*
 * Toggles the test cards building view against the gatcha: the view is hidden when the gatcha is
 * shown and shown again when the gatcha is hidden. Listeners added in OnRegister are removed in
 * OnRemove, so a removed mediator no longer toggles the view.
 */
using BoardKings.Gatcha.Signals;
using strange.extensions.mediation.impl;

namespace BoardKings.Cards {
    public class TestCardsBuildingMeditaor : Mediator {
        public TestCardsBuildingMeditaor() {
        }

        [Inject]
        public GatchaShownSignal GatchaShownSignal {
            get;
            private set;
        }

        [Inject]
        public HideGatchaSignal HideGatchaSignal {
            get;
            private set;
        }

        [Inject]
        public TestCardsBuildingView MediatedCardsBuildingView {
            get;
            private set;
        }

        public override void OnRegister() {
            base.OnRegister();
            GatchaShownSignal.AddListener(OnGatchaShown);
            HideGatchaSignal.AddListener(OnGatchaHide);
        }

        void OnGatchaHide() {
            MediatedCardsBuildingView.ShowHide(true);
        }

        void OnGatchaShown() {
            MediatedCardsBuildingView.ShowHide(false);
        }

        public override void OnRemove() {
            base.OnRemove();
            GatchaShownSignal.RemoveListener(OnGatchaShown);
            HideGatchaSignal.RemoveListener(OnGatchaHide);
        }
    }
}
