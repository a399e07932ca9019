/*
 * Fills a prize panel with the gift sprite, count texts, name, highlight colour and optional
 * multiplier and "of a kind" labels, then leaves it inactive. Show turns the panel on, darkens the
 * background through the A-to-B controller, plays the start animation and returns a promise that
 * ActionsAtEndTime resolves when no multiplier applies. Hide sets _isBack so the animator plays
 * the exit, and ActionsAtStartTime then resolves the hide promise and fades the background before
 * turning the panel off. Initialize must run before Show or Hide, because it creates both promises
 * and caches the animator.
 */
using BoardKings.Audio.SFX;
using BoardKings.PlayerTrial.Data;
using BoardKings.Utils;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Stickerbook
{
    public class ScratchWinningHolder : MonoBehaviour
    {
        [SerializeField] private Image _giftImage;
        [SerializeField] private Image _giftHighLight;
        [SerializeField] private Text _giftCount;
        [SerializeField] private Text _giftDoubleCount;
        [SerializeField] private Text _giftName;
        [SerializeField] private Text _xOfAKindText;
        [SerializeField] private Text _multiplierText;
        [SerializeField] private HolderAToBController _atoBController;
        
        /// <summary>
        /// Animator state that Show always restarts from its beginning.
        /// </summary>
        private const string START_ANIMATION_NAME = "Winning_LS_animation";
        private const string X_OF_A_KIND = " OF A KIND";

        private Animator _winningAnimator;
        private ISFXManager _sfxManager;

        private RectTransform _giftCountTr;
        /// <summary>
        /// Recreated on every Initialize, so a promise from an earlier round is never resolved
        /// again.
        /// </summary>
        private Promise _showPromise;
        private Promise _hidePromise;

        private bool _isBack;
        private bool _isCRMDouble;

        public void Initialize(Sprite giftSprite, long giftCount, int xCount, string giftType, string giftName,
                               Color highLightColor, ISFXManager sfxManager, float multiplier)
        {
            _giftImage.sprite = giftSprite;
            // Turns the count text on again in case FormatPrizeTexts turned it off in an earlier
            // round; it must come before FormatPrizeTexts, which may turn it off again.
            GameObjectUtils.SafeEnableComponent(_giftCount, true);
            GameObjectUtils.SafeSetActive(_giftCount.gameObject, false);
            FormatPrizeTexts(giftType, giftCount, multiplier);
            _giftName.text = giftName;
            _giftHighLight.color = highLightColor;
            _sfxManager = sfxManager;

            _isBack = false;
            _isCRMDouble = false;
            // Fresh promises per round, because a resolved Promise cannot be resolved a second
            // time.
            _showPromise = new Promise();
            _hidePromise = new Promise();

            // The null check makes these GetComponent lookups run only on the first Initialize.
            if (_giftCountTr == null)
            {
                _giftCountTr = _giftCount.rectTransform;
                _winningAnimator = GetComponent<Animator>();
            }

            // A multiplier of 1 or less leaves _isCRMDouble false and the multiplier text
            // unchanged.
            if (multiplier > 1)
            {
                _isCRMDouble = true;
                // Fractional multipliers keep one decimal: 1.5 gives "X1.5", and 2.0 takes the
                // else branch and gives "X2".
                if (!MathUtils.ApproximatelyEquals(multiplier, (int) multiplier, float.Epsilon))
                {
                    _multiplierText.text = "X" + multiplier.ToString("0.0");
                }
                else
                {
                    _multiplierText.text = "X" + (int) multiplier;
                }
            }

            // Only counts above three are labelled: 4 gives "4 OF A KIND", and 3 or less hides the
            // label.
            if (xCount > 3)
            {
                GameObjectUtils.SafeSetActive(_xOfAKindText.gameObject, true);
                _xOfAKindText.text = xCount + X_OF_A_KIND;
            }
            else
            {
                GameObjectUtils.SafeSetActive(_xOfAKindText.gameObject, false);
            }

            gameObject.SetActive(false);
        }

        public IPromise Show()
        {
            gameObject.SetActive(true);
            ShowBackGround();
            _winningAnimator.Play(START_ANIMATION_NAME);
            // Always false on a first Show, since Initialize resets it, so the animator takes the
            // entry path.
            _winningAnimator.SetBool("isBack", _isBack);
            _winningAnimator.SetBool("isDouble", _isCRMDouble);

            return _showPromise;
        }

        private void ResolveShow()
        {
            _showPromise.Resolve();
        }

        private void ResolveHide()
        {
            _hidePromise.Resolve();
            _sfxManager.Play("StickerBookScratchDarkening");
            // The panel is turned off only after the background has finished hiding.
            _atoBController.HideBackGround().Then(() => { gameObject.SetActive(false); });
        }

        public void ActionsAtStartTime()
        {
            // With _isBack set, the start of the animation is the exit, so it resolves the hide
            // instead of playing the prize sound.
            if (_isBack)
            {
                ResolveHide();
                _sfxManager.Play("StickerBookScratchWinUpdate");
            }
            else
            {
                _sfxManager.Play("StickerBookScratchGetPrize");
            }
        }

        public void ActionsAtEndTime()
        {
            // At the end of the entry, the show promise resolves at once without a multiplier;
            // with one, only the multiplier sound plays here.
            if (_isBack)
            {
                _sfxManager.Play("StickerBookScratchRewardExplode");
            }
            else if (!_isCRMDouble)
            {
                ResolveShow();
            }
            else
            {
                ShowMultiPlier();
            }
        }

        public IPromise Hide()
        {
            _isBack = true;
            // Only flags the animator; the hide promise resolves later, in ActionsAtStartTime.
            _winningAnimator.SetBool("isBack", _isBack);
            
            return _hidePromise;
        }

        private IPromise ShowBackGround()
        {
            _sfxManager.Play("StickerBookScratchDarkening");
            return _atoBController.ShowBackGround();
        }

        public void Reset()
        {
            gameObject.SetActive(false);
        }

        private void ShowMultiPlier()
        {
            _sfxManager.Play("StickerBookScratchMultiAppears");
        }

        public void HideMultiPlier()
        {
            _sfxManager.Play("StickerBookScratchMultiDissappears");
        }

        private void FormatPrizeTexts(string giftType, long giftCount, float multiplier)
        {
            string prefix = "+";
            if (giftType == GiftingValuablesType.Cop.ToString() ||
                giftType == GiftingValuablesType.StickerPackSilver.ToString() ||
                giftType == GiftingValuablesType.StickerPackGold.ToString())
            {
                prefix = "X";
                // The counts shown are the base amount and the multiplied total: giftCount 10 with
                // multiplier 2 gives "X5" here and "X10" as the double count, and the cast
                // truncates, so 5 with 2 gives "X2".
                _giftCount.text = prefix + (long) (giftCount / multiplier);
                // For these types a single item shows no count text at all.
                if (giftCount < 2)
                {
                    GameObjectUtils.SafeEnableComponent(_giftCount, false);
                }

                if (multiplier > 1)
                {
                    _giftDoubleCount.text = prefix + giftCount;
                }
            }
            else if (giftType == GiftingValuablesType.KeysIncomeBase.ToString() ||
                     giftType == GiftingValuablesType.Premium.ToString())
            {
                // Keys and premium amounts use the short suffixed number format and a "+" prefix
                // instead of "X".
                _giftCount.text =
                    prefix + StringFormattingUtils.GetShortSuffixedNumberDisplay((long) (giftCount / multiplier));
                if (multiplier > 1)
                {
                    _giftDoubleCount.text = prefix + StringFormattingUtils.GetShortSuffixedNumberDisplay(giftCount);
                }
            }
            else
            {
                _giftCount.text = prefix + (long) (giftCount / multiplier);
                if (multiplier > 1)
                {
                    _giftDoubleCount.text = prefix + giftCount;
                }
            }
        }
    }
}
