/*
 * Shows one prize's amount and icon and plays a slide animation, reporting the end through a
 * promise. StartTween resets the position, shows the view, fires the animator trigger and returns
 * a new promise. OnAnimationEnd hides the view and resolves that promise, so it must follow each
 * StartTween.
 */
using BoardKings.Utils;
using DG.Tweening;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.InventoryPanel {
    public class InventoryVMPrizeController : MonoBehaviour {
        [SerializeField]
        private Text _prizeUIText;
        [SerializeField]
        private Image _prizeUIImage;
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private CanvasGroup _canvasGroup;

        /// <summary>
        /// The trigger hash is computed once per instance rather than on every run.
        /// </summary>
        private readonly int SLIDE_TO_MID_ANIMATION_HASH = Animator.StringToHash("SlideToMid");
        private const float TWEEN_START_Y = 50f;
        private Promise _promise;

        public void SetPrizeUI (string prizeAmount, Sprite prizeIcon) {
            _prizeUIText.text = prizeAmount;
            _prizeUIImage.sprite = prizeIcon;
        }

        public void ShowHidePrizeUI(bool show) {
            GameObjectUtils.SafeSetActive(gameObject, show);
            // Alpha follows visibility, so showing the view also makes it opaque.
            _canvasGroup.alpha = show ? 1 : 0;
        }
        public Promise StartTween () {
            // Each run starts at local y 50; x and z are kept.
            transform.localPosition = new Vector3(transform.localPosition.x, TWEEN_START_Y, transform.localPosition.z);
            // Each run makes a new promise; any earlier one that was not resolved is dropped.
            _promise = new Promise();
            ShowHidePrizeUI(true);
            _animator.SetTrigger(SLIDE_TO_MID_ANIMATION_HASH);
            return _promise;
        }

        /// <summary>
        /// Must come after StartTween, because the promise it resolves is created there.
        /// </summary>
        public void OnAnimationEnd() {
            ShowHidePrizeUI(false);
            _promise.Resolve();
        }
    }
}
