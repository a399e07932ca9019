/*
 * Shows a price on two text faces with optional bonus icons, then plays its animation and reports
 * when it is done. Initialize must run before SetPrice, because it records the front label's
 * starting color, which SetPrice passes to the number-color lookup. Play starts a coroutine that
 * waits for the clip's length before calling back.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using BoardKings.Utils;

namespace BoardKings.Building {

    public class MingleHoverPrice : MonoBehaviour {

       [SerializeField] Text _frontFaceLabel;
       [SerializeField] Text _backFaceLabel;

        [SerializeField] UnityEngine.Animation _animation;

        [SerializeField] GameObject _frontIcon;
        [SerializeField] GameObject _backIcon;

        Color _defaultPriceTextColor;

        public void Initialize(Vector3 position) {

            transform.position = position;
            transform.localRotation = Quaternion.identity;
            _defaultPriceTextColor = _frontFaceLabel.color;
        }

        public void SetPrice(long price, bool showBonusIcon) {

            var numberDescriptionType = NumberUtils.DescriptionTypeForNumber(price);
            var textColor = numberDescriptionType.NumberColor(_defaultPriceTextColor);

            // Both faces always get the same short text and the same color.
            _frontFaceLabel.text = _backFaceLabel.text = StringFormattingUtils.GetShortSuffixedNumberDisplay(price);
            _frontFaceLabel.color = _backFaceLabel.color = textColor;

            _frontIcon.SetActive(showBonusIcon);
            _backIcon.SetActive(showBonusIcon);
        }

        public void Play(System.Action onDonePlaying) {

            StartCoroutine(PlayRoutine(onDonePlaying));
        }

        private IEnumerator PlayRoutine(System.Action onDonePlaying) {

            _animation.Play();

            // The wait uses the clip length in scaled time rather than watching the animation, so
            // the callback fires after that many seconds even if playback stops earlier.
            yield return new WaitForSeconds(_animation.clip.length);

            onDonePlaying();
        }
    }
}
