/*
 * Shows the player's key count in short form and turns on a big-number banner once keys reach a
 * billion, with scale-dependent color and sprite. It also switches the carrot icon's animator
 * between Pulse and Idle. Init must run first: it captures the label's color, and HandleKeys does
 * nothing while that color is still clear.
 */
using BoardKings.Utils;
using DG.Tweening;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.MainPanel
{
    public class CashHolderController : MonoBehaviour
    {
        [SerializeField] private Text _keysLabel;

        [SerializeField] private Sprite[] _keysBigSprites;
        [SerializeField] private Image _keysBigTextBGImage;
        [SerializeField] private Image _keysBigTextImage;
        [SerializeField] private Image _keysBigContourImage;
        [SerializeField] private GameObject _keysBigBanner;
        [SerializeField] private Animator _carrotIconAnimator;

        static readonly int PulseTriggerName = Animator.StringToHash("Pulse");
        static readonly int IdleTriggerName = Animator.StringToHash("Idle");

        /// <summary>
        /// Clear marks that Init has not run; a label whose own color is clear keeps HandleKeys
        /// disabled too.
        /// </summary>
        private Color _defaultKeysColor = Color.clear;

        public void Init()
        {
            _defaultKeysColor = _keysLabel.color;
            _keysLabel.text = "0";
        }
        
        public void EnableCoinsAnimator(bool enabled = true)
        {
            _carrotIconAnimator.enabled = enabled;
        }

        public void SetCoinsIdle()
        {
            _carrotIconAnimator.SetTrigger(IdleTriggerName);
        }
        
        public void SetCoinsPulsing()
        {
            _carrotIconAnimator.SetTrigger(PulseTriggerName);
        }

        public void HandleKeys(long keys)
        {
            if (_defaultKeysColor == Color.clear)
            {
                return;
            }

            // The banner, contour and scale sprite are shown only from a billion upward.
            var isBiggerThanBillion =
                keys >= NumberDescriptionType.Billion.DescribedNumericScale();
            
            _keysBigContourImage.gameObject.SafeSetActive(isBiggerThanBillion);
            _keysBigBanner.SafeSetActive(isBiggerThanBillion);

            // The label always shows the short form in the captured default color, whatever the
            // scale.
            _keysLabel.DisplayNumberForText(
                keys,
                NumberDisplayType.Short,
                false,
                _defaultKeysColor);

            if (isBiggerThanBillion)
            {
                var numberDescriptionType = NumberUtils.DescriptionTypeForNumber(keys);

                _keysBigTextBGImage.color = GetTextImageBackgroundColorForNumericScale(numberDescriptionType);
                _keysBigTextImage.sprite = GetTextSpriteForNumericScale(numberDescriptionType);
                _keysBigTextImage.SetNativeSize();
            }
        }

        private Color GetTextImageBackgroundColorForNumericScale(NumberDescriptionType numberDescriptionType)
        {
            // Color.clear is what gets passed into NumberColor for the banner background.
            return numberDescriptionType.NumberColor(Color.clear);
        }

        private Sprite GetTextSpriteForNumericScale(NumberDescriptionType numberDescriptionType)
        {
            // Indexed by the enum value minus 3, so element 0 belongs to the scale whose value is
            // 3 and each larger scale needs one more element.
            return _keysBigSprites[(int) numberDescriptionType - 3];
        }
    }
}
