/*
 * Loading-style transition. On show, a circle grows and spins endlessly, an icon grows and then
 * pulses, and optional text fades. On hide, both shrink to zero. Show and hide return promises,
 * resolved when the circle finishes growing and when the icon finishes shrinking. Pulse tweens are
 * tagged with _icon as their id, so killing by _icon stops them as well. Initialize starts
 * everything hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Image = UnityEngine.UI.Image;

namespace BoardKings.GUI.MissionQuest
{
    public class MissionQuestTransitionView : MonoBehaviour
    {
        private const float CIRCLE_MAX_SCALE = 1.5f;
        private const float ICON_MAX_SCALE = 1.0f;
        private const float ICON_PULSE_SCALE = 0.85f;
        private const float ICON_PULSE_DURATION = 0.25f;
        private const float SHOW_DURATION = 1.25f;
        private const float CIRCLE_CYCLE_DURATION = 0.33f;
        private const float HIDE_DURATION = 0.5f;

        public string ProgressionText { set { _transitionText.text = value; } }

        [SerializeField] private Transform _circle;
        [SerializeField] private Transform _icon;
        [SerializeField] private CanvasGroup _transitionTextContainer;
        [SerializeField] private Text _transitionText;

        public void Initialize()
        {
            // Zero-duration tweens set the scale at once. A scale of (0, 0, 1) flattens the object
            // while keeping z at 1.
            _circle.DOScale(new Vector3(0, 0, 1), 0.0f);
            _icon.DOScale(new Vector3(0, 0, 1), 0.0f);

            _transitionTextContainer.alpha = 0;
            HideTransition(immediate: true);
        }

        public void WarmUpTransition()
        {
            _circle.DOScale(new Vector3(1, 1, 1), 0.0f);
            // Puts the circle at full size and the icon at two thirds, with no animation.
            _icon.DOScale(new Vector3(2/3.0f, 2/3.0f, 2/3.0f), 0.0f);
        }

        public RSG.IPromise ShowTransition(bool showText = false)
        {
            // Killing by target stops earlier scale and fade tweens and the tagged pulse loop
            // before new ones start.
            DOTween.Kill(_icon, false);
            DOTween.Kill(_transitionTextContainer, false);

            var promise = new RSG.Promise();
            // The text fades in over 1.25 s when shown, and out over 0.5 s otherwise.
            var fadeDuration = showText ? SHOW_DURATION : HIDE_DURATION;
            _transitionTextContainer.DOFade(showText ? 1 : 0, fadeDuration).SetEase(Ease.OutQuad);
            // The promise resolves when the circle reaches 1.5 after 1.25 s. The rotation turns
            // -360° every 0.33 s, relative and looping forever, until the circle is killed in
            // HideTransition.
            _circle.DOScale(new Vector3(CIRCLE_MAX_SCALE, CIRCLE_MAX_SCALE, CIRCLE_MAX_SCALE), SHOW_DURATION).SetEase(Ease.OutBack).OnComplete(promise.Resolve);
            _circle.DOLocalRotate(new Vector3(0, 0, -360), CIRCLE_CYCLE_DURATION, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1).SetRelative();
            // The pulse starts only after the icon reaches full size.
            _icon.DOScale(new Vector3(1, 1, 1), SHOW_DURATION).SetEase(Ease.OutBack).OnComplete(PulseIcon);

            return promise;
        }

        public RSG.IPromise HideTransition(bool showText = false, bool immediate = false)
        {
            DOTween.Kill(_icon, false);
            DOTween.Kill(_transitionTextContainer, false);

            if (immediate)
            {
                _transitionTextContainer.alpha = showText ? 1 : 0;
                // Vector3.forward is (0, 0, 1), the same collapsed scale the tweens use.
                _circle.transform.localScale = Vector3.forward;
                _icon.transform.localScale = Vector3.forward;

                return RSG.Promise.Resolved();
            }

            var promise = new RSG.Promise();
            var fadeDuration = showText ? SHOW_DURATION : HIDE_DURATION;
            _transitionTextContainer.DOFade(showText ? 1 : 0, fadeDuration).SetEase(Ease.OutCubic);
            // Killing the circle once it has shrunk also stops its endless rotation.
            _circle.DOScale(new Vector3(0, 0, 1), HIDE_DURATION).SetEase(Ease.InSine).OnComplete(() => { DOTween.Kill(_circle); });
            // The promise resolves when the icon finishes shrinking, after 0.5 s.
            _icon.DOScale(new Vector3(0, 0, 1), HIDE_DURATION).SetEase(Ease.InSine).OnComplete(() => { promise.Resolve(); });

            return promise;
        }

        /// <summary>
        /// Each cycle waits 1 s, shrinks the icon to 0.85 over 0.25 s, then returns it to 1 over
        /// 0.25 s, for 1.5 s in total, repeating until killed by the _icon id.
        /// </summary>
        private void PulseIcon()
        {
            var seq = DOTween.Sequence();
            seq.AppendInterval(1);
            seq.Append(_icon.DOScale(Vector3.one * ICON_PULSE_SCALE, ICON_PULSE_DURATION).SetEase(Ease.OutBounce));
            seq.Append(_icon.DOScale(Vector3.one * ICON_MAX_SCALE, ICON_PULSE_DURATION).SetEase(Ease.InBounce));
            seq.SetLoops(-1);
            seq.SetId(_icon);
        }
    }
}
