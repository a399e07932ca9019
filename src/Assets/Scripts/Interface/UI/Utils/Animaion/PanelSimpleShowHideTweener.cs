/*
 * Slides a panel between hidden and shown anchored positions with one tweener, returning a promise
 * per animation that resolves false on completion, or true if a newer call interrupts it.
 */
using MideRel.JellyTween;
using MideRel.JellyTween.Base;
using RSG;
using UnityEngine;

namespace BoardKings.Utils.Animation
{
    public class PanelSimpleShowHideTweener : MonoBehaviour
    {
        public RectTransform ShownPosition;
        public RectTransform HiddenPosition;
        public RectTransform PanelHolderRect;
        public ValueToTween PanelTweener;
        public float ShowHideAnimationTime = 0.35f;
        public AnimationCurve ShowHideCurve;
        public bool ShouldHideUseReversedCurve;

        private Promise<bool> _currentTween;

        public IPromise<bool> AnimateShowHidePanel(bool show)
        {
            // An interrupting call stops the running tween, settles the old promise with true and
            // reactivates this object before starting over.
            if (PanelTweener.IsRunning)
            {
                PanelTweener.Stop(false);
                _currentTween.Resolve(true);
                GameObjectUtils.SafeSetActive(gameObject, true);
            }

            _currentTween = new Promise<bool>();
            var startPosition = HiddenPosition.anchoredPosition;
            var endPosition = ShownPosition.anchoredPosition;

            // For show, the panel moves from hidden to shown with the tween running 0 to 1; for
            // hide, the same path is walked with the tween running 1 to 0, so the curve plays in
            // reverse.
            PanelHolderRect.anchoredPosition = show ? startPosition : endPosition;
            float startLerp = show ? 0 : 1;
            float endLerp = show ? 1 : 0;

            // Without the reversed-curve option, hiding swaps the endpoints and runs 0 to 1, so
            // the curve plays forward from shown to hidden.
            if (!ShouldHideUseReversedCurve && !show)
            {
                startPosition = ShownPosition.anchoredPosition;
                endPosition = HiddenPosition.anchoredPosition;
                startLerp = 0;
                endLerp = 1;
                PanelHolderRect.anchoredPosition = startPosition;
            }

            var distance = endPosition - startPosition;

            PanelTweener.PlayOnStart = true;
            PanelTweener.Play(startLerp, endLerp, ShowHideAnimationTime);
            PanelTweener.OnValueChanged = currentValue =>
            {
                var evaluatedValue = ShowHideCurve.Evaluate(currentValue);
                // Position is start plus distance times the curve value: with hidden at (0,-300),
                // shown at (0,0) and a curve value of 0.5, the panel sits at (0,-150).
                PanelHolderRect.anchoredPosition = startPosition + distance * evaluatedValue;
            };
            PanelTweener.OnTweenComplete = delegate
            {
                _currentTween.Resolve(false);
            };

            return _currentTween;
        }

        public void SnapToShowHidePosition(bool show)
        {
            var endPosition = show ? ShownPosition.anchoredPosition : HiddenPosition.anchoredPosition;
            PanelHolderRect.anchoredPosition = endPosition;
        }
    }
}
