/*
 * Forms the visible side of the coming-soon panel. The panel manager's Open and Close calls are
 * turned into signals that the mediator handles. Two child controllers, one for landmarks and one
 * for gatcha, are toggled so that at most one is active after setup. Showing and hiding go through
 * a tween component that returns promises. An immediate path skips the animation in both
 * directions.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using RSG;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using BoardKings.Utils.Animation;

namespace BoardKings.GUI.BottomPanel.ComingSoon
{
	public class ComingSoonPanelView : View, IUIPanel
    {
        public readonly strange.extensions.signal.impl.Signal<ComingSoonPanelContext> OnOpenRequestedSignal = new strange.extensions.signal.impl.Signal<ComingSoonPanelContext>();
        public readonly strange.extensions.signal.impl.Signal<bool> OnCloseRequestedSignal = new strange.extensions.signal.impl.Signal<bool>();

        [SerializeField] private ComingSoonController _landmarksComingSoonController;
        [SerializeField] private ComingSoonController _gatchaComingSoonController;
        [SerializeField] private PanelSimpleShowHideTweener _panelStateTweener;

        #region IUIPanel implementation
        [PostConstruct]
        public void OnInitialize()
        {
            // Both teasers start hidden until SetUpComingSoon picks one.
            HideAll();
        }

        public void Initialize(object context) { }

        /// <summary>
        /// A null context is ignored; otherwise the context is forwarded as a
        /// ComingSoonPanelContext for the mediator to handle.
        /// </summary>
        public void Open(object context)
        {
            if (context == null)
            {
                return;
            }
            OnOpenRequestedSignal.Dispatch(context as ComingSoonPanelContext);
        }

        public void Close(object context)
        {
            if (context == null)
            {
                return;
            }
            // The context is unboxed as a bool, which becomes the immediate flag passed to the
            // close handling.
            OnCloseRequestedSignal.Dispatch((bool)context);
        }
        #endregion

        #region BottomPanel API
        /// <summary>
        /// Always hides both controllers first. An unrecognised type returns early and leaves both
        /// hidden, so the panel can show with no teaser.
        /// </summary>
        public void SetUpComingSoon(ComingSoonType typeToShow, int unlockAt, float scale = 1, bool playAnimation = false)
        {
            HideAll();
            ComingSoonController currentController = null ;
            switch (typeToShow) {
                case ComingSoonType.Gatcha:
                    currentController = _gatchaComingSoonController;
                    break;
                case ComingSoonType.Landmarks:
                    currentController = _landmarksComingSoonController;
                    break;
                default:
                    return;
            }

            currentController.gameObject.SafeSetActive(true);
            currentController.SetUp(unlockAt, playAnimation, scale);
        }
        #endregion

        #region Show & Hide Panels Methods
        public IPromise<bool> Show(bool immediate)
        {
            // The object is activated before any tween runs, because the animation needs an active
            // object.
            gameObject.SafeSetActive(true);
            if (immediate)
            {
                // The immediate path resolves with false straight away and does not animate.
                return Promise<bool>.Resolved(false);
            }

            return AnimatedShowHideInventory(true);
        }

        public IPromise Hide(bool immediate)
        {
            if (immediate)
            {
                HidePanel();
                return Promise.Resolved();
            }

            // Finally makes HidePanel run after the hide tween whether the promise resolves or
            // rejects.
            return AnimatedShowHideInventory(false)
                .Finally(HidePanel);
        }

        private void HidePanel()
        {
            // The tween is snapped to its shown position before deactivation, so a later immediate
            // Show, which does not animate, appears fully in place.
            SnapToShowHidePosition(true);
            gameObject.SafeSetActive(false);
        }

        private IPromise<bool> AnimatedShowHideInventory(bool show)
        {
            return _panelStateTweener.AnimateShowHidePanel(show);
        }

        private void SnapToShowHidePosition(bool show)
        {
            _panelStateTweener.SnapToShowHidePosition(show);
        }
        #endregion

        private void HideAll()
        {
            _landmarksComingSoonController.gameObject.SafeSetActive(false);
            _gatchaComingSoonController.gameObject.SafeSetActive(false);
        }
    }
}
