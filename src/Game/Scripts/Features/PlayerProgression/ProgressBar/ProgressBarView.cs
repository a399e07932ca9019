/*
 * Drives the player level progress bar. It shows the current and next level numbers, animates the
 * slider toward each new progress value through a GradualUpdater, and cycles the next-level icon
 * between the regular icon and the layout or sticker-pack reward icons through UISwapController.
 * The level-up path depends on call order: PrepareLevelUp fills the bar to its maximum and sets
 * _changeImmediate. FinishLevelUp acts only after that and snaps the bar full. The next
 * UpdatePlayerProgression then applies its value at once instead of animating.
 * _lastLevelProgression is the shared start point of every animation.
 */
using Assets.Scripts.Utils.GUI;
using BoardKings.Building;
using BoardKings.StickerSystem;
using UnityEngine;
using UnityEngine.UI;
using BoardKings.GUI.StickerBook;
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using MideRel.Extensions;

namespace BoardKings.ProgressBar
{
    public class ProgressBarView : View
    {
        /// <summary>
        /// Icons are hidden by scaling to (0,0,1) rather than being deactivated, so x and y
        /// collapse while the object stays active; UISwapController uses the same two scales.
        /// </summary>
        private readonly Vector3 FULL_SIZE = Vector3.one;
        private readonly Vector3 INVISIBLE_SIZE = Vector3.forward;

        public int CurrentPlayerLevel => _playerLevel;

        [SerializeField]
        private Text _levelText;
        [SerializeField]
        private Text _nextLevelText;

        [SerializeField]
        private GameObject _regularLevelIcon;
        [SerializeField]
        private GameObject _layoutNextIcon;
        [SerializeField]
        private GameObject _packRewardIcon;
        [SerializeField]
        private Image _packRewardIconImage;

        [SerializeField]
        private UISwapController _nextUISwapController;

        [SerializeField]
        private Slider _slider;
        [SerializeField]
        private float _sliderFillDuration = 0.7f;
        [SerializeField]
        private float _sliderFillStartDelay = 3f;

        [SerializeField]
        private Image _bunnyImage;

        /// <summary>
        /// Set by PrepareLevelUp and cleared by the next UpdatePlayerProgression, which then skips
        /// the animation; FinishLevelUp does nothing while it is false.
        /// </summary>
        private bool _changeImmediate = false;
        private int _playerLevel = 0;
        private float _lastLevelProgression = 0f;

        private GradualUpdater _gradualUpdater;

        //	layout reward
        private bool _nextLevelIsLayout = false;

        //	pack reward
        private bool _nextLevelHasPack = false;

        private StickerPackSkin[] _stickerStyleSprites;
        private Sprite _fallbackStickerStyleSprite;

        [PostConstruct]
        public void Initialize()
        {
            _slider.value = 0;
            _playerLevel = 1;
            _levelText.text = "1";
            _nextLevelText.text = "2";

            SetIconsToDefault();

            _fallbackStickerStyleSprite = StickerExtensions.GetFallbackPackIndicator();
            // The serialized delay and duration are read only here, so changing them later does
            // not affect this updater.
            _gradualUpdater = new GradualUpdater(_sliderFillStartDelay, _sliderFillDuration, 0f);
        }

        public void SetStickerRewardSprites(StickerPackSkin[] packSkins)
        {
            _stickerStyleSprites = packSkins;
        }

        public void UpdateMoral(Sprite bunnySprite)
        {
            if (bunnySprite != null)
            {
                _bunnyImage.sprite = bunnySprite;
            }
        }

        public void UpdatePlayerProgression(float currentProgress, int playerLevel, bool isNextLayout, string packReward, BuildingType currentDependencyBuilding)
        {
            // A non-empty style id marks a pack reward; its sprite is assigned before
            // UpdatePlayerLevel so the icon already shows the right sprite when the swap starts.
            bool isNextPackReward = !string.IsNullOrEmpty(packReward);

            if (isNextPackReward)
            {
                SetUpStickerItem(packReward);
            }

            UpdatePlayerLevel(playerLevel, isNextLayout, isNextPackReward);

            // While the view is inactive in the hierarchy, or right after a level-up, the value is
            // applied directly; otherwise the slider animates from the last stored value to the
            // new one.
            if (_changeImmediate || !gameObject.activeInHierarchy)
            {
                UpdatePlayerProgress(currentProgress);
                _changeImmediate = false;
            }
            else
            {
                _gradualUpdater.UpdateResourceGradually(currentProgress, _lastLevelProgression,
                    (float value, bool done) =>
                    {
                        _slider.value = value;
                    });
            }

            // Stored on both paths so the next animation starts from this value.
            _lastLevelProgression = currentProgress;
        }

        public void PrepareLevelUp(int nextLevel)
        {
            // A repeated call for the same level is ignored so the fill animation is not
            // restarted.
            if (nextLevel == _playerLevel)
            {
                return;
            }

            // Animates from the last stored value to full; _lastLevelProgression is left unchanged
            // until FinishLevelUp or the next update.
            _gradualUpdater.UpdateResourceGradually(_slider.maxValue, _lastLevelProgression,
                (float value, bool done) =>
                {
                    _slider.value = value;
                });

            _playerLevel = nextLevel;
            _changeImmediate = true;
        }

        public void FinishLevelUp()
        {
            if (!_changeImmediate)
            {
                return;
            }

            // Stops any fill coroutine on this view, then syncs the slider, the stored value and
            // the updater to full so later animations start from the maximum.
            StopAllCoroutines();
            _slider.value = _lastLevelProgression = _slider.maxValue;
            _gradualUpdater.SetValue(_lastLevelProgression);
        }

        private void UpdatePlayerProgress(float currentProgress)
        {
            _gradualUpdater.StopAllCoroutines();
            _lastLevelProgression = currentProgress;
            _slider.value = currentProgress;
        }

        private void UpdatePlayerLevel(int playerLevel, bool isNextLayout, bool isNextPackReward)
        {
            _playerLevel = playerLevel;
            // Labels are offset from the stored level: a _playerLevel of 4 displays "5" and "6".
            _levelText.text = (_playerLevel + 1).ToString();
            _nextLevelText.text = (_playerLevel + 2).ToString();

            // With no special reward, any running cycle is stopped and only the regular icon is
            // shown.
            if (!isNextLayout && !isNextPackReward)
            {
                _nextLevelIsLayout = _nextLevelHasPack = false;
                _nextUISwapController.ResetUI();
                SetIconsToDefault();
                return;
            }

            // When the reward combination is unchanged and a cycle is already running, it is left
            // alone so frequent progress updates do not restart it.
            if (isNextLayout == _nextLevelIsLayout
                && isNextPackReward == _nextLevelHasPack
                && _nextUISwapController.IsSwapping)
            {
                return;
            }

            _nextLevelIsLayout = isNextLayout;
            _nextLevelHasPack = isNextPackReward;

            _nextUISwapController.ResetUI();
            SetIconsToDefault();

            // The regular icon goes first because UISwapController treats index 0 as the main item
            // shown by default; the layout icon then comes before the pack icon.
            var uisToSwap = new List<GameObject>() { _regularLevelIcon };

            if (isNextLayout)
            {
                uisToSwap.Add(_layoutNextIcon);
            }
            if (isNextPackReward)
            {
                uisToSwap.Add(_packRewardIcon);
            }

            _nextUISwapController.Swap(uisToSwap, true);
        }

        private void SetIconsToDefault()
        {
            _regularLevelIcon.transform.localScale = FULL_SIZE;
            _layoutNextIcon.transform.localScale = INVISIBLE_SIZE;
            _packRewardIcon.transform.localScale = INVISIBLE_SIZE;
        }

        private void SetUpStickerItem(string styleId)
        {
            // Uses the skins passed to SetStickerRewardSprites, falling back to the default
            // indicator when no skin matches the id or its sprite is missing.
            Sprite iconSprite = _fallbackStickerStyleSprite;
            
            var skin = _stickerStyleSprites.GetSkinById(styleId);

            if (skin != null && !skin.IndicationSprite.IsNull())
            {
                iconSprite = skin.IndicationSprite;
            }

            _packRewardIconImage.sprite = iconSprite;
        }
    }
}
