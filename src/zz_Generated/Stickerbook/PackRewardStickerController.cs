/*
 * Drives one sticker card shown as a pack reward: setters fill in its artwork, frame, back logo
 * and material, rarity stars and new label, while the animator is switched between shown and
 * hidden and started on an idle loop. The idle start is delayed by a random amount, so cards
 * started together begin idling at different moments.
 */
using BoardKings.GUI.StickerBook;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.StickerSystem
{
    public class PackRewardStickerController : MonoBehaviour
    {
        private static readonly int SHOW_ANIMATOR_HASH = Animator.StringToHash("ShowUi");
        private static readonly int IDLE_ANIMATION_HASH = Animator.StringToHash("StartIdle");
        private static readonly int IDLE_LUCKY_ANIMATION_HASH = Animator.StringToHash("StartIdleLucky");

        /// <summary>
        /// Upper bound in seconds for the idle start delay; the float overload of Random.Range
        /// picks a value from 0 up to 2.5 inclusive.
        /// </summary>
        private const float MAX_RANDOM_DELAY_TIME = 2.5F;

        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private Image _flatImage;
        [SerializeField]
        private Image _flatFrameImage;
        [SerializeField]
        private Image _backLogo;
        [SerializeField]
        private GameObject _isNewLabelHolder;
        [SerializeField]
        private GameObject _loader;
        [SerializeField]
        private GameObject[] _rarityStars;

        /// <summary>
        /// Schedules the idle trigger after the random delay. The animator is checked for null when
        /// the delay ends, because Unity's null check also reports destroyed objects and the card
        /// may have gone away meanwhile. Lucky cards get the separate lucky idle trigger.
        /// </summary>
        public void StartIdleAnimationAtRandomTime(bool isLucky)
        {
            float randomDelay = Random.Range(0.0f, MAX_RANDOM_DELAY_TIME);
            DelayedDispatcher dispatcher = new DelayedDispatcher();
            dispatcher.Dispatch(() =>
                {
                    if (_animator != null)
                    {
                        int animatorHash = isLucky ? IDLE_LUCKY_ANIMATION_HASH : IDLE_ANIMATION_HASH;
                        _animator.SetTrigger(animatorHash);
                    }
                }, randomDelay);
        }

        public void SetIsNew(bool isNew = false)
        {
            _isNewLabelHolder.SafeSetActive(isNew);
        }

        public void ShowHideUIAnimation(bool show)
        {
            _animator.SetBool(SHOW_ANIMATOR_HASH, show);
        }

        /// <summary>
        /// Turns on the first N stars, where N is the rarity's level, and hides the rest. For
        /// example, a level of 3 shows indices 0 to 2. A level above the star count shows every
        /// star.
        /// </summary>
        public void SetRarity(StickerRarityType rarity = StickerRarityType.Star_1)
        {
            int rarityLevel = rarity.ToLevel();

            for (int i = 0; i < _rarityStars.Length; ++i)
            {
                _rarityStars[i].SafeSetActive(i < rarityLevel);
            }
        }

        /// <summary>
        /// When IsNull reports no sprite, the loader stands in for the artwork. A real sprite hides
        /// the loader and shows the image.
        /// </summary>
        public void SetImage(Sprite sprite)
        {
            bool isSpriteNull = sprite.IsNull();

            _flatImage.sprite = sprite;

            _loader.SafeSetActive(isSpriteNull == true);
            _flatImage.gameObject.SafeSetActive(!sprite.IsNull());
        }

        /// <summary>
        /// The back logo object is hidden whenever no sprite is given, so an empty logo image is
        /// never left visible.
        /// </summary>
        public void SetLogo(Sprite sprite)
        {
            _backLogo.sprite = sprite;
            _backLogo.gameObject.SafeSetActive(!sprite.IsNull());
        }

        public void SetLogoMat(Material mat)
        {
            _backLogo.material = mat;
        }

        public void SetImageFrame(Sprite frame)
        {
            _flatFrameImage.sprite = frame;
        }
    }
}
