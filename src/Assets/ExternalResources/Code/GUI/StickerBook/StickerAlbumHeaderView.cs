/*
 * Fills the header banner of one sticker album: reward or completion state, progress bar and
 * percentage, story text, and an optional time counter. Initialize sets the synchronous parts
 * directly. It then starts SetTheme, which waits for both the book and selection asset bundles
 * before applying colors, logo, pattern, letter image, font size and landmark sprite. Those theme
 * values can therefore appear after Initialize has returned. SetAlbumTimeText and
 * ToggleBannerParticles may be called at any time afterwards.
 */
using BoardKings.Effects;
using BoardKings.Economy;
using BoardKings.GUI.StickerBook.Data;
using BoardKings.GUI.StickerBook.Model;
using BoardKings.StickerSystem;
using BoardKings.Utils;
using MideRel.Extensions;
using RSG;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace BoardKings.GUI.StickerBook
{
    public class StickerAlbumHeaderView : MonoBehaviour, IBannerParticles
    {
        /// <summary>
        /// FormerlySerializedAs keeps references already serialized under the old field names.
        /// </summary>
        [Header("Banner")]
        [FormerlySerializedAs("_setLogo")]
        [SerializeField]
        private Image _logo;
        [FormerlySerializedAs("_setBannerPattern")]
        [SerializeField]
        private RawImage _bannerPattern;
        [FormerlySerializedAs("_setBannerColor")]
        [SerializeField]
        private Image _bannerColor;
        [SerializeField]
        private GameObject _bannerParticles;
        
        [Header("Reward State")]
        [SerializeField]
        private StickerAlbumRewardPanel _rewardPanel;
        
        [Header("Progression")]
        [SerializeField]
        private Slider _progressBar;
        [SerializeField]
        private Image _progressColorImage;
        [SerializeField]
        private Text _progressCounter;
        
        [Header("Complete State")]
        [SerializeField]
        private GameObject _completeAlbum;
        
        [Header("Timer")]
        [SerializeField]
        private Text _counterTimeText;
        [SerializeField]
        private HorizontalLayoutGroup _layoutGroup;
        /// <summary>
        /// Spacing used while the counter is visible; its negative is used while the counter is
        /// hidden.
        /// </summary>
        [SerializeField]
        private float _layoutSpacing;

        [Header("Story")] [SerializeField]
        private Image _letterImage;
        [SerializeField]
        private Text _storyText;

        /// <summary>
        /// Percent with no decimals, so 0.456 is shown as 46 with a culture-dependent percent sign.
        /// </summary>
        private const string PROGRESS_FORMAT = "{0:P0}";

        public void Initialize(StickerAlbumViewModel albumViewModel, IStickerBookAssetProvider assetProvider)
        {
            SetReward(albumViewModel.Definition.AlbumPrizeResources);
            SetAlbumProgression(albumViewModel.AlbumProgression);
            SetTheme(albumViewModel, assetProvider);
            SetCompletionState(albumViewModel.IsComplete);

            _storyText.text = albumViewModel.Definition.AlbumStoryText;
        }

        /// <summary>
        /// The reward panel and the completion marker are mutually exclusive.
        /// </summary>
        private void SetCompletionState(bool isCompleted)
        {
            _rewardPanel.gameObject.SafeSetActive(!isCompleted);
            _completeAlbum.SafeSetActive(isCompleted);
        }

        public void SetAlbumTimeText(string timeText)
        {
            // A null or empty text hides the counter. For example, with a spacing of 12 the layout
            // spacing becomes -12 while the counter is hidden.
            var hideCounter = timeText.IsNullOrEmpty();
            _layoutGroup.spacing = hideCounter ? - _layoutSpacing : _layoutSpacing;
            _counterTimeText.text = timeText;
            _counterTimeText.gameObject.SafeSetActive(!hideCounter);
        }

        public void ToggleBannerParticles(bool onOff)
        {
            _bannerParticles.SafeSetActive(onOff);
        }

        private void SetTheme(StickerAlbumViewModel albumViewModel, IStickerBookAssetProvider assetProvider)
        {
            // These locals are filled by the two promise callbacks. They are only read after
            // Promise.All resolves, by which point both callbacks have run.
            StickerAlbumBookAssets bookAssets = null;
            StickerAlbumSelectionAssets selectionAssets = null;
            
            var bookPromise = assetProvider.GetAlbumBookAssets(albumViewModel.Definition.AlbumId)
                .Then(bookBundle =>
                {
                    bookAssets = bookBundle;
                    return Promise.Resolved();
                });
            var selectionPromise = assetProvider.GetAlbumSelectionAssets(albumViewModel.Definition.AlbumId)
                .Then(selectionBundle =>
                {
                    selectionAssets = selectionBundle;
                    return Promise.Resolved();
                });
            // Theme values are applied only when both bundle requests resolve. If either rejects,
            // this body is skipped.
            Promise.All(bookPromise, selectionPromise).Then(() =>
            {
                SetBannerColors(bookAssets.IndexBannerColor, bookAssets.ProgressColor);

                SetBannerImages(selectionAssets.AlbumSelectionImage, bookAssets.BannerPattern);
                
                _letterImage.sprite = bookAssets.OpeningLetterImage;
                
                // A size of 0 keeps the font size the text already has.
                if (bookAssets.StoryTextSize != 0)
                {
                    _storyText.fontSize = bookAssets.StoryTextSize;
                }

                // The landmark sprite is shown only for albums whose definition has a landmark id.
                if (albumViewModel.Definition.AlbumPrizeLandmarkId != null)
                {
                    _rewardPanel.SetLandmark(bookAssets.PrizeLandmarkSprite);    
                }
            });
        }

        private void SetAlbumProgression(float progression)
        {
            // The colored fill is hidden at zero progress and shown for any positive value.
            _progressColorImage.enabled = progression > 0;
            _progressCounter.text = string.Format(PROGRESS_FORMAT, progression);
            _progressBar.value = progression;
        }

        private void SetReward(BKResource resource)
        {
            _rewardPanel.SetReward(resource);
        }
        
        private void SetBannerColors(Color color, Color progressionColor)
        {
            _bannerColor.color = color;
            _progressColorImage.color = progressionColor;
        }

        private void SetBannerImages(Sprite logo, Texture pattern)
        {
            _logo.sprite = logo;
            // A null sprite is made fully transparent, since an Image with no sprite draws a solid
            // rectangle.
            _logo.color = logo != null ? Color.white : Color.clear;
            _bannerPattern.texture = pattern;
        }
    }
}
